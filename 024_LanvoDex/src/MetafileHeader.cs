/*
 * Reads the leading fields of a metafile header from a binary stream and exposes its two
 * rectangles, device size and derived scales. ReadHeader must run first: until then every field is
 * zero, so both scales are 0/0, which is NaN. ScaledFrame converts the inner rectangle through
 * Scale, and the millimeter properties multiply the same ratios by 25.4.
 */
using System;
using System.IO;
using System.Drawing;

internal class MetafileHeader
{
    private int _verticalResolution;
    private int _deviceHeight;
    private int _horizontalResolution;
    private int _deviceWidth;
    private Rectangle _outRect = Rectangle.Empty;
    private Rectangle _inRect = Rectangle.Empty;

    internal Rectangle Bounds
    {
        get
        {
            return _outRect;
        }
    }

    internal Rectangle Frame
    {
        get
        {
            return _inRect;
        }
    }

    internal RectangleF ScaledFrame
    {
        get
        {
            return new RectangleF(
                Scale(_inRect.X, HorizontalScale),
                Scale(_inRect.Y, VerticalScale),
                Scale(_inRect.Width, HorizontalScale),
                Scale(_inRect.Height, VerticalScale));
        }
    }

    private double HorizontalScale
    {
        get
        {
            return (double)_deviceWidth / (double)_horizontalResolution;
        }
    }

    private double VerticalScale
    {
        get
        {
            return (double)_deviceHeight / (double)_verticalResolution;
        }
    }

    internal float WidthMillimeters
    {
        get
        {
            return (float)(HorizontalScale * 25.4);
        }
    }

    internal float HeightMillimeters
    {
        get
        {
            return (float)(VerticalScale * 25.4);
        }
    }

    internal SizeF DeviceSize
    {
        get
        {
            return new SizeF(_deviceWidth, _deviceHeight);
        }
    }

    internal void ReadHeader(BinaryReader reader)
    {
        reader.ReadUInt32();

        // Used at the end as the absolute stream position to jump to, which skips any header bytes
        // beyond the fields read here.
        UInt32 offset = reader.ReadUInt32();

        int left = reader.ReadInt32();
        int top = reader.ReadInt32();
        int right = reader.ReadInt32();
        int bottom = reader.ReadInt32();

        _outRect = Rectangle.FromLTRB(
            left, top, right, bottom);

        left = reader.ReadInt32();
        top = reader.ReadInt32();
        right = reader.ReadInt32();
        bottom = reader.ReadInt32();

        _inRect = Rectangle.FromLTRB(
            left, top, right, bottom);

        // Four 32-bit, two 16-bit and three more 32-bit values are discarded only to advance the
        // reader to the four size fields.
        reader.ReadUInt32();
        reader.ReadUInt32();
        reader.ReadUInt32();
        reader.ReadUInt32();

        reader.ReadUInt16();
        reader.ReadUInt16();

        reader.ReadUInt32();
        reader.ReadUInt32();
        reader.ReadUInt32();

        _deviceWidth = reader.ReadInt32();
        _deviceHeight = reader.ReadInt32();
        _horizontalResolution = reader.ReadInt32();
        _verticalResolution = reader.ReadInt32();

        reader.BaseStream.Position = offset;
    }

    /// <summary>
    /// Divides by 100 before applying the ratio; a frame width of 21000 with ratio 1920/320 = 6
    /// gives 210 × 6 = 1260.
    /// </summary>
    private int Scale(double value, double factor)
    {
        return MathUtil.Round(value / 100 * factor);
    }
}
