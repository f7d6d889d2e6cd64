/*
 * Holds the settings for a conversion and builds the reader-to-writer chain that carries it out.
 * Settings change through the properties or through the With methods, which return the same
 * instance so calls can be chained. BeginTransform and BeginTransformSource wrap the two streams
 * in a StreamTextReader and an EncodingStreamWriter, and CreateConverter then joins them through a
 * BufferedReader, an optional Tokenizer and ConnectionOptions2. A FallbackEncoding must be set,
 * directly or through OnProgress, before either Begin method is called. When accessLevel is Full,
 * the guarded setters throw and CreateConverter returns a TextFormatWriter instead.
 */
using System;

using System.Web;
using System.Text;
using System.Resources;
using System.Xml.Serialization;
using System.ComponentModel.Design;
using System.ComponentModel.Design.Serialization;


internal partial class ExtractionOptions : StreamCopier {


    /// <summary>
    /// Sets the defaults, with minLength 512, maxBytes 4096, maxCount 64, readChunkSize 4096 and
    /// bufferCapacity 4096. Access level None lets every guarded setter run.
    /// </summary>
    public ExtractionOptions() {
        this.primaryFlag = true;
        this.secondaryFlag = true;
        this.useFallbackEncoding = true;
        this.flagNine = true;
        this.minLength = 0x200;
        this.flagSeven = true;
        this.flagFiveOption = true;
        this.maxBytes = 0x1000;
        this.maxCount = 0x40;
        this.readChunkSize = 0x1000;
        this.bufferCapacity = 0x1000;
        this.accessLevel = AccessLevel4.None;
    }


    /// <summary>
    /// Sets the same defaults, but takes the access level from the caller. Passing Full makes each
    /// setter that calls EnsureNotTextExtraction throw from then on.
    /// </summary>
    private ExtractionOptions(AccessLevel4 msgType) {
        this.primaryFlag = true;
        this.secondaryFlag = true;
        this.useFallbackEncoding = true;
        this.flagNine = true;
        this.minLength = 0x200;
        this.flagSeven = true;
        this.flagFiveOption = true;
        this.maxBytes = 0x1000;
        this.maxCount = 0x40;
        this.readChunkSize = 0x1000;
        this.bufferCapacity = 0x1000;
        this.accessLevel = msgType;
    }


    /// <summary>
    /// Called first by each guarded setter, so a rejected value is never stored.
    /// </summary>
    private void EnsureNotTextExtraction() {
        if ((this.accessLevel == AccessLevel4.Full)) {
            throw new System.InvalidOperationException("PropertyNotValidForTextExtractionMode");
        }
    }

    /// <summary>
    /// Builds the conversion chain from the already-built reader and writer. It also sets leaveOpen
    /// on this instance each time it runs.
    /// </summary>
    private ParseResult CreateConverter(TokenReaderBase source, MarkupWriterBase input) {
        this.leaveOpen = true;
        ResourceBase htmlParser = null;

        BufferedReader decodeStream = new BufferedReader(source, this.secondaryFlag, false, this.minLength, this.maxCount);
        // In Full mode, the BufferedReader feeds a TextFormatWriter directly, so the texts, layout
        // mode, flagFour and the ConnectionOptions2 settings are not used.
        if ((this.accessLevel == AccessLevel4.Full)) {
            return new TextFormatWriter(decodeStream, input, this.sourceStream, this.flagSeven, this.pageNumber);
        }

        // A parser is created only when at least one of the two texts is set. With layout mode
        // enabled it is a StreamChannel, otherwise a KeyedReader. (Enabled = ToggleMode.Value1 = Html of the named twin
        // HeaderFooterNote: the twin MessageWriterBuilder makes its HeaderFooterWriter for Html, a plain writer otherwise.)
        if (((this.secondaryText != null) || (this.primaryText != null))) {
            if ((this.layoutMode == ToggleMode.Value1)) {
                htmlParser = new StreamChannel(this.secondaryText, this.primaryText, this.layoutMode, false, null);
            }
            else {
                htmlParser = new KeyedReader(this.secondaryText, this.primaryText);
            }
        }

        // The decoded stream is used as it is unless flagFour puts a Tokenizer on top of it.
        SourceNode rawStream = decodeStream;
        if (this.flagFour) {
            StreamChannel contentDecodeHtmlParser = null;
            // The Tokenizer gets the parser only in layout mode Value1. If neither text is set,
            // htmlParser is null and the cast also yields null.
            if ((this.layoutMode == ToggleMode.Value1)) {
                contentDecodeHtmlParser = htmlParser as StreamChannel;
            }
            rawStream = new Tokenizer(decodeStream, contentDecodeHtmlParser, false, this.bufferCapacity);
        }

        // Wraps the output writer. flagFive fills two parameters, and the fields set by
        // WithFontResolver, WithFlagSix and WithInputStream arrive here.
        ConnectionOptions2 internalMessageStream = new ConnectionOptions2(input, this.flagFive, this.flagFive, 72, 78, this.fontResolver, this.flagNine, this.flagThree, this.flagSixOption, this.inputStream);
        ResourceBase to = htmlParser;
        // When the Tokenizer already holds the StreamChannel (Value1 with flagFour), the converter
        // gets no parser, so the parser is attached in only one place.
        if (((this.layoutMode == ToggleMode.Value1) && this.flagFour)) {
            to = null;
        }
        return new WordMarkupConverter(rawStream, internalMessageStream, to, false, false, this.flagEight);
    }

    /// <summary>
    /// Reads from the System.IO.Stream and writes to the BlockStream. The writer uses
    /// fallbackEncoding while useFallbackEncoding is set, and defaultEncoding otherwise. The size
    /// from SetBufferSize reaches the reader through BufferSize().
    /// </summary>
    internal override ParseResult BeginTransform(System.IO.Stream stream, BlockStream onsite) {
        if ((this.fallbackEncoding == null)) {
            throw new System.InvalidOperationException("InputEncodingRequired");
        }

        TokenReaderBase source = new StreamTextReader(stream, false, this.fallbackEncoding, this.primaryFlag, this.maxBytes, this.readChunkSize, this.BufferSize(), this, onsite);
        MarkupWriterBase input = new EncodingStreamWriter(onsite, false, true, (this.useFallbackEncoding ? this.fallbackEncoding : this.defaultEncoding), this.useFallbackEncoding, this, null);
        return this.CreateConverter(source, input);
    }

    /// <summary>
    /// Mirror of BeginTransform: reads from the BlockStream and writes to the System.IO.Stream. The
    /// second constructor arguments are flipped, and the BlockStream goes to the writer rather than
    /// the reader.
    /// </summary>
    internal override ParseResult BeginTransformSource(BlockStream onsite, System.IO.Stream stream) {
        if ((this.fallbackEncoding == null)) {
            throw new System.InvalidOperationException("InputEncodingRequired");
        }

        TokenReaderBase source = new StreamTextReader(onsite, true, this.fallbackEncoding, this.primaryFlag, this.maxBytes, this.readChunkSize, this.BufferSize(), this, null);
        MarkupWriterBase input = new EncodingStreamWriter(stream, true, true, (this.useFallbackEncoding ? this.fallbackEncoding : this.defaultEncoding), this.useFallbackEncoding, this, onsite);
        return this.CreateConverter(source, input);
    }

    /// <summary>
    /// With methods that assign through a guarded property throw in Full mode. Those that assign a
    /// field directly, such as WithFontResolver or WithMaxBytes, skip the check.
    /// </summary>
    internal ExtractionOptions WithPrimaryFlag(bool value) {
        this.PrimaryFlag = value;
        return this;
    }

    internal ExtractionOptions WithSecondaryFlag(bool value) {
        this.SecondaryFlag = value;
        return this;
    }

    internal ExtractionOptions WithPrimaryText(string value) {
        this.PrimaryText = value;
        return this;
    }

    internal ExtractionOptions WithSecondaryText(string value) {
        this.SecondaryText = value;
        return this;
    }

    internal ExtractionOptions WithLayoutMode(ToggleMode mode) {
        this.LayoutMode = mode;
        return this;
    }

    internal ExtractionOptions WithFlagThree(bool value) {
        this.FlagThree = value;
        return this;
    }

    internal ExtractionOptions WithFontResolver(ValidateHandler resolver) {
        this.fontResolver = resolver;
        return this;
    }

    internal ExtractionOptions WithFallbackEncoding(System.Text.Encoding encoding) {
        this.FallbackEncoding = encoding;
        return this;
    }

    /// <summary>
    /// Stores the limit through the base class. BeginTransform and BeginTransformSource read it
    /// back with BufferSize().
    /// </summary>
    internal ExtractionOptions WithCharacterLimit(int size) {
        this.SetBufferSize(size);
        return this;
    }

    internal ExtractionOptions WithFlagFour(bool value) {
        this.FlagFour = value;
        return this;
    }

    internal ExtractionOptions WithEncoding(System.Text.Encoding encoding) {
        this.DefaultEncoding = encoding;
        return this;
    }

    /// <summary>
    /// Lets encodings reported during processing replace the stored ones before the base handler
    /// runs. A value that is not an Encoding makes the cast throw, while null is accepted and
    /// clears the field.
    /// </summary>
    internal override void OnProgress(ExportFormat format, object value) {
        switch (format) {
            case ExportFormat.InputEncoding:
                this.fallbackEncoding = ((System.Text.Encoding)(value));
                break;
            case ExportFormat.OutputEncoding:
                this.defaultEncoding = ((System.Text.Encoding)(value));
                break;
        }
        base.OnProgress(format, value);
    }

    internal ExtractionOptions WithInputStream(System.IO.Stream stream) {
        this.inputStream = stream;
        return this;
    }

    internal ExtractionOptions WithBufferCapacity(int size) {
        this.bufferCapacity = size;
        return this;
    }

    internal ExtractionOptions WithReadChunkSize(int size) {
        this.readChunkSize = size;
        return this;
    }

    internal ExtractionOptions WithMaxCount(int count) {
        this.maxCount = count;
        return this;
    }

    internal ExtractionOptions WithMaxBytes(int size) {
        this.maxBytes = size;
        return this;
    }

    internal ExtractionOptions WithMinLength(int length) {
        this.minLength = length;
        return this;
    }

    /// <summary>
    /// Assigns flagFiveOption, which is a separate field from the FlagFive property; WithFlagTen is
    /// the method that sets FlagFive.
    /// </summary>
    internal ExtractionOptions WithFlagFive(bool value) {
        this.flagFiveOption = value;
        return this;
    }

    internal ExtractionOptions WithTimeout(int timeout) {
        this.timeout = timeout;
        return this;
    }

    internal ExtractionOptions WithOutputStream(System.IO.Stream stream) {
        this.outputStream = stream;
        return this;
    }

    /// <summary>
    /// Assigns flagSixOption, the value passed to ConnectionOptions2. WithFlagEleven instead sets
    /// the guarded FlagSix property.
    /// </summary>
    internal ExtractionOptions WithFlagSix(bool value) {
        this.flagSixOption = value;
        return this;
    }

    internal ExtractionOptions WithFlagSeven(bool value) {
        this.flagSeven = value;
        return this;
    }

    internal ExtractionOptions WithPageNumber(int page) {
        this.pageNumber = page;
        return this;
    }

    internal ExtractionOptions WithSourceStream(System.IO.Stream stream) {
        this.sourceStream = stream;
        return this;
    }

    internal ExtractionOptions WithFlagEight(bool value) {
        this.flagEight = value;
        return this;
    }

    internal ExtractionOptions WithFlagNine(bool value) {
        this.flagNine = value;
        return this;
    }

    /// <summary>
    /// Goes through the guarded FlagFive setter, so it throws in Full mode. That value fills both
    /// flagFive arguments of ConnectionOptions2.
    /// </summary>
    internal ExtractionOptions WithFlagTen(bool value) {
        this.FlagFive = value;
        return this;
    }

    internal ExtractionOptions WithFlagEleven(bool value) {
        this.FlagSix = value;
        return this;
    }



    internal bool PrimaryFlag {
        get {
            return this.primaryFlag;
        }
        set {
            this.primaryFlag = value;
        }
    }



    internal bool SecondaryFlag {
        get {
            return this.secondaryFlag;
        }
        set {
            this.secondaryFlag = value;
        }
    }



    /// <summary>
    /// The text setters are guarded, because in Full mode CreateConverter never builds the parser
    /// that consumes them.
    /// </summary>
    internal string PrimaryText {
        get {
            return this.primaryText;
        }
        set {
            this.EnsureNotTextExtraction();
            this.primaryText = value;
        }
    }



    internal string SecondaryText {
        get {
            return this.secondaryText;
        }
        set {
            this.EnsureNotTextExtraction();
            this.secondaryText = value;
        }
    }



    internal ToggleMode LayoutMode {
        get {
            return this.layoutMode;
        }
        set {
            this.EnsureNotTextExtraction();
            this.layoutMode = value;
        }
    }



    /// <summary>
    /// Turning this on also turns flagNine on; turning it off leaves flagNine unchanged. For
    /// example, WithFlagNine(false) followed by WithFlagThree(true) ends with flagNine true.
    /// </summary>
    internal bool FlagThree {
        get {
            return this.flagThree;
        }
        set {
            this.EnsureNotTextExtraction();
            this.flagThree = value;
            if (value) {
                this.flagNine = true;
            }
        }
    }



    /// <summary>
    /// Unguarded, and required: both Begin methods throw InvalidOperationException while this is
    /// null.
    /// </summary>
    internal System.Text.Encoding FallbackEncoding {
        get {
            return this.fallbackEncoding;
        }
        set {
            this.fallbackEncoding = value;
        }
    }



    internal bool FlagFour {
        get {
            return this.flagFour;
        }
        set {
            this.EnsureNotTextExtraction();
            this.flagFour = value;
        }
    }



    /// <summary>
    /// A non-null value clears useFallbackEncoding, so writers use this encoding. Setting null
    /// switches writers back to fallbackEncoding.
    /// </summary>
    internal System.Text.Encoding DefaultEncoding {
        get {
            return this.defaultEncoding;
        }
        set {
            this.defaultEncoding = value;
            this.useFallbackEncoding = (value == null);
        }
    }



    /// <summary>
    /// Read-only; the access level is fixed when the instance is constructed.
    /// </summary>
    private AccessLevel4 AccessLevel {
        get {
            return this.accessLevel;
        }
    }



    /// <summary>
    /// Guarded like the text settings, so it cannot change once the access level is Full.
    /// </summary>
    internal bool FlagFive {
        get {
            return this.flagFive;
        }
        set {
            this.EnsureNotTextExtraction();
            this.flagFive = value;
        }
    }



    internal bool FlagSix {
        get {
            return this.flagSix;
        }
        set {
            this.EnsureNotTextExtraction();
            this.flagSix = value;
        }
    }
}
