/*
 * Plain data records for a state-info display: a coloured rectangle with an optional name, and a
 * text label with a rectangle, font, alignment and colour. All fields are public, and nothing
 * checks or reports changes to them.
 */
using System.Drawing;


namespace FentaRex
{
    public class StateInfoCtlColorItem : StateInfoCtlItem
    {
        public Rectangle m_rect = new Rectangle();
        public string m_strName = "";
        public Color m_color = Color.Transparent;

        public StateInfoCtlColorItem()
        { }
        
        /// <summary>
        /// Leaves m_strName empty.
        /// </summary>
        public StateInfoCtlColorItem(Rectangle rect, Color color)
        {
            m_rect = rect;
            m_color = color;
        }
        public StateInfoCtlColorItem(Rectangle rect, Color color, string strName)
        {
            m_rect = rect;
            m_color = color;
            m_strName = strName;
        }
    }

    public class StateInfoCtlLabelItem : StateInfoCtlItem
    {
        public Rectangle m_rect = new Rectangle();
        public string m_strName = "";
        public Font m_font = new Font("굴림", 9);
        public StringAlignment m_Alignment = StringAlignment.Center;
        public Color m_color = Color.Black;
        public StateInfoCtlLabelItem()
        { }
    }
}
