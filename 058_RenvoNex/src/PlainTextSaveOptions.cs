/// <summary>
/// Holds the settings for plain text output and turns them into a reader pipeline over a stream.
/// The fluent With* methods and Set* accessors only store values on this same instance. OpenStream
/// and OpenSource differ only in which side is the source and which is the writer target. Both pick
/// an encoding and build an EncodingStreamWriter, then hand off to CreateReader. CreateReader reads
/// the stored fields when it runs, so every setting must be applied before a stream is opened.
/// </summary>
internal class PlainTextSaveOptions : StreamCopyBase
{
    private bool normalizeNewlines;
    private bool includeBody;
    private string headerText;
    private RenvoNex.Implementation.IO.HeaderFooterNote headerFooterNote;
    private string footerText;
    private System.Text.Encoding outputEncoding;
    private bool useDefaultEncoding;
    private System.IO.Stream inputStream;
    private bool autoDetect;
    private bool collapseSpaces;
    private int bufferSize;
    private System.IO.Stream outputStream;
    private bool keepHeaders;
    private RenvoNex.Implementation.IO.Plain.ExtractionType extractionType;
    private bool allowNested;
    private bool preserveLines;

    /// <summary>
    /// Starts with the default encoding, newline normalization and space collapsing on, and Normal
    /// extraction. The other flags start false, the strings and streams null, and bufferSize 0.
    /// </summary>
    internal PlainTextSaveOptions()
    {
        this.useDefaultEncoding = true;
        this.normalizeNewlines = true;
        this.collapseSpaces = true;
        this.extractionType = RenvoNex.Implementation.IO.Plain.ExtractionType.Normal;
    }

    /// <summary>
    /// Sets the same defaults as the public constructor, except that the caller chooses the
    /// extraction type, which has no setter afterwards.
    /// </summary>
    private PlainTextSaveOptions(RenvoNex.Implementation.IO.Plain.ExtractionType type)
    {
        this.useDefaultEncoding = true;
        this.normalizeNewlines = true;
        this.collapseSpaces = true;
        this.extractionType = type;
    }

    private MessageReader CreateReader(System.IO.Stream stream, bool isOutput, HtmlEscapingWriter writer, ContentHolder holder)
    {
        // Buffering is switched on in the base before FontNameLookup is built, and the lookup
        // takes its size from the inherited GetBufferSize, not from the bufferSize field.
        this.UseBuffering = true;
        FontNameLookup lookup = new FontNameLookup(stream, isOutput, this.GetBufferSize(), holder);
        // Text extraction returns a MarkupWriter straight away. Header, footer, body conversion,
        // inputStream and keepHeaders then have no effect.
        if (this.extractionType == RenvoNex.Implementation.IO.Plain.ExtractionType.Text)
        {
            return new MarkupWriter(lookup, writer, this.outputStream, this.collapseSpaces, this.bufferSize);
        }
        HeaderFooterWriterBase headerFooterWriter = null;
        // A header/footer writer exists only when at least one of the two strings is non-null. For
        // example, a footer alone with a note other than Html gives a PlainBodyWriter with a null
        // header.
        if (this.headerText != null || this.footerText != null)
        {
            if (this.headerFooterNote == RenvoNex.Implementation.IO.HeaderFooterNote.Html)
            {
                headerFooterWriter = new HeaderFooterWriter(this.headerText, this.footerText, this.headerFooterNote, false, (string)null);
            }
            else
            {
                headerFooterWriter = new PlainBodyWriter(this.headerText, this.footerText);
            }
        }
        // preserveLines fills both of the converter's first two flags.
        return new RtfDocumentReader(lookup, new HtmlBodyConverter(writer, this.preserveLines, this.preserveLines, 72, 78, (System.Text.RegularExpressions.Regex)null, this.normalizeNewlines, this.includeBody, this.autoDetect, this.inputStream), headerFooterWriter, this.keepHeaders, this.outputStream, this.collapseSpaces, this.bufferSize);
    }

    /// <summary>
    /// Treats the incoming stream as the source (isOutput false) and the descriptor as the writer
    /// target. The descriptor must also be a ContentHolder, or the cast throws.
    /// </summary>
    internal override MessageReader OpenStream(System.IO.Stream stream, ContentDescriptor descriptor)
    {
        ContentDescriptor source = descriptor;
        bool flag = false;
        bool flag1 = false;
        System.Text.Encoding encoding;
        // useDefaultEncoding wins over outputEncoding, so an encoding stored through
        // ApplyParameter3 alone is not used while that flag is still true.
        if (this.useDefaultEncoding)
        {
            encoding = System.Text.Encoding.GetEncoding(1252);
        }
        else
        {
            encoding = this.outputEncoding;
        }
        HtmlEscapingWriter writer = new EncodingStreamWriter(source, flag, flag1, encoding, this.useDefaultEncoding, this, (ContentDescriptor)null);
        return this.CreateReader(stream, false, writer, (ContentHolder)descriptor);
    }

    /// <summary>
    /// Mirrors OpenStream. Here the descriptor is cast to Stream and read with isOutput true, the
    /// caller's stream becomes the writer target, and no ContentHolder is passed.
    /// </summary>
    internal override MessageReader OpenSource(ContentDescriptor descriptor, System.IO.Stream stream)
    {
        System.IO.Stream target = stream;
        bool flag = true;
        bool flag1 = false;
        System.Text.Encoding encoding;
        if (this.useDefaultEncoding)
        {
            encoding = System.Text.Encoding.GetEncoding(1252);
        }
        else
        {
            encoding = this.outputEncoding;
        }
        HtmlEscapingWriter writer = new EncodingStreamWriter(target, flag, flag1, encoding, this.useDefaultEncoding, this, descriptor);
        return this.CreateReader((System.IO.Stream)descriptor, true, writer, (ContentHolder)null);
    }

    /// <summary>
    /// Each With* method changes this instance and returns it, so chained calls and any earlier
    /// reference share the same settings.
    /// </summary>
    internal PlainTextSaveOptions WithFooter(string value)
    {
        this.SetFooterText(value);
        return this;
    }

    internal PlainTextSaveOptions WithHeader(string value)
    {
        this.SetHeaderText(value);
        return this;
    }

    internal PlainTextSaveOptions WithHeaderFooterNote(RenvoNex.Implementation.IO.HeaderFooterNote value)
    {
        this.SetHeaderFooterNote(value);
        return this;
    }

    internal PlainTextSaveOptions WithIncludeBody(bool value)
    {
        this.SetIncludeBody(value);
        return this;
    }

    /// <summary>
    /// Routes through the inherited SetBufferSize. WithBufferSize instead sets the bufferSize field
    /// that the readers receive.
    /// </summary>
    internal PlainTextSaveOptions WithWrapWidth(int value)
    {
        this.SetBufferSize(value);
        return this;
    }

    internal PlainTextSaveOptions WithEncoding(System.Text.Encoding value)
    {
        this.SetEncoding(value);
        return this;
    }

    /// <summary>
    /// Stores an OutputEncoding value locally. It then forwards every parameter, that one included,
    /// to the base.
    /// </summary>
    internal override void ApplyParameter3(RenvoNex.Implementation.IO.ParameterNames name, object value)
    {
        if (name == RenvoNex.Implementation.IO.ParameterNames.OutputEncoding)
        {
            this.outputEncoding = (System.Text.Encoding)value;
        }
        base.ApplyParameter(name, value);
    }

    internal PlainTextSaveOptions WithInputStream(System.IO.Stream value)
    {
        // Reaches only the HtmlBodyConverter, so it is ignored in Text extraction.
        this.inputStream = value;
        return this;
    }

    internal PlainTextSaveOptions WithAutoDetect(bool value)
    {
        this.autoDetect = value;
        return this;
    }

    internal PlainTextSaveOptions WithCollapseSpaces(bool value)
    {
        this.collapseSpaces = value;
        return this;
    }

    internal PlainTextSaveOptions WithBufferSize(int value)
    {
        this.bufferSize = value;
        return this;
    }

    internal PlainTextSaveOptions WithOutputStream(System.IO.Stream value)
    {
        this.outputStream = value;
        return this;
    }

    internal PlainTextSaveOptions WithKeepHeaders(bool value)
    {
        this.keepHeaders = value;
        return this;
    }

    /// <summary>
    /// Order matters with WithIncludeBody(true), because that call forces this flag on. Calling
    /// WithNormalizeNewlines(false) afterwards turns it back off, while calling it before gets
    /// overridden.
    /// </summary>
    internal PlainTextSaveOptions WithNormalizeNewlines(bool value)
    {
        this.normalizeNewlines = value;
        return this;
    }

    internal PlainTextSaveOptions WithPreserveLines(bool value)
    {
        this.SetPreserveLines(value);
        return this;
    }

    internal PlainTextSaveOptions WithAllowNested(bool value)
    {
        this.SetAllowNested(value);
        return this;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal string GetFooterText()
    {
        return this.footerText;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal void SetFooterText(string value)
    {
        this.footerText = value;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal string GetHeaderText()
    {
        return this.headerText;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal void SetHeaderText(string value)
    {
        this.headerText = value;
    }

    /// <summary>
    /// Neither constructor sets the note, so it keeps the enum's zero value until
    /// SetHeaderFooterNote runs.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    private RenvoNex.Implementation.IO.HeaderFooterNote GetHeaderFooterNote()
    {
        return this.headerFooterNote;
    }

    [System.Runtime.CompilerServices.SpecialName]
    private void SetHeaderFooterNote(RenvoNex.Implementation.IO.HeaderFooterNote value)
    {
        this.headerFooterNote = value;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal bool GetIncludeBody()
    {
        return this.includeBody;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal void SetIncludeBody(bool value)
    {
        this.includeBody = value;
        // Turning the body on also turns newline normalization on. Turning it off leaves
        // normalizeNewlines as it was.
        if (value)
        {
            this.normalizeNewlines = true;
        }
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal System.Text.Encoding GetEncoding()
    {
        return this.outputEncoding;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal void SetEncoding(System.Text.Encoding value)
    {
        this.outputEncoding = value;
        // A null encoding re-enables the code page 1252 default on the next open. A non-null one
        // disables the default and is used as given.
        this.useDefaultEncoding = value == null;
    }

    [System.Runtime.CompilerServices.SpecialName]
    private RenvoNex.Implementation.IO.Plain.ExtractionType GetExtractionType()
    {
        // The value is fixed by whichever constructor created the instance.
        return this.extractionType;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal bool GetPreserveLines()
    {
        return this.preserveLines;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal void SetPreserveLines(bool value)
    {
        this.preserveLines = value;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal bool GetAllowNested()
    {
        return this.allowNested;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal void SetAllowNested(bool value)
    {
        this.allowNested = value;
    }
}
