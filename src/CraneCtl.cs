/*
 * Draws a storage aisle as a Windows Forms control: two banks of shelf cells on either side of a
 * rail, with a crane that slides along the rail and carries a fork, an extending arm and an
 * optional pallet. ScDirection picks one of four layouts (horizontal or vertical, each of which
 * can be mirrored), and every rectangle is derived from the control size, the crane size and the
 * pixel Position. BayHeight turns those values into a per-bay length. Shelf cell looks live in a
 * list that InsertBayItem fills on demand and that painting and hit testing look up by bank, bay
 * and level. Mouse handlers record a press, track dragging and raise the matching click event on
 * release. A 40 ms timer moves the arm one pixel per tick, and every visible change goes through
 * RefreshControl, which AutoRefresh can mute.
 */
namespace FentaRex
{
    #region System References
    using System;
    using System.Drawing;
    using System.Windows.Forms;        
    using System.Collections.Generic;
    #endregion 

    /// <summary>
    /// Uses the MOUSE_* press-state constants, the DrawRectangle, DrawRectangleBtn, DrawString and
    /// DrawPallet helpers, and RefreshControl and TextDisplay from UnitCtl.
    /// </summary>
    public class CraneCtl:UnitCtl
        {
	        #region Variables                	        
	        /// <summary>
	        /// Number of bays in each bank; valid bay numbers run from 1 to this value, and
	        /// InsertBayItem rejects anything outside that range.
	        /// </summary>
	        private int m_nBayCount = 10;
            /// <summary>
            /// Number of levels stacked across the depth of each bank strip; valid level numbers
            /// run from 1 to this value.
            /// </summary>
            private int m_nLevelCount = 1;
	        /// <summary>
	        /// Pixel depth of the bank 2 strip (drawn against the y=0 or x=0 edge) and of the bank
	        /// 1 strip (drawn against the opposite edge); each strip is split into LevelCount rows
	        /// using integer division, so 10 pixels over 3 levels gives 3-pixel rows.
	        /// </summary>
	        private int m_nBaySize1 = 10, 
            m_nBaySize2 =10;                        
            /// <summary>
            /// Sparse store that holds only the cells addressed through InsertBayItem; painting
            /// draws any cell without an entry in m_colorBay with no text.
            /// </summary>
            private List<ShelfItem> m_listShelf = new List<ShelfItem>();
            /// <summary>
            /// Layout selector: 0 is a horizontal rail with bay 1 at the left, 1 is horizontal with
            /// bay 1 at the right, 2 is a vertical rail with bay 1 at the top, and 3 is vertical
            /// with bay 1 at the bottom.
            /// </summary>
            private int m_nCraneDirection = 0;
            /// <summary>
            /// Crane length along the rail in pixels; it also sets the fork and pallet size and,
            /// through BayHeight, how far the bays are shrunk.
            /// </summary>
            private int m_nCraneSize = 35;
            /// <summary>
            /// Crane offset in pixels along the rail, counted from the END_WIDTH margin on the side
            /// where bay 1 sits.
            /// </summary>
            private int m_nPosition = 0;
            /// <summary>
            /// When set, one blank bay-length slot is kept before bay 1; this shifts every bay
            /// rectangle and the mapping between Position and bay numbers.
            /// </summary>
            private bool m_bEmptyBayStart = false;
            /// <summary>
            /// When set, one blank bay-length slot is reserved after the last bay; it only enlarges
            /// the BayHeight divisor.
            /// </summary>
            private bool m_bEmptyBayEnd =false; 
            /// <summary>
            /// Backing field for MinBay, which is rewritten by each read of BayHeight.
            /// </summary>
            private float m_fMinBay = 0;
	        private Pallet m_pallet = null;
            /// <summary>
            /// Fork side length as a percentage of the crane size, before the fork is squared off
            /// to fit the gap between the banks.
            /// </summary>
            private int m_nFlateSizePersent = 50;
            /// <summary>
            /// Farthest distance in pixels the arm travels from the centre, in either direction.
            /// </summary>
            private int m_nMaxStretchSize = 30;
            /// <summary>
            /// Requested arm direction; OnTimerTick moves m_nArmPosition toward the matching limit,
            /// and left wins when both are set.
            /// </summary>
            private bool m_bForkStretchLeft = false, m_bForkStretchRight = false;
            private Color m_colorBay = Color.FromArgb(128, 192, 192), m_colorFlate = Color.LightGray, m_colorRail = Color.Black,
                m_colorCrane = Color.White;
            /// <summary>
            /// Press state of the crane body: a left or right press, MOUSE_LCLICKOUT after a left
            /// press has been dragged off the crane, or MOUSE_NOTCLICK.
            /// </summary>
            private int m_nMouseClickCrane = MOUSE_NOTCLICK;
            /// <summary>
            /// Press state of the shelf cell recorded in the three click fields; painting
            /// highlights the cell only while this is a left press.
            /// </summary>
            private int m_nMouseClickShelf = MOUSE_NOTCLICK;
            /// <summary>
            /// Address of the cell under the last press; all three are zero when no cell is
            /// pressed, and OnMouseUp clears them after raising BayMouseClick.
            /// </summary>
            private int m_nBankClick = 0, m_nBayClick = 0, m_nLevelClick = 0;
            /// <summary>
            /// Drives the arm animation; because it is a Windows Forms timer, its ticks run on the
            /// UI thread alongside painting and the mouse handlers.
            /// </summary>
            private Timer m_timer = new Timer();
            /// <summary>
            /// While set, TextDisplay returns "L" and ForeColor returns red.
            /// </summary>
            private bool m_bLock = false;
            /// <summary>
            /// While false, RefreshControl drops every refresh request.
            /// </summary>
            private bool m_bAutoRefresh = true;
            #endregion

            #region Constants
            public const int BAY_SPACE_SIZE = 1;
            /// <summary>
            /// Margin at each end of the rail that bays and the crane keep clear, and the side
            /// length of the black rail end caps.
            /// </summary>
            public const int END_WIDTH = 5;
            /// <summary>
            /// Wheel thickness and gap between the crane and its wheels; it also sets how far the
            /// crane body sits from the bank strips and how much narrower the arm is than the fork.
            /// </summary>
            public const int WHEEL_WIDTH = 6;
            /// <summary>
            /// Wheel length as a percentage of the crane size.
            /// </summary>
            public const int WHEEL_HEIGHT_PERSENT = 15;
            /// <summary>
            /// Pallet size as a percentage of the fork size; rectanglePallet applies it after
            /// FlateSizePersent.
            /// </summary>
            public const int PALLET_SIZE_PERSENT = 65;
            /// <summary>
            /// Arm thickness as a percentage of the fork thickness.
            /// </summary>
            public const int FORK_ARM_PERSENT = 70;
            /// <summary>
            /// Inset in pixels from the fork's left edge to the arm.
            /// </summary>
            public const int FORK_ARM_SPACE = 3;
            #endregion
	
	        #region Events

            /// <summary>
            /// Each event starts with an empty handler, so Invoke in OnMouseUp never meets a null
            /// delegate even when nobody has subscribed.
            /// </summary>
            public event MouseEventHandler PalletMouseClick = delegate { } ;
            public event MouseEventHandler CraneMouseClick = delegate { };
            public event MouseEventHandler BayMouseClick = delegate { };

	
	        #endregion
	

	        #region Property
            /// <summary>
            /// How far the crane size exceeded an even bay share at the last BayHeight read, or 0;
            /// half of it is added before the first bay so the bays line up with the crane centre.
            /// </summary>
            public float MinBay
            {
                get { return m_fMinBay; }
                set { m_fMinBay = value;}
            }
	        #endregion

            #region Init

            /// <summary>
            /// The pallet is handed this control's RefreshControl, and the timer is wired but not
            /// started; it only starts once a stretch flag changes.
            /// </summary>
            public CraneCtl()
            {              
                m_pallet = new Pallet(RefreshControl);
                // At 40 ms per tick and one pixel per tick, reaching the default 30-pixel stretch
                // takes about 30 ticks, or roughly 1.2 seconds.
                m_timer.Interval = 40;
                m_timer.Tick += new EventHandler(OnTimerTick);
                BayFontDefault = new Font("Arial Black", 8.25f, FontStyle.Bold, GraphicsUnit.Point, 0);
            }

            #endregion

            #region Fonts
            private Font bayFontDefault;
            private Font BayFontDefault
            {
                get { return bayFontDefault; }
                set { bayFontDefault = value; }
            }
 
            #endregion

            #region  SetValue

            /// <summary>
            /// Applies crane, pallet and fork state in one call, with nBayCount as a bay number
            /// rather than a count; the position is written straight to m_nPosition, so the
            /// BayPosition range check does not apply here.
            /// </summary>
            public void SetValue(int nBayCount,Color colorRail, Color colorCrane, Color colorFlate
                ,bool bContain,Color colorPallet,bool bForkStretch1,bool bForkStretch2)
            {
                // Off the UI thread, the same call is posted back to the control's thread;
                // BeginInvoke returns at once, so the new state is not yet applied when this call
                // returns.
                if (this.InvokeRequired)
                {
                  
                    MethodInvoker method = delegate
                    {
                        SetValue(nBayCount, colorRail, colorCrane, colorFlate, bContain, colorPallet, bForkStretch1, bForkStretch2);
                    };
                    BeginInvoke(method);
                }
                else
                {

                    // Nothing is written and no refresh happens when every value already matches;
                    // the bay is compared through BayPosition, which is derived from the current
                    // pixel position.
                    if (nBayCount == BayPosition && colorCrane == m_colorCrane && colorFlate == m_colorFlate && bContain == m_pallet.m_bContain &&
                        colorPallet == m_pallet.m_color && bForkStretch1 == m_bForkStretchLeft && bForkStretch2 == m_bForkStretchRight &&
                        colorRail == m_colorRail)
                        return;

                    m_colorCrane = colorCrane;
                    m_colorFlate = colorFlate;

                    m_pallet.m_bContain = bContain;
                    m_pallet.m_color = colorPallet;

                    // The timer starts only when a stretch flag actually changes; OnTimerTick then
                    // stops it once the arm has settled.
                    if (m_bForkStretchLeft != bForkStretch1)
                    {
                        m_bForkStretchLeft = bForkStretch1;
                        m_timer.Start();
                    }

                    if (m_bForkStretchRight != bForkStretch2)
                    {
                        m_bForkStretchRight = bForkStretch2;
                        m_timer.Start();
                    }

                    m_colorRail = colorRail;

                    // Same mapping as the BayPosition setter: with BayHeight 18.5 and no empty
                    // start slot, bay 3 gives (int)(18.5 * 2) = 37 pixels.
                    m_nPosition = (int)(BayHeight * (nBayCount - 1 + (m_bEmptyBayStart ? 1 : 0)));

                    RefreshControl();
                }

            }
            #endregion

            #region Methods
            /// <summary>
            /// Refreshes only on a real change; the lock shows through the TextDisplay and
            /// ForeColor overrides.
            /// </summary>
            public void SetLock(bool bLock)
            {
                if (m_bLock == bLock)
                    return;

                m_bLock = bLock;
                RefreshControl();
            }
            #region SetBay Value
            /// <summary>
            /// These setters create the cell on first use; an out-of-range bank, bay or level makes
            /// InsertBayItem return null, and the call then does nothing.
            /// </summary>
            public void SetBayBackColor(int nBank, int nBay, int nLevel, Color BackColor)
            {
                ShelfItem item = InsertBayItem(nBank, nBay, nLevel);
                if (item == null)
                    return;

                item.BackColor = BackColor;
            }
            public void SetBayForeColor(int nBank, int nBay, int nLevel, Color ForeColor)
            {
                ShelfItem item = InsertBayItem(nBank, nBay, nLevel);
                if (item == null)
                    return;

                item.ForeColor = ForeColor;
            }
            public void SetBayText(int nBank, int nBay, int nLevel, string strText)
            {
                ShelfItem item = InsertBayItem(nBank, nBay, nLevel);
                if (item == null)
                    return;

                item.Text = strText;
            }

            /// <summary>
            /// Walks every cell of both banks, creating any cell that does not yet exist, so
            /// afterwards the list holds 2 × LevelCount × BayCount items (20 with the defaults) and
            /// each one has had SetDisable called on it.
            /// </summary>
            public void SetShelfDisableAll()
            {
                for (int nBankCounter = 1; nBankCounter <= 2; nBankCounter++)
                {
                    for (int nLevelCounter = 1; nLevelCounter <= m_nLevelCount; nLevelCounter++)
                    {
                        for (int nBayCounter = 1; nBayCounter <= m_nBayCount; nBayCounter++)
                        {
                            ShelfItem item = InsertBayItem(nBankCounter, nBayCounter, nLevelCounter);
                            if (item == null)
                                continue;

                            item.SetDisable();
                        }
                    }
                }
            }
           
            /// <summary>
            /// A hidden cell is skipped entirely by PaintBay, but BayMouseDown still records a
            /// press on its area, and OnMouseUp then raises BayMouseClick with the control as
            /// sender.
            /// </summary>
            public void SetVisible(int nBank, int nBay, int nLevel, bool bVisible)
            {
                ShelfItem item = InsertBayItem(nBank, nBay, nLevel);
                if (item == null)
                    return;

                item.Visible = bVisible;
            }
          /// <summary>
          /// Only cells already in the list are checked, so cells that were never addressed are
          /// left out whatever bVisible is; FindAll returns a new list.
          /// </summary>
          public   List<ShelfItem> GetVisibleItem(bool bVisible)
            {
                return m_listShelf.FindAll(x => x.Visible == bVisible);

            
            }
          /// <summary>
          /// Matches on BackColor among stored cells only; cells never addressed are not returned
          /// even if they are painted in m_colorBay.
          /// </summary>
          public List<ShelfItem> GetColorItem(Color color)
          { 
           return m_listShelf.FindAll(x => x.BackColor == color);
          }
            #endregion
            #region Find On List
            /// <summary>
            /// Linear search that returns the first match or null; PaintBay calls it once for each
            /// cell it draws.
            /// </summary>
            public ShelfItem FindItem(int nBank, int nBay, int nLevel)
            {
                return m_listShelf.Find(x=>(x.Bank == nBank && x.Bay == nBay && x.Level == nLevel));
            }

            /// <summary>
            /// Returns the cell for a valid address, creating it with the default bay colour and
            /// the control font if needed; bay and level must lie between 1 and their counts, bank
            /// must be 1 or 2, and anything else gives null.
            /// </summary>
            public ShelfItem InsertBayItem(int nBank, int nBay, int nLevel)
            {
                if (m_nBayCount < nBay || 0 >= nBay)
                    return null;
                else if (m_nLevelCount < nLevel || 0 >= nLevel)
                    return null;
                else if (nBank != 1 && nBank != 2)
                    return null;

                // Looking the cell up first keeps at most one item per address, so repeated
                // setters update the same item.
                ShelfItem item = FindItem(nBank, nBay, nLevel);
                if (item != null)
                    return item;

                // The item receives this control and its RefreshControl.
                item = new ShelfItem(nBank, nBay, nLevel, this, RefreshControl);
                item.BackColor = m_colorBay;
                item.Font = this.Font;

                m_listShelf.Add(item);

                return item;
            }
            /// <summary>
            /// The items to drop are first collected into a separate list, so m_listShelf is never
            /// changed while it is being searched; each removed item is disposed, and its text and
            /// colours are lost even if BayCount is raised again later.
            /// </summary>
            private void ResetBay()
            {
                List<ShelfItem>list = m_listShelf.FindAll(x => x.Bay > m_nBayCount);
                for(int i = 0; i < list.Count;i++)
                { 
                    ShelfItem item = list[i];
                    item.Dispose();
                    m_listShelf.Remove(item);
                }
            }
             /// <summary>
             /// Same collect-then-remove pattern as ResetBay, for levels above the new LevelCount.
             /// </summary>
             private void ResetLevel()
            {
                List<ShelfItem> list = m_listShelf.FindAll(x => x.Level > m_nLevelCount);
                for(int i = 0; i < list.Count;i++)
                { 
                    ShelfItem item = list[i];
                    item.Dispose();
                    m_listShelf.Remove(item);
                }
            }
            #endregion
            #endregion
    
            #region Event On Timer
            /// <summary>
            /// Moves m_nArmPosition one pixel per tick: toward -MaxStretchSize for left, toward
            /// +MaxStretchSize for right, and back toward 0 when neither is set, then repaints.
            /// </summary>
            private void OnTimerTick(object sender,EventArgs e)
            {
                bool bChange = false;

                // Left is tested first, so when both flags are set the arm stretches left.
                if (m_bForkStretchLeft)
                {
                    // The arm steps toward the limit, so it also comes back in when MaxStretchSize
                    // is lowered while the arm is already further out.
                    if (m_nArmPosition * -1 != m_nMaxStretchSize)
                    {
                        bChange = true;
                        // Example: arm at -30 and MaxStretchSize lowered to 20 gives 30 > 20, so
                        // each tick adds 1 and the arm stops at -20 after 10 ticks.
                        m_nArmPosition += (m_nArmPosition * -1 < m_nMaxStretchSize) ? -1 : 1;
                    }
                }
                else if (m_bForkStretchRight)
                {
                    if (m_nArmPosition != m_nMaxStretchSize)
                    {
                        bChange = true;
                        m_nArmPosition += (m_nArmPosition < m_nMaxStretchSize) ? 1 : -1;
                    }
                }
                else
                {
                    // With no stretch requested, the arm retracts one pixel per tick from either
                    // side until it reaches 0.
                    if (m_nArmPosition < 0)
                    {
                        bChange = true;
                        m_nArmPosition++;
                    }
                    else if (m_nArmPosition > 0)
                    {
                        bChange = true;
                        m_nArmPosition--;
                    }
                }

                // A tick that moves nothing stops the timer, so an idle control raises no further
                // ticks until a stretch flag changes.
                if (!bChange)
                    m_timer.Stop();
                else
                    RefreshControl();
            }
            #endregion
    
            #region Event On Mouse Down
            /// <summary>
            /// Hit tests a 1×1 rectangle at the pointer.
            /// </summary>
            protected override void OnMouseDown(MouseEventArgs e)
            {

                base.OnMouseDown(e);

                // Any button other than the left one is recorded as a right press.
                bool bLeftClick = e.Button == System.Windows.Forms.MouseButtons.Left;
                bool bRefresh = false;
                Rectangle rectMousePoint = new Rectangle(e.Location, new Size(1, 1));
                // The pallet and crane are tested first, and BayMouseDown runs only when neither
                // is hit, so a press on the crane leaves the previous bay click fields as they
                // were.
                if (CraneMouseDown(rectMousePoint, bLeftClick))
                    bRefresh = true;
                else if (BayMouseDown(rectMousePoint, bLeftClick))
                    bRefresh = true;

                if (bRefresh)
                    RefreshControl();
            }
            #endregion

            #region Event On Mouse Up
            /// <summary>
            /// The checks run in priority order: a press on the pallet, then on the crane, then a
            /// left press dragged off either, then a recorded shelf cell; only the first matching
            /// case runs.
            /// </summary>
            protected override void OnMouseUp(MouseEventArgs e)
            {
                base.OnMouseUp(e);

                // The press state is cleared before the event is raised, so a handler that reads
                // it sees no press.
                if (m_pallet.m_nMouseClick == MOUSE_LCLICK || m_pallet.m_nMouseClick == MOUSE_RCLICK)
                {
                    m_pallet.m_nMouseClick = MOUSE_NOTCLICK;
                    PalletMouseClick.Invoke(this, e);
                    RefreshControl();
                }
                else if (m_nMouseClickCrane == MOUSE_LCLICK || m_nMouseClickCrane == MOUSE_RCLICK)
                {
                    m_nMouseClickCrane = MOUSE_NOTCLICK;
                    CraneMouseClick.Invoke(this, e);
                    RefreshControl();
                }
                else if (m_pallet.m_nMouseClick == MOUSE_LCLICKOUT || m_nMouseClickCrane == MOUSE_LCLICKOUT)
                {
                    m_pallet.m_nMouseClick = MOUSE_NOTCLICK;
                    m_nMouseClickCrane = MOUSE_NOTCLICK;
                    RefreshControl();
                }
                else if (m_nBankClick != 0 || m_nBayClick != 0 || m_nLevelClick != 0)
                {
                    ShelfItem item = FindItem(m_nBankClick, m_nBayClick, m_nLevelClick);
                    if (item != null && item.Visible)
                    {
                        item.OnMouseClick(item, e);
                        // A visible stored cell is passed as the event sender; otherwise the
                        // control itself is, even though the click fields are still set.
                        BayMouseClick.Invoke(item, e);
                    }
                    else
                        BayMouseClick.Invoke(this, e);

                    // The address is cleared only after BayMouseClick returns, so handlers can
                    // still read BayClick during the event, while afterwards it reads 0.
                    m_nBankClick = 0;
                    m_nBayClick = 0;
                    m_nLevelClick = 0;
                    m_nMouseClickShelf = MOUSE_NOTCLICK;

                    RefreshControl();
                }
            }
            #endregion

            #region Event On Mouse Move
            /// <summary>
            /// Repaints only when CraneMouseMove reports that a press state changed, not on every
            /// move.
            /// </summary>
            protected override void OnMouseMove(MouseEventArgs e)
            {
                base.OnMouseMove(e);

                Rectangle rectMousePoint = new Rectangle(e.Location, new Size(1, 1));
                bool bRefresh = CraneMouseMove(rectMousePoint);

                if (bRefresh)
                    RefreshControl();
            }
            #endregion

            #region  Invalidate Mouse Down
            /// <summary>
            /// Records the press on the pallet or the crane and returns true if either was hit.
            /// </summary>
            private bool CraneMouseDown(Rectangle rectMousePoint, bool bLeftClick)
            {
                // The pallet is tested first because it is painted over the crane; rectanglePallet
                // is empty when there is no pallet, which skips this test.
                Rectangle rect = rectanglePallet;
                if (!rect.IsEmpty)
                {
                    if (rectMousePoint.IntersectsWith(rect))
                    {
                        if (bLeftClick)
                            m_pallet.m_nMouseClick = MOUSE_LCLICK;
                        else
                            m_pallet.m_nMouseClick = MOUSE_RCLICK;

                        return true;
                    }
                }

                rect = rectangleCrane;
                if (!rect.IsEmpty)
                {
                    if (rectMousePoint.IntersectsWith(rect))
                    {
                        if (bLeftClick)
                            m_nMouseClickCrane = MOUSE_LCLICK;
                        else
                            m_nMouseClickCrane = MOUSE_RCLICK;

                        return true;
                    }
                }

                return false;
            }
            #endregion

            #region Invalidate Mouse Move
            /// <summary>
            /// Tracks a left press while the pointer moves: leaving the pallet or crane switches it
            /// to LCLICKOUT, which drops the pressed highlight, and coming back restores LCLICK; it
            /// returns true only on such a switch.
            /// </summary>
            private bool CraneMouseMove(Rectangle rectMousePoint)
            {
                Rectangle rect = rectanglePallet;
                // Right presses and idle states are not tracked. When the pallet holds a left
                // press, this block always returns, so the crane is examined only when the pallet
                // is not being dragged.
                if (!rect.IsEmpty && m_pallet.m_nMouseClick != MOUSE_NOTCLICK && m_pallet.m_nMouseClick != MOUSE_RCLICK)
                {
                    if (rectMousePoint.IntersectsWith(rect))
                    {
                        if (m_pallet.m_nMouseClick == MOUSE_LCLICK) return false;

                        m_pallet.m_nMouseClick = MOUSE_LCLICK;
                        return true;
                    }
                    else
                    {
                        if (m_pallet.m_nMouseClick == MOUSE_LCLICKOUT) return false;

                        m_pallet.m_nMouseClick = MOUSE_LCLICKOUT;
                        return true;
                    }
                }

                rect = rectangleCrane;
                // Same in/out tracking for the crane body, reached only when the pallet block did
                // not return.
                if (!rect.IsEmpty && m_nMouseClickCrane != MOUSE_NOTCLICK && m_nMouseClickCrane != MOUSE_RCLICK)
                {
                    if (rectMousePoint.IntersectsWith(rect))
                    {
                        if (m_nMouseClickCrane == MOUSE_LCLICK)
                            return false;

                        m_nMouseClickCrane = MOUSE_LCLICK;
                        return true;
                    }
                    else
                    {
                        if (m_nMouseClickCrane == MOUSE_LCLICKOUT)
                            return false;

                        m_nMouseClickCrane = MOUSE_LCLICKOUT;
                        return true;
                    }
                }

                return false;
            }

            /// <summary>
            /// Works out which shelf cell lies under the pointer using the same rectangles as
            /// PaintBay, stores its bank, bay and level, and returns true on the first hit.
            /// </summary>
            private bool BayMouseDown(RectangleF rectMousePoint, bool bLeftClick)
            {
                // BayHeight is read before the rectangles are built because its getter also
                // updates MinBay, which the x or y offset below uses.
                float fBayHeight = BayHeight;
                // Clearing the address first means a press on empty space leaves no cell selected.
                m_nBankClick = 0;
                m_nBayClick = 0;
                m_nLevelClick = 0;

                for (int nLevelCounter = 0; nLevelCounter < m_nLevelCount; nLevelCounter++)
                {
                    if (m_nCraneDirection == 0 || m_nCraneDirection == 1)
                    {
                        for (int nBayCounter = 0; nBayCounter < m_nBayCount; nBayCounter++)
                        {
                            // Example with Width 210, 10 bays and CraneSize 35: BayHeight is 18.5
                            // and MinBay is 15, so bay index 2 starts at 18.5 * 2 + 5 + 7.5 =
                            // 49.5.
                            RectangleF rectBay = new RectangleF(
                                fBayHeight * (nBayCounter + (m_bEmptyBayStart ? 1 : 0)) + END_WIDTH + (MinBay > 0 ? MinBay / 2 : 0),
                                m_nBaySize1 / m_nLevelCount * nLevelCounter,
                                fBayHeight,
                                m_nBaySize1 / m_nLevelCount);

                            if (rectMousePoint.IntersectsWith(rectBay))
                            {
                                if (m_nCraneDirection == 0)
                                {
                                    m_nBankClick = 2;
                                    m_nBayClick = nBayCounter + 1;
                                    // In bank 2 the row at the outer edge (index 0) is the top
                                    // level, so level 1 is the row next to the rail.
                                    m_nLevelClick = (m_nLevelCount - nLevelCounter);
                                    m_nMouseClickShelf = bLeftClick ? MOUSE_LCLICK : MOUSE_RCLICK;
                                }
                                else
                                {
                                    m_nBankClick = 2;
                                    // In the mirrored layout, index 0 (leftmost) is the last bay,
                                    // so bay 1 is at the right, next to where the crane starts.
                                    m_nBayClick = m_nBayCount - nBayCounter;
                                    m_nLevelClick = (m_nLevelCount - nLevelCounter);
                                    m_nMouseClickShelf = bLeftClick ? MOUSE_LCLICK : MOUSE_RCLICK;
                                }
                                return true;
                            }
                        }
                        // Bank 1 rows start at Height - BaySize2, and index 0 is level 1, again
                        // the row next to the rail.
                        for (int nBayCounter = 0; nBayCounter < m_nBayCount; nBayCounter++)
                        {
                            RectangleF rectBay = new RectangleF(
                                fBayHeight * (nBayCounter + (m_bEmptyBayStart ? 1 : 0)) + END_WIDTH + (MinBay > 0 ? MinBay / 2 : 0),
                                Height - m_nBaySize2 + m_nBaySize2 / m_nLevelCount * nLevelCounter,
                                fBayHeight,
                                m_nBaySize2 / m_nLevelCount);

                            if (rectMousePoint.IntersectsWith(rectBay))
                            {
                                if (m_nCraneDirection == 0)
                                {
                                    m_nBankClick = 1;
                                    m_nBayClick = nBayCounter + 1;
                                    m_nLevelClick = nLevelCounter + 1;
                                    m_nMouseClickShelf = bLeftClick ? MOUSE_LCLICK : MOUSE_RCLICK;
                                }
                                else
                                {
                                    m_nBankClick = 1;
                                    m_nBayClick = m_nBayCount - nBayCounter;
                                    m_nLevelClick = nLevelCounter + 1;
                                    m_nMouseClickShelf = bLeftClick ? MOUSE_LCLICK : MOUSE_RCLICK;
                                }
                                return true;
                            }
                        }
                    }
                    else if (m_nCraneDirection == 2 || m_nCraneDirection == 3)
                    {
                        // The vertical layouts swap the axes: levels run across x and bays run
                        // down y.
                        for (int nBayCounter = 0; nBayCounter < m_nBayCount; nBayCounter++)
                        {
                            RectangleF rectBay = new RectangleF(
                                m_nBaySize1 / m_nLevelCount * nLevelCounter,
                                fBayHeight * (nBayCounter + (m_bEmptyBayStart ? 1 : 0)) + END_WIDTH + (MinBay > 0 ? MinBay / 2 : 0),
                                m_nBaySize1 / m_nLevelCount,
                                fBayHeight);

                            if (rectMousePoint.IntersectsWith(rectBay))
                            {
                                if (m_nCraneDirection == 2)
                                {
                                    m_nBankClick = 2;
                                    m_nBayClick = nBayCounter + 1;
                                    m_nLevelClick = (m_nLevelCount - nLevelCounter);
                                    m_nMouseClickShelf = bLeftClick ? MOUSE_LCLICK : MOUSE_RCLICK;
                                }
                                else
                                {
                                    m_nBankClick = 2;
                                    m_nBayClick = m_nBayCount - nBayCounter;
                                    m_nLevelClick = (m_nLevelCount - nLevelCounter);
                                    m_nMouseClickShelf = bLeftClick ? MOUSE_LCLICK : MOUSE_RCLICK;
                                }
                                return true;
                            }
                        }
                        // Bank 1 rows start at Width - BaySize2 in the vertical layouts.
                        for (int nBayCounter = 0; nBayCounter < m_nBayCount; nBayCounter++)
                        {
                            RectangleF rectBay = new RectangleF(
                                Width - m_nBaySize2 + m_nBaySize2 / m_nLevelCount * nLevelCounter,
                                fBayHeight * (nBayCounter + (m_bEmptyBayStart ? 1 : 0)) + END_WIDTH + (MinBay > 0 ? MinBay / 2 : 0),
                                m_nBaySize2 / m_nLevelCount,
                                fBayHeight);

                            if (rectMousePoint.IntersectsWith(rectBay))
                            {
                                if (m_nCraneDirection == 2)
                                {
                                    m_nBankClick = 1;
                                    m_nBayClick = nBayCounter + 1;
                                    m_nLevelClick = nLevelCounter + 1;
                                    m_nMouseClickShelf = bLeftClick ? MOUSE_LCLICK : MOUSE_RCLICK;
                                }
                                else
                                {
                                    m_nBankClick = 1;
                                    m_nBayClick = m_nBayCount - nBayCounter;
                                    m_nLevelClick = nLevelCounter + 1;
                                    m_nMouseClickShelf = bLeftClick ? MOUSE_LCLICK : MOUSE_RCLICK;
                                }
                                return true;
                            }
                        }
                    }
                }
                return false;
            }
            #endregion

            #region On Size Changed
            /// <summary>
            /// Enforces a minimum size: across the rail, both bank strips plus 20 pixels (42 with
            /// the defaults); along the rail, 3 pixels per bay plus both END_WIDTH margins plus the
            /// last MinBay (40 + MinBay with 10 bays).
            /// </summary>
            protected override void OnSizeChanged(EventArgs e)
            {
                // 2 + 10 + 10 + 10 + 10 = 42 with the default strips, leaving room for the crane
                // body and its wheels between the banks.
                int nSizeBayHeight = (2 + m_nBaySize1 + m_nBaySize2 + END_WIDTH * 2 + END_WIDTH * 2);
                // MinBay here is whatever the last BayHeight read stored, so this minimum follows
                // the most recent layout.
                int nSizeControlHeight = m_nBayCount * 3 + END_WIDTH * 2 + (int)this.MinBay;

                if (m_nCraneDirection == 0 || m_nCraneDirection == 1)
                {
                    if (this.Height < nSizeBayHeight)
                    {
                        // Assigning Height or Width here raises the size change again; that second
                        // pass finds the size already within bounds.
                        this.Height = nSizeBayHeight;
                    }

                    if (this.Width < nSizeControlHeight)
                    {
                        this.Width = nSizeControlHeight;
                    }
                }
                else if (m_nCraneDirection == 2 || m_nCraneDirection == 3)
                {
                    if (this.Width < nSizeBayHeight)
                    {
                        this.Width = nSizeBayHeight;
                    }

                    if (this.Height < nSizeControlHeight)
                    {
                        this.Height = nSizeControlHeight;
                    }
                }

                base.OnSizeChanged(e);
            }
            #endregion

            #region OnPaint
            /// <summary>
            /// Drawing order sets the stacking: bays first, then the rail, the crane, the fork and
            /// arm, and finally the pallet on top.
            /// </summary>
            protected override void OnPaint(PaintEventArgs e)
            {
                base.OnPaint(e);

                PaintBay(e.Graphics);
                PaintRail(e.Graphics);
                PaintCrane(e.Graphics);
                PaintFork(e.Graphics);
                PaintPallet(e.Graphics);
            }
            #endregion

            #region RefreshControl
            /// <summary>
            /// With AutoRefresh off, changes still update fields and only the refresh is skipped;
            /// turning it back on issues one refresh.
            /// </summary>
            public override void  RefreshControl()
            {
                if (m_bAutoRefresh)
                    base.RefreshControl();
            }
            #endregion
    
            #region Paint Methods
            #region  Paint Bay - Shelfs
            /// <summary>
            /// Draws each level row of bank 2 along one edge and of bank 1 along the opposite edge,
            /// colouring each cell from its stored item or m_colorBay, outlining the pressed cell,
            /// and writing any item text.
            /// </summary>
            private void PaintBay(Graphics g)
            {
                float fBayHeight = BayHeight;

                // The level loop is outermost, so each level row of both banks is drawn before the
                // next level.
                for (int nLevelCounter = 0; nLevelCounter < m_nLevelCount; nLevelCounter++)
                {
                    if (m_nCraneDirection == 0 || m_nCraneDirection == 1)
                    {
                        for (int nBayCounter = 0; nBayCounter < m_nBayCount; nBayCounter++)
                        {
                            // Maps the drawing index to the cell address the same way BayMouseDown
                            // does, so the cell clicked and the cell drawn always coincide.
                            ShelfItem item = FindItem(2, m_nCraneDirection == 0 ? nBayCounter + 1: m_nBayCount - nBayCounter, m_nLevelCount - nLevelCounter);
                            // Only a stored item with Visible false is skipped; cells with no item
                            // are still drawn in the default colour.
                            if (item != null && !item.Visible)
                                continue;

                            RectangleF rectBay = new RectangleF(
                                fBayHeight * (nBayCounter + (m_bEmptyBayStart ? 1 : 0)) + END_WIDTH + (MinBay > 0 ? MinBay / 2 : 0),
                                m_nBaySize1 / m_nLevelCount * nLevelCounter,
                                fBayHeight,
                                m_nBaySize1 / m_nLevelCount);

                            if (m_nCraneDirection == 0)
                            {
                                // The pressed look appears only for a left press; a right press
                                // records the cell without highlighting it.
                                bool bMouseClick = m_nBankClick == 2 && m_nBayClick == nBayCounter + 1 && m_nLevelClick == m_nLevelCount - nLevelCounter && m_nMouseClickShelf == MOUSE_LCLICK;
                                DrawRectangle(g, item == null ? m_colorBay : item.BackColor, rectBay, bMouseClick);
                            }
                            else
                            {
                                bool bMouseClick = m_nBankClick == 2 && m_nBayClick == m_nBayCount - nBayCounter && m_nLevelClick == (m_nLevelCount - nLevelCounter) && m_nMouseClickShelf == MOUSE_LCLICK;
                                DrawRectangle(g, item == null ? m_colorBay : item.BackColor, rectBay, bMouseClick);
                            }

                            // Cells that have never been addressed carry no text.
                            if (item != null)
                                DrawString(g, item.Font, rectBay, item.ForeColor, item.Text);
                        }

                        for (int nBayCounter = 0; nBayCounter < m_nBayCount; nBayCounter++)
                        {
                            // Bank 1, level 1 is the row next to the rail, matching the level
                            // mapping in BayMouseDown.
                            ShelfItem item = FindItem(1, m_nCraneDirection == 0 ? nBayCounter + 1: m_nBayCount - nBayCounter, nLevelCounter + 1);
                            if (item != null && !item.Visible)
                                continue;



                            RectangleF rectBay = new RectangleF(
                                fBayHeight * (nBayCounter + (m_bEmptyBayStart ? 1 : 0)) + END_WIDTH + (MinBay > 0 ? MinBay / 2 : 0),
                                Height - m_nBaySize2 + m_nBaySize2 / m_nLevelCount * nLevelCounter,
                                fBayHeight,
                                m_nBaySize2 / m_nLevelCount);

                            if (m_nCraneDirection == 0)
                            {
                                bool bMouseClick = m_nBankClick == 1 && m_nBayClick == nBayCounter + 1 && m_nLevelClick == nLevelCounter + 1 && m_nMouseClickShelf == MOUSE_LCLICK;
                                DrawRectangle(g, item == null ? m_colorBay : item.BackColor, rectBay, bMouseClick);
                            }
                            else
                            {
                                bool bMouseClick = m_nBankClick == 1 && m_nBayClick == m_nBayCount - nBayCounter && m_nLevelClick == nLevelCounter + 1 && m_nMouseClickShelf == MOUSE_LCLICK;
                                DrawRectangle(g, item == null ? m_colorBay : item.BackColor, rectBay, bMouseClick);
                            }

                            if (item != null)
                                DrawString(g, item.Font, rectBay, item.ForeColor, item.Text);
                        }
                    }
                    else if (m_nCraneDirection == 2 || m_nCraneDirection == 3)
                    {
                        // Vertical layouts use the same addressing, with direction 2 numbering
                        // bays from the top and direction 3 from the bottom.
                        for (int nBayCounter = 0; nBayCounter < m_nBayCount; nBayCounter++)
                        {
                            ShelfItem item = FindItem(2, m_nCraneDirection == 2 ? nBayCounter + 1 : m_nBayCount - nBayCounter, m_nLevelCount - nLevelCounter);
                            if (item != null && !item.Visible)
                                continue;

                            RectangleF rectBay = new RectangleF(
                                m_nBaySize1 / m_nLevelCount * nLevelCounter,
                                fBayHeight * (nBayCounter + (m_bEmptyBayStart ? 1 : 0)) + END_WIDTH + (MinBay > 0 ? MinBay / 2 : 0),
                                m_nBaySize1 / m_nLevelCount,
                                fBayHeight);

                            if (m_nCraneDirection == 2)
                            {
                                bool bMouseClick = m_nBankClick == 2 && m_nBayClick == nBayCounter + 1 && m_nLevelClick == (m_nLevelCount - nLevelCounter) && m_nMouseClickShelf == MOUSE_LCLICK;
                                DrawRectangle(g, item == null ? m_colorBay : item.BackColor, rectBay, bMouseClick);
                            }
                            else
                            {
                                bool bMouseClick = m_nBankClick == 2 && m_nBayClick == m_nBayCount - nBayCounter && m_nLevelClick == (m_nLevelCount - nLevelCounter) && m_nMouseClickShelf == MOUSE_LCLICK;
                                DrawRectangle(g, item == null ? m_colorBay : item.BackColor, rectBay, bMouseClick);
                            }

                            if (item != null)
                                DrawString(g, item.Font, rectBay, item.ForeColor, item.Text);
                        }

                        // Bank 1 in the vertical layouts sits against the right edge, with rows
                        // starting at Width - BaySize2.
                        for (int nBayCounter = 0; nBayCounter < m_nBayCount; nBayCounter++)
                        {
                            ShelfItem item = FindItem(1, m_nCraneDirection == 2 ? nBayCounter + 1 : m_nBayCount - nBayCounter, nLevelCounter + 1);
                            if (item != null && !item.Visible)
                                continue;

                            RectangleF rectBay = new RectangleF(
                                Width - m_nBaySize2 + m_nBaySize2 / m_nLevelCount * nLevelCounter,
                                fBayHeight * (nBayCounter + (m_bEmptyBayStart ? 1 : 0)) + END_WIDTH + (MinBay > 0 ? MinBay / 2 : 0),
                                m_nBaySize2 / m_nLevelCount,
                                fBayHeight);

                            if (m_nCraneDirection == 2)
                            {
                                bool bMouseClick = m_nBankClick == 1 && m_nBayClick == nBayCounter + 1 && m_nLevelClick == nLevelCounter + 1 && m_nMouseClickShelf == MOUSE_LCLICK;
                                DrawRectangle(g, item == null ? m_colorBay : item.BackColor, rectBay, bMouseClick);
                            }
                            else
                            {
                                bool bMouseClick = m_nBankClick == 1 && m_nBayClick == m_nBayCount - nBayCounter && m_nLevelClick == nLevelCounter + 1 && m_nMouseClickShelf == MOUSE_LCLICK;
                                DrawRectangle(g, item == null ? m_colorBay : item.BackColor, rectBay, bMouseClick);
                            }

                            if (item != null)
                                DrawString(g, item.Font, rectBay, item.ForeColor, item.Text);
                        }
                    }
                }
            }
            #endregion

            #region Paint Rail
            /// <summary>
            /// Draws the rail down the middle of the gap between the two bank strips, with a filled
            /// END_WIDTH square at each end.
            /// </summary>
            private void PaintRail(Graphics g)
            {
                if (m_nCraneDirection == 0 || m_nCraneDirection == 1)
                {
                    Pen penRail = new Pen(m_colorRail);
                    Brush brushRailEnd = Brushes.Black;

                    // Example: Height 60 with two 10-pixel strips gives (60 - 22) / 2 = 19, so the
                    // rail is drawn at y = 1 + 10 + 19 = 30.
                    int nHeightRest = (Height - 2 - m_nBaySize1 - m_nBaySize2) / 2;

                    g.DrawLine(penRail, 0, 1 + m_nBaySize1 + nHeightRest, Width, 1 + m_nBaySize1 + nHeightRest);
                    // END_WIDTH / 2 is integer division (2), so the 5-pixel cap spans y 28 to 32,
                    // centred on the rail.
                    g.FillRectangle(brushRailEnd, new Rectangle(0, 1 + m_nBaySize1 + nHeightRest - END_WIDTH / 2, END_WIDTH, END_WIDTH));
                    g.FillRectangle(brushRailEnd, new Rectangle(Width - END_WIDTH, 1 + m_nBaySize1 + nHeightRest - END_WIDTH / 2, END_WIDTH, END_WIDTH));
                    penRail.Dispose();
                }
                else if (m_nCraneDirection == 2 || m_nCraneDirection == 3)
                {
                    // The vertical layouts draw the same rail and caps with x and y swapped.
                    Pen penRail = new Pen(m_colorRail);
                    Brush brushRailEnd = Brushes.Black;

                    int nWidthRest = (Width - 2 - m_nBaySize1 - m_nBaySize2) / 2;

                    g.DrawLine(penRail, 1 + m_nBaySize1 + nWidthRest, 0, 1 + m_nBaySize1 + nWidthRest, Height);
                    g.FillRectangle(brushRailEnd, new Rectangle(1 + m_nBaySize1 + nWidthRest - END_WIDTH / 2, 0, END_WIDTH, END_WIDTH));
                    g.FillRectangle(brushRailEnd, new Rectangle(1 + m_nBaySize1 + nWidthRest - END_WIDTH / 2, Height - END_WIDTH, END_WIDTH, END_WIDTH));
                    penRail.Dispose();
                }
            }
            #endregion

            #region Paint Crane
            /// <summary>
            /// rectangleCrane is empty for directions outside 0 to 3, and then nothing is drawn;
            /// otherwise the body is drawn pressed only while a left press is on it.
            /// </summary>
            private void PaintCrane(Graphics g)
            {
                Rectangle rectCrane = rectangleCrane;
                if (!rectCrane.IsEmpty)
                {
                    DrawRectangle(g, m_colorCrane, rectCrane, m_nMouseClickCrane == MOUSE_LCLICK);
                    PaintWheel(g, rectCrane);
                }
            }

            /// <summary>
            /// Places four wheels just outside the two long edges of the crane, each inset by
            /// WHEEL_WIDTH from a crane end.
            /// </summary>
            private void PaintWheel(Graphics g, Rectangle rectCrane)
            {
                Rectangle rectWheel;

                if (m_nCraneDirection == 0 || m_nCraneDirection == 1)
                {
                    // With CraneSize 35, each wheel is 35 * 15 / 100 = 5 pixels long and 6 pixels
                    // thick, sitting in the 6-pixel band between the crane body and a bank strip.
                    int nHeight = (rectCrane.Width * WHEEL_HEIGHT_PERSENT) / 100;
                    rectWheel = new Rectangle(WHEEL_WIDTH + rectCrane.Left, rectCrane.Top - WHEEL_WIDTH, nHeight, WHEEL_WIDTH);
                    DrawRectangleBtn(g, Color.DimGray, rectWheel, false);
                    rectWheel = new Rectangle(rectCrane.Right - WHEEL_WIDTH - nHeight, rectCrane.Top - WHEEL_WIDTH, nHeight, WHEEL_WIDTH);
                    DrawRectangleBtn(g, Color.DimGray, rectWheel, false);
                    rectWheel = new Rectangle(WHEEL_WIDTH + rectCrane.Left, rectCrane.Bottom, nHeight, WHEEL_WIDTH);
                    DrawRectangleBtn(g, Color.DimGray, rectWheel, false);
                    rectWheel = new Rectangle(rectCrane.Right - WHEEL_WIDTH - nHeight, rectCrane.Bottom, nHeight, WHEEL_WIDTH);
                    DrawRectangleBtn(g, Color.DimGray, rectWheel, false);
                }
                else if (m_nCraneDirection == 2 || m_nCraneDirection == 3)
                {
                    int nWidth = (rectCrane.Height * WHEEL_HEIGHT_PERSENT) / 100;
                    rectWheel = new Rectangle(rectCrane.Left - WHEEL_WIDTH, rectCrane.Top + WHEEL_WIDTH, WHEEL_WIDTH, nWidth);
                    DrawRectangleBtn(g, Color.DimGray, rectWheel, false);
                    rectWheel = new Rectangle(rectCrane.Left - WHEEL_WIDTH, rectCrane.Bottom - WHEEL_WIDTH - nWidth, WHEEL_WIDTH, nWidth);
                    DrawRectangleBtn(g, Color.DimGray, rectWheel, false);
                    rectWheel = new Rectangle(rectCrane.Right, rectCrane.Top + WHEEL_WIDTH, WHEEL_WIDTH, nWidth);
                    DrawRectangleBtn(g, Color.DimGray, rectWheel, false);
                    rectWheel = new Rectangle(rectCrane.Right, rectCrane.Bottom - WHEEL_WIDTH - nWidth, WHEEL_WIDTH, nWidth);
                    DrawRectangleBtn(g, Color.DimGray, rectWheel, false);
                }

            }
            #endregion

            #region Paint Fork
        /// <summary>
        /// Signed arm offset in pixels: negative after stretching left, positive after stretching
        /// right, 0 when retracted; only OnTimerTick changes it.
        /// </summary>
        private int m_nArmPosition = 0;
            /// <summary>
            /// Draws the fork square, then the arm as a bar that grows from the fork centre toward
            /// the side picked by the sign of m_nArmPosition and the layout.
            /// </summary>
            private void PaintFork(Graphics g)
            {
                Rectangle rectFork = rectangleFork;
                if (!rectFork.IsEmpty && rectFork.Width > 0 && rectFork.Height > 0)
                {
                    DrawRectangleBtn(g, m_colorFlate, rectFork, false);
                    DrawString(g, rectFork);
                }

                // A retracted arm is not drawn at all, so only the fork is visible.
                if (m_nArmPosition == 0)
                    return;

                // The base arm is the fork narrowed by WHEEL_WIDTH and shortened to 70 percent: a
                // 17-pixel fork gives an 11 × 11 bar inset 3 pixels from the fork's left edge and
                // 3 pixels from its top.
                int nForkArmWidth = rectFork.Width - WHEEL_WIDTH;
                int nForkArmHeight = (rectFork.Height * FORK_ARM_PERSENT) / 100;
                int nForkLeft = rectFork.Left + FORK_ARM_SPACE;
                int nForkTop = rectFork.Top + ((rectFork.Height - nForkArmHeight) / 2);

                // Direction 0 grows a negative arm upward toward bank 2 and a positive arm
                // downward toward bank 1; direction 1 reverses this, and directions 2 and 3 do the
                // same along x.
                if (m_nCraneDirection == 0)
                {
                    if (m_nArmPosition < 0)
                    {
                        // Example: arm -10 on a bar at top 24 and height 11 moves the top to 14
                        // and the height to 21, so the bar reaches 10 pixels further toward bank
                        // 2.
                        nForkTop += m_nArmPosition;
                        nForkArmHeight -= m_nArmPosition;
                    }
                    else if (m_nArmPosition > 0)
                        nForkArmHeight += m_nArmPosition;
                }
                else if (m_nCraneDirection == 1)
                {
                    if (m_nArmPosition < 0)
                    {
                        nForkArmHeight -= m_nArmPosition;
                    }
                    else if (m_nArmPosition > 0)
                    {
                        nForkTop -= m_nArmPosition;
                        nForkArmHeight += m_nArmPosition;
                    }
                }
                else if (m_nCraneDirection == 2)
                {
                    if (m_nArmPosition < 0)
                    {
                        nForkLeft += m_nArmPosition;
                        nForkArmWidth -= m_nArmPosition;
                    }
                    else if (m_nArmPosition > 0)
                        nForkArmWidth += m_nArmPosition;
                }
                else if (m_nCraneDirection == 3)
                {
                    if (m_nArmPosition < 0)
                    {
                        nForkArmWidth -= m_nArmPosition;
                    }
                    else if (m_nArmPosition > 0)
                    {
                        nForkLeft -= m_nArmPosition;
                        nForkArmWidth += m_nArmPosition;
                    }
                }

                // The bar is drawn only when both sides are positive.
                if (nForkArmWidth > 0 && nForkArmHeight > 0)
                {
                    DrawRectangle(g, Color.DimGray, new Rectangle(nForkLeft, nForkTop, nForkArmWidth, nForkArmHeight), false);
                }
            }
            #endregion

            #region PaintPallet
            /// <summary>
            /// rectanglePallet is empty when there is no pallet, so nothing is drawn and the pallet
            /// cannot be hit.
            /// </summary>
            private void PaintPallet(Graphics g)
            {
                Rectangle rectPallet = rectanglePallet;

                if (!rectPallet.IsEmpty)
                    DrawPallet(g, m_pallet, rectPallet, m_colorFlate);

            }
            #endregion
        
        #endregion
    
    
            #region Get / Set

            #region  Normal Value

            /// <summary>
            /// Only 0 to 3 match a layout branch; other values leave the bay, rail, crane, fork and
            /// pallet code with nothing to draw. Changing it repaints but does not rerun the
            /// minimum-size check.
            /// </summary>
            public int  ScDirection
            {
                get { return m_nCraneDirection; }
                set
                {
                    if (m_nCraneDirection == value)
                        return;

                    m_nCraneDirection = value;
                    RefreshControl();
                }
            }

            /// <summary>
            /// The new size affects BayHeight, MinBay and the fork and pallet squares on the next
            /// paint.
            /// </summary>
            public int CraneSize
            {
                get { return m_nCraneSize; }
                set
                {
                    if (m_nCraneSize == value)
                        return;

                    m_nCraneSize = value;
                    RefreshControl();
                }
            }

            /// <summary>
            /// Shrinking disposes and drops stored cells beyond the new count; Position is left
            /// unchanged.
            /// </summary>
            public int  BayCount
            {
                get { return m_nBayCount ; }
                set
                {
                    if (m_nBayCount == value)
                        return;

                    m_nBayCount = value;
                    ResetBay();
                    RefreshControl();
                }
            }

             /// <summary>
             /// Shrinking disposes and drops stored cells above the new level count.
             /// </summary>
             public int LevelCount
             {
                 get { return m_nLevelCount; }
                 set 
                 {
                     if (m_nLevelCount == value)
                         return;

                     m_nLevelCount = value;
                     ResetLevel();
                     RefreshControl();
                 }
             }

            /// <summary>
            /// Adds a blank slot before bay 1; the crane pixel Position stays the same, so
            /// BayPosition may read differently afterwards.
            /// </summary>
            public bool EmptyBayStart
            {
                get { return m_bEmptyBayStart; }
                set
                {
                    if (m_bEmptyBayStart == value)
                        return;

                    m_bEmptyBayStart = value;
                    RefreshControl();
                }
            }

            public bool EmptyBayEnd
            {
                get { return m_bEmptyBayEnd; }
                set
                {
                    if (m_bEmptyBayEnd == value)
                        return;

                    m_bEmptyBayEnd = value;
                    RefreshControl();
                }
            }

            /// <summary>
            /// The bay number of the cell being clicked; it is non-zero only between the press and
            /// the end of OnMouseUp, which includes the BayMouseClick handlers.
            /// </summary>
            public int BayClick
            {
                get { return m_nBayClick; }
            }
          
            /// <summary>
            /// Depth of the bank 2 strip; it also moves the rail, crane and fork, which are laid
            /// out between the two strips.
            /// </summary>
            public int  BaySize1
            {
                get { return m_nBaySize1; }
                set
                {
                    if (m_nBaySize1 == value)
                        return;

                    m_nBaySize1 = value;
                    RefreshControl();
                }
            }

            /// <summary>
            /// Depth of the bank 1 strip against the far edge.
            /// </summary>
            public int  BaySize2
            {
                get { return m_nBaySize2; }
                set
                {
                    if (m_nBaySize2 == value)
                        return;

                    m_nBaySize2 = value;
                    RefreshControl();
                }
            }



            /// <summary>
            /// Length of one bay along the rail: the rail span minus both END_WIDTH margins,
            /// divided by the bay count plus any empty slots. When the crane is longer than that
            /// share, the excess becomes MinBay and is spread back over the slots.
            /// </summary>
            [System.ComponentModel.Browsable(false)]
            public float BayHeight
            {
                get
                {
                    float fHeight = 0;
                    // Example: Width 210 and 10 bays give 200 / 10 = 20; CraneSize 35 makes MinBay
                    // 15, and 20 - 15 / 10 = 18.5, so the ten bays span 185 pixels and the crane
                    // at bay 10 still ends inside the rail.
                    if (m_nCraneDirection == 0 || m_nCraneDirection == 1)
                        fHeight = (Width - END_WIDTH * 2) / ((float)(m_nBayCount + (m_bEmptyBayStart ? 1 : 0) + (m_bEmptyBayEnd ? 1 : 0)));
                    else if (m_nCraneDirection == 2 || m_nCraneDirection == 3)
                        fHeight = (Height - END_WIDTH * 2) / ((float)(m_nBayCount + (m_bEmptyBayStart ? 1 : 0) + (m_bEmptyBayEnd ? 1 : 0)));

                    // Reading this property rewrites MinBay, which is why the bay rectangle code
                    // calls it first.
                    MinBay = m_nCraneSize - fHeight;

                    // When the crane fits inside one share (for example Width 410 gives 40 > 35),
                    // MinBay is reset to 0 and the share is used as is.
                    if (MinBay > 0)
                        fHeight -= MinBay / (m_nBayCount + (m_bEmptyBayStart ? 1 : 0) + (m_bEmptyBayEnd ? 1 : 0));
                    else
                        MinBay = 0;

                    return fHeight;
                }
            }

            private float StartBaySize
            {
                get { return m_bEmptyBayStart ? BayHeight : 0; }
            }

            
            /// <summary>
            /// Raw crane offset in pixels; BayPosition and SetValue convert bay numbers into this
            /// value.
            /// </summary>
            public int Position
            {
                get { return m_nPosition; }
                set
                {
                    if (m_nPosition == value)
                        return;

                    m_nPosition = value;
                    RefreshControl();
                }
            }

          
            /// <summary>
            /// Converts between bay numbers and the pixel Position using BayHeight, with the empty
            /// start slot counted as bay 0.
            /// </summary>
            public int BayPosition
            {
                get
                {
                    // Example with BayHeight 18.5: Position 18 gives (18 + 1) / 18.5 = 1.03, which
                    // truncates to 1, plus 1 is bay 2; the +1 pixel absorbs the truncation from
                    // the setter, which stored 18 for bay 2.
                    if (m_nPosition < 0)
                        return 0;
                    else
                        return (int)((m_nPosition + 1) / BayHeight) + 1 - (m_bEmptyBayStart ? 1 : 0);
                }
                set
                {
                    // Values above BayCount plus the empty start slot, or below 0, are ignored; 0
                    // is accepted and maps to one bay before bay 1.
                    if (value > m_nBayCount + (m_bEmptyBayStart ? 1 : 0))
                        return;
                    else if (value < 0)
                        return;

                    // Setting through Position means no refresh happens when the pixel value is
                    // unchanged.
                    Position = (int)(BayHeight * (value - 1 + (m_bEmptyBayStart ? 1 : 0)));
                }
          }

            /// <summary>
            /// Percentage used for the fork side; the pallet uses 65 percent of this in turn.
            /// </summary>
            public int  FlateSizePersent
            {
                get { return m_nFlateSizePersent; }
                set
                {
                    if (m_nFlateSizePersent == value)
                        return;

                    m_nFlateSizePersent = value;
                    RefreshControl();
                }
            }

            /// <summary>
            /// OnTimerTick reads this on each tick, so a running arm moves toward the new limit.
            /// </summary>
            public int  MaxStretchSize
            {
                get { return m_nMaxStretchSize; }
                set
                {
                    if (m_nMaxStretchSize == value)
                        return;

                    m_nMaxStretchSize = value;
                    RefreshControl();
                }
            }

            /// <summary>
            /// The timer is started on every change, including clearing the flag, so the arm also
            /// retracts.
            /// </summary>
            public bool ForkStretchLeft
            {
                get { return m_bForkStretchLeft; }
                set
                {
                    if (m_bForkStretchLeft == value)
                        return;

                    m_bForkStretchLeft = value;
                    // From another thread the timer start is posted to the UI thread, so the timer
                    // is not touched directly; before the handle exists it starts here.
                    if (InvokeRequired)
                        BeginInvoke((MethodInvoker)m_timer.Start);
                    else
                        m_timer.Start();
                    RefreshControl();
                }
            }

            public bool ForkStretchRight
            {
                get { return m_bForkStretchRight; }
                set
                {
                    if (m_bForkStretchRight == value)
                        return;

                    m_bForkStretchRight = value;
                    // Same UI-thread handling of the timer start as ForkStretchLeft.
                    if (InvokeRequired)
                        BeginInvoke((MethodInvoker)m_timer.Start);
                    else
                        m_timer.Start();
                    RefreshControl();
                }
            }

            /// <summary>
            /// Exposes the shared Pallet instance itself, not a copy; it is hidden from the
            /// designer's property grid.
            /// </summary>
            [System.ComponentModel.Browsable(false)]
            public Pallet Pallet
            {
                get { return m_pallet; }
            }

            /// <summary>
            /// Goes through the pallet's Contain property, which decides whether rectanglePallet is
            /// empty.
            /// </summary>
            public bool PalletContain
            {
                get { return m_pallet.Contain; }
                set
                {
                    if (m_pallet.Contain == value)
                        return;
                    m_pallet.Contain = value;
                    RefreshControl();
                }
            }

            /// <summary>
            /// Reads and writes the pallet's colour and repaints only on a change.
            /// </summary>
            public Color ColorPallet
            {
                get { return m_pallet.color; }
                set
                {
                    if (m_pallet.color == value)
                        return;
                    m_pallet.color = value;
                    RefreshControl();
                }
            }

            public Color ColorCrane
            {
                get { return m_colorCrane; }
                set
                {
                    if (m_colorCrane == value)
                        return;

                    m_colorCrane = value;
                    RefreshControl();
                }
            }

            public Color ColorRail
            {
                get { return m_colorRail; }
                set
                {
                    if (m_colorRail == value)
                        return;

                    m_colorRail = value;
                    RefreshControl();
                }
            }

            public Color ColorFlate
            {
                get { return m_colorFlate; }
                set
                {
                    if (m_colorFlate == value)
                        return;
                    m_colorFlate = value;
                    RefreshControl();
                }
            }

            /// <summary>
            /// Default colour for shelf cells; it is copied into each new item at creation, so
            /// existing items keep their colour.
            /// </summary>
            public Color ColorBay
            {
                get { return m_colorBay; }
                set
                {
                    if (m_colorBay == value)
                        return;

                    m_colorBay = value;
                    RefreshControl();
                }
            }

            #endregion

            #region  Reference Values
            /// <summary>
            /// Crane body rectangle: CraneSize long along the rail and spanning the gap between the
            /// bank strips minus a WHEEL_WIDTH band on each side for the wheels; empty for
            /// directions outside 0 to 3.
            /// </summary>
            [System.ComponentModel.Browsable(false)]
            public Rectangle rectangleCrane
            {
                get
                {
                    Rectangle rectCrane = new Rectangle();
                    int nWidth, nHeight;

                    if (m_nCraneDirection == 0 || m_nCraneDirection == 1)
                    {
                        nWidth = m_nCraneSize;
                        // Example: Height 60 with two 10-pixel strips gives 60 - 34 = 26 pixels,
                        // with the body starting at y = 10 + 1 + 6 = 17.
                        nHeight = Height  - (m_nBaySize1 + m_nBaySize2 + 2 + (WHEEL_WIDTH * 2));

                        // Direction 1 measures Position from the right edge, so the crane's right
                        // edge sits END_WIDTH + Position in from it.
                        if (m_nCraneDirection == 0)
                            rectCrane = new Rectangle(END_WIDTH + m_nPosition, m_nBaySize1 + 1 + WHEEL_WIDTH, nWidth, nHeight);
                        else
                            rectCrane = new Rectangle(Width - (END_WIDTH + m_nPosition + nWidth), m_nBaySize1 + 1 + WHEEL_WIDTH, nWidth, nHeight);

                    }
                    else if (m_nCraneDirection == 2 || m_nCraneDirection == 3)
                    {
                        nHeight = m_nCraneSize;
                        nWidth = Width - (m_nBaySize1 + m_nBaySize2 + 2 + (WHEEL_WIDTH * 2));

                        if (m_nCraneDirection == 2)
                            rectCrane = new Rectangle(m_nBaySize1 + 1 + WHEEL_WIDTH, END_WIDTH + m_nPosition, nWidth, nHeight);
                        else
                            rectCrane = new Rectangle(m_nBaySize1 + 1 + WHEEL_WIDTH, Height - (END_WIDTH + m_nPosition + nHeight), nWidth, nHeight);
                    }

                    return rectCrane;
                }
            }

            /// <summary>
            /// Fork square: FlateSizePersent of the crane size, centred on the crane along the rail
            /// and in the gap across it, shrunk to the gap if the gap is smaller.
            /// </summary>
            [System.ComponentModel.Browsable(false)]
            public Rectangle rectangleFork
            {
                get
                {
                    Rectangle rectFork = new Rectangle();
                    int nWidthWarp, nHeightWarp, nLeftPos, nTopPos, nForkLeft, nForkTop;

                    if (m_nCraneDirection == 0 || m_nCraneDirection == 1)
                    {
                        // Example: CraneSize 35 at 50 percent gives 17, and the fork starts 5 +
                        // Position + (35 - 17) / 2 = 14 + Position from the start edge.
                        nWidthWarp = (m_nCraneSize * m_nFlateSizePersent) / 100;
                        nLeftPos = END_WIDTH + m_nPosition + ((m_nCraneSize - nWidthWarp) / 2);
                        nTopPos = Height - (m_nBaySize1 + m_nBaySize2 + 2);
                        nForkLeft = 0;
                        nForkTop = 0;
                        // Squaring: a gap of 38 against a side of 17 gives a vertical offset of
                        // (38 - 17) / 2 = 10, so the fork spans 17 × 17 starting at y = 10 + 10 +
                        // 1 = 21, centred in the gap.
                        if (nWidthWarp > nTopPos)
                        {
                            nForkLeft = (nWidthWarp - nTopPos) / 2;
                            nWidthWarp = nTopPos;
                        }
                        else if (nTopPos > nWidthWarp)
                        {
                            nForkTop = (nTopPos - nWidthWarp) / 2;
                            nTopPos = nWidthWarp;
                        }
                        nForkTop = m_nBaySize1 + nForkTop + 1;

                        if (m_nCraneDirection == 0)
                            rectFork = new Rectangle(nLeftPos + nForkLeft, nForkTop, nWidthWarp, nTopPos);
                        else
                            rectFork = new Rectangle(Width - (nLeftPos + nForkLeft + nWidthWarp), nForkTop, nWidthWarp, nTopPos);
                    }
                    else if (m_nCraneDirection == 2 || m_nCraneDirection == 3)
                    {
                        // The vertical layouts repeat the same squaring with x and y swapped,
                        // where nLeftPos holds the gap width and then the side.
                        nHeightWarp = (m_nCraneSize * m_nFlateSizePersent) / 100;
                        nTopPos = END_WIDTH + m_nPosition + ((m_nCraneSize - nHeightWarp) / 2);
                        nLeftPos = Width - (m_nBaySize1 + m_nBaySize2 + 2);
                        nForkLeft = 0;
                        nForkTop = 0;
                        if (nLeftPos > nHeightWarp)
                        {
                            nForkLeft = (nLeftPos - nHeightWarp) / 2;
                            nLeftPos = nHeightWarp;
                        }
                        else if (nHeightWarp > nLeftPos)
                        {
                            nForkTop = (nHeightWarp - nLeftPos) / 2;
                            nHeightWarp = nLeftPos;
                        }

                        // The fork is pushed past the bank 2 strip plus the 1-pixel separator.
                        nForkLeft = m_nBaySize1 + 1 + nForkLeft;

                        if (m_nCraneDirection == 2)
                            rectFork = new Rectangle(nForkLeft, nTopPos + nForkTop, nLeftPos, nHeightWarp);
                        else
                            rectFork = new Rectangle(nForkLeft, Height - (nTopPos + nForkTop + nHeightWarp), nLeftPos, nHeightWarp);
                    }
                    return rectFork;
                }
            }

            /// <summary>
            /// Pallet square: 65 percent of the fork size, centred like the fork and then shifted
            /// by m_nArmPosition so it rides on the moving arm.
            /// </summary>
            [System.ComponentModel.Browsable(false)]
            public Rectangle rectanglePallet
            {
                get
                {
                    Rectangle rectPallet = new Rectangle();

                    // With no pallet, the returned rectangle is empty, which both painting and hit
                    // testing treat as nothing to draw or hit.
                    if (!m_pallet.Contain)
                        return rectPallet;

                    int nWidthWarp, nHeightWarp, nLeftPos, nTopPos, nPalletLeft, nPalletTop;

                    if (m_nCraneDirection == 0 || m_nCraneDirection == 1)
                    {
                        // Example: 35 * 50 * 65 / 10000 = 11 pixels, at 5 + Position + 12 along
                        // the rail and y = 10 + 13 + 1 = 24 in a 38-pixel gap, the same spot as
                        // the arm bar.
                        nWidthWarp = (m_nCraneSize * m_nFlateSizePersent * PALLET_SIZE_PERSENT) / 10000;
                        nLeftPos = END_WIDTH + m_nPosition + ((m_nCraneSize - nWidthWarp) / 2);
                        nTopPos = Height - (m_nBaySize1 + m_nBaySize2 + 2);
                        nPalletLeft = 0;
                        nPalletTop = 0;
                        if (nWidthWarp > nTopPos)
                        {
                            nPalletLeft = (nWidthWarp - nTopPos) / 2;
                            nWidthWarp = nTopPos;
                        }
                        else if (nTopPos > nWidthWarp)
                        {
                            nPalletTop = (nTopPos - nWidthWarp) / 2;
                            nTopPos = nWidthWarp;
                        }
                        nPalletTop = m_nBaySize1 + nPalletTop + 1;
                        // The shift mirrors PaintFork: in direction 0 a negative arm moves the
                        // pallet toward bank 2, while direction 1 flips the sign.
                        if (m_nArmPosition != 0)
                        {
                            if (m_nCraneDirection == 0)
                                nPalletTop += m_nArmPosition;
                            else
                                nPalletTop -= m_nArmPosition;
                        }

                        if (m_nCraneDirection == 0)
                            rectPallet = new Rectangle(nLeftPos + nPalletLeft, nPalletTop, nWidthWarp, nTopPos);
                        else
                            rectPallet = new Rectangle(Width - (nLeftPos + nPalletLeft + nWidthWarp), nPalletTop, nWidthWarp, nTopPos);
                    }
                    else if (m_nCraneDirection == 2 || m_nCraneDirection == 3)
                    {
                        // Vertical layouts size and centre the pallet the same way with the axes
                        // swapped.
                        nHeightWarp = (m_nCraneSize * m_nFlateSizePersent * PALLET_SIZE_PERSENT) / 10000;
                        nTopPos = END_WIDTH + m_nPosition + ((m_nCraneSize - nHeightWarp) / 2);
                        nLeftPos = Width - (m_nBaySize1 + m_nBaySize2 + 2);
                        nPalletLeft = 0;
                        nPalletTop = 0;
                        if (nLeftPos > nHeightWarp)
                        {
                            nPalletLeft = (nLeftPos - nHeightWarp) / 2;
                            nLeftPos = nHeightWarp;
                        }
                        else if (nHeightWarp > nLeftPos)
                        {
                            nPalletTop = (nHeightWarp - nLeftPos) / 2;
                            nHeightWarp = nLeftPos;
                        }
               
                        nPalletLeft = m_nBaySize1+1 + nPalletLeft;
                        // Directions 2 and 3 shift the pallet across x, matching the arm growth in
                        // PaintFork.
                        if (m_nArmPosition != 0)
                        {
                            if (m_nCraneDirection == 2)
                                nPalletLeft += m_nArmPosition;
                            else
                                nPalletLeft -= m_nArmPosition;
                        }

                        if (m_nCraneDirection == 2)
                            rectPallet = new Rectangle(nPalletLeft, nTopPos + nPalletTop, nLeftPos, nHeightWarp);
                        else
                            rectPallet = new Rectangle(nPalletLeft, Height - (nTopPos + nPalletTop + nHeightWarp), nLeftPos, nHeightWarp);
                    }

                    return rectPallet;
                }
            }

            #endregion

            #endregion

            /// <summary>
            /// While locked, the display text reads "L", while the setter still stores into the
            /// base value, so unlocking shows the earlier text again.
            /// </summary>
            public override string TextDisplay
            {
                get
                {
                    return m_bLock ? "L" : base.TextDisplay;
                }
                set
                {
                    base.TextDisplay = value;
                }
            }

            /// <summary>
            /// Red while locked; an assigned colour is kept in the base value and shows again after
            /// unlocking.
            /// </summary>
            public override Color ForeColor
            {
                get
                {
                    return m_bLock ? Color.Red : base.ForeColor;
                }
                set
                {
                    base.ForeColor = value;
                }
            }

            /// <summary>
            /// Turning refresh back on issues one RefreshControl, so changes made while it was off
            /// become visible at once.
            /// </summary>
            public bool AutoRefresh
            {
                get
                {
                    return m_bAutoRefresh;
                }
                set
                {
                    if (m_bAutoRefresh == value)
                        return;

                    m_bAutoRefresh = value;
                    if (m_bAutoRefresh)
                        RefreshControl();
                }
            }

        }
}
