/*
 * Serializes PDF syntax to a byte stream, writing strings one byte per character and adding
 * separators, parentheses, escapes and hex strings around them. Every write method ends in
 * WriteText, WriteByte, WriteEscapedByte or WriteRawBytes on the single stream given to the
 * constructor. Static Format methods build the text for numbers, points, rectangles, colors and
 * dates, which the Write methods then emit. An optional StandardSecurityHandler, set through
 * SetEncryptor, switches string and date values from parenthesized literals to hex strings built
 * from bytes the handler returns, so it must be set before writing the values it should affect.
 */
using System;
using System.Text;
using System.IO;
using System.Globalization;
using System.Drawing;

internal class PdfContentWriter
{
    private Stream stream;
    /// <summary>
    /// Null until SetEncryptor is called, and while it is null, string and date values are written
    /// as parenthesized literals.
    /// </summary>
    private StandardSecurityHandler encryptor;

    public PdfContentWriter(Stream stream)
    {
        // A null stream is rejected here, so later writes can use the field without checking it.
        if (stream == null)
        {
            throw new ArgumentNullException("stream");
        }
        this.stream = stream;
    }

    public Stream GetOutputStream()
    {
        return this.stream;
    }

    public void CloseStream()
    {
        // Closes the stream passed to the constructor, so any later write through this writer goes
        // to a closed stream.
        this.stream.Close();
    }

    public void WriteByte(byte value)
    {
        this.stream.WriteByte(value);
    }

    public void WriteReal(float value)
    {
        this.WriteText(FormattingHelper.FormatFloatPrecise(value));
    }

    public void WriteLineBreak()
    {
        // Emits a single space separator, while the newline comes from WriteSpace.
        this.WriteText(" ");
    }

    public void WriteText(string text)
    {
        for (int i = 0; i < text.Length; i++)
        {
            // Each char is cast to a byte, keeping only its low 8 bits, so text passed here is
            // expected to be single-byte characters; WriteUnicodeString handles wider text.
            this.stream.WriteByte((byte)text[i]);
        }
    }

    public void WriteByteValues(byte[] data)
    {
        int i;
        for (i = 0; i < data.Length; i++)
        {
            byte byte_0 = data[i];
            this.WriteText(FormattingHelper.FormatIntHex((int) byte_0));
        }
    }

    public void WriteByteRange(byte[] data, int offset, int count)
    {
        // Stops at the array end even when offset plus count runs past it: offset 8 and count 5 on
        // a 10-byte array writes indexes 8 and 9 only.
        for (int i = offset; i < (offset + count) && i < data.Length; i++)
        {
            byte byte_0 = data[i];
            this.WriteText(FormattingHelper.FormatIntHex((int) byte_0));
        }
    }

    public void WriteFormatted(string format, object arg)
    {
        this.WriteText(string.Format(format, arg));
    }

    public void WriteFormattedPair(string format, object arg0, object arg1)
    {
        this.WriteText(string.Format(format, arg0, arg1));
    }

    public void WriteRawBytes(byte[] data, int offset, int count)
    {
        this.stream.Write(data, offset, count);
    }

    public void WriteTextWithSpace(string text)
    {
        this.WriteText(text);
        this.WriteText(" ");
    }

    public void WriteOperatorWithArg(string format, object arg)
    {
        this.WriteFormatted(format, arg);
        this.WriteText(" ");
    }

    public void WriteOperatorWithArgs(string format, object arg0, object arg1)
    {
        this.WriteFormattedPair(format, arg0, arg1);
        this.WriteText(" ");
    }

    public void WriteSpace()
    {
        this.WriteText("\n");
    }

    public void WriteTextLine(string text)
    {
        this.WriteText(text);
        this.WriteSpace();
    }

    public void WriteFormattedText(string format, object arg)
    {
        this.WriteTextLine(string.Format(format, arg));
    }

    public void WriteFormattedTextPair(string format, object arg0, object arg1)
    {
        this.WriteTextLine(string.Format(format, arg0, arg1));
    }

    public void WriteEndLine()
    {
        // Opens a PDF literal string, and WriteLineEnd closes it.
        this.WriteText("(");
    }

    public void WriteLineEnd()
    {
        this.WriteText(")");
    }

    public void WriteNameValue(string name, string value)
    {
        // Null or empty values write nothing, not even the name, and a written value goes between
        // the parentheses without escaping.
        if ((value == null) || (value == string.Empty))
        {
            return;
        }
        this.WriteText(name);
        this.WriteText("(");
        this.WriteText(value);
        this.WriteText(")");
    }

    public void WriteStringLiteral(string name, string value)
    {
        if (value == null)
        {
            return;
        }
        if (value == string.Empty)
        {
            return;
        }
        this.WriteText(name);
        // Without a handler the value is a plain literal; with one, the handler's bytes for the
        // value are written as a hex string in angle brackets.
        if (this.GetEncryptor() == null)
        {
            this.WriteText("(");
            this.WriteText(value);
            this.WriteText(")");
        }
        else
        {
            this.WriteText("<");
            byte[] bytes = this.GetEncryptor().GetAsciiBytes(value);
            this.WriteByteValues(bytes);
            this.WriteText(">");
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
        this.WriteText(name);
        if (this.GetEncryptor() == null)
        {
            this.WriteText("(");
            // Bytes 254 and 255 are the UTF-16 big-endian byte order mark that flags the literal
            // as Unicode, and they are written unescaped because neither needs escaping.
            this.WriteByte((byte)254);
            this.WriteByte((byte)255);
            for (int i = 0; i < value.Length; i++)
            {
                // Each UTF-16 code unit goes out high byte first, and both bytes are escaped: '('
                // (0x0028) becomes byte 0 followed by a backslash and '('.
                int num2 = value[i];
                this.WriteEscapedByte((byte)((num2 >> 8) & 0xff));
                this.WriteEscapedByte((byte)(num2 & 0xff));
            }
            this.WriteText(")");
        }
        else
        {
            this.WriteText("<");
            byte[] bytes = this.GetEncryptor().GetBigEndianUnicodeBytes(value);
            this.WriteByteValues(bytes);
            this.WriteText(">");
        }
    }

    public void WriteRectangle(string name, RectangleF rect)
    {
        this.WriteNameValue(name, FormatRectangle(rect));
    }

    public void WriteDateValue(string name, DateTime date)
    {
        // DateTime.MinValue is treated as no date and writes nothing.
        if (date == DateTime.MinValue)
        {
            return;
        }
        if (this.GetEncryptor() == null)
        {
            string str = FormatDate(date);
            this.WriteNameValue(name, str);
        }
        else
        {
            // Fourteen digits, year through second, go to the handler as ASCII and are emitted as
            // hex.
            string str2 = FormatDateValue(date);
            this.WriteText(name);
            this.WriteText("<");
            byte[] bytes = this.GetEncryptor().GetAsciiBytes(str2);
            this.WriteByteValues(bytes);
            this.WriteText(">");
        }
    }

    public void WriteIntValue(string name, int value)
    {
        this.WriteNameValue(name, value.ToString());
    }

    public void WriteRealValue(string name, float value)
    {
        this.WriteNameValue(name, FormatReal(value));
    }

    public void WriteEscapedText(string text)
    {
        for (int i = 0; i < text.Length; i++)
        {
            this.WriteEscapedByte((byte)text[i]);
        }
    }

    public void WriteBytes(byte[] data)
    {
        for (int i = 0; i < data.Length; i++)
        {
            this.WriteEscapedByte(data[i]);
        }
    }

    public void WriteEscapedByte(byte value)
    {
        // Escapes bytes for PDF literal strings: a carriage return becomes the two characters
        // backslash and r, parentheses and backslash get a leading backslash (0x5c), and all other
        // bytes pass through unchanged.
        switch (value)
        {
            case 13:
                this.WriteText("\\r");
                return;

            case 40:
            case 41:
            case 92:
                this.WriteByte((byte)(0x5c));
                this.WriteByte(value);
                return;

            default:
                this.WriteByte(value);
                return;
        }
    }

    public static string FormatDateString(string name, DateTime date)
    {
        // Returns the name, the 14-digit date and the name again, separated by single spaces.
        return (name + " " + FormatDateValue(date) + " " + name);
    }

    public static string FormatStringValue(string name, string value)
    {
        return (name + " " + value + " " + name);
    }

    public static string FormatDate(DateTime date)
    {
        return string.Format("{0:D14}", date);
    }

    public static string FormatDateValue(DateTime date)
    {
        // Produces a four-digit year followed by two digits each for month, day, 24-hour hour,
        // minute and second.
        return string.Format("{0:yyyyMMddHHmmss}", date);
    }

    public static string FormatPoint(PointF point)
    {
        return string.Format("{0} {1}", FormatReal(point.X), FormatReal(point.Y));
    }

    public static string FormatPoints(PointF[] points)
    {
        StringBuilder builder = new StringBuilder();
        // Points are joined by single spaces with no trailing space, and an empty array gives an
        // empty string.
        for (int i = 0; i < points.Length; i++)
        {
            builder.Append(FormatPoint(points[i]));
            if (i < (points.Length - 1))
            {
                builder.Append(" ");
            }
        }
        return builder.ToString();
    }

    public static string FormatRectangle(RectangleF rect)
    {
        // Uses the four edges rather than width and height, so a rectangle at 10,20 with size 30
        // by 40 gives "10.0 20.0 40.0 60.0".
        return string.Format("{0} {1} {2} {3}", new object[] { FormatReal(rect.Left), FormatReal(rect.Top), FormatReal(rect.Right), FormatReal(rect.Bottom) });
    }

    public static string FormatReal(float value)
    {
        // The invariant culture keeps the decimal point a dot, and the pattern forces one decimal
        // and allows up to four, so 2 gives "2.0" and 1.23456 gives "1.2346".
        return value.ToString("0.0###", CultureInfo.InvariantCulture);
    }

    public static string FormatInt(int value)
    {
        // With the # pattern, zero produces an empty string, while 42 gives "42".
        return value.ToString("#", CultureInfo.InvariantCulture);
    }

    public static string FormatDateTime(DateTime date)
    {
        // The s pattern gives the sortable form yyyy-MM-ddTHH:mm:ss.
        return string.Format("{0:s}", date);
    }

    public static string FormatRealArray(float[] values)
    {
        StringBuilder builder = new StringBuilder();
        // Like FormatPoints, values are space-separated with no trailing space, and an empty array
        // yields an empty string.
        for (int i = 0; i < values.Length; i++)
        {
            builder.Append(FormatReal(values[i]));
            if (i < (values.Length - 1))
            {
                builder.Append(" ");
            }
        }
        return builder.ToString();
    }

    public static string FormatColor(Color color)
    {
        // Each channel is scaled from 0–255 to 0–1, so R 255 gives "1.0" and 128 gives "0.502".
        return string.Format("{0} {1} {2}", new object[] { FormatReal(color.R / 255f), FormatReal(color.G / 255f), FormatReal(color.B / 255f) });
    }

    internal StandardSecurityHandler GetEncryptor()
    {
        return this.encryptor;
    }

    internal void SetEncryptor(StandardSecurityHandler handler)
    {
        // Passing null turns hex output off again for later writes.
        this.encryptor = handler;
    }
}
