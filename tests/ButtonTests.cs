/*
 * Pixel-level tests for three button controls. Each control is hosted at a fixed size, drawn to a
 * bitmap and probed at chosen points, or scanned for red pixels, while mouse messages are fed in
 * through Mouse. The pressed look is detected by the colour at one edge pixel flipping between
 * black and white. Sending moves off and back onto the control while the button stays held shows
 * that the look follows the pointer rather than the button state.
 */
using System.Drawing;
using System.Windows.Forms;
using Xunit;
using static FentaRex.Tests.Helpers;

namespace FentaRex.Tests
{
    public class ButtonTests
    {
        [Fact]
        public void RfidCtl_IsClippedToItsEllipseAndLooksPressedWhileHeldOverIt()
        {
            RfidCtl rfid = new RfidCtl();
            Host(rfid, 40, 40);
            // The corner (1,1) lies outside the ellipse inscribed in the 40 by 40 bounds, while
            // the centre lies inside it. This shows the region is the ellipse, not the rectangle.
            Assert.False(rfid.Region.IsVisible(1, 1));
            Assert.True(rfid.Region.IsVisible(20, 20));

            // The pixel (39,20) is on the ellipse's right edge: black at rest and white while
            // pressed.
            Assert.Equal(Color.Black.ToArgb(), Draw(rfid).GetPixel(39, 20).ToArgb());
            Mouse(rfid, "OnMouseDown", MouseButtons.Left, new Point(20, 20));
            Assert.Equal(Color.White.ToArgb(), Draw(rfid).GetPixel(39, 20).ToArgb());
            // Moving off the ellipse with the button still held restores the resting look. Moving
            // back on presses it again, and releasing returns it to rest.
            Mouse(rfid, "OnMouseMove", MouseButtons.Left, new Point(1, 1));
            Assert.Equal(Color.Black.ToArgb(), Draw(rfid).GetPixel(39, 20).ToArgb());
            Mouse(rfid, "OnMouseMove", MouseButtons.Left, new Point(20, 20));
            Mouse(rfid, "OnMouseUp", MouseButtons.Left, new Point(20, 20));
            Assert.Equal(Color.Black.ToArgb(), Draw(rfid).GetPixel(39, 20).ToArgb());
        }

        [Fact]
        public void GridButton_IsRaisedWithItsTextPressedWhileHeldAndNeverWithDisableAction()
        {
            GridButton button = new GridButton();
            button.BackColor = Color.SteelBlue;
            button.TextDisplay = "Start";
            button.ForeColor = Color.Red;
            Host(button, 80, 30);
            Bitmap bitmap = Draw(button);
            // The pixel (0,15) is on the left border and is white at rest. Red caption pixels are
            // sought in the middle 40 by 20 of the 80 by 30 button.
            Assert.Equal(Color.White.ToArgb(), bitmap.GetPixel(0, 15).ToArgb());
            Assert.True(Count(bitmap, new Rectangle(20, 5, 40, 20), Red) > 0);

            Mouse(button, "OnMouseDown", MouseButtons.Left, new Point(40, 15));
            Assert.Equal(Color.Black.ToArgb(), Draw(button).GetPixel(0, 15).ToArgb());
            // The point (100,15) is outside the 80-wide button, so the held button shows its
            // resting border again.
            Mouse(button, "OnMouseMove", MouseButtons.Left, new Point(100, 15));
            Assert.Equal(Color.White.ToArgb(), Draw(button).GetPixel(0, 15).ToArgb());
            Mouse(button, "OnMouseUp", MouseButtons.Left, new Point(100, 15));

            // With DisableAction set, a press leaves the resting border unchanged.
            button.DisableAction = true;
            Mouse(button, "OnMouseDown", MouseButtons.Left, new Point(40, 15));
            Assert.Equal(Color.White.ToArgb(), Draw(button).GetPixel(0, 15).ToArgb());
        }

        /// <summary>
        /// Returns the smallest rectangle covering the red pixels in the inner area, or
        /// Rectangle.Empty if there are none. The first hit seeds the rectangle because a union
        /// with Empty would also stretch it to the origin.
        /// </summary>
        static Rectangle TextBounds(CButtonVertical button)
        {
            Bitmap bitmap = Draw(button);
            Rectangle rect = Rectangle.Empty;
            // The inner area only: the base Button draws its border in the fore colour.
            for (int x = 4; x < bitmap.Width - 4; x++)
                for (int y = 4; y < bitmap.Height - 4; y++)
                    if (Red(bitmap.GetPixel(x, y)))
                        rect = rect.IsEmpty ? new Rectangle(x, y, 1, 1) : Rectangle.Union(rect, new Rectangle(x, y, 1, 1));
            return rect;
        }

        [Fact]
        public void CButtonVertical_DrawsAGradientAndItsCaptionAcrossOrOnItsSide()
        {
            CButtonVertical button = new CButtonVertical();
            button.BackColor = Color.FromArgb(0, 60, 120);
            button.ForeColor = Color.Red;
            button.Text = "Across";
            Host(button, 60, 120);
            Bitmap bitmap = Draw(button);
            // For this blue back colour, the top of the gradient must be brighter than the bottom.
            Assert.True(bitmap.GetPixel(30, 5).GetBrightness() > bitmap.GetPixel(30, 110).GetBrightness());
            Rectangle rect = TextBounds(button);
            Assert.True(rect.Width > rect.Height);

            button.Text = "";
            button.m_strVerticalText = "Sideways";
            button.m_bVertical = true;
            rect = TextBounds(button);
            // The side caption must be more than twice as tall as it is wide. Its middle must lie
            // between 50 and 70, around the 120-high button's midpoint of 60.
            Assert.True(rect.Height > rect.Width * 2);
            Assert.InRange(rect.Top + rect.Height / 2, 50, 70);

            bitmap = Draw(button);
            // Space moves where the inner fill starts. At the default, x = 8 already matches the
            // centre colour. With Space 12 only x = 14 matches and x = 8 differs.
            Assert.Equal(bitmap.GetPixel(30, 30), bitmap.GetPixel(8, 30));
            button.Space = 12;
            bitmap = Draw(button);
            Assert.Equal(bitmap.GetPixel(30, 30), bitmap.GetPixel(14, 30));
            Assert.NotEqual(bitmap.GetPixel(30, 30), bitmap.GetPixel(8, 30));
        }
    }
}
