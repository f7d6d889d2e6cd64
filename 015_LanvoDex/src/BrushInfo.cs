/*
 * Brush description made of a BS_BRUSH_STYLE style, an integer hatch and a uint color.
 */
using LanvoDex.Native;

internal struct BrushInfo
{
    public BS_BRUSH_STYLE Style;
    public int Hatch;
    public uint Color;
}
