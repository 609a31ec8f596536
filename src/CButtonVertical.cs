/*
 * Paints a button as a top-to-bottom gradient of bands derived from BackColor, then draws its
 * caption. The caption is drawn horizontally from Text, or rotated from m_strVerticalText when
 * m_bVertical is set. OnPaint lets the base Button paint first, then DrawBackground covers it with
 * the gradient and DrawString lays the caption on top, so this order decides what stays visible.
 * m_nSpace is the inset kept around the gradient, and changing it through Space queues a repaint.
 */
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace FentaRex
{
	public class CButtonVertical : Button
	{
		/// <summary>
		/// Brightness lost per band, before it is scaled by darknessRate.
		/// </summary>
		protected const float	m_darkness = 1.8f;

        public bool m_bVertical;

		protected int m_nSpace = 3;
        public string m_strVerticalText="";

		/// <summary>
		/// Built once in the constructor and reused by every vertical paint.
		/// </summary>
		private Matrix m_matrix=new Matrix();
        public CButtonVertical()
        {
            // A 270-degree turn about the origin maps (x, y) to (y, -x), which DrawString relies
            // on to bring its text origin back inside the button.
            m_matrix.RotateAt(270, new PointF(0,0));
        }
		protected override void OnPaint ( PaintEventArgs pevent )
		{
			base.OnPaint ( pevent );
			Graphics		g = pevent.Graphics;
			DrawBackground ( g );
			DrawString ( g );

		}
		private void DrawBackground ( Graphics grfx )
		{
            BtnNormal(grfx);

            StringFormat strf = new StringFormat();
            Rectangle rect = this.ClientRectangle;
            strf.Alignment = StringAlignment.Center;
            strf.LineAlignment = StringAlignment.Center;
            SolidBrush brush = new SolidBrush(Color.FromArgb(this.ForeColor.A, this.ForeColor));
            // In vertical mode only the rotated caption of DrawString is drawn.
            if (!m_bVertical)
                grfx.DrawString(this.Text, this.Font, brush, rect, strf);
            brush.Dispose();
            strf.Dispose();
		}
		private void  BtnNormal(Graphics grfx)
		{
			// The first band starts 125 above each BackColor channel, and each later band is
			// darker.
			int		lightnessRate = 125;
			int		darknessRate = 1;
			// One band per 250 pixels of height; below 250 pixels each band is 1 pixel and darkens
			// faster, e.g. height 50 gives darknessRate 5.
			int		height = this.ClientSize.Height/250;
			if ( height==0 )
			{
                // Integer truncation keeps darknessRate at least 1, since this branch only runs
                // for heights under 250.
                darknessRate = (int)(250 / (float)this.ClientSize.Height);
                height = 1;
			}
			// One extra band covers the remainder of the division, and bands that run past the
			// inset are trimmed below.
			int		count = ( this.ClientSize.Height / height ) + 1;
			for ( int i = 0 ; i < count ; i++ )
			{
				// At height 50, each band drops 1.8*5 = 9 per channel, so the 125 boost is used up
				// by about band 14.
				int		R = (int)(this.BackColor.R+lightnessRate-i*m_darkness*darknessRate );
				int		G = (int)(this.BackColor.G+lightnessRate-i*m_darkness*darknessRate );
				int		B = (int)(this.BackColor.B+lightnessRate-i*m_darkness*darknessRate );
				// Clamping keeps every channel within 0 to 255, the range Color.FromArgb accepts.
				if ( R > 255 )
					R = 255;
				else if ( R < 0 )
					R = 0;
				if ( G > 255 )
					G = 255;
				else if ( G < 0 )
					G = 0;
				if ( B > 255 )
					B = 255;
				else if ( B < 0 )
					B = 0;
				Color		drawingColor = Color.FromArgb ( this.BackColor.A, R, G, B );
				int		bandHeight = height;
				// The last band is shortened so it ends m_nSpace above the bottom edge, and once
				// no height remains the loop ends early.
				if ( (height+i*height) > this.Height-m_nSpace*2 )
				{
					bandHeight = this.Height-(m_nSpace*2+i*height);
					if ( bandHeight < 1 )
						return;
				}
				SolidBrush	brush = new SolidBrush ( drawingColor );
				grfx.FillRectangle ( brush, m_nSpace, m_nSpace+i*height, this.Width-m_nSpace*2, bandHeight );
				brush.Dispose ( );
			}

		}
        private void DrawString(Graphics grfx)
        {
            if (m_bVertical)
            {
                StringFormat strf = new StringFormat();

                strf.Alignment = StringAlignment.Center;
                strf.LineAlignment = StringAlignment.Center;
                GraphicsPath gp = new GraphicsPath();


                // The origin (-Height/2, Width/2) becomes (Width/2, Height/2) after the rotation,
                // so the centered text lands in the middle of the button, reading bottom to top.
                gp.AddString(m_strVerticalText, this.Font.FontFamily, (int)(this.Font.Style), this.Font.Size, (new PointF(this.Height / 2 * -1, this.Width / 2)), strf);
                gp.Transform(m_matrix);
                SolidBrush brush = new SolidBrush(this.ForeColor);
                grfx.FillPath(brush, gp);
                brush.Dispose();
                gp.Dispose();
                strf.Dispose();
            }
            else
            {

                StringFormat strf = new StringFormat();
                strf.Alignment = StringAlignment.Center;
                strf.LineAlignment = StringAlignment.Center;

                SolidBrush brush = new SolidBrush(this.ForeColor);
                grfx.DrawString(this.Text, this.Font, brush, new RectangleF(0, 0, this.Width, this.Height), strf);
                brush.Dispose();
                strf.Dispose();
            }
        }


		public int	Space
		{
			get
			{
				return m_nSpace;
			}
			set
			{
				m_nSpace = value;
				// BeginInvoke needs a window handle, so before the handle exists the new inset is
				// simply picked up at the first paint.
				if ( this.IsHandleCreated==true )
					this.BeginInvoke ( new MethodInvoker ( this.Refresh ) );
			}
		}

	}
}
