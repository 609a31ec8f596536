/*
 * A panel that keeps only GridTabPanel children and stacks them top to bottom with no gaps. Any
 * other control added is removed again at once, and each panel added is handed this control as its
 * owner through SetGridTabCtl. On layout, the panels are sorted by their current Top and placed
 * edge to edge from 0, then every child is stretched to this control's width and moved to left 0.
 * Removing a panel clears its owner link and restacks the remaining panels.
 */
using System;
using System.Windows.Forms;
using System.Collections.Generic;

namespace FentaRex
{
    public class GridTabCtl : Panel
    {
        public GridTabCtl()
        {

        }

        protected override void OnControlAdded(ControlEventArgs e)
        {
            base.OnControlAdded(e);

            GridTabPanel gridTabPanel = e.Control as GridTabPanel;
            if(gridTabPanel == null)
            {
                // Undoing the add raises OnControlRemoved for the same control, which finds no
                // GridTabPanel and only restacks the panels.
                this.Controls.Remove(e.Control);
                return;
            }

            // The panel uses its owner for its minimum and maximum size and changes the owner's
            // Height when it collapses or expands.
            gridTabPanel.SetGridTabCtl(this);
        }

        protected override void OnControlRemoved(ControlEventArgs e)
        {
            base.OnControlRemoved(e);

            // A panel taken out no longer resizes this owner or collapses its panels.
            GridTabPanel gridTabPanel = e.Control as GridTabPanel;
            if(gridTabPanel != null)
                gridTabPanel.SetGridTabCtl(null);

            ResetPanelTop();
        }

        protected override void OnLayout(LayoutEventArgs levent)
        {
            base.OnLayout(levent);

            ResetPanelTop();
            ResetPanelWidth();
            ResetPanelLeft(); 
        }

        protected override void OnSizeChanged(EventArgs e)
        {
            base.OnSizeChanged(e);

            // A resize changes only the widths, because the tops depend on the panel heights and
            // not on this control's size.
            ResetPanelWidth();
        }

        protected override void SetBoundsCore(int x, int y, int width, int height, BoundsSpecified specified)
        {            
            base.SetBoundsCore(x, y, width, height, specified); 
        }

        void ResetPanelWidth()
        {
            foreach(Control control in this.Controls)
            {
                if(control.Width != this.Width)
                    control.Width = this.Width;
            }
        }

        void ResetPanelLeft()
        {
            foreach(Control control in this.Controls)
            {
                if(control.Left != 0)
                    control.Left = 0;
            }
        }


        /// <summary>
        /// The current vertical order is kept and the gaps are closed: panels with heights 30, 100
        /// and 30 get tops 0, 30 and 130.
        /// </summary>
        void ResetPanelTop()
        {
            List<GridTabPanel> list = SortGridTabPanel();

            for(int i = 0; i < list.Count; i++)
            {
                if(i == 0)
                    list[i].Top = 0;
                else
                {
                    list[i].Top = list[i - 1].Bottom;
                }
            }
        }

        List<GridTabPanel> SortGridTabPanel()
        {
            List<GridTabPanel> list = new List<GridTabPanel>();
            foreach(Control control in this.Controls)
            {
                GridTabPanel gridTabPanel = control as GridTabPanel;
                if(gridTabPanel != null)
                    list.Add(gridTabPanel);
            }

            // List.Sort is not stable, so panels that share the same Top can come out in either
            // order.
            list.Sort(delegate(GridTabPanel x, GridTabPanel y)
                      {
                        if(x.Top > y.Top) return 1;
                        else if(x.Top < y.Top) return -1;
                        else return 0;
                      });

            return list;
        }
    }
}
