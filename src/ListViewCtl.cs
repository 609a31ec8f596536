/*
 * Turns on double buffering so the list view redraws without flicker.
 */
using System.Windows.Forms;

namespace FentaRex
{
    public class ListViewCtl:ListView
    {
        public ListViewCtl()
        {
            DoubleBuffered = true;
        }
    }
}
