// Stand-in for the outside glass-look button control that GridTabPanel uses as its header; no
// registry serves it. It is a plain Windows Forms Button: GridTabPanel calls only members that
// Button already has.
using System.Windows.Forms;

namespace FentaRex
{
    public class GlassButton : Button
    {
    }
}
