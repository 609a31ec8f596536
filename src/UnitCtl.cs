/*
 * A base Windows Forms control that gives derived controls GDI+ drawing helpers: bevelled gradient
 * buttons, flat bevelled rectangles, polygons with per-edge highlights, pallet boxes, a circle
 * with rotating spokes, and text. The only shared state is an ID, a text and two alignments. The
 * text and alignment setters ignore unchanged values and otherwise repaint through RefreshControl,
 * which moves the repaint onto the UI thread when it is called from another thread. Most
 * DrawString overloads read Alignment, LineAlignment, Font and ForeColor unless an argument
 * replaces them.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace FentaRex
{
    /// <summary>
    /// The constructor is protected, so only derived classes can create instances.
    /// </summary>
    public class UnitCtl : System.Windows.Forms.Control
    {
        /// <summary>
        /// Of these mouse states, only MOUSE_LCLICK is read here: DrawPallet compares a pallet's
        /// m_nMouseClick against it to choose the pressed look.
        /// </summary>
        public const int MOUSE_NOTCLICK = 0;
        public const int MOUSE_LCLICKOUT = 1;
        public const int MOUSE_LCLICK = 2;
        public const int MOUSE_RCLICK = 3;

        protected int m_nID = 0;
        /// <summary>
        /// Backs TextDisplay. It starts empty, so nothing is drawn until a text is set.
        /// </summary>
        protected string m_strText = "";
        
        /// <summary>
        /// Both alignments default to Center, so text is centred both ways in its rectangle.
        /// </summary>
        protected StringAlignment m_alignment = StringAlignment.Center;
        protected StringAlignment m_lineAlignment = StringAlignment.Center;

        protected UnitCtl()
        {
            // Painting goes to an off-screen buffer first, which avoids flicker on each repaint.
            DoubleBuffered = true;
        }

        /// <summary>
        /// Fills a vertical gradient between a lighter and a darker shade of color, then draws a
        /// one-pixel bevel. Raised: white top and left edges, black bottom and right edges, light
        /// shade at the top. Pressed: the edge colours and the gradient direction swap. Example:
        /// color (230,100,20) gives colorDown (255,150,70) and colorUp (180,50,0).
        /// </summary>
        protected void DrawRectangleBtn(Graphics g, Color color, Rectangle rect, bool bMouseDown)
        {
            // LinearGradientBrush throws on a rectangle with zero width or height, so such
            // rectangles are skipped.
            if (rect.Height == 0 || rect.Width == 0)
                return;

            // Each channel is clamped to 0..255 because Color.FromArgb throws for values outside
            // that range.
            Color colorDown = Color.FromArgb(color.R + 50 > 255 ? 255 : color.R + 50, color.G + 50 > 255 ? 255 : color.G + 50, color.B + 50 > 255 ? 255 : color.B + 50);
            Color colorUp = Color.FromArgb(color.R - 50 < 0 ? 0 : color.R - 50, color.G - 50 < 0 ? 0 : color.G - 50, color.B - 50 < 0 ? 0 : color.B - 50);
            LinearGradientBrush brush = new LinearGradientBrush(rect, bMouseDown ? colorUp : colorDown, bMouseDown ? colorDown : colorUp, LinearGradientMode.Vertical);

            g.FillRectangle(brush, rect);
            brush.Dispose();
            // Right and bottom edges sit at Right-1 and Bottom-1 so every line stays inside rect.
            // The last line stops at Top+1 so it does not paint over the top edge's corner pixel.
            g.DrawLine(bMouseDown ? Pens.Black : Pens.White, rect.Left, rect.Top, rect.Left, rect.Bottom - 1);
            g.DrawLine(bMouseDown ? Pens.Black : Pens.White, rect.Left, rect.Top, rect.Right - 1, rect.Top);
            g.DrawLine(bMouseDown ? Pens.White : Pens.Black, rect.Right - 1, rect.Bottom - 1, rect.Left, rect.Bottom - 1);
            g.DrawLine(bMouseDown ? Pens.White : Pens.Black, rect.Right - 1, rect.Bottom - 1, rect.Right - 1, rect.Top + 1);
        }

        /// <summary>
        /// Same as the Rectangle overload, for float coordinates. The -1 edge offsets are one unit
        /// in float space.
        /// </summary>
        protected void DrawRectangleBtn(Graphics g, Color color, RectangleF rect, bool bMouseDown)
        {
            if (rect.Height == 0 || rect.Width == 0)
                return;

            Color colorDown = Color.FromArgb(color.R + 50 > 255 ? 255 : color.R + 50, color.G + 50 > 255 ? 255 : color.G + 50, color.B + 50 > 255 ? 255 : color.B + 50);
            Color colorUp = Color.FromArgb(color.R - 50 < 0 ? 0 : color.R - 50, color.G - 50 < 0 ? 0 : color.G - 50, color.B - 50 < 0 ? 0 : color.B - 50);
            LinearGradientBrush brush = new LinearGradientBrush(rect, bMouseDown ? colorUp : colorDown, bMouseDown ? colorDown : colorUp, LinearGradientMode.Vertical);

            g.FillRectangle(brush, rect);
            brush.Dispose();
            g.DrawLine(bMouseDown ? Pens.Black : Pens.White, rect.Left, rect.Top, rect.Left, rect.Bottom - 1);
            g.DrawLine(bMouseDown ? Pens.Black : Pens.White, rect.Left, rect.Top, rect.Right - 1, rect.Top);
            g.DrawLine(bMouseDown ? Pens.White : Pens.Black, rect.Right - 1, rect.Bottom - 1, rect.Left, rect.Bottom - 1);
            g.DrawLine(bMouseDown ? Pens.White : Pens.Black, rect.Right - 1, rect.Bottom - 1, rect.Right - 1, rect.Top + 1);
        }

        /// <summary>
        /// Flat version of DrawRectangleBtn: one solid fill, then the same bevel edges that swap
        /// colours when pressed.
        /// </summary>
        protected void DrawRectangle(Graphics g, Color color, Rectangle rect, bool bMouseDown)
        {
            if (rect.Height == 0 || rect.Width == 0)
                return;

            g.FillRectangle(new SolidBrush(color), rect);
            g.DrawLine(new Pen(bMouseDown ? Brushes.Black : Brushes.White), rect.Left, rect.Top, rect.Left, rect.Bottom - 1);
            g.DrawLine(new Pen(bMouseDown ? Brushes.Black : Brushes.White), rect.Left, rect.Top, rect.Right - 1, rect.Top);
            g.DrawLine(new Pen(bMouseDown ? Brushes.White : Brushes.Black), rect.Right - 1, rect.Bottom - 1, rect.Left, rect.Bottom - 1);
            g.DrawLine(new Pen(bMouseDown ? Brushes.White : Brushes.Black), rect.Right - 1, rect.Bottom - 1, rect.Right - 1, rect.Top + 1);
        }

        protected void DrawRectangle(Graphics g, Color color, RectangleF rect, bool bMouseDown)
        {
            if (rect.Height == 0 || rect.Width == 0)
                return;

            g.FillRectangle(new SolidBrush(color), rect);
            g.DrawLine(new Pen(bMouseDown ? Brushes.Black : Brushes.White), rect.Left, rect.Top, rect.Left, rect.Bottom - 1);
            g.DrawLine(new Pen(bMouseDown ? Brushes.Black : Brushes.White), rect.Left, rect.Top, rect.Right - 1, rect.Top);
            g.DrawLine(new Pen(bMouseDown ? Brushes.White : Brushes.Black), rect.Right - 1, rect.Bottom - 1, rect.Left, rect.Bottom - 1);
            g.DrawLine(new Pen(bMouseDown ? Brushes.White : Brushes.Black), rect.Right - 1, rect.Bottom - 1, rect.Right - 1, rect.Top + 1);
        }

        /// <summary>
        /// Fills the polygon, then strokes edge i from points[i] to the next point. The last point
        /// wraps back to points[0]. helper[i] picks the colour: None skips the edge, Black draws
        /// black, and any other value draws white. If helper is shorter than points, the extra
        /// edges get no line.
        /// </summary>
        protected void DrawPolygonStn(Graphics g, Color color, Point[] points, DrawPolygonHelper[] helper)
        {
            g.FillPolygon(new SolidBrush(color), points);

            for (int i = 0; i < points.Length && i < helper.Length; ++i)
            {
                Point p1 = points[i];
                Point p2 = points[(i + 1) % points.Length];

                if (helper[i] == DrawPolygonHelper.None)
                    continue;

                g.DrawLine(new Pen(helper[i] == DrawPolygonHelper.Black ? Color.Black : Color.White), p1, p2);
            }
        }

        /// <summary>
        /// Draws a black outline nPenSize wide, inset by half the pen width so the centred stroke
        /// stays inside rect. Example: rect (0,0,20,10) with pen 4 draws the rectangle (2,2,16,6),
        /// and its stroke covers 0..20 by 0..10.
        /// </summary>
        protected void DrawRectangleTail(Graphics g, Color color, Rectangle rect, int nPenSize)
        {
            if (rect.Height == 0 || rect.Width == 0)
                return;

            Pen pen = new Pen(Color.Black, nPenSize);
            g.DrawRectangle(pen, rect.X + (int)(pen.Width / 2), rect.Y + (int)(pen.Width / 2), rect.Width - (int)pen.Width, rect.Height - (int)pen.Width);
        }

        /// <summary>
        /// Draws nothing when pallet.Contain is false or the rectangle is not positive in size.
        /// Otherwise it draws a gradient button, pressed when the pallet's state equals
        /// MOUSE_LCLICK.
        /// </summary>
        public void DrawPallet(Graphics g, Pallet pallet, Rectangle rectPallet)
        {
            if (!pallet.Contain)
                return;

            if (rectPallet.Height <= 0 || rectPallet.Width <= 0)
                return;

            DrawRectangleBtn(g, pallet.color, rectPallet, pallet.m_nMouseClick == MOUSE_LCLICK);
        }

        /// <summary>
        /// Draws the same button plus a 4x4 black circle in each corner. Left+2 and Right-7 each
        /// leave a two-pixel gap to the outer pixel (Left and Right-1), so the four marks sit
        /// symmetrically.
        /// </summary>
        public void DrawPallet(Graphics g, Pallet pallet, Rectangle rectPallet, Color colorDefault)
        {
            if (!pallet.Contain)
                return;

            if (rectPallet.Height <= 0 || rectPallet.Width <= 0)
                return;

            DrawRectangleBtn(g, pallet.color, rectPallet, pallet.m_nMouseClick == MOUSE_LCLICK);
            
            Rectangle rectEllipse = new Rectangle(rectPallet.Left + 2, rectPallet.Top + 2, 4, 4);

            if(rectEllipse.Height > 0 && rectEllipse.Width > 0)
                g.DrawEllipse(new Pen(Color.Black), rectEllipse);

            rectEllipse = new Rectangle(rectPallet.Right - 7, rectPallet.Top + 2, 4, 4);

            if (rectEllipse.Height > 0 && rectEllipse.Width > 0)
                g.DrawEllipse(new Pen(Color.Black), rectEllipse);

            rectEllipse = new Rectangle(rectPallet.Left + 2, rectPallet.Bottom - 7, 4, 4);

            if (rectEllipse.Height > 0 && rectEllipse.Width > 0)
                g.DrawEllipse(new Pen(Color.Black), rectEllipse);

            rectEllipse = new Rectangle(rectPallet.Right - 7, rectPallet.Bottom - 7, 4, 4);

            if (rectEllipse.Height > 0 && rectEllipse.Width > 0)
                g.DrawEllipse(new Pen(Color.Black), rectEllipse);
        }

        /// <summary>
        /// Fills and outlines an ellipse, then draws eight spokes 45 degrees apart. Each spoke runs
        /// from 85% to 100% of half the shorter side. Example: a 40x30 rect gives nMaxLength 15, so
        /// spoke 0 runs from (12.75,0) to (15,0) before rotation.
        /// </summary>
        public void DrawEllipsePen(Graphics g, Color color, Rectangle rect, int nTurn)
        {
            if (rect.Height == 0 || rect.Width == 0)
                return;

            SolidBrush brush = new SolidBrush(color);
            g.FillEllipse(brush, rect);
            brush.Dispose();
            g.DrawEllipse(Pens.Black, rect);

            //펜심 그리고
            g.TranslateTransform(rect.Left + rect.Width / 2, rect.Top + rect.Height / 2);
            // RotateTransform takes degrees, so nTurn turns the whole spoke pattern by that many
            // degrees about the centre.
            g.RotateTransform(nTurn);

            // The shorter half-side is used so the spokes stay inside the ellipse on its narrow
            // axis.
            int nMaxLength = Math.Min(rect.Width / 2, rect.Height / 2);            
            int nMaxPenX = 8;
            Pen pen = new Pen(Color.Black, 2);
            for(int i = 0; i < nMaxPenX; ++i)
            {
                float penSize = 0.85f;
                double penTheta = i * 2 * Math.PI / nMaxPenX;
                double penStartX = penSize * Math.Cos(penTheta) * nMaxLength;
                double penEndX = Math.Cos(penTheta) * nMaxLength;
                double penStartY = penSize * Math.Sin(penTheta) * nMaxLength;
                double penEndY = Math.Sin(penTheta) * nMaxLength;                

                g.DrawLine(pen, (float)penStartX, (float)penStartY, (float)penEndX, (float)penEndY);
            }
            pen.Dispose();

            // The rotation and translation are undone in reverse order, so the Graphics returns to
            // its earlier transform. Undoing them in another order would leave later drawing on
            // the same Graphics shifted or rotated.
            g.RotateTransform(nTurn * -1);
            g.TranslateTransform((rect.Left + rect.Width / 2) * - 1, (rect.Top + rect.Height / 2) * - 1);
        }

        public void DrawEllipse(Graphics g, Color color, Rectangle rect)
        {
            if (rect.Height == 0 || rect.Width == 0)
                return;

            g.FillEllipse(new SolidBrush(color), rect);
            g.DrawEllipse(Pens.Black, rect);
        }

        /// <summary>
        /// Draws TextDisplay in rect with the control's Font, ForeColor, Alignment and
        /// LineAlignment. Each overload below replaces only the values passed as arguments.
        /// </summary>
        protected void DrawString(Graphics g, Rectangle rect)
        {
            if(rect.Height == 0 || rect.Width == 0)
                return;

            StringFormat stringFormat = new StringFormat();
            stringFormat.Alignment = Alignment;
            stringFormat.LineAlignment = LineAlignment;
            g.DrawString(TextDisplay, Font, new SolidBrush(ForeColor), rect, stringFormat);
        }

        protected void DrawString(Graphics g, Rectangle rect, string strText)
        {
            if (rect.Height == 0 || rect.Width == 0)
                return;

            StringFormat stringFormat = new StringFormat();
            stringFormat.Alignment = Alignment;
            stringFormat.LineAlignment = LineAlignment;
            g.DrawString(strText, Font, new SolidBrush(ForeColor), rect, stringFormat);
        }

        protected void DrawString(Graphics g, RectangleF rect, string strText)
        {
            if (rect.Height == 0 || rect.Width == 0)
                return;

            StringFormat stringFormat = new StringFormat();
            stringFormat.Alignment = Alignment;
            stringFormat.LineAlignment = LineAlignment;
            g.DrawString(strText, Font, new SolidBrush(ForeColor), rect, stringFormat);
        }

        protected void DrawString(Graphics g, Font font, RectangleF rect, string strText)
        {
            if (rect.Height == 0 || rect.Width == 0)
                return;

            StringFormat stringFormat = new StringFormat();
            stringFormat.Alignment = Alignment;
            stringFormat.LineAlignment = LineAlignment;
            g.DrawString(strText, font, new SolidBrush(ForeColor), rect, stringFormat);
        }

        /// <summary>
        /// The only overload that takes the colour, font and text all as arguments. The alignments
        /// still come from the properties.
        /// </summary>
        protected void DrawString(Graphics g, Font font, RectangleF rect, Color color, string strText)
        {
            if (rect.Height == 0 || rect.Width == 0)
                return;

            StringFormat stringFormat = new StringFormat();
            stringFormat.Alignment = Alignment;
            stringFormat.LineAlignment = LineAlignment;
            g.DrawString(strText, font, new SolidBrush(color), rect, stringFormat);
        }

        /// <summary>
        /// The alignment argument replaces only the horizontal Alignment. The vertical alignment
        /// still comes from LineAlignment.
        /// </summary>
        protected void DrawString(Graphics g, Rectangle rect, string strText, StringAlignment alignment)
        {
            if (rect.Height == 0 || rect.Width == 0)
                return;

            StringFormat stringFormat = new StringFormat();
            stringFormat.Alignment = alignment;
            stringFormat.LineAlignment = LineAlignment;
            g.DrawString(strText, Font, new SolidBrush(ForeColor), rect, stringFormat);
        }

        protected void DrawString(Graphics g, Rectangle rect, Font font, string strText, StringAlignment alignment)
        {
            if (rect.Height == 0 || rect.Width == 0)
                return;

            StringFormat stringFormat = new StringFormat();
            stringFormat.Alignment = alignment;
            stringFormat.LineAlignment = LineAlignment;
            g.DrawString(strText, font, new SolidBrush(ForeColor), rect, stringFormat);
        }

        protected void DrawString(Graphics g, Rectangle rect, Font font, Color color, string strText, StringAlignment alignment)
        {
            if (rect.Height == 0 || rect.Width == 0)
                return;

            StringFormat stringFormat = new StringFormat();
            stringFormat.Alignment = alignment;
            stringFormat.LineAlignment = LineAlignment;
            g.DrawString(strText, font, new SolidBrush(color), rect, stringFormat);
        }

        /// <summary>
        /// When called from a non-UI thread, BeginInvoke queues this same method on the UI thread
        /// and returns without waiting. On the UI thread, Refresh invalidates and repaints at once.
        /// </summary>
        public virtual void RefreshControl()
        {
            if (InvokeRequired)
            {
                BeginInvoke(new MethodInvoker(RefreshControl));
            }
            else
                Refresh();
        }

        /// <summary>
        /// A plain stored number. Changing it does not repaint.
        /// </summary>
        public int ID
        {
            get { return m_nID; }
            set { m_nID = value; }
        }

        /// <summary>
        /// Setting the same text again does nothing. A different text is stored and triggers a
        /// repaint.
        /// </summary>
        public virtual string TextDisplay
        {
            get { return m_strText; }
            set 
            {
                if (m_strText == value)
                    return;

                m_strText = value;

                RefreshControl(); 
            }
        }

        /// <summary>
        /// Horizontal text placement used by most DrawString overloads. Only a changed value
        /// triggers a repaint.
        /// </summary>
        public StringAlignment Alignment
        {
            get { return m_alignment; }
            set 
            {
                if (m_alignment == value)
                    return;

                m_alignment = value; RefreshControl(); 
            }
        }

        /// <summary>
        /// Vertical text placement used by every DrawString overload. Only a changed value triggers
        /// a repaint.
        /// </summary>
        public StringAlignment LineAlignment
        {
            get { return m_lineAlignment; }
            set 
            {
                if (m_lineAlignment == value)
                    return;

                m_lineAlignment = value; RefreshControl(); 
            }
        }
    }
}
