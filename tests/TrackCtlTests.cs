/*
 * Exercises TrackCtl, a track control that paints a coloured pallet, optional store and return
 * stations and handshakes, and a text that priority and lock flags replace. Each test sets layout
 * properties and calls SetValue with the track colour, the pallet flag and colour, and four
 * station flags. It then samples the drawn bitmap or counts pallet clicks. TrackDirection decides
 * which part of the control the pallet covers.
 */
using System.Drawing;
using Xunit;
using static FentaRex.Tests.Helpers;

namespace FentaRex.Tests
{
    public class TrackCtlTests
    {
        static TrackCtl NewTrack(int nWidth, int nHeight, int nDirection)
        {
            TrackCtl track = new TrackCtl();
            track.TrackDirection = nDirection;
            Host(track, nWidth, nHeight);
            return track;
        }

        [Fact]
        public void Track_ShowsColourPalletStationsAndHandshakesAndRaisesPalletClick()
        {
            // Direction 1 puts the pallet on the left half, so (20, 20) lies on it and (80, 20)
            // does not.
            TrackCtl track = NewTrack(160, 40, 1);
            track.BeStoStn = true;
            track.StoStnL = 100; track.StoStnT = 2; track.StoStnWidth = 20; track.StoStnHeight = 16;
            track.BeRetStn = true;
            track.RetStnL = 100; track.RetStnT = 22; track.RetStnWidth = 20; track.RetStnHeight = 16;
            track.BeStoHs = true;
            track.StoHsL = 130; track.StoHsT = 2; track.StoHsWidth = 16; track.StoHsHeight = 16; track.StoHsDirection = 2;
            track.BeRetHs = true;
            track.RetHsL = 130; track.RetHsT = 22; track.RetHsWidth = 16; track.RetHsHeight = 16; track.RetHsDirection = 4;
            int nClick = 0;
            track.OnPalletMouseClick += delegate { nClick++; };

            // With all four flags true, the store station is green, the return station yellow, the
            // store handshake pink and the return handshake orange; each sample point lies inside
            // its rectangle, for example (138, 26) within 130..146 by 22..38.
            track.SetValue(Color.Silver, true, Color.Red, true, true, true, true);
            Bitmap bitmap = Draw(track);
            Assert.True(Near(Color.Silver, bitmap.GetPixel(80, 5)));
            Assert.True(Red(bitmap.GetPixel(20, 20)));
            Assert.Equal(Color.Green.ToArgb(), bitmap.GetPixel(110, 10).ToArgb());
            Assert.Equal(Color.Yellow.ToArgb(), bitmap.GetPixel(110, 30).ToArgb());
            Assert.Equal(Color.Pink.ToArgb(), bitmap.GetPixel(135, 10).ToArgb());
            Assert.Equal(Color.Orange.ToArgb(), bitmap.GetPixel(138, 26).ToArgb());

            // With the flags false, each of those points turns plain Gray instead of disappearing.
            track.SetValue(Color.Silver, true, Color.Red, false, false, false, false);
            bitmap = Draw(track);
            foreach (Point point in new Point[] { new Point(110, 10), new Point(110, 30), new Point(135, 10), new Point(138, 26) })
                Assert.Equal(Color.Gray.ToArgb(), bitmap.GetPixel(point.X, point.Y).ToArgb());

            // Only the click on the pallet counts; (80, 20) is on the track outside it.
            Click(track, new Point(20, 20));
            Click(track, new Point(80, 20));
            Assert.Equal(1, nClick);
        }

        [Fact]
        public void Pallet_IsPlacedByTrackDirectionAndNotDrawnForDirectionZero()
        {
            // direction, then whether the pallet covers the left, right, top and bottom points.
            int[,] arrExpected = { { 0, 0, 0, 0, 0 }, { 1, 1, 0, 0, 0 }, { 2, 0, 1, 0, 0 }, { 3, 0, 0, 1, 0 }, { 4, 0, 0, 0, 1 }, { 5, 1, 1, 1, 1 } };
            // These points sit near the left, right, top and bottom edges of a 100 by 100 control,
            // so direction 3, for example, covers only (50, 10).
            Point[] arrPoint = { new Point(10, 50), new Point(90, 50), new Point(50, 10), new Point(50, 90) };
            for (int i = 0; i < arrExpected.GetLength(0); i++)
            {
                TrackCtl track = NewTrack(100, 100, arrExpected[i, 0]);
                track.SetValue(Color.Silver, true, Color.Red, false, false, false, false);
                Bitmap bitmap = Draw(track);
                for (int j = 0; j < arrPoint.Length; j++)
                    Assert.Equal(arrExpected[i, j + 1] == 1, Red(bitmap.GetPixel(arrPoint[j].X, arrPoint[j].Y)));
            }
        }

        [Fact]
        public void Flags_PriorityShowsAGreenSAndLockOutranksItWithARedL()
        {
            TrackCtl track = NewTrack(100, 40, 0);
            // The pallet flag is false so no red comes from the pallet, and while it shows T3 the
            // text area has no green or red.
            track.SetValue(Color.Silver, false, Color.Red, false, false, false, false);
            track.TextDisplay = "T3";
            System.Func<Color, bool> green = c => c.G > 100 && c.R < 60 && c.B < 60;
            Rectangle rectText = new Rectangle(30, 5, 40, 30);
            Assert.Equal(0, Count(Draw(track), rectText, green) + Count(Draw(track), rectText, Red));

            // Priority replaces the text with S and paints it green.
            track.SetPriority(true);
            Assert.Equal("S", track.TextDisplay);
            Assert.True(Count(Draw(track), rectText, green) > 0);

            // Lock takes precedence while priority is still set: the text becomes L in red and no
            // green remains.
            track.SetLock(true);
            Bitmap bitmap = Draw(track);
            Assert.Equal("L", track.TextDisplay);
            Assert.True(Count(bitmap, rectText, Red) > 0);
            Assert.Equal(0, Count(bitmap, rectText, green));

            // Clearing both flags restores T3, so the earlier text is kept while S or L shows.
            track.SetLock(false);
            track.SetPriority(false);
            Assert.Equal("T3", track.TextDisplay);
        }

        [Fact]
        public void PalletPress_DraggedOffThePalletRaisesNothing()
        {
            TrackCtl track = NewTrack(100, 40, 1);
            track.SetValue(Color.Silver, true, Color.Red, false, false, false, false);
            int nClick = 0;
            track.OnPalletMouseClick += delegate { nClick++; };

            // The press lands on the pallet and the release on bare track, which raises no pallet
            // click.
            Drag(track, new Point(20, 20), new Point(80, 20));
            Assert.Equal(0, nClick);
        }
    }
}
