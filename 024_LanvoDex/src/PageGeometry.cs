/*
 * Reads a fixed binary header that holds two rectangles and the device size in pixels and
 * millimetres, and derives scales from it. Read must run first, because every getter uses the
 * fields it fills. Each scale is device units divided by millimetres, and the crop box is
 * converted through those ratios.
 */
using System.Drawing;
using System.IO;
internal class PageGeometry
{
    private int millimetersHeight;
    private int deviceHeight;
    private int millimetersWidth;
    private int deviceWidth;
    private Rectangle mediaBox = Rectangle.Empty;
    private Rectangle cropBox = Rectangle.Empty;

    internal Rectangle GetMediaBox()
    {
        return mediaBox;
    }

    internal Rectangle GetCropBox()
    {
        return cropBox;
    }

    internal RectangleF GetScaledCropBox()
    {
        return new RectangleF(ScaleToUnits(cropBox.X, GetHorizontalScale()),
                ScaleToUnits(cropBox.Y, GetVerticalScale()),
                ScaleToUnits(cropBox.Width, GetHorizontalScale()),
                ScaleToUnits(cropBox.Height, GetVerticalScale()));
    }

    private double GetHorizontalScale()
    {
        // With deviceWidth 1920 and millimetersWidth 508 this is ≈3.78 units per millimetre. A
        // zero millimetre value makes the double division give Infinity or NaN instead of
        // throwing.
        return (double) deviceWidth / millimetersWidth;
    }

    private double GetVerticalScale()
    {
        return (double) deviceHeight / millimetersHeight;
    }

    internal float GetWidthMm()
    {
        // Multiplies the per-millimetre ratio by 25.4: the example 3.78 becomes 96.
        return (float) (GetHorizontalScale() * 25.4);
    }

    internal float GetHeightMm()
    {
        return (float) (GetVerticalScale() * 25.4);
    }

    internal SizeF GetSizeUnits()
    {
        return new SizeF(deviceWidth, deviceHeight);
    }

    internal void Read(BinaryReader reader)
    {
        // Before the device fields come the skipped leading uint, the header size, two rectangles
        // (16 bytes each) and 32 skipped bytes, 72 bytes in all.
        reader.ReadUInt32();
        uint headerSize = reader.ReadUInt32();
        int left = reader.ReadInt32();
        int top = reader.ReadInt32();
        int right = reader.ReadInt32();
        int bottom = reader.ReadInt32();
        mediaBox = Rectangle.FromLTRB(left, top, right, bottom);
        left = reader.ReadInt32();
        top = reader.ReadInt32();
        right = reader.ReadInt32();
        bottom = reader.ReadInt32();
        cropBox = Rectangle.FromLTRB(left, top, right, bottom);
        reader.ReadUInt32();
        reader.ReadUInt32();
        reader.ReadUInt32();
        reader.ReadUInt32();
        reader.ReadUInt16();
        reader.ReadUInt16();
        reader.ReadUInt32();
        reader.ReadUInt32();
        reader.ReadUInt32();
        deviceWidth = reader.ReadInt32();
        deviceHeight = reader.ReadInt32();
        millimetersWidth = reader.ReadInt32();
        millimetersHeight = reader.ReadInt32();
        // The seek is absolute, so later reads begin headerSize bytes from the start of the
        // stream, past any header bytes not parsed here.
        reader.BaseStream.Position = headerSize;
    }

    private int ScaleToUnits(double value, double scale)
    {
        // Divides by 100 before scaling: at ≈3.78 units per millimetre, a crop width of 21000
        // becomes 210 × 3.78 ≈ 793.7 before MathUtil.RoundToInt.
        return MathUtil.RoundToInt(value / 100 * scale);
    }
}
