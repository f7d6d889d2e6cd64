/*
 * Plain holder pairing a GraphicsPath with three spr1818 parts; it has no behavior.
 */
using System.Drawing.Drawing2D;

internal class ShapeSet
{
    internal GraphicsPath Path;
    internal spr1818 FirstPart;
    internal spr1818 SecondPart;
    internal spr1818 ThirdPart;
    public ShapeSet()
    {
    }
}
