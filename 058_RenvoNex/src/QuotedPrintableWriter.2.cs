/// <summary>
/// Writes text to a stream, folding lines near 76 characters at spaces, tabs and newlines. A space
/// or tab is held, unwritten, in pendingWhitespace. The next Write(string), also reached for each
/// other character, then either emits it and counts one, or, if the word would pass the limit,
/// writes CRLF plus a tab instead and restarts the count at 1. A newline always writes that
/// CRLF-tab and drops pending whitespace. foldBuffer is shared scratch whose third byte is set
/// before each use. Text bytes come from Encoding.Default; the constructor's encoding is only
/// returned by GetEncoding, and Close leaves the stream open.
/// </summary>
internal class QuotedPrintableWriter : System.IO.TextWriter, ILineFolder
{
    private const int DefaultMaxLineLength = 76;
    private int lineLength = 0;
    private readonly System.Text.Encoding encoding;
    private readonly System.IO.Stream stream;
    private byte pendingWhitespace = 0;
    private readonly byte[] foldBuffer;
    public QuotedPrintableWriter(System.IO.Stream stream, System.Text.Encoding encoding) : base(System.Globalization.CultureInfo.InvariantCulture)
    {
				byte[] array = new byte[3]
				{
					13,
					10,
					0
				};
        this.foldBuffer = array;
        this.stream = stream;
        this.encoding = encoding;
    }

    public override void Close()
    {
    }

    public override void Write(char value)
    {
        switch (value)
        {
            case '\t':
                this.pendingWhitespace = 9;
                break;
            case '\n':
                this.foldBuffer[2] = 9;
                this.stream.Write(this.foldBuffer, 0, 3);
                this.lineLength = 1;
                this.pendingWhitespace = 0;
                break;
            case ' ':
                this.pendingWhitespace = 32;
                break;
            default:
                this.Write(value.ToString());
                break;
        }
    }

    public override void Write(string value)
    {
        if (this.pendingWhitespace == 9 || this.pendingWhitespace == 32)
        {
            // Folds when the pending whitespace plus the word would pass 76, for example 70 + 1 + 6 =
            // 77. The new line begins with a tab, so its length is 1.
            if (this.lineLength + 1 + value.Length > this.GetMaxLineLength())
            {
                this.foldBuffer[2] = 9;
                this.stream.Write(this.foldBuffer, 0, 3);
                this.lineLength = 1;
            }
            else
            {
                this.foldBuffer[2] = this.pendingWhitespace;
                this.stream.Write(this.foldBuffer, 2, 1);
                ++this.lineLength;
            }

            this.pendingWhitespace = 0;
        }

        this.lineLength += value.Length;
        byte[] bytes = System.Text.Encoding.Default.GetBytes(value);
        this.stream.Write(bytes, 0, bytes.Length);
    }

	[System.Runtime.CompilerServices.SpecialName]
    public int GetCurrentLineLength()
    {
        return this.lineLength;
    }

	[System.Runtime.CompilerServices.SpecialName]
    public System.Text.Encoding GetEncoding()
    {
        return this.encoding;
    }

	
    public override System.Text.Encoding Encoding
    {
        get
        {
            return System.Text.Encoding.Default;
        }
    }

	[System.Runtime.CompilerServices.SpecialName]
    public int GetMaxLineLength()
    {
        return 76;
    }
}
