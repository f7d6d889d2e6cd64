/// <summary>
/// Describes a brush by a BS_BRUSH_STYLE style, an int hatch value and a uint color.
/// </summary>
internal struct LogBrush
{
    public LanvoDex.Native.BS_BRUSH_STYLE Style;

    public int Hatch;

    public uint Color;
}
