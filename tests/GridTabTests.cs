/*
 * Tests the accordion. GridTabCtl owns GridTabPanel children, each with a header button. A left
 * click on a header expands that panel to nPanelHeight, collapses any other panel, moves the
 * panels below it, and resizes the owner to the headers plus the open panel. NewPanel builds
 * collapsed panels the way a caller would, and clicks are delivered straight to each panel's
 * gridButton.
 */
using System.Drawing;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using Xunit;
using static FentaRex.Tests.Helpers;

namespace FentaRex.Tests
{
    public class GridTabTests
    {
        /// <summary>A collapsed panel, sized to its 30-pixel header as a caller lays it out.</summary>
        static GridTabPanel NewPanel(GridTabCtl tab, string strLabel, int nTop)
        {
            GridTabPanel panel = new GridTabPanel();
            panel.LabelText = strLabel;
            panel.LabelHeight = 30;
            // nPanelHeight is the expanded height: 100 here, against a 30-pixel header.
            panel.nPanelHeight = 100;
            panel.Bounds = new Rectangle(0, nTop, 50, 30);
            tab.Controls.Add(panel);
            return panel;
        }

        [Fact]
        public void HeaderClick_ExpandsThatPanelCollapsesTheOtherAndResizesTheOwner()
        {
            GridTabCtl tab = new GridTabCtl();
            Host(tab, 200, 60);
            GridTabPanel first = NewPanel(tab, "First", 0);
            // The second panel is given top 1, yet layout places it at 30 under the first header
            // and widens it to the owner's 200.
            GridTabPanel second = NewPanel(tab, "Second", 1);
            tab.PerformLayout();
            Assert.Equal(new Rectangle(0, 30, 200, 30), second.Bounds);

            Mouse(first.gridButton, "OnMouseClick", MouseButtons.Left, new Point(5, 5));
            Assert.False(first.bCollapsed);
            Assert.Equal(100, first.Height);
            // The owner's height is the open panel's 100 plus the other header's 30, which is 130.
            // The second panel moves down to top 100.
            Assert.Equal(130, tab.Height);
            Assert.Equal(100, second.Top);

            Mouse(second.gridButton, "OnMouseClick", MouseButtons.Left, new Point(5, 5));
            Assert.True(first.bCollapsed);
            Assert.Equal(30, first.Height);
            // Opening the second panel collapses the first back to its header, so the second
            // starts at 30 and the total stays 130.
            Assert.Equal(new Rectangle(0, 30, 200, 100), second.Bounds);
            Assert.Equal(130, tab.Height);

            // A right click changes nothing. The left click after it collapses the open panel,
            // leaving two headers at 60.
            Mouse(second.gridButton, "OnMouseClick", MouseButtons.Right, new Point(5, 5));
            Assert.False(second.bCollapsed);
            Mouse(second.gridButton, "OnMouseClick", MouseButtons.Left, new Point(5, 5));
            Assert.Equal(60, tab.Height);

            // A new panel height while expanded resizes the owner too, so collapsing restores it.
            Mouse(first.gridButton, "OnMouseClick", MouseButtons.Left, new Point(5, 5));
            // The new height gives 150 + 30 = 180, and collapsing then returns the owner to 60.
            first.nPanelHeight = 150;
            Assert.Equal(180, tab.Height);
            Mouse(first.gridButton, "OnMouseClick", MouseButtons.Left, new Point(5, 5));
            Assert.Equal(60, tab.Height);
        }

        [Fact]
        public void GridTabPanel_ClearingItsControlsEnds()
        {
            GridTabPanel panel = new GridTabPanel();
            panel.Controls.Add(new Label());
            // Clearing runs on a background thread so that a hang fails the test after 3 seconds
            // instead of stopping the whole run.
            Thread thread = new Thread(panel.Controls.Clear);
            thread.IsBackground = true;
            thread.Start();

            Assert.True(thread.Join(3000));
        }

        [Fact]
        public void GridTabCtl_KeepsOnlyGridTabPanels()
        {
            GridTabCtl tab = new GridTabCtl();
            Host(tab, 200, 60);
            GridTabPanel panel = NewPanel(tab, "First", 0);
            // The added Button is not kept, and only the panel remains.
            tab.Controls.Add(new Button());

            Assert.Equal(new Control[] { panel }, tab.Controls.Cast<Control>().ToArray());
        }
    }
}
