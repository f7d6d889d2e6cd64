/*
 * Collects conversion settings through chainable With* methods and properties, then builds a
 * MessageReader pipeline when one of the two Transform overloads is called. Each overload builds a
 * decoding reader and an encoding writer, with the stream and the ContentDescriptor in opposite
 * roles; CreateReader then wraps them in body, content and renderer stages inside a
 * MessageEncoder. Settings must be in place before Transform is called, because their values are
 * copied into the new objects at that point. An input encoding is required, and unless an output
 * encoding is given, the input encoding is used for output too.
 */
using System;
using System.IO;
using System.Text;

#nullable disable

internal class MessageWriterBuilder : StreamCopyBase
{
    private bool autoFlush;
    private bool indented;
    private ElementCallback callback;
    private string body;
    private RenvoNex.Implementation.IO.HeaderFooterNote format;
    private string location;
    private Encoding inputEncoding;
    private Encoding outputEncoding;
    private bool useInputEncodingForOutput;
    private bool indent;
    private Stream sourceStream;
    private int bufferSize;
    private bool compact;
    private int maxLength;
    private Stream targetStream;
    private bool validate;
    private bool emitBom;

    public MessageWriterBuilder()
    {
        // Defaults: flushing on, output encoding taken from input, a 512 buffer passed to
        // BodyWriter, and compact output.
        autoFlush = true;
        useInputEncodingForOutput = true;
        bufferSize = 512;
        compact = true;
    }

    private MessageReader CreateReader(BufferedReaderBase reader, HtmlEscapingWriter writer)
    {
        UseBuffering = true;
        HeaderFooterWriterBase noteWriter = null;
        // A header/footer note writer is only built when a body or location is set. The HTML
        // format gets the HeaderFooterWriter; every other format gets PlainBodyWriter.
        if (body != null || location != null)
        {
            if (format == RenvoNex.Implementation.IO.HeaderFooterNote.Html)
            {
                noteWriter = new HeaderFooterWriter(body, location, format, indented, callback);
            }
            else
            {
                noteWriter = new PlainBodyWriter(body, location);
            }
        }

        BodyWriter bodyWriter = new BodyWriter(reader, emitBom, validate, bufferSize);
        ContentWriter contentWriter = new ContentWriter(writer, indented, false);
        // The note writer goes to exactly one stage: the HTML writer to the HtmlRenderer, the
        // plain writer to the MessageEncoder. The other slot gets null, and the as casts match
        // because noteWriter was built from the same format test.
        bool isHtml = format == RenvoNex.Implementation.IO.HeaderFooterNote.Html;
        return new MessageEncoder(
            bodyWriter,
            new HtmlRenderer(contentWriter, isHtml ? noteWriter as HeaderFooterWriter : null, indent, indented, callback),
            isHtml ? null : noteWriter as PlainBodyWriter,
            targetStream,
            compact,
            maxLength);
    }

    internal override MessageReader Transform(Stream input, ContentDescriptor descriptor)
    {
        // Without an input encoding no reader can be built, so the call fails before any objects
        // are created.
        if (inputEncoding == null)
        {
            throw new InvalidOperationException("InputEncodingRequired");
        }

        // In this direction the reader decodes the input stream, and the writer sends its output
        // to the descriptor.
        BufferedReaderBase reader = new DecodingTextReader(input, false, inputEncoding, autoFlush, 4096, 0, GetBufferSize(), this, descriptor);
        // When no output encoding was set, the input encoding is reused, and the flag after it
        // tells the writer this is the case.
        HtmlEscapingWriter writer = new EncodingStreamWriter(descriptor, false, true, useInputEncodingForOutput ? inputEncoding : outputEncoding, useInputEncodingForOutput, this, null);
        return CreateReader(reader, writer);
    }

    internal override MessageReader Transform(ContentDescriptor descriptor, Stream output)
    {
        if (inputEncoding == null)
        {
            throw new InvalidOperationException("InputEncodingRequired");
        }

        // In this direction the reader draws from the descriptor, and the writer encodes into the
        // output stream.
        BufferedReaderBase reader = new DecodingTextReader(descriptor, true, inputEncoding, autoFlush, 4096, 0, GetBufferSize(), this, null);
        HtmlEscapingWriter writer = new EncodingStreamWriter(output, true, true, useInputEncodingForOutput ? inputEncoding : outputEncoding, useInputEncodingForOutput, this, descriptor);
        return CreateReader(reader, writer);
    }

    internal MessageWriterBuilder WithAutoFlush(bool value)
    {
        AutoFlush = value;
        return this;
    }

    internal MessageWriterBuilder WithLocation(string value)
    {
        Location = value;
        return this;
    }

    internal MessageWriterBuilder WithBody(string value)
    {
        Body = value;
        return this;
    }

    internal MessageWriterBuilder WithFormat(RenvoNex.Implementation.IO.HeaderFooterNote value)
    {
        Format = value;
        return this;
    }

    internal MessageWriterBuilder WithInputEncoding(Encoding value)
    {
        InputEncoding = value;
        return this;
    }

    internal MessageWriterBuilder WithLineWidth(int value)
    {
        // Line width goes to the base class's buffer size, which Transform reads with
        // GetBufferSize; this is separate from the bufferSize field that WithBufferSize sets.
        SetBufferSize(value);
        return this;
    }

    internal MessageWriterBuilder WithOutputEncoding(Encoding value)
    {
        OutputEncoding = value;
        return this;
    }

    internal override void ApplyParameter(RenvoNex.Implementation.IO.ParameterNames name, object value)
    {
        switch (name)
        {
            case RenvoNex.Implementation.IO.ParameterNames.InputEncoding:
                // The input encoding is stored directly, while the output encoding goes through
                // its property so that useInputEncodingForOutput stays in step.
                inputEncoding = (Encoding)value;
                break;
            case RenvoNex.Implementation.IO.ParameterNames.OutputEncoding:
                OutputEncoding = (Encoding)value;
                break;
        }

        // The base class also handles every parameter, including the two captured above.
        base.ApplyParameter(name, value);
    }

    internal MessageWriterBuilder WithPassThrough(bool value)
    {
        return this;
    }

    internal MessageWriterBuilder WithSourceStream(Stream value)
    {
        sourceStream = value;
        return this;
    }

    internal MessageWriterBuilder WithBufferSize(int value)
    {
        bufferSize = value;
        return this;
    }

    internal MessageWriterBuilder WithCompact(bool value)
    {
        compact = value;
        return this;
    }

    internal MessageWriterBuilder WithMaxLength(int value)
    {
        maxLength = value;
        return this;
    }

    internal MessageWriterBuilder WithTargetStream(Stream value)
    {
        targetStream = value;
        return this;
    }

    internal MessageWriterBuilder WithBom(bool value)
    {
        EmitBom = value;
        return this;
    }

    internal MessageWriterBuilder WithValidation(bool value)
    {
        Validate = value;
        return this;
    }

    internal bool AutoFlush
    {
        get { return autoFlush; }
        set { autoFlush = value; }
    }

    internal bool Indented
    {
        get { return indented; }
        set { indented = value; }
    }

    internal string Location
    {
        get { return location; }
        set { location = value; }
    }

    internal string Body
    {
        get { return body; }
        set { body = value; }
    }

    internal RenvoNex.Implementation.IO.HeaderFooterNote Format
    {
        get { return format; }
        set { format = value; }
    }

    private ElementCallback Callback
    {
        get { return callback; }
        set { callback = value; }
    }

    internal Encoding InputEncoding
    {
        get { return inputEncoding; }
        set { inputEncoding = value; }
    }

    internal Encoding OutputEncoding
    {
        get { return outputEncoding; }
        set
        {
            outputEncoding = value;
            // Setting null turns input-encoding reuse back on; any non-null encoding turns it off.
            useInputEncodingForOutput = value == null;
        }
    }

    internal bool Indent
    {
        get { return indent; }
        set { indent = value; }
    }

    internal bool EmitBom
    {
        get { return emitBom; }
        set { emitBom = value; }
    }

    internal bool Validate
    {
        get { return validate; }
        set { validate = value; }
    }
}
