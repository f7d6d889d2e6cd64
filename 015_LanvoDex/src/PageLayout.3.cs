/*
 * Reads a binary header into a bounds rectangle, a frame rectangle, and device sizes in pixels and
 * in millimeters. It then exposes the frame converted to pixels. Read must run before any scaling
 * property is used, because the per-millimeter ratios divide by the millimeter fields, which stay
 * zero until Read sets them.
 */
using System.Drawing;
using System.IO;

internal class PageLayout
{
    private int millimetersHeight;
    private int deviceHeight;
    private int millimetersWidth;
    private int deviceWidth;

    internal Rectangle Bounds
    {
        get { return bounds; }
    }

    internal Rectangle ImageBounds
    {
        get { return frame; }
    }

    internal RectangleF ScaledImageBounds
    {
        get
        {
            return new RectangleF(
                ToPixels(frame.X, HorizontalPixelsPerMm),
                ToPixels(frame.Y, VerticalPixelsPerMm),
                ToPixels(frame.Width, HorizontalPixelsPerMm),
                ToPixels(frame.Height, VerticalPixelsPerMm));
        }
    }

    private double HorizontalPixelsPerMm
    {
        get { return (double)deviceWidth / millimetersWidth; }
    }

    private double VerticalPixelsPerMm
    {
        get { return (double)deviceHeight / millimetersHeight; }
    }

    /// <summary>
    /// Returns pixels per millimeter times 25.4, which is pixels per inch: 4 pixels per mm gives
    /// 101.6.
    /// </summary>
    internal float WidthMm
    {
        get { return (float)(HorizontalPixelsPerMm * 25.4); }
    }

    internal float HeightMm
    {
        get { return (float)(VerticalPixelsPerMm * 25.4); }
    }

    internal SizeF RawSize
    {
        get { return new SizeF(deviceWidth, deviceHeight); }
    }

    internal void Read(BinaryReader reader)
    {
        // The first field is skipped. The second is the header size, used at the end to place the
        // stream just past the header whatever fields lie between.
        reader.ReadUInt32();
        uint headerSize = reader.ReadUInt32();
        int left = reader.ReadInt32();
        int top = reader.ReadInt32();
        int right = reader.ReadInt32();
        int bottom = reader.ReadInt32();
        bounds = Rectangle.FromLTRB(left, top, right, bottom);
        left = reader.ReadInt32();
        top = reader.ReadInt32();
        right = reader.ReadInt32();
        bottom = reader.ReadInt32();
        frame = Rectangle.FromLTRB(left, top, right, bottom);
        // Skips four 32-bit fields, two 16-bit fields and three 32-bit fields to reach the device
        // and millimeter sizes.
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
        // Seeking to headerSize assumes the header begins at stream position 0.
        reader.BaseStream.Position = headerSize;
    }

    /// <summary>
    /// Frame values are in hundredths of a millimeter: 2540 units at 4 pixels per mm give 101.6,
    /// which MathHelper.afsb turns into an int.
    /// </summary>
    private int ToPixels(double value, double pixelsPerMm)
    {
        return MathHelper.afsb(value / 100d * pixelsPerMm);
    }

    private Rectangle bounds = Rectangle.Empty;
    private Rectangle frame = Rectangle.Empty;
}
