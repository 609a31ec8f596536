/*
 * Names three values: None as 0, White as 1 and Black as 2.
 */
namespace FentaRex
{
    public enum DrawPolygonHelper
    {
        None = 0,
        White = 1,
        Black = 2
    }
}
