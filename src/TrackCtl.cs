/*
 * Draws a conveyor track cell that can show a pallet square, two rectangular stations and two
 * triangular markers, and turns mouse presses on the pallet into an OnPalletMouseClick event.
 * Worker threads push state through SetValue, which moves itself onto the UI thread. Layout comes
 * from the many Sto and Ret properties, each of which calls RefreshControl only when its value
 * changes. OnPaint draws the background first, then the pallet, the enabled stations and the text,
 * so later items cover earlier ones. Press state lives in two fields, one on the Pallet object and
 * one for the track, and mouse down, move and up advance them together.
 */
using System.Drawing;
using System.Windows.Forms;
using System.ComponentModel;


namespace FentaRex
{
    /// <summary>
    /// Builds on UnitCtl for its mouse state constants, its drawing helpers and RefreshControl. The
    /// pallet and track press states each hold one of those constants.
    /// </summary>
    public class TrackCtl : UnitCtl
    {
        // 트랙에 의해서 변경된 팔레트
        // 팔레트에 들어있으면 track ctl에 점 표시
        public const int PALLET_CONTAIN_SPACE = 2;
        /// <summary>
        /// Percentage of the inner length along the track axis offered to the pallet before the
        /// square is clamped to the cross axis. The margin constant above is taken off both sides
        /// first.
        /// </summary>
        public const int PALLET_CONTAIN_PERSENT = 60;
        public const int STN_SPACE = 2;

        /// <summary>
        /// Raised from OnMouseUp when a left or right press that began on the pallet ends while
        /// still in its pressed state.
        /// </summary>
        public event MouseEventHandler OnPalletMouseClick = null;

        // 팔레트
        private int m_nTrackDirection = 0;
        /// <summary>
        /// Created in the constructor with RefreshControl as its callback. Setting Pallet.Contain
        /// or Pallet.color through their properties therefore refreshes this control.
        /// </summary>
        private Pallet m_pallet = null;

        // 스테이션
        private bool m_bBeStoStn = false;
        /// <summary>
        /// Each Be flag, this one and the one above included, decides whether OnPaint draws that
        /// station or marker at all. The matching Ready flag only picks its colour.
        /// </summary>
        private bool m_bBeRetStn = false;
        private bool m_bBeStoHs = false;
        private bool m_bBeRetHs = false;

        /// <summary>
        /// Set together by SetValue or one at a time by the Ready properties. True picks the lit
        /// colour (green, yellow, pink and orange, in field order) and false picks gray.
        /// </summary>
        private bool m_bStoStnReady = false;
        private bool m_bRetStnReady = false;
        private bool m_bStoHsReady = false;
        private bool m_bRetHsReady = false;
        
        /// <summary>
        /// Position and size, in client pixels, of each station box and marker box. A width or
        /// height of zero makes the matching Paint method draw nothing.
        /// </summary>
        private int m_nStoStnL = 0;
        private int m_nStoStnT = 0;
        private int m_nStoStnWidth = 0;
        private int m_nStoStnHeight = 0;

        private int m_nRetStnL = 0;
        private int m_nRetStnT = 0;
        private int m_nRetStnWidth = 0;
        private int m_nRetStnHeight = 0;
        
        private int m_nStoHsL = 0;
        private int m_nStoHsT = 0;
        private int m_nStoHsWidth = 0;
        private int m_nStoHsHeight = 0;
        /// <summary>
        /// Picks the triangle orientation in PaintStoHs: values 1 to 4 choose a shape and any other
        /// value draws nothing. The default of 1 matches the DefaultValue attribute on the
        /// property.
        /// </summary>
        private int m_nStoHsDirection = 1;

        private int m_nRetHsL = 0;
        private int m_nRetHsT = 0;
        private int m_nRetHsWidth = 0;
        private int m_nRetHsHeight = 0;
        /// <summary>
        /// Same meaning as m_nStoHsDirection, used by PaintRetHs.
        /// </summary>
        private int m_nRetHsDirection = 1;

        // Lock
        // Auto 상태에서, Mid Controller에서는 Lock이 True이면, 이적재를 TrackMgr에 요청안함
        private bool m_bLock = false;

        // Priority
        // TrackMgr Alg시, Save Conveyor(305)가 Priority True이면, 305 Stocker -> ConveyorCellLineCrossd로 Test하는 부분을 스킵
        // Plan Line에서 이동이 가능하도록. 304도 Cell Line으로 Pallet 이동을 막고 있으나, 막지 않아도 POP의 y가 Max값이고, 304없음.
        private bool m_bProperty = false;

        // 마우스 클릭 상태
        // 0 : None
        // 1 : mouse move
        // 2 : left click
        // 3 : right click
        private int m_nMouseClickTrack = MOUSE_NOTCLICK;

        /// <summary>
        /// Creates the pallet first, because OnPaint, the mouse handlers and the pallet properties
        /// all read m_pallet without a null check.
        /// </summary>
        public TrackCtl()
            : base()
        {
            m_pallet = new Pallet(RefreshControl);
            // This empty handler means raising the event in OnMouseUp never meets null, even with
            // no subscribers.
            OnPalletMouseClick = delegate { };
        }

        //-----------------------------------------------
        // 다른 thread에서 mainthread로 값 변경 요청하기 위한 함수들
        public void SetValue(Color colorBack, bool bContain, Color colorPallet, bool bSrcStnReady, bool bDstStnReady, bool bSrcHsReady, bool bDstHsReady)
        {
            // Called off the UI thread, the method queues a call to itself with the same arguments
            // through BeginInvoke and returns at once. That queued call runs on the UI thread and
            // takes the else branch.
            if (InvokeRequired)
            {
                MethodInvoker m = delegate { SetValue(colorBack, bContain, colorPallet, bSrcStnReady, bDstStnReady, bSrcHsReady, bDstHsReady); };
                BeginInvoke(m);
            }
            else
            {
                // Skips the redraw when nothing differs. Src maps to Sto and Dst maps to Ret, for
                // both the stations and the markers.
                if (colorBack == BackColor && bContain == m_pallet.m_bContain && m_pallet.m_color == colorPallet
                    && bSrcStnReady == m_bStoStnReady && bDstStnReady == m_bRetStnReady
                    && bSrcHsReady == m_bStoHsReady && bDstHsReady == m_bRetHsReady)
                    return;

                BackColor = colorBack;
                // Writes the pallet fields directly instead of going through the Contain and color
                // properties. The pallet's callback therefore does not fire, and the single
                // RefreshControl below covers all seven changes.
                m_pallet.m_bContain = bContain;
                m_pallet.m_color = colorPallet;
                m_bStoStnReady = bSrcStnReady;
                m_bRetStnReady = bDstStnReady;
                m_bStoHsReady = bSrcHsReady;
                m_bRetHsReady = bDstHsReady;

                RefreshControl();
            }
        }

        /// <summary>
        /// A set lock makes TextDisplay return "L" and ForeColor return red, and it outranks the
        /// priority flag. Neither this method nor SetPriority checks InvokeRequired, unlike
        /// SetValue.
        /// </summary>
        public void SetLock(bool bLock)
        {
            if (m_bLock == bLock)
                return;
            
            m_bLock = bLock;
            RefreshControl();
        }

        /// <summary>
        /// Stored in m_bProperty. While Lock is false, a true value makes TextDisplay return "S"
        /// and ForeColor return green.
        /// </summary>
        public void SetPriority(bool bProperty)
        {
            if (m_bProperty == bProperty)
                return;

            m_bProperty = bProperty;
            RefreshControl();
        }

        //-----------------------------------------------
        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);

            // Skips all drawing when the control has no area.
            if (Width <= 0 || Height <= 0)
                return;

            // The track is drawn pressed only while a left press is held with the cursor inside.
            // LCLICKOUT, a right press and no press all draw it unpressed.
            DrawRectangleBtn(e.Graphics, BackColor, ClientRectangle, m_nMouseClickTrack == MOUSE_LCLICK);

            // Order matters: the pallet and stations go over the background, and the text goes
            // last on top of them.
            PaintPallet(e.Graphics);

            if (m_bBeStoStn)
                PaintStoStn(e.Graphics);
            if (m_bBeRetStn)
                PaintRetStn(e.Graphics);
            if (m_bBeStoHs)
                PaintStoHs(e.Graphics);
            if (m_bBeRetHs)
                PaintRetHs(e.Graphics);

            DrawString(e.Graphics, ClientRectangle);
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);

            // Any button other than left, the middle one included, is stored as a right press. The
            // pallet is tested first, so a press on the pallet square marks only the pallet and
            // leaves the track state untouched.
            bool bLeftClick = e.Button == MouseButtons.Left;
            bool bPaint = false;
            Rectangle rectMousePoint = new Rectangle(e.Location, new Size(1, 1));
            if (PalletMouseDown(rectMousePoint, bLeftClick))
                bPaint = true;
            else if (TrackMouseDown(rectMousePoint, bLeftClick))
                bPaint = true;

            if (bPaint)
                RefreshControl();
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            base.OnMouseUp(e);

            // Only one state is acted on per release, and the pallet comes first. A pallet press
            // still in LCLICK or RCLICK raises OnPalletMouseClick. A left press that was dragged
            // off (LCLICKOUT) is cleared without raising the event and without a refresh, because
            // OnMouseMove already refreshed when the cursor left.
            if (m_pallet.m_nMouseClick == MOUSE_LCLICK || m_pallet.m_nMouseClick == MOUSE_RCLICK)
            {
                m_pallet.m_nMouseClick = MOUSE_NOTCLICK;
                OnPalletMouseClick(this, e);
                RefreshControl();
            }
            else if (m_nMouseClickTrack == MOUSE_LCLICK || m_nMouseClickTrack == MOUSE_RCLICK)
            {
                m_nMouseClickTrack = MOUSE_NOTCLICK;
                RefreshControl();
            }
            else if (m_pallet.m_nMouseClick == MOUSE_LCLICKOUT || m_nMouseClickTrack == MOUSE_LCLICKOUT)
            {
                m_pallet.m_nMouseClick = MOUSE_NOTCLICK;
                m_nMouseClickTrack = MOUSE_NOTCLICK;
            }
        }

        /// <summary>
        /// Tracks whether a held left press is still over its target. Leaving switches LCLICK to
        /// LCLICKOUT, returning switches it back, and each switch refreshes once. A right press or
        /// no press is ignored. WinForms keeps sending moves to the control while a button is held,
        /// so the cursor can be reported outside it.
        /// </summary>
        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);

            Rectangle rectMousePoint = new Rectangle(e.Location, new Size(1, 1));
            bool bPaint = false;

            if (m_pallet.m_nMouseClick != MOUSE_NOTCLICK && m_pallet.m_nMouseClick != MOUSE_RCLICK)
            {
                // Example: with the pallet square at (2,2,36,36), a drag to (50,10) misses it, so
                // the state becomes LCLICKOUT and a release there raises no event.
                if (rectMousePoint.IntersectsWith(rectanglePallet))
                {
                    if (m_pallet.m_nMouseClick == MOUSE_LCLICK) return;
                    m_pallet.m_nMouseClick = MOUSE_LCLICK;
                    bPaint = true;
                }
                else
                {
                    if (m_pallet.m_nMouseClick == MOUSE_LCLICKOUT) return;
                    m_pallet.m_nMouseClick = MOUSE_LCLICKOUT;
                    bPaint = true;
                }
            }
            else if (m_nMouseClickTrack != MOUSE_NOTCLICK && m_nMouseClickTrack != MOUSE_RCLICK)
            {
                // The track target is the whole client area, so only leaving the control counts as
                // out.
                if (rectMousePoint.IntersectsWith(ClientRectangle))
                {
                    if (m_nMouseClickTrack == MOUSE_LCLICK) return;
                    m_nMouseClickTrack = MOUSE_LCLICK;
                    bPaint = true;
                }
                else
                {
                    if (m_nMouseClickTrack == MOUSE_LCLICKOUT) return;
                    m_nMouseClickTrack = MOUSE_LCLICKOUT;
                    bPaint = true;
                }
            }

            if (bPaint)
                RefreshControl();
        }

        /// <summary>
        /// A mouse-down point normally lies inside the client area, so this normally returns true
        /// and records the press on the track.
        /// </summary>
        private bool TrackMouseDown(Rectangle rectMousePoint, bool bLeftClick)
        {
            if (rectMousePoint.IntersectsWith(ClientRectangle))
            {
                if (bLeftClick) m_nMouseClickTrack = MOUSE_LCLICK;
                else m_nMouseClickTrack = MOUSE_RCLICK;
                return true;
            }
            return false;
        }

        /// <summary>
        /// An absent pallet cannot be pressed. With a track direction outside 1 to 5 the pallet
        /// rectangle is empty, and no point intersects it.
        /// </summary>
        private bool PalletMouseDown(Rectangle rectMousePoint, bool bLeftClick)
        {
            if (!m_pallet.Contain) return false;

            if (rectMousePoint.IntersectsWith(rectanglePallet))
            {
                if (bLeftClick) m_pallet.m_nMouseClick = MOUSE_LCLICK;
                else m_pallet.m_nMouseClick = MOUSE_RCLICK;
                return true;
            }
            return false;
        }

        /// <summary>
        /// Draws nothing when no pallet is present or when the track direction yields an empty
        /// rectangle.
        /// </summary>
        private void PaintPallet(Graphics g)
        {
            if (!m_pallet.Contain)
                return;

            Rectangle rectPallet = rectanglePallet;
            if (!rectPallet.IsEmpty)
            {
                DrawPallet(g, m_pallet, rectPallet);
            }
        }

        private void PaintStoStn(Graphics g)
        {
            // A station is a filled rectangle at the configured position, green when ready and
            // gray otherwise.
            if (StoStnWidth == 0 || StoStnHeight == 0)
                return;
             
            Rectangle rectStation = new Rectangle(StoStnL, StoStnT, StoStnWidth, StoStnHeight);
            DrawRectangle(g, m_bStoStnReady ? Color.Green : Color.Gray, rectStation, true);
        }

        /// <summary>
        /// Same as PaintStoStn, but yellow when ready.
        /// </summary>
        private void PaintRetStn(Graphics g)
        {
            if (RetStnWidth == 0 || RetStnHeight == 0)
                return;
            

            Rectangle rectStation = new Rectangle(RetStnL, RetStnT, RetStnWidth, RetStnHeight);
            DrawRectangle(g, m_bRetStnReady ? Color.Yellow : Color.Gray, rectStation, true);
        }

        /// <summary>
        /// Builds a three-point triangle inside the configured box and passes it to DrawPolygonStn,
        /// one DrawPolygonHelper per vertex, pink when ready and gray otherwise.
        /// </summary>
        private void PaintStoHs(Graphics g)
        {
            if (StoHsWidth == 0 || StoHsHeight == 0)
                return;
            
            Point[] arrPolygonPoint = new Point[3];
            DrawPolygonHelper[] arrDrawPolygonHelper = new DrawPolygonHelper[3];
            switch (StoHsDirection)
            {
                case 1:  // ▶
                    // Apex at the midpoint of the box's left edge, base along its right edge.
                    // Example: L=10, T=5, W=8, H=6 gives (10,8), (18,5), (18,11).
                    arrPolygonPoint[0] = new Point(StoHsL, StoHsT + StoHsHeight / 2);
                    arrPolygonPoint[1] = new Point(StoHsL + StoHsWidth, StoHsT);
                    arrPolygonPoint[2] = new Point(StoHsL + StoHsWidth, StoHsT + StoHsHeight);

                    arrDrawPolygonHelper[0] = DrawPolygonHelper.Black;
                    arrDrawPolygonHelper[1] = DrawPolygonHelper.White;
                    arrDrawPolygonHelper[2] = DrawPolygonHelper.None;
                    break;

                case 2:  // ◀
                    // Base along the left edge, apex at the midpoint of the right edge.
                    arrPolygonPoint[0] = new Point(StoHsL, StoHsT + StoHsHeight);
                    arrPolygonPoint[1] = new Point(StoHsL, StoHsT);
                    arrPolygonPoint[2] = new Point(StoHsL + StoHsWidth, StoHsT + StoHsHeight / 2);

                    arrDrawPolygonHelper[0] = DrawPolygonHelper.Black;
                    arrDrawPolygonHelper[1] = DrawPolygonHelper.None;
                    arrDrawPolygonHelper[2] = DrawPolygonHelper.White;
                    break;

                case 3:  // △
                    // Base along the bottom edge, apex at the midpoint of the top edge. Integer
                    // halving rounds down, so W=7 puts the apex 3 pixels in.
                    arrPolygonPoint[0] = new Point(StoHsL, StoHsT + StoHsHeight);
                    arrPolygonPoint[1] = new Point(StoHsL + StoHsWidth/2, StoHsT);
                    arrPolygonPoint[2] = new Point(StoHsL + StoHsWidth, StoHsT + StoHsHeight);

                    arrDrawPolygonHelper[0] = DrawPolygonHelper.Black;
                    arrDrawPolygonHelper[1] = DrawPolygonHelper.None;
                    arrDrawPolygonHelper[2] = DrawPolygonHelper.White;
                    break;

                case 4:  // ▽
                    // Base along the top edge, apex at the midpoint of the bottom edge.
                    arrPolygonPoint[0] = new Point(StoHsL, StoHsT);
                    arrPolygonPoint[1] = new Point(StoHsL + StoHsWidth, StoHsT);
                    arrPolygonPoint[2] = new Point(StoHsL + StoHsWidth/2, StoHsT + StoHsHeight);

                    arrDrawPolygonHelper[0] = DrawPolygonHelper.Black;
                    arrDrawPolygonHelper[1] = DrawPolygonHelper.White;
                    arrDrawPolygonHelper[2] = DrawPolygonHelper.None;
                    break;

                default:
                    // Any other direction value draws no marker.
                    return;
            }

            DrawPolygonStn(g, m_bStoHsReady ? Color.Pink : Color.Gray, arrPolygonPoint, arrDrawPolygonHelper);
        }

        /// <summary>
        /// Same shapes as PaintStoHs, using the RetHs box and direction, orange when ready and gray
        /// otherwise.
        /// </summary>
        private void PaintRetHs(Graphics g)
        {
            if (RetHsWidth == 0 || RetHsHeight == 0)
                return;
            
            Point[] arrPolygonPoint = new Point[3];
            DrawPolygonHelper[] arrDrawPolygonHelper = new DrawPolygonHelper[3];
            switch (RetHsDirection)
            {
                case 1:  // ▶
                    arrPolygonPoint[0] = new Point(RetHsL, RetHsT + RetHsHeight / 2);
                    arrPolygonPoint[1] = new Point(RetHsL + RetHsWidth, RetHsT);
                    arrPolygonPoint[2] = new Point(RetHsL + RetHsWidth, RetHsT + RetHsHeight);

                    arrDrawPolygonHelper[0] = DrawPolygonHelper.Black;
                    arrDrawPolygonHelper[1] = DrawPolygonHelper.White;
                    arrDrawPolygonHelper[2] = DrawPolygonHelper.None;
                    break;

                case 2:  // ◀
                    arrPolygonPoint[0] = new Point(RetHsL, RetHsT + RetHsHeight);
                    arrPolygonPoint[1] = new Point(RetHsL, RetHsT);
                    arrPolygonPoint[2] = new Point(RetHsL + RetHsWidth, RetHsT + RetHsHeight / 2);

                    arrDrawPolygonHelper[0] = DrawPolygonHelper.Black;
                    arrDrawPolygonHelper[1] = DrawPolygonHelper.None;
                    arrDrawPolygonHelper[2] = DrawPolygonHelper.White;
                    break;

                case 3:  // △
                    arrPolygonPoint[0] = new Point(RetHsL, RetHsT + RetHsHeight);
                    arrPolygonPoint[1] = new Point(RetHsL + RetHsWidth / 2, RetHsT);
                    arrPolygonPoint[2] = new Point(RetHsL + RetHsWidth, RetHsT + RetHsHeight);

                    arrDrawPolygonHelper[0] = DrawPolygonHelper.Black;
                    arrDrawPolygonHelper[1] = DrawPolygonHelper.None;
                    arrDrawPolygonHelper[2] = DrawPolygonHelper.White;
                    break;

                case 4:  // ▽
                    arrPolygonPoint[0] = new Point(RetHsL, RetHsT);
                    arrPolygonPoint[1] = new Point(RetHsL + RetHsWidth, RetHsT);
                    arrPolygonPoint[2] = new Point(RetHsL + RetHsWidth / 2, RetHsT + RetHsHeight);

                    arrDrawPolygonHelper[0] = DrawPolygonHelper.Black;
                    arrDrawPolygonHelper[1] = DrawPolygonHelper.White;
                    arrDrawPolygonHelper[2] = DrawPolygonHelper.None;
                    break;

                default:
                    return;
            }

            DrawPolygonStn(g, m_bRetHsReady ? Color.Orange : Color.Gray, arrPolygonPoint, arrDrawPolygonHelper);
        }

        [Browsable(false)]
        public Pallet pallet
        {
            // Returns the shared Pallet. Changes made through its Contain and color properties
            // refresh this control through the callback; writes to its public fields do not.
            get
            {
                return m_pallet;
            }
        }
        public Color ColorPallet
        {
            get
            {
                return m_pallet.color;
            }
            set
            {
                // Works through Pallet.color and does nothing when the colour is unchanged.
                if (m_pallet.color == value) return;
                m_pallet.color = value;
                RefreshControl();
            }
        }
        public bool PalletContain
        {
            get
            {
                return m_pallet.Contain;
            }
            set
            {
                // False hides the pallet square and makes it unclickable.
                if (m_pallet.Contain == value) return;
                m_pallet.Contain = value;
                RefreshControl();
            }
        }

        /// <summary>
        /// Sets where rectanglePallet places the pallet square: 1 at the left end, 2 at the right
        /// end, 3 at the top, 4 at the bottom and 5 centred. Any other value, the default 0
        /// included, gives no pallet area.
        /// </summary>
        public int TrackDirection
        {
            get
            {
                return m_nTrackDirection;
            }
            set
            {
                if (m_nTrackDirection == value)
                    return;

                m_nTrackDirection = value;
                RefreshControl();
            }
        }

        // 스테이션
        public bool BeStoStn
        {
            get
            {
                return m_bBeStoStn;
            }
            set
            {
                // Like every setter in this group, an unchanged value returns before
                // RefreshControl, so repeated identical writes cause no redraw.
                if (m_bBeStoStn == value)
                    return;

                m_bBeStoStn = value;
                RefreshControl();
            }
        }

        public bool BeRetStn
        {
            get
            {
                return m_bBeRetStn;
            }
            set
            {
                if (m_bBeRetStn == value)
                    return;

                m_bBeRetStn = value;
                RefreshControl();
            }
        }

        public bool BeStoHs
        {
            get
            {
                return m_bBeStoHs;
            }
            set
            {
                if (m_bBeStoHs == value)
                    return;

                m_bBeStoHs = value;
                RefreshControl();
            }
        }

        public bool BeRetHs
        {
            get
            {
                return m_bBeRetHs;
            }
            set
            {
                if (m_bBeRetHs == value)
                    return;

                m_bBeRetHs = value;
                RefreshControl();
            }
        }

        public bool StoStnReady
        {
            get
            {
                return m_bStoStnReady;
            }
            // Sets one flag, as an alternative to SetValue. It does not move the call onto the UI
            // thread.
            set
            {
                if (m_bStoStnReady == value)
                    return;

                m_bStoStnReady = value;
                RefreshControl();
            }
        }

        public bool RetStnReady
        {
            get
            {
                return m_bRetStnReady;
            }
            set
            {
                if (m_bRetStnReady == value)
                    return;

                m_bRetStnReady = value;
                RefreshControl();
            }
        }

        public bool StoHsReady
        {
            get
            {
                return m_bStoHsReady;
            }
            set
            {
                if (m_bStoHsReady == value)
                    return;

                m_bStoHsReady = value;
                RefreshControl();
            }
        }

        public bool RetHsReady
        {
            get
            {
                return m_bRetHsReady;
            }
            set
            {
                if (m_bRetHsReady == value)
                    return;

                m_bRetHsReady = value;
                RefreshControl();
            }
        }

        public int StoStnL
        {
            get
            {
                return m_nStoStnL;
            }
            // The geometry values are client-pixel coordinates; PaintStoStn uses L and T as the
            // rectangle's top-left corner.
            set
            {
                if (m_nStoStnL == value)
                    return;

                m_nStoStnL = value;
                RefreshControl();
            }
        }

        public int StoStnT
        {
            get
            {
                return m_nStoStnT;
            }
            set
            {
                if (m_nStoStnT == value)
                    return;

                m_nStoStnT = value;
                RefreshControl();
            }
        }

        public int StoStnWidth
        {
            get
            {
                return m_nStoStnWidth;
            }
            set
            {
                if (m_nStoStnWidth == value)
                    return;

                m_nStoStnWidth = value;
                RefreshControl();
            }
        }

        public int StoStnHeight
        {
            get
            {
                return m_nStoStnHeight;
            }
            set
            {
                if (m_nStoStnHeight == value)
                    return;

                m_nStoStnHeight = value;
                RefreshControl();
            }
        }
        
        public int RetStnL
        {
            get
            {
                return m_nRetStnL;
            }
            set
            {
                if (m_nRetStnL == value)
                    return;

                m_nRetStnL = value;
                RefreshControl();
            }
        }

        public int RetStnT
        {
            get
            {
                return m_nRetStnT;
            }
            set
            {
                if (m_nRetStnT == value)
                    return;

                m_nRetStnT = value;
                RefreshControl();
            }
        }

        public int RetStnWidth
        {
            get
            {
                return m_nRetStnWidth;
            }
            set
            {
                if (m_nRetStnWidth == value)
                    return;

                m_nRetStnWidth = value;
                RefreshControl();
            }
        }

        public int RetStnHeight
        {
            get
            {
                return m_nRetStnHeight;
            }
            set
            {
                if (m_nRetStnHeight == value)
                    return;

                m_nRetStnHeight = value;
                RefreshControl();
            }
        }

        public int StoHsL
        {
            get
            {
                return m_nStoHsL;
            }
            // Left edge of the box that PaintStoHs fits its triangle into.
            set
            {
                if (m_nStoHsL == value)
                    return;

                m_nStoHsL = value;
                RefreshControl();
            }
        }

        public int StoHsT
        {
            get
            {
                return m_nStoHsT;
            }
            set
            {
                if (m_nStoHsT == value)
                    return;

                m_nStoHsT = value;
                RefreshControl();
            }
        }

        public int StoHsWidth
        {
            get
            {
                return m_nStoHsWidth;
            }
            set
            {
                if (m_nStoHsWidth == value)
                    return;

                m_nStoHsWidth = value;
                RefreshControl();
            }
        }

        public int StoHsHeight
        {
            get
            {
                return m_nStoHsHeight;
            }
            set
            {
                if (m_nStoHsHeight == value)
                    return;

                m_nStoHsHeight = value;
                RefreshControl();
            }
        }

        /// <summary>
        /// Agrees with the field's initial value of 1, so the designer treats 1 as unchanged and
        /// does not serialize it.
        /// </summary>
        [DefaultValue(1)]
        public int StoHsDirection
        {
            get
            {
                return m_nStoHsDirection;
            }
            set
            {
                if (m_nStoHsDirection == value)
                    return;

                m_nStoHsDirection = value;
                RefreshControl();
            }
        }

        public int RetHsL
        {
            get
            {
                return m_nRetHsL;
            }
            set
            {
                if (m_nRetHsL == value)
                    return;

                m_nRetHsL = value;
                RefreshControl();
            }
        }

        public int RetHsT
        {
            get
            {
                return m_nRetHsT;
            }
            set
            {
                if (m_nRetHsT == value)
                    return;

                m_nRetHsT = value;
                RefreshControl();
            }
        }

        public int RetHsWidth
        {
            get
            {
                return m_nRetHsWidth;
            }
            set
            {
                if (m_nRetHsWidth == value)
                    return;

                m_nRetHsWidth = value;
                RefreshControl();
            }
        }

        public int RetHsHeight
        {
            get
            {
                return m_nRetHsHeight;
            }
            set
            {
                if (m_nRetHsHeight == value)
                    return;

                m_nRetHsHeight = value;
                RefreshControl();
            }
        }

        /// <summary>
        /// Same orientations 1 to 4 as StoHsDirection.
        /// </summary>
        [DefaultValue(1)]
        public int RetHsDirection
        {
            get
            {
                return m_nRetHsDirection;
            }
            set
            {
                if (m_nRetHsDirection == value)
                    return;

                m_nRetHsDirection = value;
                RefreshControl();
            }
        }

        // Lock
        public bool Lock
        {
            // Read-only here; it changes only through SetLock.
            get
            {
                return m_bLock;
            }
        }
        public bool Property
        {
            // Read-only view of the priority flag set by SetPriority.
            get
            {
                return m_bProperty;
            }
        }
        /// <summary>
        /// Recomputed from the current size and TrackDirection on every read, so it follows resizes
        /// with no cached value. The square's side is the smaller of the two inner lengths after
        /// the margins, with the along-track length first cut to 60 percent.
        /// </summary>
        [Browsable(false)]
        private Rectangle rectanglePallet
        {
            get
            {
                Rectangle rectPallet = new Rectangle();
                if (m_nTrackDirection == 1 || m_nTrackDirection == 2)
                {
                    // Example for direction 1 with Width 100 and Height 40: nWidth = 96*60/100 =
                    // 57 and nHeight = 36. The height is smaller, so the side becomes 36 and the
                    // square is (2,2,36,36). Direction 2 moves it to x = 100-(2+36) = 62.
                    int nWidth = (Width - PALLET_CONTAIN_SPACE * 2) * PALLET_CONTAIN_PERSENT / 100;
                    int nHeight = Height - PALLET_CONTAIN_SPACE * 2;
                    int nSpace = 0;
                    if (nHeight > nWidth)
                    {
                        // A tall cell centres the square vertically by half of the leftover
                        // height.
                        nSpace = (nHeight - nWidth) / 2;
                        nHeight = nWidth;
                    }
                    else if (nHeight < nWidth)
                        nWidth = nHeight;

                    if (m_nTrackDirection == 1)
                        rectPallet = new Rectangle(PALLET_CONTAIN_SPACE, PALLET_CONTAIN_SPACE + nSpace, nWidth, nHeight);
                    else
                        rectPallet = new Rectangle(Width - (PALLET_CONTAIN_SPACE + nWidth), PALLET_CONTAIN_SPACE + nSpace, nWidth, nHeight);
                }
                else if (m_nTrackDirection == 3 || m_nTrackDirection == 4)
                {
                    int nWidth = Width - PALLET_CONTAIN_SPACE * 2;
                    // Mirrors the horizontal case: 60 percent of the inner height, clamped to the
                    // inner width and centred horizontally. Width 40 and Height 100 give 57
                    // clamped to 36, so the square is (2,2,36,36) for direction 3 and sits at y=62
                    // for direction 4.
                    int nHeight = (Height - PALLET_CONTAIN_SPACE * 2) * PALLET_CONTAIN_PERSENT / 100;
                    int nSpace = 0;
                    if (nHeight > nWidth)
                        nHeight = nWidth;
                    else if (nHeight < nWidth)
                    {
                        nSpace = (nWidth - nHeight) / 2;
                        nWidth = nHeight;
                    }

                    if (m_nTrackDirection == 3)
                        rectPallet = new Rectangle(PALLET_CONTAIN_SPACE + nSpace, PALLET_CONTAIN_SPACE, nWidth, nHeight);
                    else
                        rectPallet = new Rectangle(PALLET_CONTAIN_SPACE + nSpace, Height - (PALLET_CONTAIN_SPACE + nHeight), nWidth, nHeight);
                }
                else if (m_nTrackDirection == 5)
                {
                    // Uses the full inner area and centres along whichever side is longer. Width
                    // 100 and Height 40 give an inner area of 96 by 36, an offset of 30, and the
                    // square (32,2,36,36).
                    int nWidth = Width - PALLET_CONTAIN_SPACE * 2;
                    int nHeight = Height - PALLET_CONTAIN_SPACE * 2;
                    int nSpaceY = 0;
                    int nSpace = 0;
                    if (nHeight > nWidth)
                    {
                        nSpaceY = (nHeight - nWidth) / 2;
                        nHeight = nWidth;
                    }
                    else if (nHeight < nWidth)
                    {
                        nSpace = (nWidth - nHeight) / 2;
                        nWidth = nHeight;
                    }

                    rectPallet = new Rectangle(PALLET_CONTAIN_SPACE + nSpace, PALLET_CONTAIN_SPACE + nSpaceY, nWidth, nHeight);
                }

                // Directions outside 1 to 5 return the empty default rectangle.
                return rectPallet;
            }
        }

        public override string TextDisplay
        {
            get
            {
                // Lock outranks priority, so with both set the text is "L". The setter still
                // stores its value in the base, and that value shows again once both flags are
                // cleared.
                if (m_bLock)
                    return "L";
                else if(m_bProperty)
                    return "S";
                else
                    return base.TextDisplay;
            }
            set
            {
                base.TextDisplay = value;
            }
        }

        public override Color ForeColor
        {
            get
            {
                // Same precedence as TextDisplay: red for lock, green for priority, otherwise the
                // stored base colour. The setter keeps that base colour even while a flag
                // overrides it.
                if (m_bLock)
                    return Color.Red;
                else if (m_bProperty)
                    return Color.Green;
                else
                    return base.ForeColor;
            }
            set
            {
                base.ForeColor = value;
            }
        }
    }


    /// <summary>
    /// Holds one TrackCtl's pallet presence, colour and press state. The property setters notify
    /// the owner through the callback; the public fields do not.
    /// </summary>
    public class Pallet
    {
        /// <summary>
        /// Press state, written by TrackCtl's mouse handlers using the UnitCtl constants.
        /// </summary>
        public int m_nMouseClick = UnitCtl.MOUSE_NOTCLICK;
        public Color m_color = new Color();
        public bool m_bContain = false;

        /// <summary>
        /// Never null after construction: a null argument is replaced by an empty delegate, so the
        /// setters can Invoke it without a check.
        /// </summary>
        private MethodInvoker OnRefreshControl = null;

        public Pallet(MethodInvoker RefreshControl)
        {
            if (RefreshControl != null)
                OnRefreshControl += RefreshControl;
            else
                OnRefreshControl += delegate { };
        }

        public bool Contain
        {
            get
            {
                return m_bContain;
            }
            set
            {
                // An unchanged value returns before the callback runs.
                if (m_bContain == value) return;
                m_bContain = value;
                OnRefreshControl.Invoke();
            }
        }
        public Color color
        {
            get
            {
                return m_color;
            }
            set
            {
                if (m_color == value) return;
                m_color = value;
                OnRefreshControl.Invoke();
            }
        }
    }
}
