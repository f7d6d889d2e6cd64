/*
 * Builds a message conversion pipeline from options stored on the builder. The With* methods and
 * properties set those options and return the builder so calls can be chained. Each Transform
 * overload wraps the input side in a DecodingTextReader and the output side in a
 * StreamMessageSink, then CreateWriter combines them into a MessageEncoder. The two overloads
 * differ only in which side is a raw Stream and which is a ContentDescriptor. Options are read
 * when Transform runs, so they must be set before it is called.
 */
using System.IO;
using System.Text;
using RenvoNex.Implementation.IO;

internal partial class MessageWriterBuilder2 : StreamCopyBase
{
    private MessageReader CreateWriter(BufferedReaderBase reader, HtmlTokenSource source)
    {
        // Every build turns UseBuffering on, overriding whatever value it had before.
        this.UseBuffering = true;
        HeaderFooterWriterBase headerFooterWriter = null;
        // A header/footer writer is created only when at least one of the two texts is non-null;
        // otherwise the MessageEncoder receives null.
        if (this.headerText != null || this.footerText != null)
        {
            // Only the Html format uses HeaderFooterWriter; any other HeaderFooterNote value falls
            // through to PlainBodyWriter.
            if (this.noteFormat == HeaderFooterNote.Html)
            {
                headerFooterWriter = new HeaderFooterWriter(this.headerText, this.footerText, this.noteFormat, false, null);
            }
            else
            {
                headerFooterWriter = new PlainBodyWriter(this.headerText, this.footerText);
            }
        }
        // The bufferSize given to BodyWriter (512 unless WithBufferSize changes it) is separate
        // from the GetBufferSize value handed to the reader in Transform.
        return new MessageEncoder(new BodyWriter(reader, this.embedImages, this.optimize, this.bufferSize), source, headerFooterWriter, this.outputStream, this.autoDetect, this.maxDepth);
    }

    internal override MessageReader Transform(Stream input, ContentDescriptor output)
    {
        // The reader decodes with textEncoding, which ApplyParameter can replace. In this
        // direction the output descriptor goes to both the reader and, cast to Stream, the sink.
        BufferedReaderBase reader = new DecodingTextReader(input, false, this.textEncoding, this.autoClose, 4096, 0, this.GetBufferSize(), this, output);
        HtmlTokenSource source = new StreamMessageSink((Stream)output, false, false, (IMessageOwner)this, null, null, this.inputStream);
        return this.CreateWriter(reader, source);
    }

    internal override MessageReader Transform(ContentDescriptor input, Stream output)
    {
        // Here the reader wraps the input descriptor with its flag set to true and no output, and
        // the sink gets the descriptor again as a ContentHolder.
        BufferedReaderBase reader = new DecodingTextReader(input, true, this.textEncoding, this.autoClose, 4096, 0, this.GetBufferSize(), this, null);
        HtmlTokenSource source = new StreamMessageSink(output, true, false, (IMessageOwner)this, (ContentHolder)input, null, this.inputStream);
        return this.CreateWriter(reader, source);
    }

    internal MessageWriterBuilder2 WithAutoClose(bool value)
    {
        this.AutoClose = value;
        return this;
    }

    internal MessageWriterBuilder2 WithFooterText(string value)
    {
        this.FooterText = value;
        return this;
    }

    internal MessageWriterBuilder2 WithHeaderText(string value)
    {
        this.HeaderText = value;
        return this;
    }

    internal MessageWriterBuilder2 WithNoteFormat(HeaderFooterNote value)
    {
        this.NoteFormat = value;
        return this;
    }

    internal MessageWriterBuilder2 WithTextEncoding(Encoding value)
    {
        this.TextEncoding = value;
        return this;
    }

    internal MessageWriterBuilder2 WithLineWidth(int value)
    {
        // This goes through SetBufferSize rather than the bufferSize field, so it changes the
        // value Transform reads through GetBufferSize, not the BodyWriter size that WithBufferSize
        // sets.
        this.SetBufferSize(value);
        return this;
    }

    internal override void ApplyParameter(ParameterNames name, object value)
    {
        if (name == ParameterNames.InputEncoding)
        {
            // The encoding is kept on the builder so later Transform calls decode with it, and the
            // base class still receives the same parameter.
            this.textEncoding = (Encoding)value;
        }
        base.ApplyParameter(name, value);
    }

    internal MessageWriterBuilder2 WithInputStream(Stream value)
    {
        this.inputStream = value;
        return this;
    }

    internal MessageWriterBuilder2 WithBufferSize(int value)
    {
        this.bufferSize = value;
        return this;
    }

    internal MessageWriterBuilder2 WithTrailingNewline(bool value)
    {
        this.trailingNewline = value;
        return this;
    }

    internal MessageWriterBuilder2 WithAutoDetect(bool value)
    {
        this.autoDetect = value;
        return this;
    }

    internal MessageWriterBuilder2 WithMaxDepth(int value)
    {
        this.maxDepth = value;
        return this;
    }

    internal MessageWriterBuilder2 WithOutputStream(Stream value)
    {
        this.outputStream = value;
        return this;
    }

    internal MessageWriterBuilder2 WithEmbedImages(bool value)
    {
        this.EmbedImages = value;
        return this;
    }

    internal MessageWriterBuilder2 WithOptimize(bool value)
    {
        this.Optimize = value;
        return this;
    }

    internal bool AutoClose
    {
        get { return this.autoClose; }
        set { this.autoClose = value; }
    }

    internal string FooterText
    {
        get { return this.footerText; }
        set { this.footerText = value; }
    }

    internal string HeaderText
    {
        get { return this.headerText; }
        set { this.headerText = value; }
    }

    internal HeaderFooterNote NoteFormat
    {
        get { return this.noteFormat; }
        set { this.noteFormat = value; }
    }

    internal Encoding TextEncoding
    {
        get { return this.textEncoding; }
        set { this.textEncoding = value; }
    }

    internal bool EmbedImages
    {
        get { return this.embedImages; }
        set { this.embedImages = value; }
    }

    internal bool Optimize
    {
        get { return this.optimize; }
        set { this.optimize = value; }
    }

    public MessageWriterBuilder2()
    {
        // Defaults are autoClose and autoDetect on and a BodyWriter size of 512; other options
        // keep their field defaults until they are set.
        this.autoClose = true;
        this.bufferSize = 512;
        this.autoDetect = true;
    }
}
