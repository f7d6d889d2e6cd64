/*
 * Stores a pair of double offsets fixed at construction and exposes them read-only through two
 * getters on a ShapeBase subtype.
 */
using System.Drawing.Imaging;
using System.Drawing.Text;
using System.Drawing.Drawing2D;

using LanvoDex.General.Paper.Svg.Rendering;

internal class Coordinate : ShapeBase
{
    private double offsetX;
    private double offsetY;
    public Coordinate(double x, double y)
    {
        offsetX = x;
        offsetY = y;
    }
    public double GetOffsetX()
    {
        return offsetX;
    }
    public double GetOffsetY()
    {
        return offsetY;
    }
}
