using System;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;
using Xunit;

// The controls share one display connection, so the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace FentaRex.Tests
{
    /// <summary>
    /// Hosts a control on a shown Form, raises mouse events through its own handlers as Windows
    /// Forms does, and draws it into a Bitmap.
    /// </summary>
    static class Helpers
    {
        public static Form Host(Control control, int nWidth, int nHeight)
        {
            Form form = new Form();
            form.ClientSize = new Size(nWidth + 20, nHeight + 20);
            control.Bounds = new Rectangle(10, 10, nWidth, nHeight);
            form.Controls.Add(control);
            form.Show();
            return form;
        }

        public static Bitmap Draw(Control control)
        {
            Bitmap bitmap = new Bitmap(control.Width, control.Height);
            control.DrawToBitmap(bitmap, new Rectangle(0, 0, control.Width, control.Height));
            return bitmap;
        }

        public static void Mouse(Control control, string strHandler, MouseButtons button, Point point)
        {
            MethodInfo method = typeof(Control).GetMethod(strHandler, BindingFlags.Instance | BindingFlags.NonPublic);
            method.Invoke(control, new object[] { new MouseEventArgs(button, 1, point.X, point.Y, 0) });
        }

        /// <summary>A left press and release at one point.</summary>
        public static void Click(Control control, Point point)
        {
            Mouse(control, "OnMouseDown", MouseButtons.Left, point);
            Mouse(control, "OnMouseUp", MouseButtons.Left, point);
        }

        /// <summary>A left press at one point, dragged to another and released there.</summary>
        public static void Drag(Control control, Point pointFrom, Point pointTo)
        {
            Mouse(control, "OnMouseDown", MouseButtons.Left, pointFrom);
            Mouse(control, "OnMouseMove", MouseButtons.Left, pointTo);
            Mouse(control, "OnMouseUp", MouseButtons.Left, pointTo);
        }

        public static Point Centre(RectangleF rect)
        {
            return new Point((int)(rect.X + rect.Width / 2), (int)(rect.Y + rect.Height / 2));
        }

        /// <summary>Runs the message loop until the condition holds or the seconds pass.</summary>
        public static void Pump(Func<bool> until, double dSeconds)
        {
            DateTime end = DateTime.Now.AddSeconds(dSeconds);
            while (!until() && DateTime.Now < end)
            {
                Application.DoEvents();
                System.Threading.Thread.Sleep(5);
            }
        }

        public static int Count(Bitmap bitmap, Rectangle rect, Func<Color, bool> match)
        {
            int nCount = 0;
            rect.Intersect(new Rectangle(0, 0, bitmap.Width, bitmap.Height));
            for (int x = rect.Left; x < rect.Right; x++)
                for (int y = rect.Top; y < rect.Bottom; y++)
                    if (match(bitmap.GetPixel(x, y)))
                        nCount++;
            return nCount;
        }

        public static bool Near(Color a, Color b)
        {
            return Math.Abs(a.R - b.R) < 60 && Math.Abs(a.G - b.G) < 60 && Math.Abs(a.B - b.B) < 60;
        }

        public static bool Red(Color color)
        {
            return color.R > 150 && color.G < 90 && color.B < 90;
        }
    }
}
