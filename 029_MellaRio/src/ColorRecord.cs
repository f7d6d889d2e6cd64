/*
 * Builds a 20-byte color and weight record: RGB fill at bytes 0–2, RGB line at 4–6, a weight code
 * at 8, flags at 10, palette indexes at 12 and 14, and a scaled size at 16–17. The constructor
 * writes defaults. WriteFillColor then overwrites only the parts a style specifies, resolving
 * colors through the shared palette.
 */
using System;
using System.Drawing;

internal class ColorRecord : PacketBase
{
  /// <summary>
  /// Palette used to look up an exact color index and, when there is none, the closest match.
  /// </summary>
  private ColorPalette2 palette;

  internal ColorRecord(Session session, ColorPalette2 colorPalette)
  {
    this.Tag(4105);
    this.kind = session;
    this.palette = colorPalette;
    this.Size(20);
    // Defaults are flag bit 0 set, both indexes 77 and a size word of 60. They stay as written
    // when the style kind is None.
    this.data = new byte[20];
    this.data[10] = 1;
    this.data[12] = 77;
    this.data[14] = 77;
    this.data[16] = 60;
  }

  internal void WriteFillColor(ShapeStyle7 style, int colorOffset)
  {
    if (style.Kind == FontWeight.None)
      return;
    // Bit 0 is cleared before the switches, so the later ORs of 0x20 and 0x10 build on a known
    // state.
    this.data[10] &= 254;
    switch (style.FillKind)
    {
      case ColorKind.Automatic:
        // Automatic indexes wrap into 0–55. For example, colorOffset 30 gives (32+30)%56 = 6.
        this.data[12] = (byte) ((32 + colorOffset) % 56);
        break;
      case ColorKind.None:
        this.data[10] |= 32;
        break;
      case ColorKind.Custom:
        // An empty custom color leaves the default index and RGB bytes unchanged.
        if (!ColorHelper.IsEmptyColor(style.FillColor))
        {
          int fillIndex = this.palette.GetColorIndex(style.FillColor);
          this.ApplyFillColor(style.FillColor, fillIndex);
        }
        break;
    }
    switch (style.LineKind)
    {
      case ColorKind.Automatic:
        this.data[14] = (byte) ((32 + colorOffset) % 56);
        break;
      case ColorKind.None:
        this.data[10] |= 16;
        break;
      case ColorKind.Custom:
        if (!ColorHelper.IsEmptyColor(style.LineColor))
        {
          int lineIndex = this.palette.GetColorIndex(style.LineColor);
          this.ApplyLineColor(style.LineColor, lineIndex);
        }
        break;
    }
    this.ApplyKind(style.Kind);
    this.ApplySize(style.FontSize);
  }

  private void ApplyFillColor(Color color, int index)
  {
    // A result of -1 from GetColorIndex means no exact entry, so the index of the nearest palette
    // color is stored instead. The RGB bytes still hold the exact color.
    if (index == -1)
      index = (int) this.palette.FindClosestColorIndex((int) color.R, (int) color.G, (int) color.B);
    this.data[0] = color.R;
    this.data[1] = color.G;
    this.data[2] = color.B;
    this.data[12] = (byte) index;
  }

  private void ApplyLineColor(Color color, int index)
  {
    if (index == -1)
      index = (int) this.palette.FindClosestColorIndex((int) color.R, (int) color.G, (int) color.B);
    this.data[4] = color.R;
    this.data[5] = color.G;
    this.data[6] = color.B;
    this.data[14] = (byte) index;
  }

  private void ApplySize(int size)
  {
    // Stores size×20 in two bytes, so 11 becomes 220. Sizes above 3276 do not fit in 16 bits.
    Array.Copy((Array) BitConverter.GetBytes(size * 20), 0, (Array) this.data, 16, 2);
  }

  private void ApplyKind(FontWeight weight)
  {
    // Maps each weight to a one-byte code. None shares Normal's code, and an unlisted value leaves
    // byte 8 as it was.
    switch (weight)
    {
      case FontWeight.None:
      case FontWeight.Normal:
        this.data[8] = 2;
        return;
      case FontWeight.Thin:
        this.data[8] = 8;
        return;
      case FontWeight.Light:
        this.data[8] = 7;
        return;
      case FontWeight.Medium:
        this.data[8] = 6;
        return;
      case FontWeight.SemiBold:
        this.data[8] = 0;
        return;
      case FontWeight.Bold:
        this.data[8] = 9;
        return;
      case FontWeight.ExtraBold:
        this.data[8] = 1;
        return;
      case FontWeight.Black:
        this.data[8] = 5;
        return;
      case FontWeight.ExtraBlack:
        this.data[8] = 3;
        return;
      case FontWeight.Heavy:
        this.data[8] = 4;
        return;
      default:
        return;
    }
  }
}
