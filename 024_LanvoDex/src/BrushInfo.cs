/// <summary>
/// Holds a brush's style, hatch value and colour as plain public fields.
/// </summary>
struct BrushInfo
{
  public LanvoDex.Native.BS_BRUSH_STYLE Style;
  public int Hatch;
  public uint Colour;
}
