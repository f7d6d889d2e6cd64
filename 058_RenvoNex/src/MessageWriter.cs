/*
 * Assembles a chain of readers that moves message content between a Stream and a
 * ContentDescriptor. Fluent setters and properties store settings in fields. Each Transform
 * overload picks which side is the stream, then CreateReader stacks tokenizer, body writer and
 * document reader using those fields. Settings therefore have to be made before Transform is
 * called.
 */
using System.IO;
using RenvoNex.Implementation.Collections;
using RenvoNex.Implementation.IO;
internal partial class MessageWriter : StreamCopyBase
{
	/// <summary>
	/// Builds the chain from the inside out: A_0 feeds HtmlTokenizer2, BodyWriter2 wraps that
	/// tokenizer, and HtmlDocumentReader pairs the body writer with the sink A_1.
	/// </summary>
	private MessageReader CreateReader(BufferedReaderBase A_0, HtmlTokenSource A_1)
	{
		// This runs on every call, so any earlier UseBuffering value is replaced by true.
		UseBuffering = true;
		HeaderFooterWriter parser = null;
		// The header/footer writer is created only when at least one text is set; if both are
		// null, BodyWriter2 receives a null parser.
		if (headerText != null || footerText != null)
		{
			parser = new HeaderFooterWriter(headerText, footerText, note, false, null);
		}
		HtmlTokenizer2 inputStream = new HtmlTokenizer2(A_0, normalize, false, chunkSize2, lineLength);
		return new HtmlDocumentReader(new BodyWriter2(inputStream, parser, false, bufferSize2), A_1, false);
	}

	internal override MessageReader Transform(Stream A_0, ContentDescriptor A_1)
	{
		// Here the stream is the source: the reader wraps A_0, and the sink is built on the
		// descriptor.
		BufferedReaderBase msgIn = new DecodingTextReader(A_0, false, textEncoding, allowFolding, writeBufferSize, readBufferSize, GetBufferSize(), this, A_1);
		HtmlTokenSource storageIn = new StreamMessageSink(A_1, false, true, this, null, profile, outputStream);
		return CreateReader(msgIn, storageIn);
	}

	internal override MessageReader Transform(ContentDescriptor A_0, Stream A_1)
	{
		// Mirrors the other overload: the reader takes the descriptor, the sink writes to A_1, and
		// the descriptor goes to the sink rather than to the reader.
		BufferedReaderBase msgIn = new DecodingTextReader(A_0, true, textEncoding, allowFolding, writeBufferSize, readBufferSize, GetBufferSize(), this, null);
		HtmlTokenSource storageIn = new StreamMessageSink(A_1, true, true, this, A_0, profile, outputStream);
		return CreateReader(msgIn, storageIn);
	}

	internal MessageWriter SetFolding(bool value)
	{
		AllowFolding = value;
		return this;
	}

	internal MessageWriter SetNormalize(bool value)
	{
		Normalize = value;
		return this;
	}

	internal MessageWriter SetFooterText(string text)
	{
		FooterText = text;
		return this;
	}

	internal MessageWriter SetHeaderText(string text)
	{
		HeaderText = text;
		return this;
	}

	internal MessageWriter SetNote(HeaderFooterNote fnHeaderFooterNote)
	{
		Note = fnHeaderFooterNote;
		return this;
	}

	internal MessageWriter SetProfile(ExtractionCallback callback)
	{
		profile = callback;
		return this;
	}

	internal MessageWriter SetTextEncoding(System.Text.Encoding value)
	{
		TextEncoding = value;
		return this;
	}

	/// <summary>
	/// The value is passed on to the base SetBufferSize and is not stored in a field here.
	/// </summary>
	internal MessageWriter SetMode(int value)
	{
		SetBufferSize(value);
		return this;
	}

	internal override void ApplyParameter(ParameterNames A_0, object A_1)
	{
		// The encoding is copied into the field before the base handles it, so later Transform
		// calls use it; a non-Encoding value makes the cast throw.
		if (A_0 == ParameterNames.Encoding)
		{
			textEncoding = (System.Text.Encoding)A_1;
		}
		base.ApplyParameter(A_0, A_1);
	}

	internal MessageWriter SetOutputStream(Stream A_0)
	{
		outputStream = A_0;
		return this;
	}

	internal MessageWriter SetBufferSize2(int A_0)
	{
		bufferSize2 = A_0;
		return this;
	}

	internal MessageWriter SetReadBufferSize(int A_0)
	{
		readBufferSize = A_0;
		return this;
	}

	internal MessageWriter SetLineLength(int A_0)
	{
		lineLength = A_0;
		return this;
	}

	internal MessageWriter SetWriteBufferSize(int A_0)
	{
		writeBufferSize = A_0;
		return this;
	}

	internal MessageWriter SetChunkSize2(int A_0)
	{
		chunkSize2 = A_0;
		return this;
	}

	internal MessageWriter SetKeepOpen(bool A_0)
	{
		keepOpen = A_0;
		return this;
	}

	internal MessageWriter SetCapacity(int A_0)
	{
		capacity = A_0;
		return this;
	}

	internal MessageWriter SetInputStream(Stream A_0)
	{
		inputStream = A_0;
		return this;
	}

	internal MessageWriter SetSkipBlankLines(bool A_0)
	{
		skipBlankLines = A_0;
		return this;
	}

	internal MessageWriter SetThreshold(int A_0)
	{
		threshold = A_0;
		return this;
	}

	internal MessageWriter SetSourceStream(Stream A_0)
	{
		sourceStream = A_0;
		return this;
	}

	internal bool AllowFolding
	{
		get
		{
			return allowFolding;
		}
		set
		{
			allowFolding = value;
		}
	}

	internal bool Normalize
	{
		get
		{
			return normalize;
		}
		set
		{
			normalize = value;
		}
	}

	internal string FooterText
	{
		get
		{
			return footerText;
		}
		set
		{
			footerText = value;
		}
	}

	internal string HeaderText
	{
		get
		{
			return headerText;
		}
		set
		{
			headerText = value;
		}
	}

	internal HeaderFooterNote Note
	{
		get
		{
			return note;
		}
		set
		{
			note = value;
		}
	}

	internal System.Text.Encoding TextEncoding
	{
		get
		{
			return textEncoding;
		}
		set
		{
			textEncoding = value;
		}
	}

	/// <summary>
	/// Header, footer, capacity and threshold keep their type defaults until a setter changes them.
	/// </summary>
	public MessageWriter()
	{
		allowFolding = true;
		normalize = true;
		bufferSize2 = 4096;
		readBufferSize = 4096;
		lineLength = 64;
		writeBufferSize = 4096;
		chunkSize2 = 512;
		keepOpen = true;
		skipBlankLines = true;
	}
}
