/*
 * Draws a flat button that looks pressed while the left mouse button is held over it. Mouse down,
 * move and up move one state field between not clicked, left press, left press dragged outside,
 * and right press. OnPaint reads that field, and each change that alters the look is followed by
 * RefreshControl. DisableAction only removes the pressed look: the state is still tracked and the
 * base mouse events still fire.
 */
using System.Drawing;
using System.Windows.Forms;


namespace FentaRex
{
    public class GridButton : UnitCtl
    {
        // 마우스 클릭 상태
        // 0 : None
        // 1 : mouse move
        // 2 : left click
        // 3 : right click
        private int m_nMouseClickButton = MOUSE_NOTCLICK;
        private bool m_bDisableAction = false;
        public GridButton()
            : base()
        {
            
        }
        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);

            // The button is painted pressed only while a left press is held with the cursor
            // inside. A press dragged outside (LCLICKOUT) paints unpressed.
            DrawRectangleBtn(e.Graphics, BackColor, ClientRectangle, !DisableAction && m_nMouseClickButton == MOUSE_LCLICK);

            DrawString(e.Graphics, ClientRectangle);
        }
        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);

            // A right press is recorded without a refresh, because OnPaint draws it the same as no
            // press.
            if (e.Button == MouseButtons.Left)
            {
                m_nMouseClickButton = MOUSE_LCLICK;
                RefreshControl();
            }
            else if(e.Button == MouseButtons.Right)
                m_nMouseClickButton = MOUSE_RCLICK;
        }
        protected override void OnMouseUp(MouseEventArgs e)
        {
            base.OnMouseUp(e);

            // Any held state is cleared on release, with a refresh so a pressed look is removed.
            if (m_nMouseClickButton != MOUSE_NOTCLICK)
            {
                m_nMouseClickButton = MOUSE_NOTCLICK;
                RefreshControl();
            }
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);

            // Only a held left press is tracked. Moving off the control switches it to LCLICKOUT
            // and moving back restores LCLICK, and each switch refreshes once.
            if (m_nMouseClickButton != MOUSE_NOTCLICK && m_nMouseClickButton != MOUSE_RCLICK)
            {                
                Rectangle rectMousePoint = new Rectangle(e.X, e.Y, 1, 1);
                if (ClientRectangle.IntersectsWith(rectMousePoint))
                {
                    if (m_nMouseClickButton == MOUSE_LCLICK) return;
                    m_nMouseClickButton = MOUSE_LCLICK;
                    RefreshControl();
                }
                else
                {
                    if (m_nMouseClickButton == MOUSE_LCLICKOUT) return;
                    m_nMouseClickButton = MOUSE_LCLICKOUT;
                    RefreshControl();
                }
            }
        }
        /// <summary>
        /// Setting this does not refresh the control, so the pressed look changes only on the next
        /// paint.
        /// </summary>
        public bool DisableAction
        {
            get { return m_bDisableAction; }
            set { m_bDisableAction = value; }
        }
        protected override void OnSizeChanged(System.EventArgs e)
        {
            base.OnSizeChanged(e);
            // The frame and text are drawn from ClientRectangle, so a size change needs a redraw.
            RefreshControl();
        }
    }
}
