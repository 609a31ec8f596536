/*
 * Checks the legend, the list view and the drawing members that GridButton exposes, by drawing to
 * bitmaps, reading the screen or counting Paint events. The colours are chosen so each assertion
 * can tell what drew a pixel: red for ForeColor text, blue for a label's own colour, and distinct
 * fills for swatches and ellipses.
 */
using System.Drawing;
using System.Threading;
using System.Windows.Forms;
using Xunit;
using static FentaRex.Tests.Helpers;

namespace FentaRex.Tests
{
    public class DisplayTests
    {
        [Fact]
        public void StateInfoCtl_DrawsEachSwatchWithItsNameAndEachLabelInItsColour()
        {
            StateInfoCtl legend = new StateInfoCtl();
            legend.ForeColor = Color.Red;
            legend.Items.Add(new StateInfoCtlColorItem(new Rectangle(5, 5, 20, 20), Color.Yellow, "Stored"));
            // This swatch has no name, so its row must contain no red text.
            legend.Items.Add(new StateInfoCtlColorItem(new Rectangle(5, 35, 20, 20), Color.Lime));
            StateInfoCtlLabelItem label = new StateInfoCtlLabelItem();
            label.m_rect = new Rectangle(5, 65, 190, 30);
            label.m_strName = "Title";
            // The label draws in its own m_color, not in the control's red ForeColor.
            label.m_color = Color.Blue;
            label.m_font = new Font(FontFamily.GenericSansSerif, 14);
            // Far alignment puts the text at the right of its 190-wide rectangle: blue appears
            // from x = 110 on, and none appears in the left 100 pixels.
            label.m_Alignment = StringAlignment.Far;
            legend.Items.Add(label);
            Host(legend, 200, 100);
            Bitmap bitmap = Draw(legend);

            Assert.Equal(Color.Yellow.ToArgb(), bitmap.GetPixel(15, 15).ToArgb());
            Assert.Equal(Color.Lime.ToArgb(), bitmap.GetPixel(15, 45).ToArgb());
            Assert.True(Count(bitmap, new Rectangle(25, 5, 80, 20), Red) > 0);
            Assert.Equal(0, Count(bitmap, new Rectangle(25, 35, 175, 20), Red));
            // The test matches a range of blues rather than exactly Color.Blue.
            System.Func<Color, bool> blue = c => c.B > 150 && c.R < 90 && c.G < 90;
            Assert.True(Count(bitmap, new Rectangle(110, 65, 85, 30), blue) > 0);
            Assert.Equal(0, Count(bitmap, new Rectangle(5, 65, 100, 30), blue));
        }

        [Fact]
        public void ListViewCtl_ShowsItsItemsDoubleBuffered()
        {
            ListViewCtl list = new ListViewCtl();
            list.View = View.List;
            list.ForeColor = Color.Red;
            list.Items.Add("Crane 1");
            list.Items.Add("Track 3");
            Host(list, 150, 80);

            // Mono draws the items in a child window, so the screen is read.
            Pump(() => false, 0.3);
            Bitmap bitmap = new Bitmap(150, 80);
            Graphics.FromImage(bitmap).CopyFromScreen(list.PointToScreen(Point.Empty), Point.Empty, bitmap.Size);
            Assert.True(Count(bitmap, new Rectangle(0, 0, 150, 80), Red) > 0);
            // DoubleBuffered is protected on Control, so it is read by reflection with a
            // non-public instance binding.
            Assert.True((bool)typeof(Control).GetProperty("DoubleBuffered", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(list));
        }

        [Fact]
        public void UnitCtl_DrawingHelpersDrawWhatTheirNamesSay()
        {
            GridButton unit = new GridButton();
            Bitmap bitmap = new Bitmap(100, 100);
            Graphics g = Graphics.FromImage(bitmap);
            g.Clear(Color.White);
            Pallet pallet = new Pallet(null);
            pallet.color = Color.Red;
            // A pallet whose Contain is false draws nothing and leaves the centre white. Once
            // Contain is set, the centre is filled with the pallet's red and (2,4) is black.
            unit.DrawPallet(g, pallet, new Rectangle(0, 0, 20, 20));
            Assert.Equal(Color.White.ToArgb(), bitmap.GetPixel(10, 10).ToArgb());
            pallet.Contain = true;
            unit.DrawPallet(g, pallet, new Rectangle(0, 0, 20, 20), Color.Gray);
            Assert.True(Red(bitmap.GetPixel(10, 10)));
            Assert.Equal(Color.Black.ToArgb(), bitmap.GetPixel(2, 4).ToArgb());

            // DrawEllipse fills only the ellipse: the centre is lime, but (31,1), in the corner of
            // the bounding box, stays white.
            unit.DrawEllipse(g, Color.Lime, new Rectangle(30, 0, 40, 20));
            Assert.Equal(Color.Lime.ToArgb(), bitmap.GetPixel(50, 10).ToArgb());
            Assert.Equal(Color.White.ToArgb(), bitmap.GetPixel(31, 1).ToArgb());

            // DrawEllipsePen fills with the given colour, and (37,60), near the edge of the
            // 40-wide circle, comes out black.
            unit.DrawEllipsePen(g, Color.Blue, new Rectangle(0, 40, 40, 40), 0);
            Assert.Equal(Color.Blue.ToArgb(), bitmap.GetPixel(20, 60).ToArgb());
            Assert.Equal(Color.Black.ToArgb(), bitmap.GetPixel(37, 60).ToArgb());
            // A later fill still lands where it is asked and in the colour asked, so the previous
            // call leaves the Graphics usable for further drawing.
            unit.DrawEllipse(g, Color.Lime, new Rectangle(60, 60, 20, 20));
            Assert.Equal(Color.Lime.ToArgb(), bitmap.GetPixel(70, 70).ToArgb());
        }

        [Fact]
        public void UnitCtl_TextAndAlignmentChangesRepaintAlsoFromAnotherThread()
        {
            GridButton unit = new GridButton();
            unit.ForeColor = Color.Red;
            Host(unit, 120, 30);
            int nPaint = 0;
            unit.Paint += delegate { nPaint++; };

            // Repeating a value adds no Paint. These six assignments give exactly 3 Paint events
            // in all, each raised at once.
            unit.TextDisplay = "Go";
            unit.TextDisplay = "Go";
            unit.ID = 7;
            unit.Alignment = StringAlignment.Near;
            unit.Alignment = StringAlignment.Near;
            unit.LineAlignment = StringAlignment.Far;
            Assert.Equal(3, nPaint);
            Bitmap bitmap = Draw(unit);
            // With Near alignment the text is drawn at the left, so no red falls right of x = 40.
            Assert.True(Count(bitmap, new Rectangle(0, 0, 30, 30), Red) > 0);
            Assert.Equal(0, Count(bitmap, new Rectangle(40, 0, 80, 30), Red));

            // The wait lets earlier repaints finish before the count is reset.
            Pump(() => false, 0.2);
            nPaint = 0;
            // RefreshControl is called from a worker thread, and the repaint arrives exactly once
            // when the UI thread next processes messages.
            Thread thread = new Thread(unit.RefreshControl);
            thread.Start();
            thread.Join();
            Pump(() => nPaint > 0, 2);
            Assert.Equal(1, nPaint);
        }
    }
}
