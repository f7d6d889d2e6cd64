/*
 * Collects reader options through chained With calls that each return the same instance, then
 * turns a stream pair into a ParseResult when BeginTransform or BeginTransformSource is called.
 * Both begin methods pick an encoding, wrap one side in an EncodingStreamWriter and pass the other
 * side to CreateMimeCallback. CreateMimeCallback builds a BlockDecoder and chooses between
 * DocumentWriter and UrlRequestWriter. Options are read only at that moment, so they must be set
 * before a begin call.
 */
using System.IO;
using System.Text;

internal class ReaderBuilder2 : StreamCopier
{
    private bool keepOpen;
    private bool strict;
    private string prefix;
    private ToggleMode kind;
    private string sourceName;
    private Encoding textEncoding;
    private bool usesDefaultEncoding;
    private Stream input;
    private bool ignoreComments;
    private bool trimWhitespace;
    private int bufferSize;
    private Stream output;
    private bool validateInput;
    private AccessLevel4 readMode;
    private bool cached;
    private bool buffered;

    /// <summary>
    /// Sets the defaults: default encoding, keep open, whitespace trimming on and read mode None;
    /// other fields keep their type defaults.
    /// </summary>
    internal ReaderBuilder2()
    {
        usesDefaultEncoding = true;
        keepOpen = true;
        trimWhitespace = true;
        readMode = AccessLevel4.None;
    }

    /// <summary>
    /// Same defaults with a caller-chosen read mode; readMode is assigned only in the constructors,
    /// so this is the only way to reach Full.
    /// </summary>
    private ReaderBuilder2(AccessLevel4 mode)
    {
        usesDefaultEncoding = true;
        keepOpen = true;
        trimWhitespace = true;
        readMode = mode;
    }

    private ParseResult CreateMimeCallback(Stream stream, bool needsDispose, MarkupWriterBase writer, IRefreshable refreshable)
    {
        // Sets leaveOpen on every call, whatever the keepOpen option holds.
        leaveOpen = true;
        BlockDecoder decoder = new BlockDecoder(stream, needsDispose, BufferSize(), refreshable);
        // In Full mode the result uses only the decoder, writer, output, trimming and buffer size,
        // and skips prefix, source name, kind, strict, comments, validation and input.
        if (readMode == AccessLevel4.Full)
        {
            return new DocumentWriter(decoder, writer, output, trimWhitespace, bufferSize);
        }
        ResourceBase resource = null;
        // A resource is built when either name is set, for example prefix null and sourceName "a";
        // with both null, UrlRequestWriter gets a null resource.
        if (prefix != null || sourceName != null)
        {
            // Value1 gets a StreamChannel and any other kind gets a KeyedReader.
            if (kind == ToggleMode.Value1)
            {
                resource = new StreamChannel(prefix, sourceName, kind, false, null);
            }
            else
            {
                resource = new KeyedReader(prefix, sourceName);
            }
        }
        // The buffered flag fills both of the two matching ConnectionOptions2 arguments.
        return new UrlRequestWriter(decoder, new ConnectionOptions2(writer, buffered, buffered, 72, 78, null, keepOpen, strict, ignoreComments, input), resource, validateInput, output, trimWhitespace, bufferSize);
    }

    internal override ParseResult BeginTransform(Stream stream, BlockStream source)
    {
        // With no encoding given, or with TextEncoding set to null, code page 1252 is used, and
        // the flag tells the writer that the encoding was defaulted.
        Encoding encoding = usesDefaultEncoding ? Encoding.GetEncoding(1252) : textEncoding;
        MarkupWriterBase writer = new EncodingStreamWriter(source, false, false, encoding, usesDefaultEncoding, this, null);
        // The writer wraps source, and the decoder reads stream with needsDispose false, using
        // source as the refreshable.
        return CreateMimeCallback(stream, false, writer, source);
    }

    internal override ParseResult BeginTransformSource(BlockStream source, Stream stream)
    {
        Encoding encoding = usesDefaultEncoding ? Encoding.GetEncoding(1252) : textEncoding;
        MarkupWriterBase writer = new EncodingStreamWriter(stream, true, false, encoding, usesDefaultEncoding, this, source);
        // The roles are swapped: the writer wraps stream and keeps source, and the decoder reads
        // source with needsDispose true and no refreshable.
        return CreateMimeCallback(source, true, writer, null);
    }

    internal ReaderBuilder2 WithSourceName(string name)
    {
        SourceName = name;
        return this;
    }

    internal ReaderBuilder2 WithPrefix(string value)
    {
        Prefix = value;
        return this;
    }

    internal ReaderBuilder2 WithKind(ToggleMode value)
    {
        Kind = value;
        return this;
    }

    internal ReaderBuilder2 WithStrict(bool value)
    {
        IsStrict = value;
        return this;
    }

    /// <summary>
    /// Goes through SetBufferSize, not the bufferSize field that WithBufferSize sets.
    /// </summary>
    internal ReaderBuilder2 WithLimit(int limit)
    {
        SetBufferSize(limit);
        return this;
    }

    internal ReaderBuilder2 WithEncoding(Encoding encoding)
    {
        TextEncoding = encoding;
        return this;
    }

    /// <summary>
    /// Writes the field directly, so usesDefaultEncoding is left alone; while it stays true, a
    /// later begin call still uses 1252.
    /// </summary>
    internal override void OnProgress(ExportFormat o, object s)
    {
        if (o == ExportFormat.Encoding)
        {
            textEncoding = (Encoding)s;
        }
        base.OnProgress(o, s);
    }

    internal ReaderBuilder2 WithInput(Stream stream)
    {
        input = stream;
        return this;
    }

    internal ReaderBuilder2 WithIgnoreComments(bool value)
    {
        ignoreComments = value;
        return this;
    }

    internal ReaderBuilder2 WithTrimWhitespace(bool value)
    {
        trimWhitespace = value;
        return this;
    }

    internal ReaderBuilder2 WithBufferSize(int size)
    {
        bufferSize = size;
        return this;
    }

    internal ReaderBuilder2 WithOutput(Stream stream)
    {
        output = stream;
        return this;
    }

    internal ReaderBuilder2 WithValidation(bool value)
    {
        validateInput = value;
        return this;
    }

    internal ReaderBuilder2 WithKeepOpen(bool value)
    {
        keepOpen = value;
        return this;
    }

    internal ReaderBuilder2 WithBuffering(bool value)
    {
        IsBuffered = value;
        return this;
    }

    internal ReaderBuilder2 WithCaching(bool value)
    {
        IsCached = value;
        return this;
    }

    internal string SourceName
    {
        get
        {
            return sourceName;
        }
        set
        {
            sourceName = value;
        }
    }

    internal string Prefix
    {
        get
        {
            return prefix;
        }
        set
        {
            prefix = value;
        }
    }

    private ToggleMode Kind
    {
        get
        {
            return kind;
        }
        set
        {
            kind = value;
        }
    }

    internal bool IsStrict
    {
        get
        {
            return strict;
        }
        set
        {
            // Turning strict on forces keepOpen to true, and turning it off leaves keepOpen as it
            // was. WithStrict(true) followed by WithKeepOpen(false) ends with keepOpen false.
            strict = value;
            if (value)
            {
                keepOpen = true;
            }
        }
    }

    internal Encoding TextEncoding
    {
        get
        {
            return textEncoding;
        }
        set
        {
            textEncoding = value;
            // Assigning null restores the default-encoding choice.
            usesDefaultEncoding = value == null;
        }
    }

    internal bool IsBuffered
    {
        get
        {
            return buffered;
        }
        set
        {
            buffered = value;
        }
    }

    internal bool IsCached
    {
        get
        {
            return cached;
        }
        set
        {
            cached = value;
        }
    }
}
