/*
 * A UnitCtl shaped as an ellipse. On every resize its region is clipped to the ellipse of its
 * bounds. It paints two ring outlines whose colors swap while the left button is held down over
 * the ellipse. m_nMouseClick holds the press state: a left press marks it pressed, dragging
 * outside or back inside switches between MOUSE_LCLICKOUT and MOUSE_LCLICK, a right press is only
 * recorded, and releasing any button resets it. A repaint through RefreshControl happens only when
 * the visible state changes.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Drawing.Drawing2D;

namespace FentaRex
{
    public class RfidCtl : UnitCtl
    {
        /// <summary>
        /// Holds one of the MOUSE_* states and starts out as not clicked.
        /// </summary>
        int m_nMouseClick = MOUSE_NOTCLICK;

        public RfidCtl()
        {

        }

        protected override void OnSizeChanged(EventArgs e)
        {
            base.OnSizeChanged(e);
            // Clips the control to the ellipse, so the corners neither paint nor receive clicks;
            // it is rebuilt on every resize, and the previous one and the path are released.
            Region regionOld = this.Region;
            GraphicsPath gp = path;
            this.Region = new Region(gp);
            gp.Dispose();
            if(regionOld != null)
                regionOld.Dispose();
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);

            // Only MOUSE_LCLICK swaps the colors. MOUSE_LCLICKOUT and MOUSE_RCLICK paint like the
            // released state, so dragging off the ellipse makes it look released.
            Pen penInner = new Pen((m_nMouseClick == MOUSE_LCLICK) ? Color.White : Color.Black, 2);
            Pen penOuter = new Pen((m_nMouseClick == MOUSE_LCLICK) ? Color.Black : Color.White, 2);
            e.Graphics.DrawEllipse(penInner, 0, 0, this.Width,     this.Height);
            // This ellipse is 2 pixels larger than the bounds, so its right and bottom edges
            // extend past the control.
            e.Graphics.DrawEllipse(penOuter, 0, 0, this.Width + 2, this.Height + 2);
            penInner.Dispose();
            penOuter.Dispose();
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);

            // A right press sets the state without repainting, because its colors match the
            // released state. The following mouse up still resets it and repaints.
            if(e.Button == MouseButtons.Left)
            {
                m_nMouseClick = MOUSE_LCLICK;
                RefreshControl();
            }
            else if(e.Button == MouseButtons.Right)
                m_nMouseClick = MOUSE_RCLICK;
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            base.OnMouseUp(e);

            // Repaints only when a press was recorded, so a release with no matching press does
            // nothing here.
            if(m_nMouseClick != MOUSE_NOTCLICK)
            {
                m_nMouseClick = MOUSE_NOTCLICK;
                RefreshControl();
            }
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);

            // Only a held left button is tracked. The pointer is hit-tested against the ellipse,
            // not the rectangle.
            if((m_nMouseClick != MOUSE_NOTCLICK) && (m_nMouseClick != MOUSE_RCLICK))
            {
                GraphicsPath gp = path;
                bool bVisible = gp.IsVisible(e.X, e.Y);
                gp.Dispose();
                if(bVisible)
                {
                    // Both branches return early when the state is unchanged, so a drag repaints
                    // only when it crosses the ellipse edge.
                    if(m_nMouseClick == MOUSE_LCLICK) return;
                    m_nMouseClick = MOUSE_LCLICK;
                    RefreshControl();
                }
                else
                {
                    if(m_nMouseClick == MOUSE_LCLICKOUT) return;
                    m_nMouseClick = MOUSE_LCLICKOUT;
                    RefreshControl();
                }
            }
        }

        /// <summary>
        /// Builds a new path on each read, sized to the current bounds; callers dispose it.
        /// </summary>
        GraphicsPath path
        {
            get
            {
                GraphicsPath temp = new GraphicsPath();
                temp.AddEllipse(0, 0, this.Width, this.Height);
                return temp;
            }
        }
    }
}
