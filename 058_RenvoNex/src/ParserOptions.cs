using System.IO;
using System.Text;

internal class ParserOptions : StreamCopier
{
	private bool autoDetect;
	private bool strictMode;
	private ValueChangedHandler streamSource;
	private string subject;
	private ToggleMode sourceInfo;
	private string contentType;
	private int bufferSize;
	private bool sourceChanged;
	private Encoding encoding;
	private bool useDefaultEncoding;
	private bool allowPartial;
	private bool ignoreErrors;
	private RetryPolicy2 parseMode;
	private int maxLines;
	private bool trimWhitespace;
	private bool normalizeSpacing;
	private int chunkSize;
	private int headerLimit;
	private int lineLimit;
	private bool disableDecoding;
	private bool skipBlankLines;
	private bool decodeHeaders;
	private bool keepRawText;

	internal ParserOptions()
	{
		autoDetect = true;
		bufferSize = 32768;
		useDefaultEncoding = true;
		maxLines = -1;
		trimWhitespace = true;
		chunkSize = 4096;
		headerLimit = 64;
		lineLimit = 512;
		skipBlankLines = true;
		decodeHeaders = true;
		keepRawText = true;
	}

	/// <summary>
	/// Uses the same defaults but keeps the given encoding and turns off the default-encoding
	/// choice, so BeginTransform passes textEncoding even when it is null.
	/// </summary>
	internal ParserOptions(Encoding textEncoding)
	{
		autoDetect = true;
		bufferSize = 32768;
		useDefaultEncoding = true;
		maxLines = -1;
		trimWhitespace = true;
		chunkSize = 4096;
		headerLimit = 64;
		lineLimit = 512;
		skipBlankLines = true;
		decodeHeaders = true;
		keepRawText = true;
		encoding = textEncoding;
		useDefaultEncoding = false;
	}

	internal ParseResult ParseStream(RetryPolicy2 mode, BlockDecoder decoder, MarkupWriterBase writer)
	{
		// Storing the mode here is what IsAppendMode and IsParseModeMode report afterwards.
		parseMode = mode;
		StreamChannel channel = null;
		if (mode != RetryPolicy2.Html)
		{
			if (subject != null || contentType != null)
			{
				channel = new StreamChannel(subject, contentType, sourceInfo, strictMode, streamSource);
			}
			DecoderContext context = new DecoderContext(writer, strictMode, !disableDecoding);
			return new BytecodeCompiler(decoder, new HtmlWriter(context, channel, allowPartial, strictMode, streamSource), null, false);
		}
		if (subject != null || contentType != null)
		{
			channel = new StreamChannel(subject, contentType, sourceInfo, strictMode, streamSource);
			sourceChanged = true;
		}
		// sourceChanged is a field that only SetSourceChanged or WithAutoDetect clear, so once set
		// here, later calls also take the tokenizer path.
		if (strictMode || allowPartial || streamSource != null)
		{
			sourceChanged = true;
		}
		ByteSource2 source = new ByteSource2(decoder, bufferSize);
		SourceNode node;
		// With sourceChanged, the BufferedReader is wrapped in a Tokenizer. Decoding in the
		// DecoderContext is enabled only on this path, and only if disableDecoding is false.
		if (sourceChanged)
		{
			BufferedReader reader = new BufferedReader(source, false, false, lineLimit, headerLimit);
			node = new Tokenizer(reader, channel, streamSource != null, chunkSize);
		}
		else
		{
			node = new BufferedReader(source, false, false, lineLimit, headerLimit);
		}
		// The user-name flag is false whenever no channel was built, that is, when neither subject
		// nor content type is set.
		return new Parser(node, new DecoderContext(writer, strictMode, sourceChanged && !disableDecoding), false, allowPartial, strictMode, streamSource, keepRawText, channel != null && channel.HasUserName(), trimWhitespace, normalizeSpacing, maxLines, ignoreErrors);
	}

	private ParseResult Parse(Stream input, bool fromSource, MarkupWriterBase writer, IRefreshable refreshable)
	{
		leaveOpen = true;
		if (autoDetect)
		{
			BlockReadStream blockStream = input as BlockReadStream;
			// Only a block stream that is untouched (BytesRead 0), read in the non-source
			// direction, and that has a window and an inner stream is reused. Setting BytesRead to
			// int.MaxValue makes a second Parse on the same stream fail this test and take the
			// FallbackReader path.
			if (!fromSource && blockStream != null && blockStream.Window != null && blockStream.BytesRead == 0 && blockStream.InnerStream != null)
			{
				blockStream.BytesRead = int.MaxValue;
				BlockDecoder blockDecoder = new BlockDecoder(blockStream.InnerStream, BufferSize(), refreshable, blockStream.Window);
				return ParseStream(blockStream.State(), blockDecoder, writer);
			}
			return new FallbackReader(new BlockDecoder(input, fromSource, BufferSize(), refreshable), writer, this);
		}
		// With auto-detection off, this builds the same chain as the non-Html branch of
		// ParseStream. It sizes the decoder with the inherited BufferSize() rather than the
		// bufferSize field.
		BlockDecoder decoder = new BlockDecoder(input, fromSource, BufferSize(), refreshable);
		StreamChannel channel = null;
		if (subject != null || contentType != null)
		{
			channel = new StreamChannel(subject, contentType, sourceInfo, strictMode, streamSource);
		}
		DecoderContext context = new DecoderContext(writer, strictMode, !disableDecoding);
		return new BytecodeCompiler(decoder, new HtmlWriter(context, channel, allowPartial, strictMode, streamSource), null, false);
	}

	internal override ParseResult BeginTransform(Stream input, BlockStream output)
	{
		// Without an explicit encoding this falls back to code page 1252, and useDefaultEncoding
		// is handed to the writer as well.
		Encoding textEncoding = useDefaultEncoding ? System.Text.Encoding.GetEncoding(1252) : encoding;
		MarkupWriterBase writer = new EncodingStreamWriter(output, false, false, textEncoding, useDefaultEncoding, this, null);
		return Parse(input, false, writer, output);
	}

	internal override ParseResult BeginTransformSource(BlockStream input, Stream output)
	{
		Encoding textEncoding = useDefaultEncoding ? System.Text.Encoding.GetEncoding(1252) : encoding;
		// Source direction: the writer gets true as its second argument and the input stream as
		// its last, and no refreshable is passed on.
		MarkupWriterBase writer = new EncodingStreamWriter(output, true, false, textEncoding, useDefaultEncoding, this, input);
		return Parse(input, true, writer, null);
	}

	internal ParserOptions WithStrictMode(bool value)
	{
		SetStrictMode(value);
		return this;
	}

	internal ParserOptions WithContentType(string value)
	{
		SetContentType(value);
		return this;
	}

	internal ParserOptions WithSubject(string value)
	{
		Subject(value);
		return this;
	}

	internal ParserOptions WithSourceInfo(ToggleMode value)
	{
		SetSourceInfo(value);
		return this;
	}

	internal ParserOptions WithStreamSource(ValueChangedHandler value)
	{
		SetStreamSource(value);
		return this;
	}

	internal ParserOptions WithBufferSize(int value)
	{
		SetBufferSize(value);
		return this;
	}

	/// <summary>
	/// Sets the field that ByteSource2 in ParseStream reads, while WithBufferSize goes through the
	/// inherited SetBufferSize.
	/// </summary>
	internal ParserOptions WithBufferSize2(int value)
	{
		bufferSize = value;
		return this;
	}

	/// <summary>
	/// This sets sourceChanged, not autoDetect. SetAutoDetect is the method that changes
	/// autoDetect.
	/// </summary>
	internal ParserOptions WithAutoDetect(bool value)
	{
		SetSourceChanged(value);
		return this;
	}

	internal ParserOptions WithEncoding(Encoding value)
	{
		SetEncoding(value);
		return this;
	}

	internal ParserOptions WithIgnoreErrors(bool value)
	{
		ignoreErrors = value;
		return this;
	}

	/// <summary>
	/// Unlike SetEncoding, an Encoding update leaves useDefaultEncoding unchanged, so it takes
	/// effect in BeginTransform only if a specific encoding was already chosen.
	/// </summary>
	internal override void OnProgress(ExportFormat format, object value)
	{
		switch (format)
		{
		case ExportFormat.Encoding:
			encoding = (Encoding)value;
			break;
		case ExportFormat.RtfEncapsulation:
			parseMode = (RetryPolicy2)value;
			break;
		}
		base.OnProgress(format, value);
	}

	internal ParserOptions WithMaxLines(int value)
	{
		maxLines = value;
		return this;
	}

	internal bool IsParseModeMode()
	{
		return parseMode == RetryPolicy2.Text;
	}

	internal bool AutoDetect()
	{
		return autoDetect;
	}

	internal void SetAutoDetect(bool value)
	{
		autoDetect = value;
	}

	internal bool IsAppendMode()
	{
		return parseMode == RetryPolicy2.Html;
	}

	internal bool StrictMode()
	{
		return strictMode;
	}

	internal void SetStrictMode(bool value)
	{
		strictMode = value;
	}

	internal string ContentType()
	{
		return contentType;
	}

	internal void SetContentType(string value)
	{
		contentType = value;
	}

	internal string GetSubject()
	{
		return subject;
	}

	internal void Subject(string value)
	{
		subject = value;
	}

	internal ToggleMode SourceInfo()
	{
		return sourceInfo;
	}

	internal void SetSourceInfo(ToggleMode value)
	{
		sourceInfo = value;
	}

	internal ValueChangedHandler StreamSource()
	{
		return streamSource;
	}

	internal void SetStreamSource(ValueChangedHandler value)
	{
		streamSource = value;
	}

	internal int BufferSize2()
	{
		return bufferSize;
	}

	internal void SetBufferSize2(int value)
	{
		bufferSize = value;
	}

	internal bool SourceChanged()
	{
		return sourceChanged;
	}

	internal void SetSourceChanged(bool value)
	{
		sourceChanged = value;
	}

	internal Encoding Encoding()
	{
		return encoding;
	}

	/// <summary>
	/// Passing null switches back to the code page 1252 default.
	/// </summary>
	internal void SetEncoding(Encoding value)
	{
		encoding = value;
		useDefaultEncoding = value == null;
	}

	internal bool AllowPartial()
	{
		return allowPartial;
	}

	internal void SetAllowPartial(bool value)
	{
		allowPartial = value;
	}
}
