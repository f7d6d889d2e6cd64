/// <summary>
/// Builds a conversion pipeline from fluent settings: a buffered text reader over the input, a
/// character writer for the output, a token reader, and an HtmlWriter. The two ApplyFilter
/// overloads differ only in which side is a raw stream and which is the ByteSink. Both need an
/// input encoding, set through WithEncoding or the InputEncoding option. The output uses the input
/// encoding unless a fallback encoding has been set.
/// </summary>
internal class StreamReaderBuilder : StreamCopier {
    private bool detectEncoding;
    private bool keepOpen;
    private ErrorHandler errorHandler;
    private string primaryName;
    private BooleanToggle mode;
    private string secondaryName;
    private System.Text.Encoding sourceEncoding;
    private System.Text.Encoding fallbackEncoding;
    private bool useSourceEncoding;
    private bool throwOnInvalid;
    private System.IO.Stream inputStream;
    private int bufferCapacity;
    private bool validate;
    private int limit;
    private System.IO.Stream outputStream;
    private bool closeInput;
    private bool byteOrderMark;

    /// <summary>
    /// Any name turns on the optional resource. When Mode is Enabled a BinaryPackageWriter goes to
    /// the HtmlWriter, otherwise a BufferedStreamReader2 goes to the ReaderPipeline. The other
    /// receiver gets null, and both get null when both names are null.
    /// </summary>
    private RtfConversionStep CreatePipeline(TextScanner A_0, HtmlEscapingWriter A_1) {
        TokenReader ruleSet;
        CharStreamDecoder messageReader;
        // Buffering is switched on for every pipeline this builder creates.
        UseBuffering = true;
        ResourceBase resource = null;
        if (primaryName != null || secondaryName != null) {
            if (mode == BooleanToggle.Enabled) {
                resource = new BinaryPackageWriter(primaryName, secondaryName, mode, keepOpen, errorHandler);
            } else {
                resource = new BufferedStreamReader2(primaryName, secondaryName);
            }
        }
        // Gets the byte order mark, close-input and buffer capacity settings, which default to
        // false, false and 512.
        ruleSet = new TokenReader(A_0, byteOrderMark, closeInput, bufferCapacity);
        messageReader = new CharStreamDecoder(A_1, keepOpen, false);
        return new ReaderPipeline(ruleSet, new HtmlWriter(messageReader, mode == BooleanToggle.Enabled ? resource as BinaryPackageWriter : null, throwOnInvalid, keepOpen, errorHandler), mode == BooleanToggle.Enabled ? null : resource as BufferedStreamReader2, outputStream, validate, limit);
    }

    internal override RtfConversionStep ApplyFilter(System.IO.Stream A_0, ByteSink A_1)
    {
        // Without an input encoding no reader can be built, so the call fails before anything is
        // created.
        if (sourceEncoding == null) {
            throw new System.InvalidOperationException("InputEncodingRequired");
        }
        // Input comes from the stream and output goes to the ByteSink. The 4096 and 0 arguments
        // are passed as given, and the read buffer size comes from the base class.
        TextScanner stream = new BufferedTextReader(A_0, false, sourceEncoding, detectEncoding, 4096, 0, GetReadBufferSize(), this, A_1);
        // With the defaults, output is written in the source encoding. After WithFallbackEncoding
        // with a non-null encoding, the output uses that encoding instead.
        HtmlEscapingWriter inputReader = new CharStreamWriter(A_1, false, true, useSourceEncoding ? sourceEncoding : fallbackEncoding, useSourceEncoding, this, null);
        return CreatePipeline(stream, inputReader);
    }

    internal override RtfConversionStep ApplyFilter(ByteSink A_0, System.IO.Stream A_1)
    {
        if (sourceEncoding == null) {
            throw new System.InvalidOperationException("InputEncodingRequired");
        }
        // This overload reverses the direction: input comes from the ByteSink and output goes to
        // the stream. The ByteSink is also handed to the character writer.
        TextScanner stream = new BufferedTextReader(A_0, true, sourceEncoding, detectEncoding, 4096, 0, GetReadBufferSize(), this, null);
        HtmlEscapingWriter inputReader = new CharStreamWriter(A_1, true, true, useSourceEncoding ? sourceEncoding : fallbackEncoding, useSourceEncoding, this, A_0);
        return CreatePipeline(stream, inputReader);
    }

    internal StreamReaderBuilder WithDetectEncoding(bool A_0) {
        DetectEncoding = A_0;
        return this;
    }

    internal StreamReaderBuilder WithSecondaryName(string A_0) {
        SecondaryName = A_0;
        return this;
    }

    internal StreamReaderBuilder WithPrimaryName(string A_0) {
        PrimaryName = A_0;
        return this;
    }

    internal StreamReaderBuilder WithMode(BooleanToggle A_0) {
        Mode = A_0;
        return this;
    }

    internal StreamReaderBuilder WithEncoding(System.Text.Encoding A_0) {
        SourceEncoding = A_0;
        return this;
    }

    internal StreamReaderBuilder WithBufferSize(int A_0) {
        SetReadBufferSize(A_0);
        return this;
    }

    internal StreamReaderBuilder WithFallbackEncoding(System.Text.Encoding A_0)
    {
        FallbackEncoding = A_0;
        return this;
    }

    /// <summary>
    /// The two encoding options are also kept in this builder's fields before the base class
    /// handles them.
    /// </summary>
    internal override void OnProcess(OptionKey A_0, object A_1) {
        switch (A_0) {
        case OptionKey.InputEncoding:
            sourceEncoding = (System.Text.Encoding)A_1;
            break;
        case OptionKey.OutputEncoding:
            fallbackEncoding = (System.Text.Encoding)A_1;
            break;
        }
        base.OnProcess(A_0, A_1);
    }

    internal StreamReaderBuilder WithCompatibilityFlag(bool A_0) {
        return this;
    }

    internal StreamReaderBuilder WithInputStream(System.IO.Stream A_0)
    {
        inputStream = A_0;
        return this;
    }

    internal StreamReaderBuilder WithBufferCapacity(int A_0)
    {
        bufferCapacity = A_0;
        return this;
    }

    internal StreamReaderBuilder WithValidation(bool A_0) {
        validate = A_0;
        return this;
    }

    internal StreamReaderBuilder WithLimit(int A_0)
    {
        limit = A_0;
        return this;
    }

    internal StreamReaderBuilder WithOutputStream(System.IO.Stream A_0) {
        outputStream = A_0;
        return this;
    }

    internal StreamReaderBuilder WithByteOrderMark(bool A_0) {
        ByteOrderMark = A_0;
        return this;
    }

    internal StreamReaderBuilder WithCloseInput(bool A_0) {
        CloseInput = A_0;
        return this;
    }

    internal bool DetectEncoding {
        get {
            return detectEncoding;
        }
        set {
            detectEncoding = value;
        }
    }

    internal bool KeepOpen {
        get {
            return keepOpen;
        }
        set {
            keepOpen = value;
        }
    }

    internal string SecondaryName {
        get {
            return secondaryName;
        }
        set {
            secondaryName = value;
        }
    }

    internal string PrimaryName {
        get {
            return primaryName;
        }
        set {
            primaryName = value;
        }
    }

    internal BooleanToggle Mode {
        get {
            return mode;
        }
        set {
            mode = value;
        }
    }

    private ErrorHandler ErrorHandler {
        get {
            return errorHandler;
        }
        set {
            errorHandler = value;
        }
    }

    internal System.Text.Encoding SourceEncoding {
        get {
            return sourceEncoding;
        }
        set {
            sourceEncoding = value;
        }
    }

    /// <summary>
    /// Setting a non-null fallback makes the output use it. Setting null goes back to the source
    /// encoding.
    /// </summary>
    internal System.Text.Encoding FallbackEncoding {
        get {
            return fallbackEncoding;
        }
        set {
            fallbackEncoding = value;
            useSourceEncoding = value == null;
        }
    }

    internal bool ThrowOnInvalid {
        get {
            return throwOnInvalid;
        }
        set {
            throwOnInvalid = value;
        }
    }

    internal bool ByteOrderMark {
        get {
            return byteOrderMark;
        }
        set {
            byteOrderMark = value;
        }
    }

    internal bool CloseInput {
        get {
            return closeInput;
        }
        set {
            closeInput = value;
        }
    }

    /// <summary>
    /// Defaults are encoding detection on, output in the source encoding, buffer capacity 512, and
    /// validation on.
    /// </summary>
    public StreamReaderBuilder() {
        detectEncoding = true;
        useSourceEncoding = true;
        bufferCapacity = 512;
        validate = true;
    }
}
