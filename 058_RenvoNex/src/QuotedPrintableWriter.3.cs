/// <summary>
/// Groups MIME content-type strings as constants in nested classes, and defines a TextWriter that
/// writes text bytes to a stream while folding lines. Space and tab characters are held back
/// instead of written, and go out only when the next string arrives: inline if it fits, or replaced
/// by a line break if the string would pass the capacity. Each '\n' is written as CR LF plus a tab,
/// so continuation lines start indented at length 1. Other characters go through Write(string),
/// which tracks the running line length.
/// </summary>
internal sealed class MimeTypes {
    private MimeTypes() {
    }
    internal sealed class ApplicationTypes {
        public const string OctetStream = "application/octet-stream";
        public const string Pdf = "application/pdf";
        public const string Rtf = "application/rtf";
        public const string SoapXml = "application/soap+xml";
        public const string Zip = "application/zip";
        private ApplicationTypes() {
        }
    }
    internal sealed class ImageTypes {
        public const string Gif = "image/gif";
        public const string Jpeg = "image/jpeg";
        public const string Tiff = "image/tiff";
        public const string Png = "image/png";
        public const string Bmp = "image/bmp";
        private ImageTypes() {
        }
    }
    internal sealed class TextTypes {
        public const string Html = "text/html";
        public const string Plain = "text/plain";
        public const string RichText = "text/richtext";
        public const string Xml = "text/xml";
        private TextTypes() {
        }
    }
}
internal class QuotedPrintableWriter : System.IO.TextWriter, IStreamInfo {
    private const int MaxLineLength = 76;
    private int lineLength;
    private readonly System.Text.Encoding textEncoding;
    private readonly System.IO.Stream stream;
    /// <summary>
    /// Holds 32 for a deferred space, 9 for a deferred tab, or 0 when none is pending.
    /// </summary>
    private byte pendingWhitespace;
    private readonly byte[] lineBreak;
    public QuotedPrintableWriter(System.IO.Stream stream, System.Text.Encoding encoding) : base(System.Globalization.CultureInfo.InvariantCulture) {
        // Bytes 0 and 1 are CR LF. Byte 2 is reused for either the tab or the pending whitespace
        // byte, so one array serves both three-byte breaks and single-byte writes.
        byte[] buffer = new byte[3];
        buffer[0] = 13;
        buffer[1] = 10;
        lineBreak = buffer;
        this.stream = stream;
        textEncoding = encoding;
    }
    public override void Close() {
    }
    public override void Write(char value) {
        switch (value) {
        case '\t':
            pendingWhitespace = 9;
            return;
        case '\n':
            // Any pending whitespace is dropped, and the leading tab counts as the first character
            // of the new line.
            lineBreak[2] = 9;
            stream.Write(lineBreak, 0, 3);
            lineLength = 1;
            pendingWhitespace = 0;
            return;
        case ' ':
            pendingWhitespace = 32;
            return;
        }
        Write(value.ToString());
    }
    public override void Write(string value) {
        byte[] bytes;
        if (pendingWhitespace == 32 || pendingWhitespace == 9) {
            // With the line at length 70, a pending space plus a 5-character string gives 76,
            // which fits; a 6-character string gives 77 and forces a break.
            if (lineLength + 1 + value.Length <= Capacity) {
                lineBreak[2] = pendingWhitespace;
                stream.Write(lineBreak, 2, 1);
                lineLength++;
            } else {
                lineBreak[2] = 9;
                stream.Write(lineBreak, 0, 3);
                lineLength = 1;
            }
            pendingWhitespace = 0;
        }
        // Counts characters, not encoded bytes.
        lineLength += value.Length;
        bytes = System.Text.Encoding.Default.GetBytes(value);
        stream.Write(bytes, 0, bytes.Length);
    }
    public int LineLength {
        get {
            return lineLength;
        }
    }
    public System.Text.Encoding TextEncoding {
        get {
            return textEncoding;
        }
    }
    public override System.Text.Encoding Encoding {
        get {
            return System.Text.Encoding.Default;
        }
    }
    /// <summary>
    /// Fold limit checked by Write(string), exposed alongside LineLength.
    /// </summary>
    public int Capacity {
        get {
            return MaxLineLength;
        }
    }
}
