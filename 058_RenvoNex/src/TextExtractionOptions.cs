using System;
using System.IO;
using System.Text;

/// <summary>
/// Settings for converting text bodies, plus the factory that builds the scanner, writer and
/// converter chain from them.
/// </summary>
internal class TextExtractionOptions : StreamCopier
{
    private bool _keepLayout;
    private bool _compress;
    private bool _autoTrim;
    private bool _strict;
    private Cache _filter;
    private string _ownerPassword;
    private BooleanToggle _extractionLevel;
    private string _userPassword;
    private Encoding _inputEncoding;
    private ToggleState2 _mode;
    private bool _buffered;
    private Encoding _fallbackEncoding;
    private bool _useInputEncodingForOutput;
    private Stream _inputStream;
    private int _bufferSize;
    private int _chunkSize;
    private int _cacheSize;
    private int _readLimit;
    private int _initialCapacity;
    private bool _skipErrors;
    private int _startPage;
    private Stream _outputStream;
    private bool _preserveFormat;
    private bool _normalize;
    private int _lineSpacing;
    private Stream _alternateStream;
    private bool _sortOutput;
    private bool _compact;
    private bool _ignoreWhitespace;

    public TextExtractionOptions()
    {
        _keepLayout = true;
        _compress = true;
        _useInputEncodingForOutput = true;
        _autoTrim = true;
        _initialCapacity = 512;
        _normalize = true;
        _skipErrors = true;
        _readLimit = 4096;
        _cacheSize = 64;
        _chunkSize = 4096;
        _bufferSize = 4096;
        _mode = ToggleState2.Normal;
    }

    /// <summary>
    /// Same defaults as the public constructor, but with a caller-chosen mode, which decides
    /// whether the guarded setters throw.
    /// </summary>
    private TextExtractionOptions(ToggleState2 mode)
    {
        _keepLayout = true;
        _compress = true;
        _useInputEncodingForOutput = true;
        _autoTrim = true;
        _initialCapacity = 512;
        _normalize = true;
        _skipErrors = true;
        _readLimit = 4096;
        _cacheSize = 64;
        _chunkSize = 4096;
        _bufferSize = 4096;
        _mode = mode;
    }

    /// <summary>
    /// Guards setters whose values CreateConverter never reads on the TextExtraction path.
    /// </summary>
    private void EnsureNotTextExtractionMode()
    {
        if (_mode == ToggleState2.TextExtraction)
        {
            throw new InvalidOperationException("PropertyNotValidForTextExtractionMode");
        }
    }

    private RtfConversionStep CreateConverter(TextScanner scanner, HtmlEscapingWriter writer)
    {
        // Turns buffering on for every chain built, whatever it was set to before.
        UseBuffering = true;
        ResourceBase resource = null;
        ChunkReader chunkReader = new ChunkReader(scanner, _compress, false, _initialCapacity, _cacheSize);
        // The TextExtraction path returns before the password, buffering and element-writer
        // settings are read, so only compress, capacity, cache, normalize, line spacing and the
        // alternate stream matter there.
        if (_mode == ToggleState2.TextExtraction)
        {
            return new PrettyPrinter(chunkReader, writer, _alternateStream, _normalize, _lineSpacing);
        }

        // A password resource is built only if at least one password is set; ExtractionLevel On
        // chooses the package writer, any other value the reader.
        if (_ownerPassword != null || _userPassword != null)
        {
            if (_extractionLevel == BooleanToggle.On)
            {
                resource = new BinaryPackageWriter(_ownerPassword, _userPassword, _extractionLevel, false, null);
            }
            else
            {
                resource = new BufferedStreamReader2(_ownerPassword, _userPassword);
            }
        }

        BaseSource source = chunkReader;
        if (_buffered)
        {
            // The template parser gets the package writer only when ExtractionLevel is On;
            // otherwise it gets null.
            BinaryPackageWriter packageWriter = _extractionLevel == BooleanToggle.On ? resource as BinaryPackageWriter : null;
            source = new TemplateParser2(chunkReader, packageWriter, false, _bufferSize);
        }

        ElementWriter elementWriter = new ElementWriter(writer, _ignoreWhitespace, _ignoreWhitespace, 72, 78, _filter, _autoTrim, _strict, _preserveFormat, _inputStream);
        // When ExtractionLevel is On and buffering is on, the resource has already gone to the
        // template parser, so it is not passed a second time to the reader.
        ResourceBase trailingResource = (_extractionLevel == BooleanToggle.On && _buffered) ? null : resource;
        return new MsoHtmlReader(source, elementWriter, trailingResource, false, false, _sortOutput);
    }

    /// <summary>
    /// Builds a chain that reads from a stream and writes into a sink. An input encoding is
    /// required, even when a fallback encoding is used for output.
    /// </summary>
    internal override RtfConversionStep CreateReader(Stream input, ByteSink sink)
    {
        if (_inputEncoding == null)
        {
            throw new InvalidOperationException("InputEncodingRequired");
        }

        TextScanner scanner = new BufferedTextReader(input, false, _inputEncoding, _keepLayout, _readLimit, _chunkSize, GetReadBufferSize(), this, sink);
        // The output encoding is the input encoding unless a fallback encoding has been set
        // through FallbackEncoding.
        HtmlEscapingWriter writer = new CharStreamWriter(sink, false, true, _useInputEncodingForOutput ? _inputEncoding : _fallbackEncoding, _useInputEncodingForOutput, this, null);
        return CreateConverter(scanner, writer);
    }

    /// <summary>
    /// Builds the reverse chain, reading from a sink and writing to a stream. The source sink is
    /// also given to the writer.
    /// </summary>
    internal override RtfConversionStep CreateReader(ByteSink source, Stream output)
    {
        if (_inputEncoding == null)
        {
            throw new InvalidOperationException("InputEncodingRequired");
        }

        TextScanner scanner = new BufferedTextReader(source, true, _inputEncoding, _keepLayout, _readLimit, _chunkSize, GetReadBufferSize(), this, null);
        HtmlEscapingWriter writer = new CharStreamWriter(output, true, true, _useInputEncodingForOutput ? _inputEncoding : _fallbackEncoding, _useInputEncodingForOutput, this, source);
        return CreateConverter(scanner, writer);
    }

    internal TextExtractionOptions WithKeepLayout(bool value)
    {
        KeepLayout = value;
        return this;
    }

    internal TextExtractionOptions WithCompress(bool value)
    {
        Compress = value;
        return this;
    }

    internal TextExtractionOptions WithUserPassword(string value)
    {
        UserPassword = value;
        return this;
    }

    internal TextExtractionOptions WithOwnerPassword(string value)
    {
        OwnerPassword = value;
        return this;
    }

    internal TextExtractionOptions WithExtractionLevel(BooleanToggle value)
    {
        ExtractionLevel = value;
        return this;
    }

    internal TextExtractionOptions WithStrict(bool value)
    {
        Strict = value;
        return this;
    }

    internal TextExtractionOptions WithFilter(Cache value)
    {
        _filter = value;
        return this;
    }

    internal TextExtractionOptions WithEncoding(Encoding value)
    {
        InputEncoding = value;
        return this;
    }

    /// <summary>
    /// This sets the base class read buffer size, not _readLimit; CreateReader reads it back
    /// through GetReadBufferSize.
    /// </summary>
    internal TextExtractionOptions WithSizeLimit(int value)
    {
        SetReadBufferSize(value);
        return this;
    }

    internal TextExtractionOptions WithBuffered(bool value)
    {
        Buffered = value;
        return this;
    }

    internal TextExtractionOptions WithFallbackEncoding(Encoding value)
    {
        FallbackEncoding = value;
        return this;
    }

    /// <summary>
    /// Only the two encoding keys are stored here; every key, these included, is passed on to the
    /// base class.
    /// </summary>
    internal override void ApplySetting(OptionKey key, object value)
    {
        switch (key)
        {
            case OptionKey.InputEncoding:
                // A direct field write: unlike the FallbackEncoding setter, this leaves
                // _useInputEncodingForOutput unchanged.
                _inputEncoding = (Encoding)value;
                break;
            case OptionKey.FallbackEncoding:
                _fallbackEncoding = (Encoding)value;
                break;
        }

        base.OnProcess(key, value);
    }

    internal TextExtractionOptions WithInputStream(Stream value)
    {
        _inputStream = value;
        return this;
    }

    internal TextExtractionOptions WithBufferSize(int value)
    {
        _bufferSize = value;
        return this;
    }

    internal TextExtractionOptions WithChunkSize(int value)
    {
        _chunkSize = value;
        return this;
    }

    internal TextExtractionOptions WithCacheSize(int value)
    {
        _cacheSize = value;
        return this;
    }

    internal TextExtractionOptions WithReadLimit(int value)
    {
        _readLimit = value;
        return this;
    }

    internal TextExtractionOptions WithInitialCapacity(int value)
    {
        _initialCapacity = value;
        return this;
    }

    internal TextExtractionOptions WithSkipErrors(bool value)
    {
        _skipErrors = value;
        return this;
    }

    internal TextExtractionOptions WithStartPage(int value)
    {
        _startPage = value;
        return this;
    }

    internal TextExtractionOptions WithOutputStream(Stream value)
    {
        _outputStream = value;
        return this;
    }

    internal TextExtractionOptions WithPreserveFormat(bool value)
    {
        _preserveFormat = value;
        return this;
    }

    internal TextExtractionOptions WithNormalize(bool value)
    {
        _normalize = value;
        return this;
    }

    internal TextExtractionOptions WithLineSpacing(int value)
    {
        _lineSpacing = value;
        return this;
    }

    internal TextExtractionOptions WithAlternateStream(Stream value)
    {
        _alternateStream = value;
        return this;
    }

    internal TextExtractionOptions WithSortOutput(bool value)
    {
        _sortOutput = value;
        return this;
    }

    internal TextExtractionOptions WithAutoTrim(bool value)
    {
        _autoTrim = value;
        return this;
    }

    internal TextExtractionOptions WithIgnoreWhitespace(bool value)
    {
        IgnoreWhitespace = value;
        return this;
    }

    internal TextExtractionOptions WithCompact(bool value)
    {
        Compact = value;
        return this;
    }

    internal bool KeepLayout
    {
        get { return _keepLayout; }
        set { _keepLayout = value; }
    }

    internal bool Compress
    {
        get { return _compress; }
        set { _compress = value; }
    }

    internal string UserPassword
    {
        get { return _userPassword; }
        set
        {
            EnsureNotTextExtractionMode();
            _userPassword = value;
        }
    }

    internal string OwnerPassword
    {
        get { return _ownerPassword; }
        set
        {
            EnsureNotTextExtractionMode();
            _ownerPassword = value;
        }
    }

    internal BooleanToggle ExtractionLevel
    {
        get { return _extractionLevel; }
        set
        {
            EnsureNotTextExtractionMode();
            _extractionLevel = value;
        }
    }

    internal bool Strict
    {
        get { return _strict; }
        set
        {
            EnsureNotTextExtractionMode();
            _strict = value;
            // Strict mode forces auto-trim on; turning strict off leaves auto-trim as it is.
            if (value)
            {
                _autoTrim = true;
            }
        }
    }

    internal Encoding InputEncoding
    {
        get { return _inputEncoding; }
        set { _inputEncoding = value; }
    }

    internal bool Buffered
    {
        get { return _buffered; }
        set
        {
            EnsureNotTextExtractionMode();
            _buffered = value;
        }
    }

    internal Encoding FallbackEncoding
    {
        get { return _fallbackEncoding; }
        set
        {
            _fallbackEncoding = value;
            // Setting a fallback makes output use it; setting null goes back to the input
            // encoding. Assigning _fallbackEncoding directly does neither.
            _useInputEncodingForOutput = value == null;
        }
    }

    private ToggleState2 Mode
    {
        get { return _mode; }
    }

    internal bool IgnoreWhitespace
    {
        get { return _ignoreWhitespace; }
        set
        {
            EnsureNotTextExtractionMode();
            _ignoreWhitespace = value;
        }
    }

    internal bool Compact
    {
        get { return _compact; }
        set
        {
            EnsureNotTextExtractionMode();
            _compact = value;
        }
    }
}
