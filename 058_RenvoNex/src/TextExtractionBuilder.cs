using System;
using System.IO;
using System.Text;
using RenvoNex.Implementation.IO;
using RenvoNex.Implementation.IO.Plain;

internal class TextExtractionBuilder : StreamCopyBase
{
	private bool includeContent;

	private bool normalizeLineBreaks;

	private bool fallbackToText;

	private bool preserveFormatting;

	private ExtractionCallback callback;

	private string headerTemplate;

	private HeaderFooterNote headerFooterMode;

	private string footerTemplate;

	private Encoding inputEncoding;

	private ExtractionType extractionType;

	private bool includeHeaderFooter;

	private Encoding outputEncoding;

	private bool useInputEncodingForOutput;

	private Stream sourceStream;

	private int readBufferSize;

	private int writeBufferSize;

	private int maxLineLength;

	private int chunkBufferSize;

	private int lineBufferSize;

	private bool allowEmptyLines;

	private int skipCount;

	private Stream fallbackStream;

	private bool keepLinks;

	private bool renderImages;

	private int previewLength;

	private Stream outputStream;

	private bool preserveLineBreaks;

	private bool streamOutput;

	private bool renderHtml;

	/// <summary>
	/// These defaults repeat those in the private constructor, and the two must be kept in step. A
	/// builder made this way uses Normal mode, so the guarded setters are allowed.
	/// </summary>
	public TextExtractionBuilder()
	{
		includeContent = true;
		normalizeLineBreaks = true;
		useInputEncodingForOutput = true;
		fallbackToText = true;
		lineBufferSize = 512;
		renderImages = true;
		allowEmptyLines = true;
		chunkBufferSize = 4096;
		maxLineLength = 64;
		writeBufferSize = 4096;
		readBufferSize = 4096;
		extractionType = ExtractionType.Normal;
	}

	/// <summary>
	/// The mode is fixed here for the builder's lifetime. In Text mode every setter that calls
	/// EnsureNotTextExtraction throws.
	/// </summary>
	private TextExtractionBuilder(ExtractionType extractionType)
	{
		includeContent = true;
		normalizeLineBreaks = true;
		useInputEncodingForOutput = true;
		fallbackToText = true;
		lineBufferSize = 512;
		renderImages = true;
		allowEmptyLines = true;
		chunkBufferSize = 4096;
		maxLineLength = 64;
		writeBufferSize = 4096;
		readBufferSize = 4096;
		this.extractionType = extractionType;
	}

	private void EnsureNotTextExtraction()
	{
		if (extractionType == ExtractionType.Text)
		{
			throw new InvalidOperationException("PropertyNotValidForTextExtractionMode");
		}
	}

	/// <summary>
	/// Text mode returns a plain-text result before any header or footer handling, so those
	/// settings never apply there. UseBuffering is switched on for every extraction built here.
	/// </summary>
	private MessageReader BuildReader(BufferedReaderBase reader, HtmlEscapingWriter writer)
	{
		UseBuffering = true;
		HeaderFooterWriterBase headerFooterWriter = null;
		HtmlTokenizer2 tokenizer = new HtmlTokenizer2(reader, normalizeLineBreaks, false, lineBufferSize, maxLineLength);
		if (extractionType == ExtractionType.Text)
		{
			return new PlainTextResult(tokenizer, writer, outputStream, renderImages, previewLength);
		}
		// Html mode gets an HTML-aware writer and any other mode gets a plain one. If both
		// templates are null, no header or footer writer exists.
		if (headerTemplate != null || footerTemplate != null)
		{
			if (headerFooterMode == HeaderFooterNote.Html)
			{
				headerFooterWriter = new HeaderFooterWriter(headerTemplate, footerTemplate, headerFooterMode, false, null);
			}
			else
			{
				headerFooterWriter = new PlainBodyWriter(headerTemplate, footerTemplate);
			}
		}
		ContentWriter3 content = tokenizer;
		// When the header and footer are embedded, the writer is handed to BodyWriter2 only in
		// Html mode; in other modes BodyWriter2 receives null.
		if (includeHeaderFooter)
		{
			HeaderFooterWriter htmlHeaderFooter = null;
			if (headerFooterMode == HeaderFooterNote.Html)
			{
				htmlHeaderFooter = headerFooterWriter as HeaderFooterWriter;
			}
			content = new BodyWriter2(tokenizer, htmlHeaderFooter, false, readBufferSize);
		}
		HtmlBodyConverter converter = new HtmlBodyConverter(writer, renderHtml, renderHtml, 72, 78, callback, fallbackToText, preserveFormatting, keepLinks, sourceStream);
		// The header and footer go to the pipeline as trailing output unless they are already
		// embedded in Html mode, so they are never written twice.
		HeaderFooterWriterBase trailingWriter = null;
		if (headerFooterMode != HeaderFooterNote.Html || !includeHeaderFooter)
		{
			trailingWriter = headerFooterWriter;
		}
		return new ExtractionPipeline(content, converter, trailingWriter, false, false, preserveLineBreaks);
	}

	/// <summary>
	/// Input encoding is required. Output uses the input encoding unless an output encoding was set
	/// through OutputEncoding.
	/// </summary>
	internal override MessageReader ExtractFromStream(Stream source, ContentDescriptor target)
	{
		if (inputEncoding == null)
		{
			throw new InvalidOperationException("InputEncodingRequired");
		}
		// The second argument is false here, and true in ExtractFromSource, where the roles of
		// stream and descriptor are swapped.
		BufferedReaderBase reader = new DecodingTextReader(source, false, inputEncoding, includeContent, chunkBufferSize, writeBufferSize, GetBufferSize(), this, target);
		HtmlEscapingWriter writer = new EncodingStreamWriter(target, false, true, useInputEncodingForOutput ? inputEncoding : outputEncoding, useInputEncodingForOutput, this, null);
		return BuildReader(reader, writer);
	}

	/// <summary>
	/// This mirrors ExtractFromStream with source and target reversed, and the source descriptor is
	/// passed to the writer. It has the same input-encoding precondition.
	/// </summary>
	internal override MessageReader ExtractFromSource(ContentDescriptor source, Stream target)
	{
		if (inputEncoding == null)
		{
			throw new InvalidOperationException("InputEncodingRequired");
		}
		BufferedReaderBase reader = new DecodingTextReader(source, true, inputEncoding, includeContent, chunkBufferSize, writeBufferSize, GetBufferSize(), this, null);
		HtmlEscapingWriter writer = new EncodingStreamWriter(target, true, true, useInputEncodingForOutput ? inputEncoding : outputEncoding, useInputEncodingForOutput, this, source);
		return BuildReader(reader, writer);
	}

	internal TextExtractionBuilder WithIncludeContent(bool value)
	{
		IncludeContent = value;
		return this;
	}

	internal TextExtractionBuilder WithTrimWhitespace(bool value)
	{
		NormalizeLineBreaks = value;
		return this;
	}

	internal TextExtractionBuilder WithFooterTemplate(string value)
	{
		FooterTemplate = value;
		return this;
	}

	internal TextExtractionBuilder WithHeaderTemplate(string value)
	{
		HeaderTemplate = value;
		return this;
	}

	internal TextExtractionBuilder WithHeaderFooterMode(HeaderFooterNote value)
	{
		HeaderFooterMode = value;
		return this;
	}

	internal TextExtractionBuilder WithPreserveFormatting(bool value)
	{
		PreserveFormatting = value;
		return this;
	}

	internal TextExtractionBuilder WithCallback(ExtractionCallback value)
	{
		callback = value;
		return this;
	}

	internal TextExtractionBuilder WithInputEncoding(Encoding value)
	{
		InputEncoding = value;
		return this;
	}

	internal TextExtractionBuilder WithFlushThreshold(int value)
	{
		SetBufferSize(value);
		return this;
	}

	internal TextExtractionBuilder WithIncludeHeaderFooter(bool value)
	{
		IncludeHeaderFooter = value;
		return this;
	}

	internal TextExtractionBuilder WithOutputEncoding(Encoding value)
	{
		OutputEncoding = value;
		return this;
	}

	/// <summary>
	/// Unlike the OutputEncoding property, this sets the field directly and leaves
	/// useInputEncodingForOutput unchanged. The base class still receives every parameter.
	/// </summary>
	internal override void SetParameter(ParameterNames name, object value)
	{
		switch (name)
		{
		case ParameterNames.InputEncoding:
			inputEncoding = (Encoding)value;
			break;
		case ParameterNames.OutputEncoding:
			outputEncoding = (Encoding)value;
			break;
		}
		base.ApplyParameter(name, value);
	}

	internal TextExtractionBuilder WithSourceStream(Stream value)
	{
		sourceStream = value;
		return this;
	}

	internal TextExtractionBuilder WithReadBufferSize(int value)
	{
		readBufferSize = value;
		return this;
	}

	internal TextExtractionBuilder WithWriteBufferSize(int value)
	{
		writeBufferSize = value;
		return this;
	}

	internal TextExtractionBuilder WithMaxLineLength(int value)
	{
		maxLineLength = value;
		return this;
	}

	internal TextExtractionBuilder WithChunkBufferSize(int value)
	{
		chunkBufferSize = value;
		return this;
	}

	internal TextExtractionBuilder WithLineBufferSize(int value)
	{
		lineBufferSize = value;
		return this;
	}

	internal TextExtractionBuilder WithAllowEmptyLines(bool value)
	{
		allowEmptyLines = value;
		return this;
	}

	internal TextExtractionBuilder WithSkipCount(int value)
	{
		skipCount = value;
		return this;
	}

	internal TextExtractionBuilder WithFallbackStream(Stream value)
	{
		fallbackStream = value;
		return this;
	}

	internal TextExtractionBuilder WithKeepLinks(bool value)
	{
		keepLinks = value;
		return this;
	}

	internal TextExtractionBuilder WithRenderImages(bool value)
	{
		renderImages = value;
		return this;
	}

	internal TextExtractionBuilder WithPreviewLength(int value)
	{
		previewLength = value;
		return this;
	}

	internal TextExtractionBuilder WithOutputStream(Stream value)
	{
		outputStream = value;
		return this;
	}

	internal TextExtractionBuilder WithPreserveLineBreaks(bool value)
	{
		preserveLineBreaks = value;
		return this;
	}

	internal TextExtractionBuilder WithFallbackToText(bool value)
	{
		fallbackToText = value;
		return this;
	}

	internal TextExtractionBuilder WithRenderHtml(bool value)
	{
		RenderHtml = value;
		return this;
	}

	internal TextExtractionBuilder WithStreamOutput(bool value)
	{
		StreamOutput = value;
		return this;
	}

	internal bool IncludeContent
	{
		get
		{
			return includeContent;
		}
		set
		{
			includeContent = value;
		}
	}

	internal bool NormalizeLineBreaks
	{
		get
		{
			return normalizeLineBreaks;
		}
		set
		{
			normalizeLineBreaks = value;
		}
	}

	internal string FooterTemplate
	{
		get
		{
			return footerTemplate;
		}
		set
		{
			EnsureNotTextExtraction();
			footerTemplate = value;
		}
	}

	internal string HeaderTemplate
	{
		get
		{
			return headerTemplate;
		}
		set
		{
			EnsureNotTextExtraction();
			headerTemplate = value;
		}
	}

	internal HeaderFooterNote HeaderFooterMode
	{
		get
		{
			return headerFooterMode;
		}
		set
		{
			EnsureNotTextExtraction();
			headerFooterMode = value;
		}
	}

	internal bool PreserveFormatting
	{
		get
		{
			return preserveFormatting;
		}
		set
		{
			// Turning formatting on forces fallbackToText to true. A later call to
			// WithFallbackToText(false) clears it again, so the order of calls matters.
			EnsureNotTextExtraction();
			preserveFormatting = value;
			if (value)
			{
				fallbackToText = true;
			}
		}
	}

	internal Encoding InputEncoding
	{
		get
		{
			return inputEncoding;
		}
		set
		{
			inputEncoding = value;
		}
	}

	internal bool IncludeHeaderFooter
	{
		get
		{
			return includeHeaderFooter;
		}
		set
		{
			EnsureNotTextExtraction();
			includeHeaderFooter = value;
		}
	}

	internal Encoding OutputEncoding
	{
		get
		{
			return outputEncoding;
		}
		set
		{
			outputEncoding = value;
			// Setting null sends output back to the input encoding, and any non-null value is used
			// as given.
			useInputEncodingForOutput = value == null;
		}
	}

	private ExtractionType ExtractionMode
	{
		get
		{
			return extractionType;
		}
	}

	internal bool RenderHtml
	{
		get
		{
			return renderHtml;
		}
		set
		{
			EnsureNotTextExtraction();
			renderHtml = value;
		}
	}

	internal bool StreamOutput
	{
		get
		{
			return streamOutput;
		}
		set
		{
			EnsureNotTextExtraction();
			streamOutput = value;
		}
	}
}
