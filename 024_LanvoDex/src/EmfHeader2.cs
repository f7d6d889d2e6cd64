/*
 * Reads the fixed part of an EMF header record and exposes its bounds, frame and device size,
 * converting the frame from hundredths of millimetres to device pixels and the
 * pixel-per-millimetre ratios to dots per inch.
 */
using System.Drawing;
using System.IO;

internal class EmfHeader2
{
    private int deviceHeightMillimeters;
    private int devicePixelHeight;
    private int deviceWidthMillimeters;
    private int devicePixelWidth;
    private Rectangle bounds = Rectangle.Empty;
    private Rectangle frame = Rectangle.Empty;

    internal Rectangle Bounds
    {
        get { return bounds; }
    }

    internal Rectangle Frame
    {
        get { return frame; }
    }

    /// <summary>
    /// Each value is divided by 100 and multiplied by pixels per millimetre, e.g. 21000 with 1920
    /// pixels over 508 mm gives 210 × 3.78 ≈ 793.7 before MathUtil2.ajqz.
    /// </summary>
    internal RectangleF ScaledFrame
    {
        get
        {
            return new RectangleF(Scale(frame.X, HorizontalPixelsPerMillimeter), Scale(frame.Y, VerticalPixelsPerMillimeter), Scale(frame.Width, HorizontalPixelsPerMillimeter), Scale(frame.Height, VerticalPixelsPerMillimeter));
        }
    }

    /// <summary>
    /// Double division, so a zero millimetre count gives infinity or NaN rather than an exception.
    /// </summary>
    private double HorizontalPixelsPerMillimeter
    {
        get { return (double)devicePixelWidth / deviceWidthMillimeters; }
    }

    private double VerticalPixelsPerMillimeter
    {
        get { return (double)devicePixelHeight / deviceHeightMillimeters; }
    }

    /// <summary>
    /// 25.4 mm per inch, so 3.78 px/mm gives about 96 dpi.
    /// </summary>
    internal float HorizontalDpi
    {
        get { return (float)(HorizontalPixelsPerMillimeter * 25.4); }
    }

    internal float VerticalDpi
    {
        get { return (float)(VerticalPixelsPerMillimeter * 25.4); }
    }

    internal SizeF DeviceSize
    {
        get { return new SizeF(devicePixelWidth, devicePixelHeight); }
    }

    /// <summary>
    /// The record must start at stream offset 0, because the method ends by seeking to the absolute
    /// position held in the size field.
    /// </summary>
    internal void ReadHeader(BinaryReader reader)
    {
        reader.ReadUInt32();
        uint size = reader.ReadUInt32();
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
        // Nine fields between the frame and the device sizes are read and dropped.
        reader.ReadUInt32();
        reader.ReadUInt32();
        reader.ReadUInt32();
        reader.ReadUInt32();
        reader.ReadUInt16();
        reader.ReadUInt16();
        reader.ReadUInt32();
        reader.ReadUInt32();
        reader.ReadUInt32();
        devicePixelWidth = reader.ReadInt32();
        devicePixelHeight = reader.ReadInt32();
        deviceWidthMillimeters = reader.ReadInt32();
        deviceHeightMillimeters = reader.ReadInt32();
        // Skips any remaining header bytes so the reader sits after the record.
        reader.BaseStream.Position = size;
    }

    private int Scale(double value, double ratio)
    {
        return MathUtil2.ajqz(value / 100 * ratio);
    }
}
