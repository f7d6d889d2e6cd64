/*
 * Serializes PDF syntax to a wrapped Stream one byte at a time. Text goes out with each char cast
 * to a byte, and binary data goes out as hex through NumberFormatter3 or with backslash escapes.
 * Static Format helpers turn floats, points, rectangles, colors and dates into text for the entry
 * writers, and those writers emit nothing for a null or empty value or a DateTime.MinValue date.
 * Apart from the stream, the only state is the optional encryptor: while it is null, values are
 * written as literal text, and once SetEncryptor installs one, string and date values pass through
 * it and are written as hex, so it must be set before the entries it should cover.
 */
using System;
using System.IO;
using System.Drawing;
using System.Globalization;

internal class PdfStreamWriter
{
    /// <summary>
    /// Target of every write; it is set once in the constructor, and Close closes it, so nothing
    /// should be written after Close.
    /// </summary>
    private System.IO.Stream stream;
    
    /// <summary>
    /// Null until SetEncryptor is called; the string and date entry writers read it on every call
    /// to choose plain or encrypted hex output.
    /// </summary>
    private PdfEncryptor encryptor;
    
    public PdfStreamWriter(System.IO.Stream stream)
    {
        // Rejecting null here means no later write has to check for a missing stream.
        if ((stream == null))
        {
            throw new System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("", 8));
        }
        this.stream = stream;
    }
    
    [System.Runtime.CompilerServices.SpecialName()]
    public System.IO.Stream GetStream()
    {
        return this.stream;
    }
    
    /// <summary>
    /// Closes the underlying stream itself, not only this writer, so the caller's stream is
    /// unusable afterwards.
    /// </summary>
    public void Close()
    {
        this.stream.Close();
    }
    
    public void WriteByte(byte value)
    {
        this.stream.WriteByte(value);
    }
    
    public void WriteFloat(float value)
    {
        this.WriteAscii(NumberFormatter3.atgh(value));
    }
    
    public void WriteNewLine()
    {
        this.WriteAscii(LanvoDex.Actions.PdfNamedAction.b("", 5));
    }
    
    /// <summary>
    /// Casting each char to byte keeps only its low 8 bits, so Latin-1 text passes through
    /// unchanged but U+20AC is written as 0xAC; no escaping is done here.
    /// </summary>
    public void WriteAscii(string text)
    {
        for (int i = 0; (i < text.Length); i = (i + 1))
        {
            this.stream.WriteByte(((byte)(text[i])));
        }
    }
    
    /// <summary>
    /// Each byte is handed to NumberFormatter3.atgf as an int and its result written; an empty
    /// array writes nothing.
    /// </summary>
    public void WriteHex(byte[] bytes)
    {
        byte[] arr_b = bytes;
        for (int i = 0; (i < arr_b.Length); i = (i + 1))
        {
            byte v = arr_b[i];
            this.WriteAscii(NumberFormatter3.atgf(((int)(v))));
        }
    }
    
    public void WriteHexRange(byte[] bytes, int offset, int count)
    {
        // The end is clamped to the array length, so offset 2 and count 10 on a 5-byte array
        // writes indexes 2 to 4; a negative offset throws IndexOutOfRangeException.
        for (int i = offset; ((i < (offset + count)) && (i < bytes.Length)); i = (i + 1))
        {
            byte v = bytes[i];
            this.WriteAscii(NumberFormatter3.atgf(((int)(v))));
        }
    }
    
    public void WriteFormat(string format, object arg0)
    {
        this.WriteAscii(string.Format(format, arg0));
    }
    
    public void WriteFormat(string format, object arg0, object arg1)
    {
        this.WriteAscii(string.Format(format, arg0, arg1));
    }
    
    /// <summary>
    /// Writes the bytes raw, with no hex or escaping; Stream.Write checks offset and count.
    /// </summary>
    public void WriteBytes(byte[] bytes, int offset, int count)
    {
        this.stream.Write(bytes, offset, count);
    }
    
    public void WriteLine(string text)
    {
        this.WriteAscii(text);
        this.WriteAscii(LanvoDex.Actions.PdfNamedAction.b("", 12));
    }
    
    public void WriteLine(string format, object arg0)
    {
        this.WriteFormat(format, arg0);
        this.WriteAscii(LanvoDex.Actions.PdfNamedAction.b("", 1));
    }
    
    public void WriteLine(string format, object arg0, object arg1)
    {
        this.WriteFormat(format, arg0, arg1);
        this.WriteAscii(LanvoDex.Actions.PdfNamedAction.b("", 9));
    }
    
    public void WriteEndOfLine()
    {
        this.WriteAscii(LanvoDex.Actions.PdfNamedAction.b("", 18));
    }
    
    public void WriteLineEnd(string text)
    {
        this.WriteAscii(text);
        this.WriteEndOfLine();
    }

    public void WriteFormattedLine(string format, object arg0)
    {
        this.WriteLineEnd(string.Format(format, arg0));
    }
    
    public void WriteFormattedLine(string format, object arg0, object arg1)
    {
        this.WriteLineEnd(string.Format(format, arg0, arg1));
    }
    
    public void WriteSpace()
    {
        this.WriteAscii(LanvoDex.Actions.PdfNamedAction.b("", 3));
    }
    
    public void WriteDelimiter()
    {
        this.WriteAscii(LanvoDex.Actions.PdfNamedAction.b("", 8));
    }
    
    /// <summary>
    /// A null or empty value suppresses the whole entry, name included, so optional keys can be
    /// passed without checking; otherwise the value sits between two copies of the index-12 string.
    /// </summary>
    public void WriteNameValue(string name, string value)
    {
        if (((object)(value) == null))
        {
            return;
        }
        if ((value == string.Empty))
        {
            return;
        }
        this.WriteAscii(name);
        this.WriteAscii(LanvoDex.Actions.PdfNamedAction.b("", 12));
        this.WriteAscii(value);
        this.WriteAscii(LanvoDex.Actions.PdfNamedAction.b("", 12));
    }
    
    public void WriteEncryptedEntry(string name, string value)
    {
        if (((object)(value) == null))
        {
            return;
        }
        if ((value == string.Empty))
        {
            return;
        }
        this.WriteAscii(name);
        // With no encryptor the value is written literally; with one, ahfw turns the string into
        // bytes that are written as hex, between the same index-18 strings in both cases.
        if ((this.GetEncryptor() == null))
        {
            this.WriteAscii(LanvoDex.Actions.PdfNamedAction.b("", 18));
            this.WriteAscii(value);
            this.WriteAscii(LanvoDex.Actions.PdfNamedAction.b("", 18));
            return;
        }
        this.WriteAscii(LanvoDex.Actions.PdfNamedAction.b("", 18));
        byte[] str = this.GetEncryptor().ahfw(value);
        this.WriteHex(str);
        this.WriteAscii(LanvoDex.Actions.PdfNamedAction.b("", 18));
    }
    
    public void WriteTextEntry(string name, string value)
    {
        if (((object)(value) == null))
        {
            return;
        }
        if ((value == string.Empty))
        {
            return;
        }
        this.WriteAscii(name);
        // Unencrypted text starts with the raw bytes 0xFE 0xFF, the UTF-16 big-endian byte order
        // mark, then each char as high byte then low byte, each escaped: 'A' gives 0x00 0x41 and
        // '(' gives 0x00, backslash, '('.
        if ((this.GetEncryptor() == null))
        {
            this.WriteAscii(LanvoDex.Actions.PdfNamedAction.b("", 11));
            this.WriteByte(((byte)(254)));
            this.WriteByte(((byte)(255)));
            for (int i = 0; (i < value.Length); i = (i + 1))
            {
                int i_b = ((int)(value[i]));
                this.WriteEscapedByte(((byte)(((i_b >> 8) 
                                & 255))));
                this.WriteEscapedByte(((byte)((i_b 
                                & 255))));
            }
            this.WriteAscii(LanvoDex.Actions.PdfNamedAction.b("", 11));
            return;
        }
        // The encrypted path uses ahfx rather than ahfw and writes its result as hex, so no byte
        // order mark or escaping is added here.
        this.WriteAscii(LanvoDex.Actions.PdfNamedAction.b("", 11));
        byte[] str = this.GetEncryptor().ahfx(value);
        this.WriteHex(str);
        this.WriteAscii(LanvoDex.Actions.PdfNamedAction.b("", 11));
    }
    
    public void WriteRectangleEntry(string name, System.Drawing.RectangleF rect)
    {
        this.WriteNameValue(name, FormatRectangle(rect));
    }
    
    public void WriteDateEntry(string name, System.DateTime date)
    {
        // MinValue stands for no date, and nothing is written, not even the name.
        if ((date == System.DateTime.MinValue))
        {
            return;
        }
        // Plain output goes through FormatDate and WriteNameValue; encrypted output uses
        // FormatDateText instead and writes the ahfw bytes as hex between index-12 strings.
        if ((this.GetEncryptor() == null))
        {
            string str = FormatDate(date);
            this.WriteNameValue(name, str);
            return;
        }
        string a = FormatDateText(date);
        this.WriteAscii(name);
        this.WriteAscii(LanvoDex.Actions.PdfNamedAction.b("", 12));
        byte[] bytes = this.GetEncryptor().ahfw(a);
        this.WriteHex(bytes);
        this.WriteAscii(LanvoDex.Actions.PdfNamedAction.b("", 12));
    }
    
    public void WriteIntEntry(string name, int value)
    {
        // int.ToString never returns an empty string, so this entry is always written.
        this.WriteNameValue(name, value.ToString());
    }
    
    public void WriteFloatEntry(string name, float value)
    {
        this.WriteNameValue(name, FormatFloat(value));
    }
    
    public void WriteEscapedString(string text)
    {
        for (int i = 0; (i < text.Length); i = (i + 1))
        {
            this.WriteEscapedByte(((byte)(text[i])));
        }
    }
    
    public void WriteEscapedBytes(byte[] bytes)
    {
        for (int i = 0; (i < bytes.Length); i = (i + 1))
        {
            this.WriteEscapedByte(bytes[i]);
        }
    }
    
    /// <summary>
    /// Escapes bytes that would end or disturb a parenthesized literal: backslash (92), '(' (40)
    /// and ')' (41) get a preceding backslash, and carriage return (13) is replaced by the index-3
    /// string; every other byte is written unchanged.
    /// </summary>
    public void WriteEscapedByte(byte value)
    {
        byte c = value;
        if ((c == 13))
        {
            this.WriteAscii(LanvoDex.Actions.PdfNamedAction.b("", 3));
            return;
        }
        if ((c == 92))
        {
            this.WriteByte(((byte)(92)));
            this.WriteByte(value);
            return;
        }
        if ((c == 40))
        {
            this.WriteByte(((byte)(92)));
            this.WriteByte(value);
            return;
        }
        if ((c == 41))
        {
            this.WriteByte(((byte)(92)));
            this.WriteByte(value);
            return;
        }
        this.WriteByte(value);
    }
    
    public static string FormatNamedDate(string name, System.DateTime date)
    {
        // The name appears twice, each time between copies of the index-14 string, with the
        // FormatDateText output in the middle.
        return ((((((LanvoDex.Actions.PdfNamedAction.b("", 14) 
                            + name) 
                            + LanvoDex.Actions.PdfNamedAction.b("", 14)) 
                            + FormatDateText(date)) 
                            + LanvoDex.Actions.PdfNamedAction.b("", 14)) 
                            + name) 
                            + LanvoDex.Actions.PdfNamedAction.b("", 14));
    }
    
    public static string FormatNamedText(string name, string text)
    {
        return ((((((LanvoDex.Actions.PdfNamedAction.b("", 10) 
                            + name) 
                            + LanvoDex.Actions.PdfNamedAction.b("", 10)) 
                            + text) 
                            + LanvoDex.Actions.PdfNamedAction.b("", 10)) 
                            + name) 
                            + LanvoDex.Actions.PdfNamedAction.b("", 10));
    }
    
    public static string FormatDate(System.DateTime date)
    {
        // string.Format is given no format provider here, so the date text follows the current
        // culture, unlike FormatFloat and FormatInt.
        return string.Format(LanvoDex.Actions.PdfNamedAction.b("", 14), date);
    }
    
    public static string FormatDateText(System.DateTime date)
    {
        return string.Format(LanvoDex.Actions.PdfNamedAction.b("", 4), date);
    }
    
    public static string FormatPoint(PointF point)
    {
        return string.Format(LanvoDex.Actions.PdfNamedAction.b("", 5), FormatFloat(point.X), FormatFloat(point.Y));
    }

    public static string FormatPoints(PointF[] points)
    {
        System.Text.StringBuilder str = new System.Text.StringBuilder();
        int i = 0;
        // The separator goes only between items: three points give P0, separator, P1, separator,
        // P2; an empty array yields an empty string and a null one throws.
        while ((i < points.Length))
        {
            str.Append(FormatPoint(points[i]));
            if ((i < (points.Length - 1)))
            {
                str.Append(LanvoDex.Actions.PdfNamedAction.b("", 8));
            }
            i = (i + 1);
        }
        return str.ToString();
    }

    public static string FormatRectangle(System.Drawing.RectangleF rect)
    {
        // Arguments go in Left, Top, Right, Bottom order, giving the two corner coordinates rather
        // than position and size.
        return string.Format(LanvoDex.Actions.PdfNamedAction.b("", 9), new object[] {
                    FormatFloat(rect.Left),
                    FormatFloat(rect.Top),
                    FormatFloat(rect.Right),
                    FormatFloat(rect.Bottom)});
    }
    
    public static string FormatFloat(float value)
    {
        // InvariantCulture keeps the decimal separator fixed regardless of the thread's culture,
        // so the output does not change with locale.
        return value.ToString(LanvoDex.Actions.PdfNamedAction.b("", 18), System.Globalization.CultureInfo.InvariantCulture);
    }
    
    public static string FormatInt(int value)
    {
        return value.ToString(LanvoDex.Actions.PdfNamedAction.b("", 8), System.Globalization.CultureInfo.InvariantCulture);
    }
    
    public static string FormatTimestamp(System.DateTime date)
    {
        return string.Format(LanvoDex.Actions.PdfNamedAction.b("", 19), date);
    }

    public static string FormatFloats(float[] values)
    {
        System.Text.StringBuilder str = new System.Text.StringBuilder();
        int i = 0;
        // Uses the same joining rule as FormatPoints, but with the index-5 separator.
        while ((i < values.Length))
        {
            str.Append(FormatFloat(values[i]));
            if ((i < (values.Length - 1)))
            {
                str.Append(LanvoDex.Actions.PdfNamedAction.b("", 5));
            }
            i = (i + 1);
        }
        return str.ToString();
    }

    public static string FormatColor(System.Drawing.Color color)
    {
        // Each channel is scaled to the 0 to 1 range by dividing by 255f: 255 gives 1, 51 gives
        // 0.2 and 0 gives 0; the alpha channel is ignored.
        return string.Format(LanvoDex.Actions.PdfNamedAction.b("", 0), FormatFloat((color.R / 255f)), FormatFloat((color.G / 255f)), FormatFloat((color.B / 255f)));
    }
    
    [System.Runtime.CompilerServices.SpecialName()]
    internal PdfEncryptor GetEncryptor()
    {
        return this.encryptor;
    }
    
    /// <summary>
    /// Takes effect only for entries written afterwards; passing null returns to plain output.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName()]
    internal void SetEncryptor(PdfEncryptor encryptor)
    {
        this.encryptor = encryptor;
    }
}
