/*
 * Writes text fragments and raw bytes to a stream, turning each character of a string into one
 * byte. The low-level writers (WriteRaw, WriteByte, WriteBytes) feed the stream directly, and
 * every higher-level method builds on them, adding fixed delimiter strings around names and
 * values. The static Format helpers turn floats, points, rectangles, colors and dates into strings
 * that the instance writers then emit. An optional PdfRc4SecurityHandler, set through TextEncoder,
 * changes how string and date values are written: when one is present, their bytes come from the
 * handler and go out through WriteHex.
 */
using LanvoDex.Actions;
using System;
using System.Drawing;
using System.Globalization;
using System.Text;

internal class PdfContentWriter2
{
    /// <summary>
    /// The only output target; every write goes here in call order, and this class buffers nothing.
    /// </summary>
    private System.IO.Stream stream;
    /// <summary>
    /// Backing field for TextEncoder; null means string values are written as plain characters
    /// between delimiters.
    /// </summary>
    private PdfRc4SecurityHandler securityHandler;

    /// <summary>
    /// Rejects a null stream up front, so no later write needs to check the field.
    /// </summary>
    public PdfContentWriter2(System.IO.Stream stream)
    {
        if (stream == null)
        {
            throw new System.ArgumentNullException(PdfNamedAction.b("<鿽㕀枂䲅ခ࿇祉᷋", 10));
        }
        this.stream = stream;
    }

    /// <summary>
    /// Anything written directly to this stream lands between this writer's output with no
    /// delimiters added.
    /// </summary>
    public System.IO.Stream BaseStream
    {
        get
        {
            return this.stream;
        }
    }

    /// <summary>
    /// Closes the underlying stream itself, so the caller gives up the stream along with this
    /// writer.
    /// </summary>
    public void Close()
    {
        this.stream.Close();
    }

    public void WriteByte(byte value)
    {
        this.stream.WriteByte(value);
    }

    /// <summary>
    /// Formats through InvariantConvert.FormatFloatPatternB, a different routine from the
    /// FormatFloat helper below, so number output depends on which of the two is called.
    /// </summary>
    public void WriteNumber(float value)
    {
        this.WriteRaw(InvariantConvert.FormatFloatPatternB(value));
    }

    public void WriteSeparator()
    {
        this.WriteRaw(PdfNamedAction.b("뼀鶂䧄\ue386很؊", 11));
    }

    /// <summary>
    /// Each char is cast to a byte, which keeps only its low 8 bits, so a character such as U+0141
    /// (321) is written as 65; WriteUnicodeString writes both bytes of each char.
    /// </summary>
    public void WriteRaw(string text)
    {
        for (int i = 0; i < text.Length; i++)
        {
            this.stream.WriteByte((byte)text[i]);
        }
    }

    /// <summary>
    /// Writes the text that InvariantConvert.FormatIntPatternG gives for each byte's integer value,
    /// one call per byte, with nothing written between them.
    /// </summary>
    public void WriteHex(byte[] bytes)
    {
        for (int i = 0; i < bytes.Length; i++)
        {
            byte c = bytes[i];
            this.WriteRaw(InvariantConvert.FormatIntPatternG((int)c));
        }
    }

    public void WriteHexRange(byte[] bytes, int offset, int count)
    {
        // The loop stops at the end of the array even if offset + count runs past it; for example,
        // offset 8 and count 10 on a 12-byte array write bytes 8 to 11.
        for (int i = offset; i < offset + count && i < bytes.Length; i++)
        {
            byte c = bytes[i];
            this.WriteRaw(InvariantConvert.FormatIntPatternG((int)c));
        }
    }

    /// <summary>
    /// string.Format is given no culture here, so numbers and dates in the arguments follow the
    /// current culture.
    /// </summary>
    public void WriteFormatted(string format, object arg0)
    {
        this.WriteRaw(string.Format(format, arg0));
    }

    public void WriteFormatted(string format, object arg0, object arg1)
    {
        this.WriteRaw(string.Format(format, arg0, arg1));
    }

    public void WriteBytes(byte[] buffer, int offset, int count)
    {
        this.stream.Write(buffer, offset, count);
    }

    /// <summary>
    /// The suffix is built from a different string than the one WriteNewLine writes, so WriteLine
    /// and WriteLine2 end their lines through separate pieces.
    /// </summary>
    public void WriteLine(string text)
    {
        this.WriteRaw(text);
        this.WriteRaw(PdfNamedAction.b("뼀鶂䧄\ue386徘", 8));
    }

    /// <summary>
    /// Uses the same suffix string as WriteLine, passed with a different second argument, while
    /// WriteFormattedLine ends its line through WriteNewLine.
    /// </summary>
    public void WriteFormattedLine2(string format, object arg0)
    {
        this.WriteFormatted(format, arg0);
        this.WriteRaw(PdfNamedAction.b("뼀鶂䧄\ue386徘", 0));
    }

    public void WriteFormattedLine2(string format, object arg0, object arg1)
    {
        this.WriteFormatted(format, arg0, arg1);
        this.WriteRaw(PdfNamedAction.b("뼀鶂䧄\ue386徘", 14));
    }

    public void WriteNewLine()
    {
        this.WriteRaw(PdfNamedAction.b("뼀鶂䧄\ue386徔", 9));
    }

    public void WriteLine2(string text)
    {
        this.WriteRaw(text);
        this.WriteNewLine();
    }

    public void WriteFormattedLine(string format, object arg0)
    {
        this.WriteLine2(string.Format(format, arg0));
    }

    public void WriteFormattedLine(string format, object arg0, object arg1)
    {
        this.WriteLine2(string.Format(format, arg0, arg1));
    }

    public void WriteStartObject()
    {
        this.WriteRaw(PdfNamedAction.b("빀鶂䧄ࣆ婈؊", 11));
    }

    public void WriteEndObject()
    {
        this.WriteRaw(PdfNamedAction.b("⇀鶂䧄⣆姈", 5));
    }

    /// <summary>
    /// A null or empty value writes nothing, not even the name, so optional entries can be passed
    /// without checking first; otherwise the output is the name, a fixed piece, the value and a
    /// closing piece.
    /// </summary>
    public void WriteNamedValue(string name, string value)
    {
        if (value == null)
        {
            return;
        }
        if (value == string.Empty)
        {
            return;
        }
        this.WriteRaw(name);
        this.WriteRaw(PdfNamedAction.b("?鶂䧄㿆姈?鶂䧄㿆姈", 9));
        this.WriteRaw(value);
        this.WriteRaw(PdfNamedAction.b("걀鶂䧄ᣆ姈걀鶂䧄ᣆ姈", 9));
    }

    /// <summary>
    /// Follows the same skip rule as WriteNamedValue. Without a TextEncoder the value's chars go
    /// out through WriteRaw between two identical delimiters; with one, the bytes from the
    /// handler's GetAsciiBytes are written through WriteHex between those delimiters.
    /// </summary>
    public void WriteEncodedValue(string name, string value)
    {
        if (value == null)
        {
            return;
        }
        if (value == string.Empty)
        {
            return;
        }
        this.WriteRaw(name);
        if (this.TextEncoder == null)
        {
            this.WriteRaw(PdfNamedAction.b("鴀鶂䧄似", 1));
            this.WriteRaw(value);
            this.WriteRaw(PdfNamedAction.b("鴀鶂䧄似", 1));
        }
        else
        {
            this.WriteRaw(PdfNamedAction.b("鴀鶂䧄似", 1));
            byte[] bytes = this.TextEncoder.GetAsciiBytes(value);
            this.WriteHex(bytes);
            this.WriteRaw(PdfNamedAction.b("鴀鶂䧄似", 1));
        }
    }

    public void WriteUnicodeString(string name, string value)
    {
        if (value == null)
        {
            return;
        }
        if (value == string.Empty)
        {
            return;
        }
        this.WriteRaw(name);
        if (this.TextEncoder == null)
        {
            this.WriteRaw(PdfNamedAction.b("鴀鶂䧄似", 4));
            // The bytes 254 and 255 come before the text; each char is then split into its high
            // byte and low byte, so 'A' (65) becomes 0 and 65, and both bytes pass through
            // WriteEscapedByte.
            this.WriteByte(254);
            this.WriteByte(255);
            for (int i = 0; i < value.Length; i++)
            {
                int num = (int)value[i];
                this.WriteEscapedByte((byte)(num >> 8 & 255));
                this.WriteEscapedByte((byte)(num & 255));
            }
            this.WriteRaw(PdfNamedAction.b("鴀鶂䧄似", 4));
        }
        else
        {
            this.WriteRaw(PdfNamedAction.b("鴀鶂䧄似", 4));
            // Whatever GetUnicodeBytes returns is written through WriteHex, in place of the
            // 254/255 prefix and the per-char split.
            byte[] bytes = this.TextEncoder.GetUnicodeBytes(value);
            this.WriteHex(bytes);
            this.WriteRaw(PdfNamedAction.b("鴀鶂䧄似", 4));
        }
    }

    public void WriteRectangle(string name, System.Drawing.RectangleF rect)
    {
        this.WriteNamedValue(name, FormatRectangle(rect));
    }

    /// <summary>
    /// DateTime.MinValue counts as no date and writes nothing. Without a TextEncoder the date is
    /// formatted by FormatDate and written through WriteNamedValue; with one it is formatted by
    /// FormatPdfDate, and the result goes through GetAsciiBytes and WriteHex.
    /// </summary>
    public void WriteDate(string name, System.DateTime date)
    {
        if (date == DateTime.MinValue)
        {
            return;
        }
        if (this.TextEncoder == null)
        {
            string formatted = FormatDate(date);
            this.WriteNamedValue(name, formatted);
            return;
        }
        string value = FormatPdfDate(date);
        this.WriteRaw(name);
        this.WriteRaw(PdfNamedAction.b("鴀鶂䧄似", 6));
        byte[] bytes = this.TextEncoder.GetAsciiBytes(value);
        this.WriteHex(bytes);
        this.WriteRaw(PdfNamedAction.b("鴀鶂䧄似", 6));
    }

    /// <summary>
    /// value.ToString() is called without a culture, so the current culture's number formatting
    /// applies.
    /// </summary>
    public void WriteNamedInt(string name, int value)
    {
        this.WriteNamedValue(name, value.ToString());
    }

    public void WriteNamedNumber(string name, float value)
    {
        this.WriteNamedValue(name, FormatFloat(value));
    }

    /// <summary>
    /// Like WriteRaw, this keeps only the low 8 bits of each char, but each byte passes through
    /// WriteEscapedByte.
    /// </summary>
    public void WriteLiteral(string text)
    {
        for (int i = 0; i < text.Length; i++)
        {
            this.WriteEscapedByte((byte)text[i]);
        }
    }

    public void WriteEscapedBytes(byte[] bytes)
    {
        for (int i = 0; i < bytes.Length; i++)
        {
            this.WriteEscapedByte(bytes[i]);
        }
    }

    /// <summary>
    /// Bytes 40, 41 and 92 are '(', ')' and '\' in ASCII, and each gets a backslash written before
    /// it. Byte 13 is replaced entirely by a fixed string, and every other byte is written
    /// unchanged.
    /// </summary>
    public void WriteEscapedByte(byte value)
    {
        if (value == 13)
        {
            this.WriteRaw(PdfNamedAction.b("딀鶂䧄☆婈؊", 16));
            return;
        }
        if (value == 40 || value == 41 || value == 92)
        {
            this.WriteByte((byte)'\\');
            this.WriteByte(value);
            return;
        }
        this.WriteByte(value);
    }

    /// <summary>
    /// The name appears both before and after the FormatPdfDate text, with a fixed piece on each
    /// side of each part.
    /// </summary>
    public static string FormatNamedDate(string name, System.DateTime date)
    {
        return PdfNamedAction.b("鴀鶂䧄似", 16) + name + PdfNamedAction.b("鴀鶂䧄似", 16) + PdfContentWriter2.FormatPdfDate(date) + PdfNamedAction.b("鴀鶂䧄似", 16) + name + PdfNamedAction.b("鴀鶂䧄似", 16);
    }

    public static string FormatNamedString(string name, string value)
    {
        return PdfNamedAction.b("鴀鶂䧄似", 9) + name + PdfNamedAction.b("鴀鶂䧄似", 9) + value + PdfNamedAction.b("鴀鶂䧄似", 9) + name + PdfNamedAction.b("鴀鶂䧄似", 9);
    }

    /// <summary>
    /// No format provider is passed, so any culture-sensitive parts of the pattern follow the
    /// current culture.
    /// </summary>
    public static string FormatDate(System.DateTime date)
    {
        return string.Format(PdfNamedAction.b("ꣀ鶂䧄洆", 14), date);
    }

    public static string FormatPdfDate(System.DateTime date)
    {
        return string.Format(PdfNamedAction.b("䣀鶂䧄᱆棈堊敌瑎", 11), date);
    }

    public static string FormatPoint(System.Drawing.PointF point)
    {
        return string.Format(PdfNamedAction.b("萀鶂䧄詆滈이", 7), PdfContentWriter2.FormatFloat(point.X), PdfContentWriter2.FormatFloat(point.Y));
    }

    /// <summary>
    /// An empty array gives an empty string; otherwise a fixed separator goes only between points,
    /// never before the first or after the last.
    /// </summary>
    public static string FormatPoints(System.Drawing.PointF[] points)
    {
        StringBuilder stringBuilder = new StringBuilder();
        for (int i = 0; i < points.Length; i++)
        {
            if (i > 0)
            {
                stringBuilder.Append(PdfNamedAction.b("?", 10));
            }
            stringBuilder.Append(PdfContentWriter2.FormatPoint(points[i]));
        }
        return stringBuilder.ToString();
    }

    /// <summary>
    /// The arguments go in Left, Top, Right, Bottom order, with Right = X + Width and Bottom = Y +
    /// Height, so RectangleF(10, 20, 30, 40) gives 10, 20, 40 and 60 before FormatFloat is applied.
    /// </summary>
    public static string FormatRectangle(System.Drawing.RectangleF rect)
    {
        return string.Format(PdfNamedAction.b("ꣀ鶂䧄ᣆ滈؊", 2), new object[]
        {
            PdfContentWriter2.FormatFloat(rect.Left),
            PdfContentWriter2.FormatFloat(rect.Top),
            PdfContentWriter2.FormatFloat(rect.Right),
            PdfContentWriter2.FormatFloat(rect.Bottom)
        });
    }

    /// <summary>
    /// The invariant culture keeps the decimal separator a period, whatever the machine's locale.
    /// </summary>
    public static string FormatFloat(float value)
    {
        return value.ToString(PdfNamedAction.b("鱀鶂", 3), System.Globalization.CultureInfo.InvariantCulture);
    }

    public static string FormatInt(int value)
    {
        return value.ToString(PdfNamedAction.b("鰀鶂䧄᱆棈堊敌玈珊瑌怎", 15), System.Globalization.CultureInfo.InvariantCulture);
    }

    public static string FormatDateTime(System.DateTime date)
    {
        return string.Format(PdfNamedAction.b("饀鶂䧄᱆棈堊敌瑎ㅐ礒瑔嵖慘漚慜慞橠穢", 19), date);
    }

    /// <summary>
    /// Joins the values with the same rule as FormatPoints: an empty array gives an empty string,
    /// and a separator goes only between values.
    /// </summary>
    public static string FormatFloats(float[] values)
    {
        StringBuilder stringBuilder = new StringBuilder();
        for (int i = 0; i < values.Length; i++)
        {
            if (i > 0)
            {
                stringBuilder.Append(PdfNamedAction.b("?", 12));
            }
            stringBuilder.Append(PdfContentWriter2.FormatFloat(values[i]));
        }
        return stringBuilder.ToString();
    }

    /// <summary>
    /// Each channel is scaled from 0–255 to 0–1 by dividing by 255, so R 255 gives 1 and G 128
    /// gives about 0.50196 before FormatFloat formats it; the alpha channel is not used.
    /// </summary>
    public static string FormatColor(System.Drawing.Color color)
    {
        return string.Format(PdfNamedAction.b("驀鶂䧄ᅆ滈؊", 7), PdfContentWriter2.FormatFloat((float)color.R / 255f), PdfContentWriter2.FormatFloat((float)color.G / 255f), PdfContentWriter2.FormatFloat((float)color.B / 255f));
    }

    /// <summary>
    /// A non-null value switches WriteEncodedValue, WriteUnicodeString and WriteDate to the handler
    /// path from their next call on; WriteNamedValue and the raw writers never read it.
    /// </summary>
    internal PdfRc4SecurityHandler TextEncoder
    {
        get
        {
            return this.securityHandler;
        }
        set
        {
            this.securityHandler = value;
        }
    }
}
