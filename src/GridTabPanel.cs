/*
 * A collapsible section whose GlassButton header sits across the top, and a left click on the
 * header toggles bCollapsed. While collapsed, the panel is as tall as the header; while expanded
 * it is nPanelHeight tall. Expanding collapses every other GridTabPanel under the same GridTabCtl.
 * When an owner is set, MinimumSize and MaximumSize both pin the panel to the owner's width and to
 * the height of its current state. Each toggle also grows or shrinks the owner by nPanelHeight
 * minus the header height. The Label properties pass through to the header, apart from the two
 * back colors, which are stored here and applied according to the state.
 */
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

namespace FentaRex
{
    public class GridTabPanel : Panel
    {
        /// <summary>
        /// Set and cleared by GridTabCtl. While it is null, the size limits fall back to the base
        /// ones and no owner resizing happens.
        /// </summary>
        GridTabCtl   m_gridTabCtl          = null;  
        Color        m_colorLabelBack      = Color.Transparent;   
        Color        m_colorLabelSelectedBack = Color.DodgerBlue;   
        GlassButton  m_glassButton          = new GlassButton();
        /// <summary>
        /// Starts collapsed, matching the DefaultValue(true) on bCollapsed.
        /// </summary>
        bool         m_bCollapsed           = true;
        int          m_nSizeChangedValue    = 0;
        /// <summary>
        /// The full expanded height, header included, so the body area is this value minus
        /// LabelHeight.
        /// </summary>
        int          m_nPanelHeight         = 100;

        /// <summary>
        /// The width is copied once here; OnLayout copies it again whenever the panel lays out.
        /// </summary>
        public GridTabPanel()
        {
            m_glassButton.Top   = 0;
            m_glassButton.Left  = 0;
            m_glassButton.Width = this.Width;
            m_glassButton.MouseClick += new MouseEventHandler(m_glassButton_MouseClick);
            this.Controls.Add(m_glassButton);
        }

        protected internal void SetGridTabCtl(GridTabCtl gridTabCtl)
        {
            m_gridTabCtl = gridTabCtl;
        }


        /// <summary>
        /// Only the left button toggles the panel; other buttons do nothing.
        /// </summary>
        void m_glassButton_MouseClick(object sender, MouseEventArgs e)
        {
            if(e.Button == MouseButtons.Left)
                bCollapsed = !bCollapsed;
        }

        protected override void OnControlRemoved(ControlEventArgs e)
        {
            // Re-adds the header button when it is removed while other controls remain, so the
            // panel keeps it; removing the last control leaves it empty, so a clearing loop ends.
            if(e.Control == m_glassButton && this.Controls.Count > 0)
                this.Controls.Add(m_glassButton);
            else
                base.OnControlRemoved(e);
        }

        /// <summary>
        /// Keeps the header pinned at the top-left and as wide as the panel after every layout
        /// pass.
        /// </summary>
        protected override void OnLayout(LayoutEventArgs levent)
        {
            base.OnLayout(levent);
            m_glassButton.Top   = 0;
            m_glassButton.Left  = 0;
            m_glassButton.Width = this.Width;
        }

        /// <summary>
        /// With an owner, this matches MinimumSize, so only one size is allowed. For example, with
        /// an owner width of 200 and a header of 30, a collapsed panel is fixed at 200x30. The
        /// setter discards any value given.
        /// </summary>
        public override Size MaximumSize
        {
            get
            {
                if(m_gridTabCtl == null)
                    return base.MaximumSize;

                if(bCollapsed)
                    return new Size(m_gridTabCtl.Width, m_glassButton.Height);
                else
                    return new Size(m_gridTabCtl.Width, nPanelHeight);
            }
            set
            {
            
            }
        }


        /// <summary>
        /// Identical to MaximumSize, so a height set by hand or by the designer is pulled back to
        /// the state's height.
        /// </summary>
        public override Size MinimumSize
        {
            get
            {
                if(m_gridTabCtl == null)
                    return base.MinimumSize;

                if(bCollapsed)
                    return new Size(m_gridTabCtl.Width, m_glassButton.Height);
                else
                    return new Size(m_gridTabCtl.Width, nPanelHeight);
            }
            set
            {

            }
        }

        [DefaultValue("Label")]
        [Category("Label")]
        public string LabelText
        {
            get { return m_glassButton.Text; }
            set 
            {
                if(m_glassButton.Text == value) return;
                m_glassButton.Text = value;
            }
        }
        [Category("Label")]
        public ContentAlignment LabelTextAlign
        {
            get { return m_glassButton.TextAlign; }
            set 
            {
                if(m_glassButton.TextAlign == value) return;
                m_glassButton.TextAlign = value;
            }
        }
        [Category("Label")]
        public Font LabelFont
        {
            get { return m_glassButton.Font; }
            set 
            {
                if(m_glassButton.Font == value) return;
                m_glassButton.Font = value;               
            }
        }
        [Category("Label")]
        [DefaultValue(30)]
        public int LabelHeight
        {
            get { return m_glassButton.Height; }
            set 
            {
                if(m_glassButton.Height == value) return;
                m_glassButton.Height = value; 
            }
        }
        [Category("Label")]
        public Color LabelForeColor
        {
            get { return m_glassButton.ForeColor; }
            set 
            {
                if(m_glassButton.ForeColor == value) return;
                m_glassButton.ForeColor = value;            
            }
        }
        [DefaultValue(typeof(Color), "Transparent")]
        [Category("Label")]
        public Color LabelBackColor
        {
            get { return m_colorLabelBack; }
            set 
            {
                if(m_colorLabelBack == value) return;
                m_colorLabelBack = value;
                // This is the color used while collapsed. While expanded it is only stored and
                // takes effect at the next collapse.
                if(bCollapsed) m_glassButton.BackColor = m_colorLabelBack;
            }
        }
        [Category("Label")]
        [DefaultValue(typeof(Color), "DodgerBlue")]
        public Color LabelSelectedBackColor
        {
            get { return m_colorLabelSelectedBack; }
            set 
            {
                if(m_colorLabelSelectedBack == value) return;
                m_colorLabelSelectedBack = value;
                // This is the color used while expanded. While collapsed it is only stored and
                // takes effect at the next expand.
                if(!bCollapsed) m_glassButton.BackColor = m_colorLabelSelectedBack;
            }
        }
        [Category("Label")]
        public Image LabelImage
        {
            get { return m_glassButton.Image; }
            set 
            {
                if(m_glassButton.Image == value) return;
                m_glassButton.Image = value;
            }
        }
        [Category("Label")]
        public ContentAlignment LabelImageAlign
        {
            get { return m_glassButton.ImageAlign; }
            set 
            {
                if(m_glassButton.ImageAlign == value) return;
                m_glassButton.ImageAlign = value;
            }
        }

        /// <summary>
        /// Gives direct access to the header button, so its other properties can be changed past
        /// the Label wrappers.
        /// </summary>
        [Browsable(false)]
        public GlassButton gridButton{get{return m_glassButton;}}
        [Browsable(false)]
        public GridTabCtl gridTablCtl{get{return m_gridTabCtl;}}
        
        int SizeChangedValue{get{return m_nSizeChangedValue;}set{m_nSizeChangedValue = value;}}

        [Category("Size")]
        [DefaultValue(true)]
        public bool bCollapsed
        {
            get { return m_bCollapsed; }
            set
            {
                // The early return stops a repeated value from resizing the owner a second time.
                if(m_bCollapsed == value) return;
                m_bCollapsed = value;

                if(m_bCollapsed)
                {
                    if(m_glassButton != null)
                        m_glassButton.BackColor = m_colorLabelBack;

                    if(m_gridTabCtl != null)
                    {
                        // The owner shrinks by the body height only. With nPanelHeight 100 and a
                        // header of 30, it loses 70.
                        m_gridTabCtl.Height -= nPanelHeight - m_glassButton.Height;
                    }
                    // m_bCollapsed is assigned before this line, so the size limits already allow
                    // the header height.
                    this.Height = m_glassButton.Height;
                }
                else
                {
                    // Each open sibling collapses first and shrinks the owner by its own body
                    // height. Siblings already collapsed return early and change nothing.
                    if(m_gridTabCtl != null)
                    {
                        foreach(Control control in m_gridTabCtl.Controls)
                        {
                            GridTabPanel gridTabPanel = control as GridTabPanel;
                            if(gridTabPanel == null)
                                continue;
                            if(gridTabPanel == this)
                                continue;
                            gridTabPanel.bCollapsed = true;
                        }
                    }
                    if(m_glassButton != null)
                        m_glassButton.BackColor = m_colorLabelSelectedBack;

                    if(m_gridTabCtl != null)
                    {
                        // The owner grows only after its siblings have shrunk it, so its net
                        // change is the difference between the body heights of the two panels.
                        m_gridTabCtl.Height += nPanelHeight - m_glassButton.Height;
                    }
                    this.Height = m_nPanelHeight;
                }      
            }
        }
        [DefaultValue(100)]
        [Category("Size")]
        public int nPanelHeight
        {
            get { return m_nPanelHeight; }
            set 
            {
                if(m_nPanelHeight == value) return;
                // While expanded, the owner grows or shrinks by the change as well; while
                // collapsed, only the stored height changes.
                if(!bCollapsed && m_gridTabCtl != null)
                    m_gridTabCtl.Height += value - m_nPanelHeight;
                // The new value is stored before Height is set, so MaximumSize and MinimumSize
                // already allow it.
                m_nPanelHeight = value;
                if(!bCollapsed)
                    this.Height = m_nPanelHeight;
            }
        }
    }
}
