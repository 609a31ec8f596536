/*
 * Draws a top-down view of a rail-mounted crane: two rails with end stops, the crane body with
 * four wheels, a square fork platform in its middle, a fork arm that stretches sideways, and a
 * pallet on the fork when one is loaded. ScDirection picks the travel axis and the end that travel
 * is measured from. Every rectangle property recomputes its geometry from that, the control size
 * and Position on each call. SetValue and the property setters change state and call
 * RefreshControl. A 40 ms timer animates the arm one pixel per tick, and the mouse handlers
 * hit-test the pallet before the crane and raise click events on release.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace FentaRex
{
    public class RMCtl : UnitCtl
    {
        #region const
        /// <summary>
        /// Gap between each bay strip and the travel area; the layout counts it once per side.
        /// </summary>
        public const int BAY_SPACE_SIZE = 1;
        /// <summary>
        /// Size of the square end-stop blocks on the rails, and the margin left at each end of
        /// travel before Position 0.
        /// </summary>
        public const int END_WIDTH = 5;
        /// <summary>
        /// Thickness of each wheel, and the offset between the crane body and the travel-area edge
        /// on each long side.
        /// </summary>
        public const int WHEEL_WIDTH = 6;
        /// <summary>
        /// Wheel length as a percent of the crane's length along travel; a 35 px crane gets
        /// 35*15/100 = 5 px wheels.
        /// </summary>
        public const int WHEEL_HEIGHT_PERSENT = 15;
        /// <summary>
        /// Pallet side as a percent of the fork square, applied after FlateSizePersent, so a 35 px
        /// crane with a 50% fork gives 35*50*65/10000 = 11 px.
        /// </summary>
        public const int PALLET_SIZE_PERSENT = 65;
        /// <summary>
        /// Arm thickness across its stretch axis, as a percent of the fork side.
        /// </summary>
        public const int FORK_ARM_PERSENT = 70;
        /// <summary>
        /// Inset of the arm from the fork's left edge.
        /// </summary>
        public const int FORK_ARM_SPACE = 3;
        #endregion

        #region var
        /// <summary>
        /// Raised from OnMouseUp after a press that began on the pallet; a left press only counts
        /// if the cursor is still over the pallet on release.
        /// </summary>
        public event MouseEventHandler PalletMouseClick;
        /// <summary>
        /// Raised the same way for a press that began on the crane body but not on the pallet.
        /// </summary>
        public event MouseEventHandler CraneMouseClick;
        


        /// <summary>
        /// Number of bays along the travel axis; together with the empty-slot flags it sets the
        /// divisor in BayHeight.
        /// </summary>
        private int m_nBayCount = 10;

        /// <summary>
        /// Width of the bay strip on the low side (top or left) of the travel area; the crane, fork
        /// and pallet are offset by it.
        /// </summary>
        private int m_nBaySize1 = 10;
        /// <summary>
        /// Bay strip on the opposite side; it only reduces the crane's cross size and the fork's
        /// available space.
        /// </summary>
        private int m_nBaySize2 = 10;

        /// <summary>
        /// Compared against DIRECTION values: BANK1 and BANK2 travel horizontally from the left or
        /// right edge, ROW1 and ROW2 vertically from the top or bottom. Any other value gives empty
        /// rectangles, no rails and a bay pitch of 0.
        /// </summary>
        private int m_nCraneDirection = 0;
        /// <summary>
        /// Crane length along the travel axis, in pixels; its cross size comes from the control
        /// size.
        /// </summary>
        private int m_nCraneSize = 35;

        /// <summary>
        /// Offset in pixels from the start-end margin to the crane's leading edge, measured from
        /// whichever end the direction names.
        /// </summary>
        private int m_nPosition = 0;
        /// <summary>
        /// Each flag adds one bay slot at its end; the start flag also shifts bay 1 forward by one
        /// pitch.
        /// </summary>
        private bool m_bEmptyBayStart = false;
        private bool m_bEmptyBayEnd = false;

        private Pallet m_pallet = null;


        /// <summary>
        /// Fork square side as a percent of CraneSize, before it is clamped to the space between
        /// the bay strips.
        /// </summary>
        private int m_nFlateSizePersent = 50;
        /// <summary>
        /// Arm travel limit in pixels, the magnitude the timer drives m_nArmPosition toward.
        /// </summary>
        private int m_nMaxStretchSize = 30;
        /// <summary>
        /// Stretch requests: the timer moves the arm toward -MaxStretchSize for left,
        /// +MaxStretchSize for right, and back to 0 when neither is set.
        /// </summary>
        private bool m_bForkStretchLeft = false;
        private bool m_bForkStretchRight = false;

        private Color m_colorBay    = Color.FromArgb(128, 192, 192);
        /// <summary>
        /// Fill of the fork square, also passed as the background colour to DrawPallet.
        /// </summary>
        private Color m_colorFlate  = Color.LightGray;
        private Color m_colorRail   = Color.Black;
        private Color m_colorCrane  = Color.White;

        private int m_nMouseClickCrane = MOUSE_NOTCLICK;     // 0: 없음, 1: 위에, 2: 클릭, 3: 우측 클릭

        private int m_nBankClick = 0;

        /// <summary>
        /// A Forms timer, so ticks run on the UI thread alongside painting; it is started on
        /// stretch changes and stopped by OnTimerTick once the arm no longer moves.
        /// </summary>
        private System.Windows.Forms.Timer m_timer = new System.Windows.Forms.Timer();
        /// <summary>
        /// When set, TextDisplay shows "L" and ForeColor turns red.
        /// </summary>
        private bool m_bLock = false;
        private bool m_bAutoRefresh = true;
        /// <summary>
        /// Signed arm stretch in pixels: negative after a left stretch, positive after a right one,
        /// 0 when retracted. It shifts the pallet and lengthens the arm rectangle.
        /// </summary>
        private int m_nArmPosition = 0;
        #endregion

        #region init
        /// <summary>
        /// Overshoot of the crane length over the raw bay pitch. Every BayHeight read writes it as
        /// a side effect, and it is 0 when the crane fits; OnSizeChanged reads the last stored
        /// value.
        /// </summary>
        public float MinBay
        {
            get { return m_fMinBay; }
            set { m_fMinBay = value; }
        }
        private float m_fMinBay;
        private Font BayFontDefault
        {
            get { return m_fontBayDefault; }
            set { m_fontBayDefault = value; }
        }
        private Font m_fontBayDefault = null;
        public RMCtl()
        {
            // The pallet is created first and handed RefreshControl as a callback; rectanglePallet
            // and the mouse handlers dereference m_pallet without a null check.
            m_pallet = new Pallet(new MethodInvoker(RefreshControl));

            // 40 ms per tick and one pixel per tick, so a 30 px stretch takes 30 ticks, about 1.2
            // s.
            m_timer.Interval = 40;
            m_timer.Tick += new EventHandler(OnTimerTick);

            // Empty handlers keep both events non-null, so OnMouseUp can invoke them without a
            // null check.
            PalletMouseClick += delegate(object obj, MouseEventArgs e) { };
            CraneMouseClick += delegate(object obj, MouseEventArgs e) { };
        }
        #endregion

        #region override
        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);

            // The order sets the stacking: rails, crane, fork with its arm, then the pallet on top
            // of the arm.
            PaintRail(e.Graphics);
            PaintCrane(e.Graphics);
            PaintFork(e.Graphics);
            PaintPallet(e.Graphics);
        }

        public override void RefreshControl()
        {
            // With AutoRefresh off, repaint requests are dropped until it is turned back on.
            if (m_bAutoRefresh)
                base.RefreshControl();
        }

        private void PaintRail(Graphics g)
        {
            Rectangle rect;
            Pen pen;
            Brush brush;

            // The rails follow the crane's cross extent and sit just outside its two long edges.
            rect = rectangleCrane;

            if (m_nCraneDirection == (int)DIRECTION.SEM_BANK1 || m_nCraneDirection == (int)DIRECTION.SEM_BANK2)
            {
                #region draw rect horizon
                pen = new Pen(m_colorRail);
                brush = Brushes.Black;
                // Example with Height 100 and both bay sizes 10: the crane has Top 17 and Bottom
                // 83, so the rails fall at 1+11 = 12 and 1+88 = 89 and run across the full width.
                int y1 = rect.Top - WHEEL_WIDTH;
                int y2 = rect.Bottom + WHEEL_WIDTH - 1;
                g.DrawLine(pen, 0, 1+y1, Width, 1+y1);
                g.DrawLine(pen, 0, 1+y2, Width, 1+y2);

                // End stops are END_WIDTH squares centred on each rail line at both edges of the
                // control.
                g.FillRectangle(brush, new Rectangle(0, 1+y1-END_WIDTH/2, END_WIDTH, END_WIDTH));
                g.FillRectangle(brush, new Rectangle(Width - END_WIDTH, 1 + y1 - END_WIDTH / 2, END_WIDTH, END_WIDTH));

                g.FillRectangle(brush, new Rectangle(0, 1 + y2 - END_WIDTH / 2, END_WIDTH, END_WIDTH));
                g.FillRectangle(brush, new Rectangle(Width - END_WIDTH, 1 + y2 - END_WIDTH / 2, END_WIDTH, END_WIDTH));
                pen.Dispose();
                #endregion
            }
            else if (m_nCraneDirection == (int)DIRECTION.SEM_ROW1 || m_nCraneDirection == (int)DIRECTION.SEM_ROW2)
            {
                #region draw rect 
                pen = new Pen(m_colorRail);
                brush = Brushes.Black;
                // The bay offset is subtracted here and added back when drawing, so the lines land
                // at rect.Left - 5 and rect.Right + 6, mirroring the horizontal case.
                int x1 = rect.Left - WHEEL_WIDTH - m_nBaySize1;
                int x2 = rect.Right + WHEEL_WIDTH - 1 - m_nBaySize1;
                g.DrawLine(pen, 1+m_nBaySize1+x1, 0, 1 + m_nBaySize1+x1, Height);
                g.DrawLine(pen, 1 + m_nBaySize1+x2, 0, 1 + m_nBaySize1+x2, Height);

                g.FillRectangle(brush, new Rectangle(1+m_nBaySize1 + x1 - END_WIDTH / 2, 0, END_WIDTH, END_WIDTH));
                g.FillRectangle(brush, new Rectangle(1+m_nBaySize1 + x1 - END_WIDTH / 2, Height - END_WIDTH, END_WIDTH, END_WIDTH));

                g.FillRectangle(brush, new Rectangle(1+m_nBaySize1 + x2 - END_WIDTH / 2, 0, END_WIDTH, END_WIDTH));
                g.FillRectangle(brush, new Rectangle(1+m_nBaySize1 + x2 - END_WIDTH / 2, Height - END_WIDTH, END_WIDTH, END_WIDTH));
                pen.Dispose();
                #endregion
            }
        }

        private void PaintCrane(Graphics g)
        {
            Rectangle rectCrane = rectangleCrane;

            // The crane is drawn pressed only while a left press that started on it is still over
            // it (MOUSE_LCLICK); LCLICKOUT draws it normally.
            if (!rectCrane.IsEmpty)
            {
                DrawRectangle(g, m_colorCrane, rectCrane, m_nMouseClickCrane == MOUSE_LCLICK);
                PaintWheel(g, rectCrane);
            }
        }

        private void PaintWheel(Graphics g, Rectangle rectCrane)
        {
            Rectangle rectangle;
            rectangle = new Rectangle();

            if (m_nCraneDirection == (int)DIRECTION.SEM_BANK1 || m_nCraneDirection == (int)DIRECTION.SEM_BANK2)
            {
                // Four wheels, each inset one wheel width from the crane's ends, sit outside both
                // long edges and straddle the rail lines.
                int nWheelLength = ((rectCrane.Width * WHEEL_HEIGHT_PERSENT) / 100);

                rectangle = new Rectangle(WHEEL_WIDTH + rectCrane.Left, rectCrane.Top - WHEEL_WIDTH, nWheelLength, WHEEL_WIDTH);
                DrawRectangleBtn(g, Color.DimGray, rectangle, false);

                rectangle = new Rectangle(rectCrane.Right - WHEEL_WIDTH - nWheelLength, rectCrane.Top - WHEEL_WIDTH, nWheelLength, WHEEL_WIDTH);
                DrawRectangleBtn(g, Color.DimGray, rectangle, false);

                rectangle = new Rectangle(WHEEL_WIDTH + rectCrane.Left, rectCrane.Bottom, nWheelLength, WHEEL_WIDTH);
                DrawRectangleBtn(g, Color.DimGray, rectangle, false);

                rectangle = new Rectangle(rectCrane.Right - WHEEL_WIDTH - nWheelLength, rectCrane.Bottom, nWheelLength, WHEEL_WIDTH);
                DrawRectangleBtn(g, Color.DimGray, rectangle, false);
            }
            else if (m_nCraneDirection == (int)DIRECTION.SEM_ROW1 || m_nCraneDirection == (int)DIRECTION.SEM_ROW2)
            {
                // In the vertical layouts the wheel length comes from the crane height instead.
                int nWheelLength = ((rectCrane.Height * WHEEL_HEIGHT_PERSENT) / 100);

                rectangle = new Rectangle(rectCrane.Left - WHEEL_WIDTH, rectCrane.Top + WHEEL_WIDTH, WHEEL_WIDTH, nWheelLength);
                DrawRectangleBtn(g, Color.DimGray, rectangle, false);

                rectangle = new Rectangle(rectCrane.Left - WHEEL_WIDTH, rectCrane.Bottom - WHEEL_WIDTH - nWheelLength, WHEEL_WIDTH, nWheelLength);
                DrawRectangleBtn(g, Color.DimGray, rectangle, false);

                rectangle = new Rectangle(rectCrane.Right, rectCrane.Top + WHEEL_WIDTH, WHEEL_WIDTH, nWheelLength);
                DrawRectangleBtn(g, Color.DimGray, rectangle, false);

                rectangle = new Rectangle(rectCrane.Right, rectCrane.Bottom - WHEEL_WIDTH - nWheelLength, WHEEL_WIDTH, nWheelLength);
                DrawRectangleBtn(g, Color.DimGray, rectangle, false);
            }
        }

        private void PaintFork(Graphics g)
        {
            Rectangle rectangle = rectangleFork;
            if (!rectangle.IsEmpty && rectangle.Width > 0 && rectangle.Height > 0)
            {
                DrawRectangleBtn(g, m_colorFlate, rectangle, false);
                DrawString(g, rectangle);
            }

            // A retracted arm lies under the fork, so nothing more is drawn.
            if (m_nArmPosition == 0)
                return;

            // The base arm is WHEEL_WIDTH narrower than the fork and 70% of its height, centred
            // vertically. A 17 px fork at (14,41) gives an 11x11 arm at (17,44).
            int nWidth = (rectangle.Width - WHEEL_WIDTH);
            int nHeight = (rectangle.Height * FORK_ARM_PERSENT / 100);

            int left    = rectangle.Left + FORK_ARM_SPACE;
            int top     = rectangle.Top + (rectangle.Height - nHeight) /2;

            // The arm grows by the size of m_nArmPosition toward the side its sign selects. BANK1
            // example: arm -10 moves the top from 44 to 34 and the height from 11 to 21. BANK2 and
            // ROW2 flip the direction for the same sign.
            if (m_nCraneDirection == (int)DIRECTION.SEM_BANK1)
            {
                if (m_nArmPosition < 0)
                {
                    top     += m_nArmPosition;
                    nHeight -= m_nArmPosition;
                }
                else if (m_nArmPosition > 0)
                    nHeight += m_nArmPosition;
            }
            else if (m_nCraneDirection == (int)DIRECTION.SEM_BANK2)
            {
                if (m_nArmPosition < 0)
                {
                    nHeight -= m_nArmPosition;
                }
                else if (m_nArmPosition > 0)
                {
                    top     -= m_nArmPosition;
                    nHeight += m_nArmPosition;
                }
            }
            else if (m_nCraneDirection == (int)DIRECTION.SEM_ROW1)
            {
                if (m_nArmPosition < 0)
                {
                    left     += m_nArmPosition;
                    nWidth   -= m_nArmPosition;
                }
                else if (m_nArmPosition > 0)
                    nWidth += m_nArmPosition;
            }
            else if (m_nCraneDirection == (int)DIRECTION.SEM_ROW2)
            {
                if (m_nArmPosition < 0)
                {
                    nWidth -= m_nArmPosition;
                }
                else if (m_nArmPosition > 0)
                {
                    left -= m_nArmPosition;
                    nWidth += m_nArmPosition;
                }
            }

            // A fork of zero size leaves a non-positive arm width, which is skipped.
            if (nWidth > 0 && nHeight > 0)
            {
                DrawRectangle(g, Color.DimGray, new Rectangle(left, top, nWidth, nHeight), false);
            }
        }

        private void PaintPallet(Graphics g)
        {
            Rectangle rectangle = rectanglePallet;

            // Nothing is drawn without a loaded pallet, since rectanglePallet is then empty.
            if (!rectangle.IsEmpty)
                DrawPallet(g, m_pallet, rectangle, m_colorFlate);
        }
        #endregion

        #region function
        #region Rectangle Function
        [Browsable(false)]
        public Rectangle rectangleCrane
        {
            get
            {
                // An unknown direction returns this empty rectangle, which the paint and hit-test
                // code treat as nothing to draw or hit.
                Rectangle rect = new Rectangle();
                int nWidth, nHeight;

                if (m_nCraneDirection == (int)DIRECTION.SEM_BANK1 || m_nCraneDirection == (int)DIRECTION.SEM_BANK2)
                {
                    // The cross size is what remains after both bay strips, both gaps and a wheel
                    // width on each side. With Height 100 and bays of 10 and 10: 100 -
                    // (10+10+2+12) = 66.
                    nWidth =  m_nCraneSize;
                    nHeight = Height - (m_nBaySize1 + m_nBaySize2 + BAY_SPACE_SIZE * 2 + WHEEL_WIDTH * 2);

                    // BANK1 measures from the left, so Position 0 puts the crane at x 5. BANK2
                    // mirrors from the right: at Width 400 and CraneSize 35 it starts at 400 - 40
                    // = 360.
                    if (m_nCraneDirection == (int)DIRECTION.SEM_BANK1)
                        rect = new Rectangle(END_WIDTH + m_nPosition, m_nBaySize1 + 1 + WHEEL_WIDTH, nWidth, nHeight);
                    else
                        rect = new Rectangle(Width - (END_WIDTH + m_nPosition+nWidth), m_nBaySize1 + 1 + WHEEL_WIDTH, nWidth, nHeight);
                }
                else if (m_nCraneDirection == (int)DIRECTION.SEM_ROW1 || m_nCraneDirection == (int)DIRECTION.SEM_ROW2)
                {
                    // Same layout rotated: the width comes from the bay strips, the height from
                    // CraneSize, and y is measured from the top for ROW1 or the bottom for ROW2.
                    nHeight = m_nCraneSize;
                    nWidth = Width - (m_nBaySize1 + m_nBaySize2 + BAY_SPACE_SIZE * 2 + WHEEL_WIDTH * 2);
                    if (m_nCraneDirection == (int)DIRECTION.SEM_ROW1)
                        rect = new Rectangle(m_nBaySize1 + 1 + WHEEL_WIDTH, END_WIDTH + m_nPosition, nWidth, nHeight);
                    else
                        rect = new Rectangle(m_nBaySize1 + 1 + WHEEL_WIDTH, Height - (END_WIDTH + m_nPosition + nHeight), nWidth, nHeight);
                }
                return rect;
            }
        }

        [Browsable(false)]
        public Rectangle rectangleFork
        {
            get
            {
                Rectangle rect = new Rectangle();
                int nA, nB, nC, nW, nH;
                if (m_nCraneDirection == (int)DIRECTION.SEM_BANK1 || m_nCraneDirection == (int)DIRECTION.SEM_BANK2)
                {
                    // nA is the fork side along travel, centred on the crane; nH is the space
                    // between the bay strips. Whichever is larger is cut to the other and the
                    // excess is split to centre it, so the fork is square.
                    nA = m_nCraneSize * m_nFlateSizePersent / 100;
                    nB = END_WIDTH + m_nPosition + ((m_nCraneSize - nA) / 2);
                    nH = Height - (m_nBaySize1 + m_nBaySize2 + BAY_SPACE_SIZE * 2);

                    nW = 0;
                    nC = 0;
                    // Example with CraneSize 35, 50%, Height 100 and bays of 10: nA is 17, nB is
                    // 5+9 = 14 and nH is 78, so nC becomes 30 and then 41, and the fork is 17x17
                    // at (14,41).
                    if (nA > nH)
                    {
                        nW = (nA - nH) / 2;
                        nA = nH;
                    }
                    else if (nH > nA)
                    {
                        nC = (nH - nA) / 2;
                        nH = nA;
                    }

                    // Shift past the first bay strip and a 1 px gap.
                    nC += m_nBaySize1 + 1;

                    if (m_nCraneDirection == (int)DIRECTION.SEM_BANK1)
                        rect = new Rectangle(nB+nW, nC, nA, nH);
                    else
                        rect = new Rectangle(Width-(nB+nW+nA), nC, nA, nH);
                }
                else if (m_nCraneDirection == (int)DIRECTION.SEM_ROW1 || m_nCraneDirection == (int)DIRECTION.SEM_ROW2)
                {
                    // Rotated copy: nH is the along-travel side and nA the cross space. After
                    // squaring, nB's centring offset is folded into nC and nB is reused as the x
                    // coordinate.
                    nH = m_nCraneSize * m_nFlateSizePersent / 100;
                    nC = END_WIDTH + m_nPosition + ((m_nCraneSize - nH) / 2);
                    nA = Width - (m_nBaySize1 + m_nBaySize2 + BAY_SPACE_SIZE * 2);

                    nW = 0;
                    nB = 0;
                    if (nA > nH)
                    {
                        nW = (nA - nH) / 2;
                        nA = nH;
                    }
                    else if (nH > nA)
                    {
                        nB = (nH - nA) / 2;
                        nH = nA;
                    }

                    nC += nB;
                    nB = m_nBaySize1 + 1 + nW;
                    if (m_nCraneDirection == (int)DIRECTION.SEM_ROW1)
                        rect = new Rectangle(nB, nC, nA, nH);
                    else
                        rect = new Rectangle(nB, Height-(nC+nH), nA, nH);
                }
                return rect;
            }
        }


        [Browsable(false)]
        public Rectangle rectanglePallet
        {
            get
            {
                Rectangle rect = new Rectangle();
                // Empty when no pallet is loaded, which both hides it and stops it taking clicks.
                if (!m_pallet.Contain)
                    return rect;

                int nA, nB, nC, nW, nH;
                if (m_nCraneDirection == (int)DIRECTION.SEM_BANK1 || m_nCraneDirection == (int)DIRECTION.SEM_BANK2)
                {
                    // Same squaring as rectangleFork, but the side is scaled a further 65%, so the
                    // pallet sits centred inside the fork.
                    nA = m_nCraneSize * m_nFlateSizePersent * PALLET_SIZE_PERSENT / (100 * 100);
                    nB = END_WIDTH + m_nPosition + ((m_nCraneSize - nA) / 2);
                    nH = Height - (m_nBaySize1 + m_nBaySize2 + BAY_SPACE_SIZE * 2);

                    nW = 0;
                    nC = 0;
                    if (nA > nH)
                    {
                        nW = (nA - nH) / 2;
                        nA = nH;
                    }
                    else if (nH > nA)
                    {
                        nC = (nH - nA) / 2;
                        nH = nA;
                    }

                    nC += m_nBaySize1 + 1;
                    // The pallet rides on the arm: it moves across the track by the arm offset, up
                    // for a negative offset in BANK1 and down in BANK2.
                    if (m_nArmPosition != 0)
                    {
                        if (m_nCraneDirection == (int)DIRECTION.SEM_BANK1)
                            nC += m_nArmPosition;
                        else
                            nC -= m_nArmPosition;
                    }
                    if (m_nCraneDirection == (int)DIRECTION.SEM_BANK1)
                        rect = new Rectangle(nB + nW, nC, nA, nH);
                    else
                        rect = new Rectangle(Width - (nB + nW + nA), nC, nA, nH);
                }
                else if (m_nCraneDirection == (int)DIRECTION.SEM_ROW1 || m_nCraneDirection == (int)DIRECTION.SEM_ROW2)
                {
                    nH = m_nCraneSize * m_nFlateSizePersent * PALLET_SIZE_PERSENT / (100*100);
                    nC = END_WIDTH + m_nPosition + ((m_nCraneSize - nH) / 2);
                    nA = Width - (m_nBaySize1 + m_nBaySize2 + BAY_SPACE_SIZE * 2);

                    nW = 0;
                    nB = 0;
                    if (nA > nH)
                    {
                        nW = (nA - nH) / 2;
                        nA = nH;
                    }
                    else if (nH > nA)
                    {
                        nB = (nH - nA) / 2;
                        nH = nA;
                    }
                    nC += nB;
                    nB = m_nBaySize1 + 1 + nW;


                    // In the vertical layouts the arm offset moves the pallet along x, flipped for
                    // ROW2.
                    if (m_nArmPosition != 0)
                    {
                        if (m_nCraneDirection == (int)DIRECTION.SEM_ROW1)
                            nB += m_nArmPosition;
                        else
                            nB -= m_nArmPosition;
                    }
                    if (m_nCraneDirection == (int)DIRECTION.SEM_ROW1)
                        rect = new Rectangle(nB, nC, nA, nH);
                    else
                        rect = new Rectangle(nB, Height - (nC + nH), nA, nH);
                }
                return rect;
            }
        }
        #region BAY
        #endregion

        #endregion


        /// <summary>
        /// Applies a full state snapshot with one repaint. Calls from other threads are re-posted
        /// with BeginInvoke and return at once, so the update happens later on the UI thread.
        /// </summary>
        public void SetValue(int nBayPosition, Color colorRail, Color colorCrane, Color colorFlate, bool bContain, Color colorPallet, bool bForkStretch1, bool bForkStretch2)
        {
            MethodInvoker mi;
            if (InvokeRequired)
            {
                mi = delegate { SetValue(nBayPosition, colorRail, colorCrane, colorFlate, bContain, colorPallet, bForkStretch1, bForkStretch2); };
                BeginInvoke(mi);
                return;
            }

            // Returns early when nothing differs.
            if (nBayPosition    == BayPosition &&
                colorCrane      == m_colorCrane &&
                colorFlate      == m_colorFlate &&
                bContain        == m_pallet.m_bContain &&
                colorPallet     == m_pallet.m_color &&
                bForkStretch1   == m_bForkStretchLeft &&
                bForkStretch2   == m_bForkStretchRight &&
                colorRail       == m_colorRail)
                return;

            // colorBay는 고정 컬러임.
            m_colorCrane        = colorCrane;
            m_colorFlate        = colorFlate;
            m_pallet.m_bContain = bContain;
            m_pallet.m_color    = colorPallet;
            
            // A stretch flag change starts the timer, which steps the arm toward its new target;
            // this code already runs on the UI thread, so the timer is started directly.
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
            m_colorRail         = colorRail;

            // Converts the 1-based bay number to pixels like the BayPosition setter, but without
            // its range checks: at pitch 29.5, bay 3 gives (int)(29.5*2) = 59, and one pitch more
            // with EmptyBayStart. Because the early return compares bay numbers, a Position set
            // between bays stays as it is when the same bay is sent again with unchanged colours
            // and flags.
            m_nPosition = (int)(BayHeight * (nBayPosition-1+(m_bEmptyBayStart?1:0)));

            RefreshControl();
        }

        /// <summary>
        /// The lock state only changes the caption and text colour, through the TextDisplay and
        /// ForeColor overrides.
        /// </summary>
        public void SetLock(bool bLock)
        {
            if (m_bLock == bLock)
                return;

            m_bLock = bLock;

            RefreshControl();
        }

        /// <summary>
        /// Moves the arm one pixel per tick toward its target. Each moving tick repaints, and the
        /// first tick with no movement stops the timer.
        /// </summary>
        private void OnTimerTick(Object sender, EventArgs e)
        {
            bool bMove = false;
            if (m_bForkStretchLeft)
            {
                #region Stretch 2
                // The arm steps toward the limit, also back in to a lowered one. Left stretch
                // takes priority when both flags are set.
                if (m_nArmPosition * -1 != m_nMaxStretchSize)
                {
                    bMove = true;
                    m_nArmPosition += (m_nArmPosition * -1 < m_nMaxStretchSize) ? -1 : 1;
                }
                #endregion
            }
            else if (m_bForkStretchRight)
            {
                #region Stretch 1
                // Right stretch mirrors the left case toward +MaxStretchSize.
                if (m_nArmPosition != m_nMaxStretchSize)
                {
                    bMove = true;
                    m_nArmPosition += (m_nArmPosition < m_nMaxStretchSize) ? 1 : -1;
                }
                #endregion                
            }
            else
            {
                // With neither flag set, the arm retracts toward 0 from either side.
                if (m_nArmPosition < 0)
                {
                    bMove = true;
                    m_nArmPosition++;
                }
                else if (m_nArmPosition > 0)
                {
                    bMove = true;
                    m_nArmPosition--;
                }
            }

            // Once stopped, the timer only runs again when a stretch flag changes, through
            // SetValue or the ForkStretch setters.
            if (!bMove)
                m_timer.Stop();
            else
                RefreshControl();
        }
        

        #endregion

        #region public var
        /// <summary>
        /// Changing the direction rebuilds every rectangle on the next paint, while Position keeps
        /// its pixel value and is now measured from the new start end.
        /// </summary>
        public int ScDirection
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
        /// BayCount changes BayHeight, so BayPosition reads differently while Position stays the
        /// same in pixels.
        /// </summary>
        public int BayCount
        {
            get { return m_nBayCount; }
            set
            {
                if (m_nBayCount == value)
                    return;

                m_nBayCount = value;

                RefreshControl();
            }
        }

        /// <summary>
        /// Also changes the bay-to-pixel offset, so the same Position reads back as a different
        /// BayPosition.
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
        public int BayClick
        {
            get { return m_nBankClick; }
        }

        public int BaySize1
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

        public int BaySize2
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

        [Browsable(false)]
        public float BayHeight
        {
            get
            {
                // Pitch of one bay slot along the travel axis: the travel length minus both end
                // margins, divided among the bays plus any empty end slots.
                float fBayHeight = 0;

                if (m_nCraneDirection == (int)DIRECTION.SEM_BANK1 || m_nCraneDirection == (int)DIRECTION.SEM_BANK2)
                    fBayHeight = (Width - END_WIDTH * 2F) / (m_nBayCount + (m_bEmptyBayStart?1:0) + (m_bEmptyBayEnd?1:0));
                else if (m_nCraneDirection == (int)DIRECTION.SEM_ROW1 || m_nCraneDirection == (int)DIRECTION.SEM_ROW2)
                    fBayHeight = (Height - END_WIDTH * 2F) / (m_nBayCount + (m_bEmptyBayStart?1:0) + (m_bEmptyBayEnd?1:0));

                // If the crane is longer than a slot, the overshoot is stored in MinBay and spread
                // over the slots to shrink the pitch. Width 310 with 10 bays gives 30, MinBay 5
                // and a pitch of 30 - 0.5 = 29.5. Otherwise MinBay is reset to 0.
                MinBay = m_nCraneSize - (fBayHeight);
                if (MinBay > 0) 
                    fBayHeight -= (MinBay / (m_nBayCount + (m_bEmptyBayStart ? 1 : 0) + (m_bEmptyBayEnd ? 1 : 0)));
                else
                    MinBay = 0;

                return fBayHeight;
            }
        }

        /// <summary>
        /// Raw pixel offset; setting it skips the bay range check in BayPosition.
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


        public int BayPosition
        {
            get
            {
                // A negative position, such as bay 0 without an empty start slot, reads back as
                // bay 0.
                if (m_nPosition < 0)
                    return 0;
                else
                    return (int)((m_nPosition + 1) / BayHeight) + 1 - (m_bEmptyBayStart?1:0);
            }
            set
            {
                // Values past the last bay (one more when there is an empty start slot) or below 0
                // are ignored.
                if (value > m_nBayCount + (m_bEmptyBayStart?1:0))
                    return;
                if (value < 0)
                    return;

                // Goes through the Position setter, so re-sending the current bay does not
                // repaint.
                Position = (int)(BayHeight * (value - 1 + (m_bEmptyBayStart ? 1 : 0)));
            }
        }
        
        

        public int FlateSizePersent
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
        /// This setter only repaints; the arm moves toward a new limit the next time the timer
        /// runs.
        /// </summary>
        public int MaxStretchSize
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

        public bool ForkStretchLeft
        {
            get { return m_bForkStretchLeft; }
            set 
            {
                if (m_bForkStretchLeft == value)
                    return;

                m_bForkStretchLeft = value;

                // From another thread the timer start is posted so it runs on the UI thread; before
                // the handle exists it starts here.
                if (InvokeRequired)
                    BeginInvoke(new MethodInvoker(m_timer.Start));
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

                if (InvokeRequired)
                    BeginInvoke(new MethodInvoker(m_timer.Start));
                else
                    m_timer.Start();
                RefreshControl();
            }
        }

        [Browsable(false)]
        public Pallet Pallet
        {
            get { return m_pallet; }
        }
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

        public override string TextDisplay
        {
            // While locked, the caption is "L" whatever TextDisplay was set to; the value passed
            // to the setter goes to the base property.
            get { return m_bLock ? "L" : base.TextDisplay; }
            set { base.TextDisplay = value; }
        }

        public override Color ForeColor
        {
            // Likewise the text colour is red while locked.
            get { return m_bLock ? Color.Red : base.ForeColor; }
            set { base.ForeColor = value; }
        }

        /// <summary>
        /// Position 값 등이 바뀔 때 요소별로 Invalidate 할 것인지 말 것인지.
        /// </summary>
        public bool AutoRefresh
        {
            get { return m_bAutoRefresh; }
            set
            {
                if (m_bAutoRefresh == value)
                    return;

                m_bAutoRefresh = value;
                if (m_bAutoRefresh)
                    RefreshControl();
            }
        }
        #endregion

        #region mouse
        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);

            bool bLeftClick = (e.Button == MouseButtons.Left);

            // A 1x1 rectangle at the cursor lets IntersectsWith act as a point test.
            Rectangle rectMouse = new Rectangle(e.Location, new Size(1, 1));

            CraneMouseDown(rectMouse, bLeftClick);
            // Repaints on every press, whether it hit anything or not.
            RefreshControl();
        }
        
        protected override void OnMouseUp(MouseEventArgs e)
        {
            base.OnMouseUp(e);

            // A pallet press takes precedence over a crane press. Only a left press still counted
            // as inside, or any right press, raises the event; a left press dragged out ends in
            // LCLICKOUT and is only cleared.
            if (m_pallet.m_nMouseClick == MOUSE_LCLICK || m_pallet.m_nMouseClick == MOUSE_RCLICK)
            {
                m_pallet.m_nMouseClick = MOUSE_NOTCLICK;
                PalletMouseClick(this, e);
                RefreshControl();
            }
            else if (m_nMouseClickCrane == MOUSE_LCLICK || m_nMouseClickCrane == MOUSE_RCLICK)
            {
                m_nMouseClickCrane = MOUSE_NOTCLICK;
                CraneMouseClick(this, e);
                RefreshControl();
            }
            else if (m_pallet.m_nMouseClick == MOUSE_LCLICKOUT || m_nMouseClickCrane == MOUSE_LCLICKOUT)
            {
                m_pallet.m_nMouseClick = MOUSE_NOTCLICK;
                m_nMouseClickCrane = MOUSE_NOTCLICK;
                RefreshControl();
            }
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);

            Rectangle rectMouse = new Rectangle(e.Location, new Size(1, 1));

            // Repaints only when the press state flips between inside and outside.
            bool bInvalidate = CraneMouseMove(rectMouse);

            if (bInvalidate)
                RefreshControl();
        }
        #endregion

        #region event function
        private bool CraneMouseDown(Rectangle rectMousePoint, bool bLeftClick)
        {
            // The pallet is tested first because it is drawn over the crane, so a click on it is
            // never also a crane click.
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

        private bool CraneMouseMove(Rectangle rectMousePoint)
        {
            Rectangle rect = rectanglePallet;

            // Only left presses are tracked while dragging; a right press keeps RCLICK until
            // release wherever the cursor goes. The crane branch runs only when the pallet branch
            // does not apply.
            if (!rect.IsEmpty && m_pallet.m_nMouseClick != MOUSE_NOTCLICK && m_pallet.m_nMouseClick != MOUSE_RCLICK)
            {
                if (rectMousePoint.IntersectsWith(rect))
                {
                    if (m_pallet.m_nMouseClick == MOUSE_LCLICK)
                        return false;

                    m_pallet.m_nMouseClick = MOUSE_LCLICK;
                    return true;
                }
                else
                {
                    if (m_pallet.m_nMouseClick == MOUSE_LCLICKOUT)
                        return false;

                    m_pallet.m_nMouseClick = MOUSE_LCLICKOUT;
                    return true;
                }
            }
            else
            {
                rect = rectangleCrane;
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
        }
        #endregion
        protected override void OnSizeChanged(EventArgs e)
        {
            // Minimum cross size: both bay strips, both gaps and two END_WIDTH margins per side;
            // with bays of 10 and 10 that is 2+20+20 = 42.
            int nSize1 = BAY_SPACE_SIZE * 2 + m_nBaySize1 + m_nBaySize2 + END_WIDTH * 2 + END_WIDTH * 2;
            // Minimum along-travel size: 3 px per bay, both end margins and the last MinBay stored
            // by BayHeight; 10 bays with MinBay 0 gives 40.
            int nSize2 = m_nBayCount * 3 + END_WIDTH * 2 + (int)MinBay;

            if (m_nCraneDirection == (int)DIRECTION.SEM_BANK1 || m_nCraneDirection == (int)DIRECTION.SEM_BANK2)
            {
                if (Height < nSize1)
                {
                    // Setting Height here raises another size change, which then passes this check
                    // and ends.
                    Height = nSize1;
                }
                if (Width < nSize2)
                {
                    Width = nSize2;
                }
            }
            else if (m_nCraneDirection == (int)DIRECTION.SEM_ROW1 || m_nCraneDirection == (int)DIRECTION.SEM_ROW2)
            {
                if (Width < nSize1)
                {
                    Width = nSize1;
                }
                if (Height < nSize2)
                {
                    Height = nSize2;
                }
            }
            base.OnSizeChanged(e);
        }
    }
}
