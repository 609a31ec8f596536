/*
 * Paints a legend of state items in list order. A colour item draws a filled box and, if it has a
 * name, the name left-aligned from the box's right edge to the control's right edge. A label item
 * draws its own text with its own font, colour and alignment, and items of any other type are
 * skipped.
 */
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;

namespace FentaRex
{
    public class StateInfoCtl : UnitCtl
    {
        /// <summary>
        /// Returned as-is through Items and read on each OnPaint.
        /// </summary>
        private List<StateInfoCtlItem> m_listItem = new List<StateInfoCtlItem>();

        public StateInfoCtl() : base()
        {
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);

            foreach(StateInfoCtlItem stateitem in m_listItem)
            {
                StateInfoCtlColorItem colorItem = stateitem as StateInfoCtlColorItem;
                StateInfoCtlLabelItem labelItem;

                if (colorItem != null)
                {
                    DrawRectangle(e.Graphics, colorItem.m_color, colorItem.m_rect, false);
                    if (colorItem.m_strName.Length != 0)
                        DrawString(e.Graphics, new Rectangle(colorItem.m_rect.Right, colorItem.m_rect.Top, Width - colorItem.m_rect.Right, colorItem.m_rect.Height), colorItem.m_strName, StringAlignment.Near);
                }
                else if ((labelItem = stateitem as StateInfoCtlLabelItem) != null)
                {
                    DrawString(e.Graphics, labelItem.m_rect, labelItem.m_font, labelItem.m_color, labelItem.m_strName, labelItem.m_Alignment);
                }
            }
        }

        public List<StateInfoCtlItem> Items
        {
            get { return m_listItem; }
        }


    }

    public class StateInfoCtlItem
    {
    }


}
