/*
 * Drives RMCtl through xunit facts. Each test builds a hosted control and sets its state through
 * SetValue, properties or fork flags, then checks its rectangles, sampled bitmap pixels or counted
 * events. NewRM and SetRM fix the size and colours that every pixel coordinate below depends on.
 * One test covers all four directions: the bank directions lie along X and the row directions
 * along Y.
 */
using System.Drawing;
using Xunit;
using static FentaRex.Tests.Helpers;

namespace FentaRex.Tests
{
    public class RMCtlTests
    {
        /// <summary>10 bays, 210 long and 60 across, so a bay is 18.5 pixels.</summary>
        static RMCtl NewRM(DIRECTION direction)
        {
            // The direction is set before sizing, and bank directions get a 210 by 60 host while
            // row directions get 60 by 210, so the crane always travels along the 210 side.
            RMCtl rm = new RMCtl();
            rm.ScDirection = (int)direction;
            if (direction == DIRECTION.SEM_BANK1 || direction == DIRECTION.SEM_BANK2)
                Host(rm, 210, 60);
            else
                Host(rm, 60, 210);
            return rm;
        }

        static void SetRM(RMCtl rm, int nBay, bool bLeft, bool bRight)
        {
            // The pixel checks tie Black to the rails, Blue to the crane, LightGray to the fork
            // and Red to the pallet; the true shows the pallet, and the last two are the left and
            // right fork stretch.
            rm.SetValue(nBay, Color.Black, Color.Blue, Color.LightGray, true, Color.Red, bLeft, bRight);
        }

        [Fact]
        public void SetValue_MovesTheCraneByBayAndDrawsRailsWheelsForkAndPalletInEachDirection()
        {
            foreach (DIRECTION direction in new DIRECTION[] { DIRECTION.SEM_BANK1, DIRECTION.SEM_BANK2, DIRECTION.SEM_ROW1, DIRECTION.SEM_ROW2 })
            {
                RMCtl rm = NewRM(direction);
                SetRM(rm, 4, false, false);
                Rectangle rectCrane = rm.rectangleCrane;
                Bitmap bitmap = Draw(rm);

                Assert.Equal(4, rm.BayPosition);
                // Bay 4 lies three bays past bay 1, so Position is (int)(18.5 * 3) = 55 pixels.
                Assert.Equal((int)(18.5f * 3), rm.Position);
                // The crane's leading edge sits END_WIDTH plus Position from the start; BANK2 and
                // ROW2 count from the far end, so their right or bottom edge is 210 minus that.
                int nStart = RMCtl.END_WIDTH + rm.Position;
                bool bBank = direction == DIRECTION.SEM_BANK1 || direction == DIRECTION.SEM_BANK2;
                if (direction == DIRECTION.SEM_BANK1)
                    Assert.Equal(nStart, rectCrane.Left);
                else if (direction == DIRECTION.SEM_BANK2)
                    Assert.Equal(210 - nStart, rectCrane.Right);
                else if (direction == DIRECTION.SEM_ROW1)
                    Assert.Equal(nStart, rectCrane.Top);
                else
                    Assert.Equal(210 - nStart, rectCrane.Bottom);

                // Two pixels in from the crane's corner must be exactly the crane colour, not a
                // blend.
                Assert.Equal(Color.Blue.ToArgb(), bitmap.GetPixel(rectCrane.Left + 2, rectCrane.Top + 2).ToArgb());
                Assert.True(Red(bitmap.GetPixel(Centre(rm.rectanglePallet).X, Centre(rm.rectanglePallet).Y)));
                Assert.True(Near(Color.LightGray, bitmap.GetPixel(rm.rectangleFork.Left + 1, rm.rectangleFork.Top + 1)));
                if (bBank)
                {
                    // The wheels ride on the two rails, which run the whole length.
                    Assert.True(Near(Color.DimGray, bitmap.GetPixel(rectCrane.Left + 8, rectCrane.Top - 3)));
                    // Sampling at 195, near the far end and past the crane, shows the rails
                    // continue beyond it.
                    Assert.Equal(Color.Black.ToArgb(), bitmap.GetPixel(195, rectCrane.Top - 5).ToArgb());
                    Assert.Equal(Color.Black.ToArgb(), bitmap.GetPixel(195, rectCrane.Bottom + 6).ToArgb());
                }
                else
                {
                    Assert.True(Near(Color.DimGray, bitmap.GetPixel(rectCrane.Left - 3, rectCrane.Top + 8)));
                    Assert.Equal(Color.Black.ToArgb(), bitmap.GetPixel(rectCrane.Left - 5, 195).ToArgb());
                    Assert.Equal(Color.Black.ToArgb(), bitmap.GetPixel(rectCrane.Right + 6, 195).ToArgb());
                    // Between the two rails at 195 the pixel is not black, so the gap between them
                    // stays unpainted.
                    Assert.NotEqual(Color.Black.ToArgb(), bitmap.GetPixel(rectCrane.Left + 11, 195).ToArgb());
                }
            }
        }

        [Fact]
        public void BayHeightAndBayPosition_CountEmptyBaysAWideCraneAndIgnoreOutOfRangeBays()
        {
            RMCtl rm = NewRM(DIRECTION.SEM_ROW2);
            rm.EmptyBayStart = true;
            rm.EmptyBayEnd = true;
            rm.CraneSize = 10;
            // With both empty bays the 10 bays count as 12, so a crane no wider than a bay gives
            // 200 / 12 ≈ 16.667.
            Assert.Equal(200f / 12, rm.BayHeight, 3);
            rm.CraneSize = 40;
            // A 40-pixel crane exceeds a bay by 40 − 16.667 = 23.333, and one twelfth of that
            // comes off each bay: 16.667 − 1.944 ≈ 14.722, while MinBay keeps the 23.333.
            Assert.Equal(200f / 12 - (40 - 200f / 12) / 12, rm.BayHeight, 3);
            Assert.Equal(40 - 200f / 12, rm.MinBay, 3);

            rm.BayPosition = 11;
            Assert.Equal(11, rm.BayPosition);
            // Bay 11 is accepted, but 12 and −1 are out of range and leave the bay at 11.
            rm.BayPosition = 12;
            rm.BayPosition = -1;
            Assert.Equal(11, rm.BayPosition);

            // The 10 by 10 size is not kept; the control grows to 2 + 10 + 10 + 20 = 42 across and
            // 30 + 10 + 23 = 63 along.
            rm.Size = new Size(10, 10);
            Assert.Equal(2 + 10 + 10 + 20, rm.Width);
            Assert.Equal(10 * 3 + 10 + (int)rm.MinBay, rm.Height);
        }

        [Fact]
        public void Fork_TimerCarriesThePalletOutAndBackAndClicksRaiseEvents()
        {
            // A fork flag set before the control has a handle starts the timer all the same.
            RMCtl rmNew = new RMCtl();
            rmNew.PalletContain = true;
            rmNew.ForkStretchLeft = true;
            Host(rmNew, 210, 60);
            Rectangle rectNew = rmNew.rectanglePallet;
            // Only a change in Y is required here, not a particular distance.
            Pump(() => rmNew.rectanglePallet.Y != rectNew.Y, 3);
            Assert.NotEqual(rectNew.Y, rmNew.rectanglePallet.Y);

            RMCtl rm = NewRM(DIRECTION.SEM_ROW1);
            rm.MaxStretchSize = 6;
            SetRM(rm, 4, false, false);
            Rectangle rectStart = rm.rectanglePallet;
            int nPallet = 0, nCrane = 0;
            rm.PalletMouseClick += delegate { nPallet++; };
            rm.CraneMouseClick += delegate { nCrane++; };

            rm.ForkStretchLeft = true;
            // In ROW1 a left stretch moves the pallet MaxStretchSize, 6 pixels, toward smaller X;
            // the extra 0.2 wait checks that it stops at that limit.
            Pump(() => rm.rectanglePallet.X == rectStart.X - 6, 3);
            Pump(() => false, 0.2);
            Assert.Equal(rectStart.X - 6, rm.rectanglePallet.X);
            // Setting the value again with both stretch flags false brings the pallet back to
            // exactly its starting rectangle.
            SetRM(rm, 4, false, false);
            Pump(() => rm.rectanglePallet.X == rectStart.X, 3);
            Assert.Equal(rectStart, rm.rectanglePallet);

            Click(rm, Centre(rm.rectanglePallet));
            Click(rm, new Point(rm.rectangleCrane.Left + 2, rm.rectangleCrane.Top + 2));
            // The drag starts on the crane but ends away from it and adds no crane click, so each
            // counter ends at one.
            Drag(rm, new Point(rm.rectangleCrane.Left + 2, rm.rectangleCrane.Top + 2), new Point(5, 200));
            Assert.Equal(1, nPallet);
            Assert.Equal(1, nCrane);
        }

        [Fact]
        public void Lock_ShowsARedLAndAutoRefreshOffHoldsRepaints()
        {
            RMCtl rm = NewRM(DIRECTION.SEM_BANK1);
            // The pallet is hidden here, so any red inside the fork rectangle can only come from
            // the lock's L.
            rm.SetValue(4, Color.Black, Color.Blue, Color.LightGray, false, Color.Red, false, false);
            rm.SetLock(true);
            Assert.True(Count(Draw(rm), rm.rectangleFork, Red) > 0);

            int nPaint = 0;
            rm.Paint += delegate { nPaint++; };
            // While AutoRefresh is off, a bay change and an unlock raise no Paint; switching it
            // back on repaints exactly once.
            rm.AutoRefresh = false;
            SetRM(rm, 6, false, false);
            rm.SetLock(false);
            Assert.Equal(0, nPaint);
            rm.AutoRefresh = true;
            Assert.Equal(1, nPaint);
        }
    }
}
