/*
 * Static helpers that turn shape and formatting values into text and back, and pack embedded byte
 * data. Numeric formatters convert through UnitConverter and NumberConverter and add suffixes such
 * as "pt", "in" or "%", often turning zero into a keyword such as "None" or "default". Shape names
 * come from a per-thread counter that GenerateShapeName increments and writes into the shape.
 * CompressWithGzipHeader and DecompressGzip wrap or unwrap deflate data behind a fixed ten-byte
 * prefix; BuildZipHeader and StripHeaderBlock build on them.
 */
using WelriTec.Fields.Shape;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Resources;
using System.Text;

internal partial class ValueFormatter
{
    /// <summary>
    /// Fixed-point ints carry 24 fractional bits: 16777216 means 1.0, so 8388608 formats as 0.5 and
    /// "0.5" parses back to 8388608.
    /// </summary>
    private const double FixedPointScale = 16777216.0;
    /// <summary>
    /// CompressWithGzipHeader writes all ten bytes, HasGzipHeader compares only the first four, and
    /// DecompressGzip skips all ten.
    /// </summary>
    private static readonly byte[] GzipHeader = new byte[] { 0x1f, 0x8b, 8, 0, 0, 0, 0, 0, 2, 11 };
    /// <summary>
    /// Each thread keeps its own counter, so generated names are unique only within one thread.
    /// </summary>
    [ThreadStatic]
    private static int shapeCounter = 0x400;

    internal static string FormatInt(int value)
    {
        // Converts to points first, then FormatIntValue appends "pt".
        return FormatIntValue(UnitConverter.ToPointsInt(value));
    }

    internal static string FormatFixed(int value)
    {
        return FormatFixedPointInt(UnitConverter.ToFixedPoint(value));
    }

    internal static string FormatRange(RangeValue range)
    {
        // Every U+00A8 in the range text becomes a double quote.
        return range.ToText(false).Replace("\x00a8", "\"");
    }

    internal static string GenerateShapeName(ShapeBase shape)
    {
        // The counter is incremented before use, so with the counter at 0x400 the id is 0x401;
        // storing the name makes later GetShapeName calls return it unchanged.
        string name = string.Format("{0}_{1}", shape.IsInline ? "Inline" : "Float", NumberConverter.FormatIdentifier(NextShapeId()));
        shape.Name = name;
        return name;
    }

    internal static string GetShapeName(ShapeBase shape)
    {
        // A shape keeps any name it already has; a new one is generated only when the name has no
        // value.
        if (!StringHelper.HasValue(shape.Name))
        {
            return GenerateShapeName(shape);
        }
        return shape.Name;
    }

    private static int NextShapeId()
    {
        return ++shapeCounter;
    }

    /// <summary>
    /// Setting this restarts the sequence; the next generated id is the set value plus one.
    /// </summary>
    internal static int ShapeCounter
    {
        get
        {
            return shapeCounter;
        }
        set
        {
            shapeCounter = value;
        }
    }

    internal static string JoinHashValues(Hashtable values)
    {
        StringBuilder builder = new StringBuilder();
        // Four slots for keys 0x81 to 0x84, each followed by a comma; a missing key leaves its
        // slot empty. TrimEnd drops only trailing commas, so with just 0x81 and 0x83 present the
        // result is "a,,c".
        for (int i = 0x81; i <= 0x84; i++)
        {
            if (values[i] != null)
            {
                builder.Append(FormatIntValue(UnitConverter.ToPointsInt((int) values[i])));
            }
            builder.Append(',');
        }
        return builder.ToString().TrimEnd(new char[] { ',' });
    }

    internal static string FormatObjectInt(object value)
    {
        if (value == null)
        {
            return null;
        }
        // The object must hold a boxed int; null yields null.
        return FormatEmuValue((int) value);
    }

    internal static string FormatEmuValue(int value)
    {
        // Zero gives "None"; a multiple of 0x4000 is divided by 65536, so 0x8000 gives 0.5;
        // anything else is printed raw with "%", so 100 gives "100%".
        if (value == 0)
        {
            return "None";
        }
        if (value % 0x4000 == 0)
        {
            return NumberConverter.FormatDecimal(((double) value) / 65536.0);
        }
        return (value.ToString() + "%");
    }

    internal static string FormatChangedBool(object value, bool defaultValue)
    {
        // The object must hold a boxed bool; text is returned only when it differs from the
        // default, null otherwise.
        bool flag = (bool) value;
        if (flag != defaultValue)
        {
            return FormatBool(flag);
        }
        return null;
    }

    internal static string FormatBoolObject(object value)
    {
        if (value == null)
        {
            return null;
        }
        return FormatBool((bool) value);
    }

    internal static string FormatBool(bool value)
    {
        if (!value)
        {
            return "false";
        }
        return "true";
    }

    internal static string FormatRoundedInt(int value)
    {
        double num = UnitConverter.TwipsToPoints(value);
        // A whole number of points is printed as a plain integer without unit.
        if (num == Math.Round(num))
        {
            return NumberConverter.FormatInteger((int) num);
        }
        return (NumberConverter.FormatInteger(value) + "pt");
    }

    internal static string FormatEntries(ValueEntry[] entries)
    {
        StringBuilder builder = new StringBuilder();
        for (int i = 0; i < entries.Length; i++)
        {
            // The first entry is always written at 0 and the last at 1, whatever their stored
            // Position; only middle entries use FormatEmuValue. A single entry takes the first
            // branch.
            if (i == 0)
            {
                builder.Append(string.Format("{0} {1},", 0, ColorParser.FormatColor(entries[i].Color)));
            }
            else if (i == entries.Length - 1)
            {
                builder.Append(string.Format("{0} {1},", 1, ColorParser.FormatColor(entries[i].Color)));
            }
            else
            {
                builder.Append(string.Format("{0} {1},", FormatEmuValue(entries[i].Position), ColorParser.FormatColor(entries[i].Color)));
            }
        }
        // Drops the trailing comma; an empty array gives an empty string.
        if (builder.Length > 0)
        {
            return builder.ToString(0, builder.Length - 1);
        }
        return "";
    }

    internal static string FormatPoint(System.Drawing.Point point)
    {
        return string.Format("{0},{1}", NumberConverter.FormatInteger(point.X), NumberConverter.FormatInteger(point.Y));
    }

    internal static string FormatPair(double first, double second, bool inInches)
    {
        return string.Format("{0},{1}", FormatDoubleWithFlag(first, inInches), FormatDoubleWithFlag(second, inInches));
    }

    internal static string FormatOptionalDouble(object value, bool inInches)
    {
        if (value == null)
        {
            return null;
        }
        double num = (double) value;
        return FormatDoubleWithFlag(num, inInches);
    }

    internal static string FormatDoubleWithFlag(double value, bool inInches)
    {
        // With the flag set the value is printed with units by FormatPoints; otherwise it is
        // rounded to an integer without unit.
        if (inInches)
        {
            return FormatPoints(value);
        }
        return NumberConverter.FormatInteger(MathHelper.RoundToInt(value));
    }

    internal static string FormatPoints(double value)
    {
        // Zero gives "None"; multiples of 72 are shown in inches, so 144 gives "2in", while 36
        // gives "36pt".
        if (value == 0.0)
        {
            return "None";
        }
        if (value % 72.0 != 0.0)
        {
            return (NumberConverter.FormatDecimal(value) + "pt");
        }
        return (NumberConverter.FormatDecimal(value / 72.0) + "in");
    }

    internal static string FormatDoubleValue(double value)
    {
        // Zero maps to the keyword "default" rather than a measurement.
        if (value == 0.0)
        {
            return "default";
        }
        return (NumberConverter.FormatDouble(value) + "pt");
    }

    internal static string FormatIntValue(int value)
    {
        if (value == 0)
        {
            return "0pt";
        }
        return (NumberConverter.FormatInteger(value) + "pt");
    }

    internal static string FormatColor(CloneableAttribute color)
    {
        // A null or unset color yields an empty string, not null.
        if ((color == null) || !color.IsSet())
        {
            return string.Empty;
        }
        return ColorParser.FormatColor(color.ToColor());
    }

    internal static string FormatFixedPointInt(int value)
    {
        double num = ((double) value) / FixedPointScale;
        return NumberConverter.FormatFixedDouble(num);
    }

    internal static int ParseFixedPoint(string text)
    {
        // Inverse of FormatFixedPointInt, rounded to the nearest integer.
        return MathHelper.RoundToInt(NumberConverter.ParseDouble(text) * FixedPointScale);
    }

    internal static int ComputeCrc(string text)
    {
        // Leading and trailing '#' are trimmed before UTF-16 encoding, so "#abc#" and "abc" give
        // the same CRC.
        byte[] buffer = Encoding.Unicode.GetBytes(text.Trim(new char[] { '#' }));
        CrcMaker maker = new CrcMaker();
        return maker.MakeCRC(buffer);
    }

    internal static byte[] BuildZipHeader(byte[] data)
    {
        MemoryStream output = new MemoryStream();
        BinaryWriter writer = new BinaryWriter(output);
        string str = new string(new char[] { 
            'F', 'o', 'n', 't', 'D', 'a', 't', 'a', (char) 0x1080, 'j', 'M', '.', (char) 0x108b, '.', '.', '.', 
            '.', '.', '.', '.', (char) 0x1080, (char) 0x1080, (char) 0x1080, (char) 0x1080, (char) 0x1080, (char) 0x1080, (char) 0x1080, (char) 0x1080, '0', '0', '.', '0', 
            '0', '.', '.', '.', 'T', 'i', 'm', 'e', 's', (char) 0x1080, 'N', 'e', 'w', (char) 0x1080, 'R', 'o', 'm', 
            'a', 'n'
         });
        for (int i = 0; i < str.Length; i++)
        {
            // Each char is written as one byte, keeping only its low 8 bits.
            writer.Write((byte) str[i]);
        }
        // After the name block come the data length, six header fields from ImageCodec, a zero
        // int, a ushort, 0x1d3 zero bytes and then the data itself, all compressed together.
        writer.Write((uint) data.Length);
        SizeConverter info = ImageCodec.ReadHeader(data);
        writer.Write(info.GetHeaderField1());
        writer.Write(info.GetHeaderField2());
        writer.Write(info.GetHeaderField3());
        writer.Write(info.GetHeaderField4());
        writer.Write(info.GetHeaderField5());
        writer.Write(info.GetHeaderField6());
        writer.Write(0);
        writer.Write((ushort) 0xfe00);
        int num2 = 0;
        while (num2 < 0x1d3)
        {
            writer.Write((byte) 0);
            num2++;
        }
        writer.Write(data);
        return CompressWithGzipHeader(output.ToArray());
    }

    internal static byte[] StripHeaderBlock(byte[] data)
    {
        byte[] sourceArray = DecompressGzip(data);
        // Drops the first 512 bytes of the decompressed data, so at least 512 bytes must remain
        // after decompression.
        byte[] buffer2 = new byte[sourceArray.Length - 512];
        Array.Copy(sourceArray, 512, buffer2, 0, buffer2.Length);
        return buffer2;
    }

    internal static byte[] CompressWithGzipHeader(byte[] data)
    {
        // Deflate output is shifted right by the prefix length, and the prefix fills the first ten
        // bytes.
        data = ZipCompressionHelper.CompressBytes(data, Spire.Compression.Zip.CompressionMethod.Deflated);
        byte[] dst = new byte[data.Length + GzipHeader.Length];
        data.CopyTo(dst, GzipHeader.Length);
        for (int i = 0; i < GzipHeader.Length; i++)
        {
            dst[i] = GzipHeader[i];
        }
        return dst;
    }

    internal static byte[] DecompressGzip(byte[] data)
    {
        // Data without the prefix is returned unchanged, so uncompressed input passes straight
        // through.
        if (!HasGzipHeader(data))
        {
            return data;
        }
        MemoryStream input = new MemoryStream(data, 10, data.Length - 10);
        byte[] buffer = ZipCompressionHelper.DecompressStreamLength((Stream) input, 0, Spire.Compression.Zip.CompressionMethod.Deflated);
        return buffer;
    }

    internal static string JoinPoints(System.Drawing.PointF[] points, char valueSeparator, char pointSeparator)
    {
        StringBuilder builder = new StringBuilder();
        for (int i = 0; i < points.Length; i++)
        {
            System.Drawing.PointF tf = points[i];
            // Coordinates are appended as floats using current-culture formatting.
            builder.Append(tf.X);
            builder.Append(valueSeparator);
            builder.Append(tf.Y);
            builder.Append(pointSeparator);
        }
        // Removes the final point separator, so at least one point is expected.
        builder.Remove(builder.Length - 1, 1);
        return builder.ToString();
    }

    internal static string JoinPointEntries(PointEntry[] points, char valueSeparator, char pointSeparator)
    {
        StringBuilder builder = new StringBuilder();
        for (int i = 0; i < points.Length; i++)
        {
            PointEntry local = points[i];
            // Coordinates are converted from 24-bit fixed point before being appended.
            builder.Append(FormatFixedPointInt(local.GetX()));
            builder.Append(valueSeparator);
            builder.Append(FormatFixedPointInt(local.GetY()));
            builder.Append(pointSeparator);
        }
        builder.Remove(builder.Length - 1, 1);
        return builder.ToString();
    }

    internal static string FormatMeasure(MeasureValue measure)
    {
        // Relative measures get an "m" prefix before the integer value.
        if (measure.IsRelative())
        {
            return ("m" + NumberConverter.FormatInteger(measure.GetValue()));
        }
        return NumberConverter.FormatInteger(measure.GetValue());
    }

    private static bool HasGzipHeader(byte[] data)
    {
        // Data must be at least four bytes long, since those four bytes are read unconditionally.
        for (int index = 0; index < 4; index++)
        {
            if (data[index] != GzipHeader[index])
            {
                return false;
            }
        }
        return true;
    }
}
