using System;
using System.IO;
using System.Drawing;
using System.Text;
using System.Globalization;

internal class PdfContentWriter {
    //The destination Stream to write to
    private Stream outputStream;
    private sprᾶ encoder;

    /// <summary>
    /// Initializes a new instance of the PdfContentWriter class
    /// </summary>
    /// <param name="outputStream">The Stream to write to.</param>
    public PdfContentWriter(Stream outputStream) {
        if (outputStream == null)
            throw new ArgumentNullException("outputStream");
        this.outputStream = outputStream;
    }

    /// <summary>
    /// Returns the underlying output stream
    /// </summary>
    public Stream OutputStream {
        get
        {
            return this.outputStream;
        }
    }

    /// <summary>
    /// Closes the underlying stream
    /// </summary>
    public void CloseStream() {
        this.outputStream.Close();
    }

    /// <summary>
    /// Writes a single byte to the output stream.
    /// </summary>
    /// <param name="data">The byte to write.</param>
    public void WriteRawByte(byte data) {
        this.outputStream.WriteByte(data);
    }

    /// <summary>
    /// Writes a number to the stream.
    /// </summary>
    /// <param name="number">The number to write</param>
    public void WriteNumber(float number) {
        this.WriteAscii(NumberFormatter.FormatFloatPattern10(number));
    }

    /// <summary>
    /// Writes newline to the stream
    /// </summary>
    public void WriteNewLine() {
        this.WriteAscii(" ");
    }

    /// <summary>
    /// Writes a whole string to the stream, one byte per character.
    /// </summary>
    /// <param name="text">The string to write</param>
    public void WriteAscii(string text) {
        for (int i = 0; i < text.Length; ++i)
            this.outputStream.WriteByte((byte)text[i]);
    }

    /// <summary>
    /// Writes the formatted values of a byte array to the stream.
    /// </summary>
    /// <param name="bytes">The bytes to write</param>
    public void WriteByteValues(byte[] bytes) {
        foreach (byte b in bytes)
        {
            this.WriteAscii(NumberFormatter.FormatIntLongPattern(b));
        }
    }

    public void WriteByteRange(byte[] bytes, int offset, int count) {
        for (int i = offset; i < offset + count && i < bytes.Length; ++i)
        {
            byte b = bytes[i];
            this.WriteAscii(NumberFormatter.FormatIntLongPattern(b));
        }
    }

    /// <summary>
    /// Writes a formatted string to the stream
    /// </summary>
    /// <param name="format">The format of the string</param>
    /// <param name="arg_0">The object to insert</param>
    public void WriteFormat(string format, object arg_0) {
        this.WriteAscii(String.Format(format, arg_0));
    }

    /// <summary>
    /// Writes a formatted string to the stream
    /// </summary>
    /// <param name="format">The format of the string</param>
    /// <param name="arg_0">The first object to insert</param>
    /// <param name="arg_1">The second object to insert</param>
    public void WriteFormatPair(string format, object arg_0, object arg_1) {
        this.WriteAscii(String.Format(format, arg_0, arg_1));
    }

    /// <summary>
    /// Writes an array of bytes to the stream
    /// </summary>
    /// <param name="bytes">The buffer to write from</param>
    /// <param name="offset">The index of the first byte to write</param>
    /// <param name="count">The number of bytes to write</param>
    public void WriteRaw(byte[] bytes, int offset, int count) {
        this.outputStream.Write(bytes, offset, count);
    }

    /// <summary>
    /// Writes an operator or a whole string to the stream, followed by a delimiter.
    /// </summary>
    /// <param name="operat0r">The operator to write</param>
    public void WriteToken(string operat0r) {
        this.WriteAscii(operat0r);
        this.WriteAscii("\n");
    }

    /// <summary>
    /// Writes a formatted operator followed by an object in string format to the stream,
    /// followed by a delimiter
    /// </summary>
    /// <param name="operat0r">The operator to write</param>
    /// <param name="arg_0">An object to output</param>
    public void WriteKeyValue(string operat0r, object arg_0) {
        this.WriteFormat(operat0r, arg_0);
        this.WriteAscii("\n");
    }

    /// <summary>
    /// Writes a formatted operator followed by two objects in string format to the stream,
    /// followed by a delimiter
    /// </summary>
    /// <param name="operat0r">The operator to write</param>
    /// <param name="arg_0">The first object to output</param>
    /// <param name="arg_1">The second object to output</param>
    public void WriteKeyValues(string operat0r, object arg_0, object arg_1) {
        this.WriteFormatPair(operat0r, arg_0, arg_1);
        this.WriteAscii("\n");
    }

    /// <summary>
    /// Writes a newline to the stream
    /// </summary>
    public void WriteDelimiter() {
        this.WriteAscii("\n");
    }

    /// <summary>
    /// Writes an operator expression or a plain string to the stream,
    /// followed by a newline afterwards
    /// </summary>
    /// <param name="str">The string to output</param>
    public void WriteLine(string str) {
        this.WriteAscii(str);
        this.WriteDelimiter();
    }

    /// <summary>
    /// Writes a formatted string to the stream, followed by a newline.
    /// </summary>
    public void WriteFormatLine(string format, object arg_0) {
        this.WriteFormat(format, arg_0);
        this.WriteDelimiter();
    }

    /// <summary>
    /// Writes a formatted string to the stream, followed by a newline.
    /// </summary>
    public void WriteFormattedLine(string format, object arg_0, object arg_1) {
        this.WriteFormatPair(format, arg_0, arg_1);
        this.WriteDelimiter();
    }

    /// <summary>
    /// Writes an empty newline to the stream
    /// </summary>
    public void WriteSeparator() {
        this.WriteAscii("\n");
    }

    public void WriteCarriageReturn() {
        this.WriteAscii("");
    }

    /// <summary>
    /// Writes a key followed by a value to the output stream.
    /// Nothing is written when the value is null or empty.
    /// </summary>
    /// <param name="key">The key to write</param>
    /// <param name="value">The value to write</param>
    public void WriteNamedText(string key, string value) {
        if (value != null)
        {
            if (value != string.Empty)
            {
                this.WriteAscii(key);
                this.WriteAscii(" ");
                this.WriteAscii(value);
                this.WriteAscii(" ");
            }
        }
    }

    /// <summary>
    /// Writes a key followed by a text value to the output stream, encoded
    /// when an encoder is set. Nothing is written when the value is null or empty.
    /// </summary>
    /// <param name="key">The key to write</param>
    /// <param name="value">The text to write</param>
    public void WriteEncodedText(string key, string value) {
        if (value != null)
        {
            if (value != string.Empty)
            {
                this.WriteAscii(key);
                if (this.Encoder != null)
                {
                    this.WriteAscii("<");
                    byte[] encoded = this.Encoder.ᜅ(value);
                    this.WriteByteValues(encoded);
                    this.WriteAscii(">");
                }
                else
                {
                    this.WriteAscii("<");
                    this.WriteAscii(value);
                    this.WriteAscii(">");
                }
            }
        }
    }

    /// <summary>
    /// Writes a key followed by a unicode <see cref="String"/> to the output stream.
    /// Nothing is written when the value is null or empty.
    /// </summary>
    /// <param name="key">The key to write</param>
    /// <param name="value">The text to write</param>
    public void WriteUnicodeText(string key, string value) {
        if (value != null)
        {
            if (value != string.Empty)
            {
                this.WriteAscii(key);
                if (this.Encoder != null)
                {
                    this.WriteAscii(" ");
                    byte[] bytes = this.Encoder.ᜁ(value);
                    this.WriteByteValues(bytes);
                    this.WriteAscii("");
                }
                else
                {
                    this.WriteAscii(" ");
                    this.WriteRawByte((byte)254);
                    this.WriteRawByte((byte)255);
                    for (int i = 0; i < value.Length; ++i)
                    {
                        int c = (int)value[i];
                        this.WriteEscapedByte((byte)((c >> 8) & 0xff));
                        this.WriteEscapedByte((byte)(c & 0xff));

                    }
                    this.WriteAscii("");
                }
            }
        }
    }

    /// <summary>
    /// Writes a named <see cref="RectangleF"/>
    /// into this writer.
    /// </summary>
    /// <param name="key">The key, to which to set the rect</param>
    /// <param name="rect">The rectangle to write</param>
    public void WriteRectangle(string key, RectangleF rect) {
        this.WriteNamedText(key, FormatRectangle(rect));
    }

    /// <summary>
    /// Writes a named <see cref="DateTime"/> object.
    /// </summary>
    /// <param name="key">The key, to which to set the date and time</param>
    /// <param name="dateTime">The date and time to write</param>
    public void WriteDate(string key, DateTime dateTime) {
        if (dateTime != DateTime.MinValue)
        {
            if (this.Encoder != null)
            {
                string s = FormatDate(dateTime);
                this.WriteAscii(key);
                this.WriteAscii("");
                byte[] encoded = this.Encoder.ᜅ(s);
                this.WriteByteValues(encoded);
                this.WriteAscii("");
            }
            else
            {
                string s = FormatDateTime(dateTime);
                this.WriteNamedText(key, s);
            }
        }
    }

    /// <summary>
    /// Writes a dictionary value as an integer quantity
    /// </summary>
    /// <param name="key">The key value to enter into the dictionary</param>
    /// <param name="number">The integer quantity to write as a value</param>
    public void WriteInteger(string key, int number) {
        this.WriteNamedText(key, number.ToString());
    }

    /// <summary>
    /// Writes a dictionary value as a floating point quantity.
    /// Uses the invariant culture to write numbers.
    /// </summary>
    /// <param name="key">The key value to enter into the dictionary</param>
    /// <param name="number">The float to write as a value</param>
    public void WriteFloat(string key, float number) {
        this.WriteNamedText(key, FormatFloat(number));
    }

    /// <summary>
    /// Writes a <see cref="String"/> to the output stream, one escaped byte per character
    /// </summary>
    /// <param name="text">The string to write</param>
    public void WriteEscapedText(string text) {
        for (int i = 0; i < text.Length; ++i)
            this.WriteEscapedByte((byte)text[i]);
    }

    public void WriteEscapedBytes(byte[] bytes) {
        for (int i = 0; i < bytes.Length; ++i)
            this.WriteEscapedByte(bytes[i]);
    }

    /// <summary>
    /// Writes a single byte to the output stream, prepending an escape sign
    /// if (and only if) the byte to write would escape the following bytes 
    /// in a string argument.
    /// </summary>
    public void WriteEscapedByte(byte data) {
        switch (data)
        {
            case 0x0D:
                this.WriteRawByte((byte)0x5C);
                this.WriteRawByte((byte)0x6E);
                return;
            case 0x28:
            case 0x29:
            case 0x5C:
                this.WriteRawByte((byte)0x5C);
                break;
        }
        this.WriteRawByte(data);
    }


    #region Static rendering functions
    #region Named rendering helpers

    /// <summary>
    /// Returns a name/dateTime pair as a string
    /// </summary>
    /// <param name="name">The name to set the date to</param>
    /// <param name="datetime">A date and time</param>
    /// <returns>A nicely formatted string in PDF syntax</returns>
    public static string FormatDateEntry(string name, DateTime datetime) {
        return "/" + name + " (" + FormatDate(datetime) + ") /" + name + " ";
    }

    /// <summary>
    /// Returns a name/string pair as a string
    /// </summary>
    /// <param name="name">The name to map the string to</param>
    /// <param name="value">The string to map to the name</param>
    /// <returns>a nicely formatted name/string pair in PDF syntax</returns>
    public static string FormatTextEntry(string name, string value) {
        return "/" + name + " (" + value + ") /" + name + " ";
    }

    #endregion

    #region Primitive rendering helpers

    /// <summary>
    /// Returns a date and time as a string
    /// </summary>
    /// <param name="dateTime">The date and time to render</param>
    /// <returns>The formatted date and time</returns>
    public static string FormatDateTime(DateTime dateTime) {
        return string.Format(NumberFormatter.pnc, dateTime);
    }

    /// <summary>
    /// Returns a date and time formatted for PDF
    /// </summary>
    /// <param name="dateTime">The date and time</param>
    /// <returns>The string rendered in the correct way</returns>
    public static string FormatDate(DateTime dateTime) {
        return string.Format(NumberFormatter.pnb, dateTime);
    }

    /// <summary>
    /// Renders a <see cref="PointF"/> as two numbers
    /// </summary>
    /// <param name="p">point to write</param>
    /// <returns>A string representing the point</returns>
    public static string FormatPoint(PointF p) {
        return String.Format(NumberFormatter.pnf, FormatFloat(p.X), FormatFloat(p.Y));
    }

    /// <summary>
    /// Renders a range of <see cref="PointF"/> as a sequence of points
    /// with a line operator between each two of them.
    /// </summary>
    /// <param name="points">points to write</param>
    /// <returns>A string representing the points</returns>
    public static string FormatPoints(PointF[] points) {
        StringBuilder sb = new StringBuilder();
        for (int i = 0; i < points.Length; ++i)
        {
            sb.Append(FormatPoint(points[i]));
            if (i < points.Length - 1)
                sb.Append(" l");
        }
        return sb.ToString();
    }

    /// <summary>
    /// Returns a <see cref="RectangleF"/> formatted for PDF
    /// </summary>
    /// <param name="rect">The rectangle to render</param>
    /// <returns>A PDF version of a rectangle</returns>
    public static string FormatRectangle(RectangleF rect) {
        return string.Format(NumberFormatter.pne, FormatFloat(rect.Left), FormatFloat(rect.Top), FormatFloat(rect.Right),
            FormatFloat(rect.Bottom));
    }

    /// <summary>
    /// Returns a certain floating point number in the correct PDF format
    /// </summary>
    /// <param name="num">The number to render</param>
    /// <returns>A string representing the resulting float</returns>
    public static string FormatFloat(float num) {
        return num.ToString(NumberFormatter.pnd,
            CultureInfo.InvariantCulture);
    }

    /// <summary>
    /// Prints an int
    /// </summary>
    /// <param name="i">The number to print</param>
    /// <returns>The string to print</returns>
    public static string FormatInteger(int i) {
        return i.ToString(NumberFormatter.pnk,
            CultureInfo.InvariantCulture);
    }

    /// <summary>
    /// Prints a DateTime showing just a date
    /// </summary>
    /// <param name="date">The date to print</param>
    /// <returns>The date as a string</returns>
    public static string FormatDateShort(DateTime date) {
        return String.Format(NumberFormatter.pnh, date);
    }

    /// <summary>
    /// Renders a set of floats into one string, separated by spaces
    /// </summary>
    /// <param name="floats">The numbers to render</param>
    /// <returns>The rendered numbers</returns>
    public static string FormatFloats(float[] floats) {
        StringBuilder sb = new StringBuilder();
        for (int i = 0; i < floats.Length; ++i)
        {
            sb.Append(FormatFloat(floats[i]));
            if (i < floats.Length - 1)
                sb.Append(" ");
        }
        return sb.ToString();
    }

    /// <summary>
    /// Renders a Color according to its RGB values
    /// </summary>
    /// <param name="color">The color to render</param>
    /// <returns>The rendered color</returns>
    public static string FormatColor(Color color) {
        return String.Format(NumberFormatter.pnl,
            FormatFloat(color.R / 255f),
            FormatFloat(color.G / 255f),
            FormatFloat(color.B / 255f));
    }
    #endregion
    #endregion

    internal sprᾶ Encoder {
        get
        {
            return this.encoder;
        }
        set
        {
            this.encoder = value;
        }
    }
}
