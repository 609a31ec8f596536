/*
 * Tests the crane control's layout, shelf cells, fork animation, click routing and repaint
 * control. Most tests host the control at 210 by 100 for directions 0 and 1, or 100 by 210 for
 * directions 2 and 3, draw it, and check pixels inside rectangles the control exposes, such as a
 * cell's rect, rectangleCrane and rectangleFork. Because those positions come from the control
 * itself, the same assertions run in every direction. NewCrane fixes the counts and sizes every
 * test shares. SetCrane fixes every SetValue argument except the bay, the pallet flag and the fork
 * flags, so the black, blue, light grey and red in the assertions all come from it.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using Xunit;
using static FentaRex.Tests.Helpers;

namespace FentaRex.Tests
{
    public class CraneCtlTests
    {
        /// <summary>
        /// This is the cell fill the tests expect wherever no colour has been set.
        /// </summary>
        static readonly Color BayColor = Color.FromArgb(128, 192, 192);

        /// <summary>10 bays, 2 levels, banks 20 deep, 210 long and 100 across.</summary>
        static CraneCtl NewCrane(int nDirection)
        {
            CraneCtl crane = new CraneCtl();
            crane.ScDirection = nDirection;
            crane.BayCount = 10;
            crane.LevelCount = 2;
            crane.BaySize1 = 20;
            crane.BaySize2 = 20;
            // The host is turned for directions 2 and 3 so that the 210-pixel side runs along the
            // bays. A crane and its cell line up in X for direction 0 and in Y for direction 3.
            if (nDirection < 2)
                Host(crane, 210, 100);
            else
                Host(crane, 100, 210);
            return crane;
        }

        static void SetCrane(CraneCtl crane, int nBay, bool bPallet, bool bLeft, bool bRight)
        {
            // The argument order is: bay, first colour (black), crane body (blue), fork table
            // (light grey), pallet flag, pallet colour (red), left fork stretch, right fork
            // stretch.
            crane.SetValue(nBay, Color.Black, Color.Blue, Color.LightGray, bPallet, Color.Red, bLeft, bRight);
        }

        [Fact]
        public void Layout_DrawsBothBanksRailCraneWheelsAndForkInEachDirection()
        {
            for (int nDirection = 0; nDirection < 4; nDirection++)
            {
                CraneCtl crane = NewCrane(nDirection);
                SetCrane(crane, 5, false, false, false);
                // InsertBayItem returns an item whose rect tells where that cell is drawn, even
                // for a cell that has no colour or text set.
                RectangleF rectBank1 = crane.InsertBayItem(1, 2, 1).rect;
                RectangleF rectBank2 = crane.InsertBayItem(2, 2, 1).rect;
                Rectangle rectCrane = crane.rectangleCrane;
                Bitmap bitmap = Draw(crane);

                Assert.Equal(BayColor, bitmap.GetPixel(Centre(rectBank1).X, Centre(rectBank1).Y));
                Assert.Equal(BayColor, bitmap.GetPixel(Centre(rectBank2).X, Centre(rectBank2).Y));
                Assert.NotEqual(rectBank1.Location, rectBank2.Location);
                // Two pixels inside the crane's corner must show the body colour, blue.
                Assert.Equal(Color.Blue.ToArgb(), bitmap.GetPixel(rectCrane.Left + 2, rectCrane.Top + 2).ToArgb());
                Assert.True(Near(Color.LightGray, bitmap.GetPixel(Centre(crane.rectangleFork).X, Centre(crane.rectangleFork).Y)));
                if (nDirection < 2)
                {
                    // Black, the first SetValue colour, is expected near the far end of the long
                    // axis, midway across. DimGray is expected 3 pixels outside opposite edges of
                    // the crane, 8 pixels in from its corners.
                    Assert.Equal(Color.Black.ToArgb(), bitmap.GetPixel(195, 50).ToArgb());
                    Assert.True(Near(Color.DimGray, bitmap.GetPixel(rectCrane.Left + 8, rectCrane.Top - 3)));
                    Assert.True(Near(Color.DimGray, bitmap.GetPixel(rectCrane.Right - 8, rectCrane.Bottom + 3)));
                }
                else
                {
                    Assert.Equal(Color.Black.ToArgb(), bitmap.GetPixel(50, 195).ToArgb());
                    Assert.True(Near(Color.DimGray, bitmap.GetPixel(rectCrane.Left - 3, rectCrane.Top + 8)));
                    Assert.True(Near(Color.DimGray, bitmap.GetPixel(rectCrane.Right + 3, rectCrane.Bottom - 8)));
                }
            }
        }

        [Fact]
        public void SetValue_DrawsTheCraneAtTheBayAndBayPositionReadsItBack()
        {
            foreach (int nDirection in new int[] { 0, 3 })
            {
                CraneCtl crane = NewCrane(nDirection);
                SetCrane(crane, 7, false, false, false);
                Point pointBay = Centre(crane.InsertBayItem(1, 7, 1).rect);
                Point pointCrane = Centre(crane.rectangleCrane);

                Assert.Equal(7, crane.BayPosition);
                // Position is BayHeight times (bay minus 1), truncated to an int, as asserted here
                // for bay 7.
                Assert.Equal((int)(crane.BayHeight * 6), crane.Position);
                // The crane's centre must lie within one pixel of the cell's centre along the bay
                // axis.
                if (nDirection == 0)
                    Assert.InRange(pointCrane.X - pointBay.X, -1, 1);
                else
                    Assert.InRange(pointCrane.Y - pointBay.Y, -1, 1);
                Assert.Equal(Color.Blue.ToArgb(), Draw(crane).GetPixel(crane.rectangleCrane.Left + 2, crane.rectangleCrane.Top + 2).ToArgb());

                // A call that changes only the fork table's colour still applies it.
                crane.SetValue(7, Color.Black, Color.Blue, Color.Yellow, false, Color.Red, false, false);
                Point pointFork = Centre(crane.rectangleFork);
                Assert.True(Near(Color.Yellow, Draw(crane).GetPixel(pointFork.X, pointFork.Y)));
            }
        }

        [Fact]
        public void BayPosition_IgnoresValuesPastTheBayCountAndNegatives()
        {
            CraneCtl crane = NewCrane(0);
            crane.BayPosition = 4;
            int nPosition = crane.Position;

            // Bay 11 is past BayCount 10 and -1 is negative, so both are ignored and the crane
            // stays at bay 4. With EmptyBayStart on, 11 becomes accepted.
            crane.BayPosition = 11;
            crane.BayPosition = -1;
            Assert.Equal(nPosition, crane.Position);
            Assert.Equal(4, crane.BayPosition);

            crane.EmptyBayStart = true;
            crane.BayPosition = 11;
            Assert.Equal(11, crane.BayPosition);
        }

        [Fact]
        public void BayHeight_CountsEmptyBaysAndShrinksBaysForAWideCrane()
        {
            CraneCtl crane = NewCrane(0);
            crane.CraneSize = 10;
            crane.EmptyBayStart = true;
            crane.EmptyBayEnd = true;
            // With an empty bay at each end, the 10 bays share 12 slots over 200 pixels, about
            // 16.67 each. A CraneSize of 10 fits inside one slot, so MinBay stays 0.
            Assert.Equal(200f / 12, crane.BayHeight, 3);
            Assert.Equal(0f, crane.MinBay);

            crane.CraneSize = 40;
            // A CraneSize of 40 exceeds one slot by 40 − 16.67 = 23.33. MinBay takes that excess,
            // and each of the 12 slots gives up a twelfth of it, so each slot is 16.67 − 1.94 ≈
            // 14.72.
            Assert.Equal(200f / 12 - (40 - 200f / 12) / 12, crane.BayHeight, 3);
            Assert.Equal(40 - 200f / 12, crane.MinBay, 3);

            // A size smaller than the content is overridden. Height becomes 2 + 20 + 20 + 20 = 62,
            // and width becomes 30 + 10 + 23 = 63, with MinBay truncated to 23.
            crane.Size = new Size(10, 10);
            Assert.Equal(2 + 20 + 20 + 20, crane.Height);
            Assert.Equal(10 * 3 + 10 + (int)crane.MinBay, crane.Width);
        }

        [Fact]
        public void Fork_TimerStretchesTheArmCarryingThePalletAndRetracts()
        {
            // A fork flag set before the control has a handle starts the timer all the same.
            CraneCtl craneNew = new CraneCtl();
            craneNew.PalletContain = true;
            craneNew.ForkStretchRight = true;
            Host(craneNew, 210, 100);
            Rectangle rectNew = craneNew.rectanglePallet;
            Pump(() => craneNew.rectanglePallet.Y != rectNew.Y, 3);
            Assert.NotEqual(rectNew.Y, craneNew.rectanglePallet.Y);

            CraneCtl crane = NewCrane(0);
            // MaxStretchSize 8 limits how far the pallet moves in direction 0: stretching right
            // puts it 8 pixels below its start, stretching left 8 pixels above.
            crane.MaxStretchSize = 8;
            SetCrane(crane, 3, true, false, false);
            Rectangle rectStart = crane.rectanglePallet;

            SetCrane(crane, 3, true, false, true);
            Pump(() => crane.rectanglePallet.Y == rectStart.Y + 8, 3);
            // The extra wait after the limit is reached checks that the pallet stays at exactly 8
            // and does not overshoot.
            Pump(() => false, 0.2);
            Rectangle rectOut = crane.rectanglePallet;
            Assert.Equal(rectStart.Y + 8, rectOut.Y);
            // The pallet drawn at its stretched place shows the pallet colour, red.
            Assert.True(Red(Draw(crane).GetPixel(Centre(rectOut).X, Centre(rectOut).Y)));

            crane.ForkStretchRight = false;
            crane.ForkStretchLeft = true;
            Pump(() => crane.rectanglePallet.Y == rectStart.Y - 8, 3);
            Assert.Equal(rectStart.Y - 8, crane.rectanglePallet.Y);

            // Clearing both flags through SetValue retracts the fork until the pallet's rectangle
            // equals its starting rectangle exactly.
            SetCrane(crane, 3, true, false, false);
            Pump(() => crane.rectanglePallet.Y == rectStart.Y, 3);
            Assert.Equal(rectStart, crane.rectanglePallet);
        }

        [Fact]
        public void ShelfCells_ShowColourAndTextAtTheirRectAndHiddenCellsLeaveAGap()
        {
            CraneCtl crane = NewCrane(0);
            crane.SetBayBackColor(1, 3, 1, Color.Yellow);
            crane.SetBayForeColor(1, 3, 1, Color.Red);
            crane.SetBayText(1, 3, 1, "A");
            crane.SetBayBackColor(2, 4, 2, Color.Lime);
            crane.SetVisible(2, 4, 2, false);
            ShelfItem item = crane.FindItem(1, 3, 1);
            ShelfItem itemHidden = crane.FindItem(2, 4, 2);
            Bitmap bitmap = Draw(crane);

            Rectangle rect = Rectangle.Round(item.rect);
            Assert.Equal(Color.Yellow.ToArgb(), bitmap.GetPixel(rect.Left + 2, rect.Top + 2).ToArgb());
            Assert.True(Count(bitmap, rect, Red) > 0);
            rect = Rectangle.Round(itemHidden.rect);
            // A hidden cell's area shows neither its own lime nor the default cell colour, so it
            // leaves a gap.
            Assert.Equal(0, Count(bitmap, rect, c => c.ToArgb() == Color.Lime.ToArgb() || c == BayColor));

            // GetColorItem and GetVisibleItem select cells by back colour and by visibility, and
            // each finds exactly one cell here.
            Assert.Equal(new List<ShelfItem> { item }, crane.GetColorItem(Color.Yellow));
            Assert.Equal(new List<ShelfItem> { itemHidden }, crane.GetVisibleItem(false));
            Assert.Equal(1, item.Bank);
            Assert.Equal(3, item.Bay);
            Assert.Equal(1, item.Level);

            // Bank 1's levels split its own band, BaySize2 deep, drawn and hit where rect says.
            foreach (int nDirection in new int[] { 0, 2 })
            {
                CraneCtl craneDeep = NewCrane(nDirection);
                craneDeep.BaySize2 = 40;
                craneDeep.SetBayBackColor(1, 3, 2, Color.Yellow);
                ShelfItem itemOuter = craneDeep.FindItem(1, 3, 2);
                object sender = null;
                craneDeep.BayMouseClick += delegate(object s, MouseEventArgs e) { sender = s; };
                // The value 97 is 3 pixels inside the control's 100-pixel cross-bank edge, within
                // bank 1's outer level.
                Point pointOuter = nDirection == 0 ? new Point(Centre(itemOuter.rect).X, 97) : new Point(97, Centre(itemOuter.rect).Y);

                // With BaySize2 40, bank 1's level 2 ends exactly at the control's edge in both
                // orientations.
                Assert.Equal(100f, nDirection == 0 ? itemOuter.rect.Bottom : itemOuter.rect.Right);
                Assert.Equal(Color.Yellow.ToArgb(), Draw(craneDeep).GetPixel(pointOuter.X, pointOuter.Y).ToArgb());
                Click(craneDeep, pointOuter);
                Assert.Same(itemOuter, sender);
            }
        }

        [Fact]
        public void ShelfCells_OutOfRangeGiveNullAndShrinkingDropsItems()
        {
            CraneCtl crane = NewCrane(0);
            // Bank 3, bay 0, bay 11 and level 3 lie outside 2 banks, 10 bays and 2 levels, so no
            // item is returned. Setting text there creates nothing either.
            Assert.Null(crane.InsertBayItem(3, 1, 1));
            Assert.Null(crane.InsertBayItem(1, 0, 1));
            Assert.Null(crane.InsertBayItem(1, 11, 1));
            Assert.Null(crane.InsertBayItem(1, 1, 3));
            crane.SetBayText(1, 11, 1, "X");
            Assert.Null(crane.FindItem(1, 11, 1));

            crane.SetBayText(1, 9, 1, "A");
            crane.SetBayText(1, 2, 2, "B");
            crane.SetBayText(1, 2, 1, "C");
            // Shrinking BayCount to 8 drops the cell at bay 9, and LevelCount 1 drops level 2.
            // Cells still in range keep their text.
            crane.BayCount = 8;
            Assert.Null(crane.FindItem(1, 9, 1));
            crane.LevelCount = 1;
            Assert.Null(crane.FindItem(1, 2, 2));
            Assert.Equal("C", crane.FindItem(1, 2, 1).Text);
        }

        [Fact]
        public void SetShelfDisableAll_HidesEveryCell()
        {
            CraneCtl crane = NewCrane(0);
            crane.SetShelfDisableAll();

            // All 2 banks × 2 levels × 10 bays = 40 cells become hidden, and none of them shows
            // the default colour.
            Assert.Equal(2 * 2 * 10, crane.GetVisibleItem(false).Count);
            Assert.Equal(0, Count(Draw(crane), new Rectangle(0, 0, 210, 100), c => c == BayColor));
        }

        /// <summary>
        /// True if any pixel inside the rounded rectangle differs between the two bitmaps. It stops
        /// at the first difference.
        /// </summary>
        static bool Changed(Bitmap bitmapA, Bitmap bitmapB, RectangleF rectF)
        {
            Rectangle rect = Rectangle.Round(rectF);
            for (int x = rect.Left; x < rect.Right; x++)
                for (int y = rect.Top; y < rect.Bottom; y++)
                    if (bitmapA.GetPixel(x, y) != bitmapB.GetPixel(x, y))
                        return true;
            return false;
        }

        [Fact]
        public void Clicks_OnACellRaiseItsEventsWithTheItemDrawnThereInEachDirection()
        {
            for (int nDirection = 0; nDirection < 4; nDirection++)
            {
                CraneCtl crane = NewCrane(nDirection);
                crane.SetBayText(2, 3, 1, "B2");
                crane.SetBayText(1, 3, 1, "B1");
                List<object> listBay = new List<object>();
                int nBay = 0;
                // BayClick is read inside the handler to check that it holds the clicked cell's
                // bay while the event runs.
                crane.BayMouseClick += delegate(object sender, MouseEventArgs e) { listBay.Add(sender); nBay = crane.BayClick; };

                ShelfItem[] arrItem = { crane.FindItem(2, 3, 1), crane.FindItem(1, 3, 1) };
                foreach (ShelfItem item in arrItem)
                {
                    List<object> listItem = new List<object>();
                    item.MouseClick += delegate(object sender, MouseEventArgs e) { listItem.Add(sender); };
                    listBay.Clear();
                    Bitmap bitmapBefore = Draw(crane);

                    // Down and up are sent separately so the pressed state can be drawn between
                    // them.
                    Mouse(crane, "OnMouseDown", MouseButtons.Left, Centre(item.rect));
                    Bitmap bitmapPressed = Draw(crane);
                    Mouse(crane, "OnMouseUp", MouseButtons.Left, Centre(item.rect));

                    // Only the pressed cell takes the pressed look.
                    foreach (ShelfItem itemOther in arrItem)
                        Assert.Equal(itemOther == item, Changed(bitmapBefore, bitmapPressed, itemOther.rect));
                    Assert.Equal(new List<object> { item }, listBay);
                    Assert.Equal(new List<object> { item }, listItem);
                    Assert.Equal(item.Bay, nBay);
                }
            }

            CraneCtl craneEmpty = NewCrane(0);
            object senderEmpty = null;
            craneEmpty.BayMouseClick += delegate(object sender, MouseEventArgs e) { senderEmpty = sender; };
            // With no cells set, a click here reports the control itself as the sender.
            Click(craneEmpty, new Point(55, 15));
            Assert.Same(craneEmpty, senderEmpty);
        }

        [Fact]
        public void Clicks_OnPalletAndCraneRaiseOnceAndADragOffRaisesNothing()
        {
            CraneCtl crane = NewCrane(0);
            SetCrane(crane, 5, true, false, false);
            int nPallet = 0, nCrane = 0;
            crane.PalletMouseClick += delegate { nPallet++; };
            crane.CraneMouseClick += delegate { nCrane++; };
            // This point is two pixels inside the crane's corner and off the pallet, so the click
            // counts for the crane only.
            Point pointCrane = new Point(crane.rectangleCrane.Left + 2, crane.rectangleCrane.Top + 2);

            Click(crane, Centre(crane.rectanglePallet));
            Assert.Equal(1, nPallet);
            Click(crane, pointCrane);
            Assert.Equal(1, nCrane);

            // A press on the pallet or the crane that is released at (200,50), off both, raises
            // neither event.
            Drag(crane, Centre(crane.rectanglePallet), new Point(200, 50));
            Drag(crane, pointCrane, new Point(200, 50));
            Assert.Equal(1, nPallet);
            Assert.Equal(1, nCrane);
        }

        [Fact]
        public void Lock_ShowsARedLOnTheForkAndAutoRefreshOffHoldsRepaints()
        {
            CraneCtl crane = NewCrane(0);
            SetCrane(crane, 5, false, false, false);
            // The lock shows as red inside the fork's rectangle, and SetLock(false) removes every
            // red pixel there.
            crane.SetLock(true);
            Assert.True(Count(Draw(crane), crane.rectangleFork, Red) > 0);
            crane.SetLock(false);
            Assert.Equal(0, Count(Draw(crane), crane.rectangleFork, Red));

            int nPaint = 0;
            crane.Paint += delegate { nPaint++; };
            // With AutoRefresh off, SetValue, SetLock and SetBayText cause no Paint. Turning it
            // back on repaints exactly once.
            crane.AutoRefresh = false;
            SetCrane(crane, 8, true, false, false);
            crane.SetLock(true);
            crane.SetBayText(1, 1, 1, "A");
            Assert.Equal(0, nPaint);
            crane.AutoRefresh = true;
            Assert.Equal(1, nPaint);
        }
    }
}
