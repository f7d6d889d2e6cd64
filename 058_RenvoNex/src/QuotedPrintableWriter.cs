/*
 * Writes text to a stream as lines folded at 76 characters. A space or tab passed to Write(char)
 * is held until the next Write(string). That call writes the held byte if it and the word fit on
 * the line, and otherwise writes a fold of CR LF and a tab. A newline char writes the same fold
 * and drops any held whitespace.
 */
using System.Globalization;
using System.IO;
using System.Text;

internal class QuotedPrintableWriter : TextWriter, IEncodedText
{
    // Fields
    private const int MaxLineLength = 0x4c;
    private int linePosition;
    private readonly Encoding textEncoding;
    private readonly Stream stream;
    /// <summary>
    /// 0 when nothing is held, else 0x20 or 9. A later space or tab replaces it, so a run of
    /// whitespace becomes one byte.
    /// </summary>
    private byte pendingWhitespace;
    /// <summary>
    /// CR LF plus a third slot that is set just before each write: a tab for a fold, or the held
    /// whitespace byte written alone from index 2.
    /// </summary>
    private readonly byte[] lineBreak = new byte[] { 13, 10, 0 };

    // Methods
    public QuotedPrintableWriter(Stream stream, Encoding encoding) : base(CultureInfo.InvariantCulture)
    {
        this.stream = stream;
        this.textEncoding = encoding;
    }

    /// <summary>
    /// Empty, so the stream is left open.
    /// </summary>
    public override void Close()
    {
    }

    public override void Write(char value)
    {
        switch (value)
        {
            case '\t':
                this.pendingWhitespace = 9;
                return;

            case '\n':
                this.lineBreak[2] = 9;
                this.stream.Write(this.lineBreak, 0, 3);
                this.linePosition = 1;
                this.pendingWhitespace = 0;
                return;

            case ' ':
                this.pendingWhitespace = 0x20;
                return;
        }
        this.Write(value.ToString());
    }

    public override void Write(string value)
    {
        if (this.pendingWhitespace == 0x20 || this.pendingWhitespace == 9)
        {
            // With the line at 70, a 5-character word fits (70+1+5 ≤ 76) and keeps its space; a
            // 6-character word does not and folds instead.
            if ((this.linePosition + 1 + value.Length) <= this.Offset())
            {
                this.lineBreak[2] = this.pendingWhitespace;
                this.stream.Write(this.lineBreak, 2, 1);
                this.linePosition++;
            }
            else
            {
                this.lineBreak[2] = 9;
                this.stream.Write(this.lineBreak, 0, 3);
                this.linePosition = 1;
            }
            this.pendingWhitespace = 0;
        }
        this.linePosition += value.Length;
        byte[] buffer1 = Encoding.Default.GetBytes(value);
        this.stream.Write(buffer1, 0, buffer1.Length);
    }

    public int LinePosition()
    {
        return this.linePosition;
    }

    public Encoding TextEncoding()
    {
        return this.textEncoding;
    }

    public override Encoding Encoding
    {
        get
        {
            return Encoding.Default;
        }
    }

    public int Offset()
    {
        return MaxLineLength;
    }
}
