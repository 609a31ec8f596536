/*
 * Represents one shelf cell of a CraneCtl, addressed by bank, bay and level. It holds the cell's
 * text, font, colors and visibility, and calls the owner's refresh delegate whenever one of these
 * changes. rect places the cell in the owner's coordinates from the owner's layout values.
 * ScDirection 0 and 1 lay the bays along x, and 2 and 3 lay them along y. Bank 2 fills a band of
 * BaySize1 at the start side, and other banks fill a band of BaySize2 at the far edge. Clicks
 * reach subscribers through OnMouseClick, and Dispose drops the refresh delegate, after which
 * property changes store their values silently.
 */
using System.Windows.Forms;
using System.Drawing;
using System.ComponentModel;

namespace FentaRex
{
    public class ShelfItem
    {
        // 외부에서 구독(subscribe) 할수 있도록 하기 위한 이벤트 핸들러 
        event MouseEventHandler m_mouseClick;

        // 외부에서 구독 할 수 있도록 하기 위한 형태의 이벤트 정의 
        public event MouseEventHandler MouseClick { add { m_mouseClick += value; } remove { m_mouseClick -= value; } }


        CraneCtl m_craneCtl = null;
        /// <summary>
        /// rect treats bay and level as 1-based: bay 1 and level 1 map to slot 0, or to the last
        /// slot when mirrored.
        /// </summary>
        int      m_nBank    = 0;
        int      m_nBay     = 0;
        int      m_nLevel   = 0;
        bool     m_bVisible = true;

        string   m_strText  = "";
        Font     m_font     = new Font("굴림", 9);
        Color    m_colorFore = Color.Black;
        Color    m_colorBack = Color.White;

        /// <summary>
        /// Starts as an empty delegate. The constructor appends the owner's callback to it, and
        /// adding a null callback leaves it as it was.
        /// </summary>
        MethodInvoker RefreshControl = delegate() { };


        /// <summary>
        /// m_craneCtl must not be null before rect is read, because rect reads its layout values
        /// without a check.
        /// </summary>
        protected internal ShelfItem(int nBank, int nBay, int nLevel, CraneCtl craneCtl, MethodInvoker DelegateRefreshControl)
        {
            m_nBank    = nBank;
            m_nBay     = nBay;
            m_nLevel   = nLevel;
            m_craneCtl = craneCtl;


            // null 참조 방지를 위해 기본 핸들러로 초기화
            m_mouseClick += delegate(object sender, MouseEventArgs e) { };

            // 소속된 CraneCtl의 가상 제어 메서드 등록
            RefreshControl += DelegateRefreshControl;
        }

        /// <summary>
        /// Zeroes the address and sets RefreshControl to null. The setters check for null, so later
        /// changes are stored without a repaint.
        /// </summary>
        public void Dispose()
        {
            m_nBank    = 0;
            m_nBay     = 0;
            m_nLevel   = 0;
            RefreshControl = null;
        }

        /// <summary>
        /// Hides the cell without calling RefreshControl, unlike the Visible setter, so the change
        /// shows only at the owner's next repaint.
        /// </summary>
        [Browsable(false)]
        public void SetDisable()
        {
            m_bVisible = false;
        }

        /// <summary>
        /// Never invokes null, because the constructor's empty handler cannot be removed through
        /// the MouseClick accessor.
        /// </summary>
        public void OnMouseClick(object sender, MouseEventArgs e)
        {
            m_mouseClick(sender, e);
        }


        /// <summary>
        /// Worked example: direction 0, bank 1, bay 3, level 2, BayHeight 20, EmptyBayStart false,
        /// MinBay 0, LevelCount 4, Height 300 and BaySize2 100. This gives slot 2, x = 40 +
        /// END_WIDTH, y = 200 + 25 * 1 = 225, and a size of 20x25.
        /// </summary>
        public RectangleF rect
        {
            get
            {
                RectangleF re = RectangleF.Empty;
                float fBayHeight = m_craneCtl.BayHeight;
                int nScDirection = m_craneCtl.ScDirection;
                int nBayCount    = m_craneCtl.BayCount;
                int nBay = 0, nLevel = 0, nLevelCount = m_craneCtl.LevelCount;

                // Any ScDirection other than 0 to 3 returns RectangleF.Empty.
                if(nScDirection == 0 || nScDirection == 1)
                {
                    // Directions 0 and 2 draw bay b at slot b - 1, and directions 1 and 3 mirror
                    // the bay order. For example, with BayCount 10, bay 3 is drawn at slot 2, or
                    // at slot 7 when mirrored.
                    nBay = (nScDirection == 0) ? m_nBay - 1 : (nBayCount - m_nBay);
                        
                    // Bank 2 starts its band at y 0 and counts levels from the far end. With
                    // LevelCount 4, level 1 takes slot 3, the lowest row of that band.
                    if(m_nBank == 2)
                    {
                        nLevel = (nLevelCount  - m_nLevel);
                        // Each bay is offset by END_WIDTH, plus one extra bay width when
                        // EmptyBayStart is set, plus half of MinBay when MinBay is positive.
                        re = new RectangleF(fBayHeight * (nBay + (m_craneCtl.EmptyBayStart ? 1 : 0)) + CraneCtl.END_WIDTH + ((m_craneCtl.MinBay > 0) ? m_craneCtl.MinBay / 2 : 0), 
                                            m_craneCtl.BaySize1 / m_craneCtl.LevelCount * nLevel, 
                                            fBayHeight, m_craneCtl.BaySize1 / m_craneCtl.LevelCount);
                    }
                    else
                    {
                        // Other banks start their band at Height - BaySize2 and count levels
                        // forward, so level 1 is the top row of that band.
                        nLevel = (m_nLevel - 1);
                        re = new RectangleF(fBayHeight * (nBay + (m_craneCtl.EmptyBayStart ? 1 : 0)) + CraneCtl.END_WIDTH + ((m_craneCtl.MinBay > 0) ? m_craneCtl.MinBay / 2 : 0), 
                                            (m_craneCtl.Height - m_craneCtl.BaySize2) + m_craneCtl.BaySize2 / m_craneCtl.LevelCount * nLevel,
                                            fBayHeight, m_craneCtl.BaySize2 / m_craneCtl.LevelCount);
                    }
                }
                else if(nScDirection == 2 || nScDirection == 3)
                {
                    // The same bay mirroring applies with the axes swapped. Bank 2 starts its band
                    // at x 0 with reversed levels, and other banks start theirs at Width -
                    // BaySize2.
                    nBay = (nScDirection == 2) ? m_nBay - 1 : (nBayCount - m_nBay);

                    if(m_nBank == 2)
                    {
                        nLevel = (nLevelCount  - m_nLevel);
                        re = new RectangleF(m_craneCtl.BaySize1 / m_craneCtl.LevelCount * nLevel, 
                                            fBayHeight * (nBay + (m_craneCtl.EmptyBayStart ? 1 : 0)) + CraneCtl.END_WIDTH + ((m_craneCtl.MinBay > 0) ? m_craneCtl.MinBay / 2 : 0), 
                                            m_craneCtl.BaySize1 / m_craneCtl.LevelCount, 
                                            fBayHeight);
                    }
                    else
                    {
                        nLevel = (m_nLevel - 1);
                        re = new RectangleF((m_craneCtl.Width - m_craneCtl.BaySize2) + m_craneCtl.BaySize2 / m_craneCtl.LevelCount * nLevel, 
                                            fBayHeight * (nBay + (m_craneCtl.EmptyBayStart ? 1 : 0)) + CraneCtl.END_WIDTH + ((m_craneCtl.MinBay > 0) ? m_craneCtl.MinBay / 2 : 0),
                                            m_craneCtl.BaySize2 / m_craneCtl.LevelCount, 
                                            fBayHeight);
                    }

                }

                return re;
            }
        }

        public string Text
        {
            get { return m_strText; }
            set 
            {
                // An equal value returns early, so assigning the same text does not repaint. The
                // other setters behave the same way.
                if(m_strText == value) return;
                m_strText = value;
                if(RefreshControl != null)
                    RefreshControl();
            }
        }

        public Font Font
        {
            get { return m_font; }
            set 
            {
                if(m_font == value) return;
                m_font = value;
                if(RefreshControl != null)
                    RefreshControl();
            }
        }

        public Color ForeColor
        {
            get { return m_colorFore; }
            set 
            {
                if(m_colorFore == value) return;
                m_colorFore = value;
                if(RefreshControl != null)
                    RefreshControl();
            }
        }

        public Color BackColor
        {
            get { return m_colorBack; }
            set 
            {
                if(m_colorBack == value) return;
                m_colorBack = value;
                if(RefreshControl != null)
                    RefreshControl();
            }
        }

        public bool Visible
        {
            get { return m_bVisible; }
            set 
            {
                if(m_bVisible == value) return;
                m_bVisible = value;
                if(RefreshControl != null)
                    RefreshControl();
            }
        }

        /// <summary>
        /// The address is read-only after construction, and Dispose resets it to 0.
        /// </summary>
        public int Bank{get{return m_nBank;}}
        public int Bay{get{return m_nBay;}}
        public int Level{get{return m_nLevel;}}
    }
}
