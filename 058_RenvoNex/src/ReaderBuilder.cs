using System;
using System.IO;
using System.Text;

internal partial class ReaderBuilder : StreamCopier
{
	/// <summary>
	/// Defaults: encoding detection on, output reuses the input encoding, read-ahead on, and a
	/// buffer size of 512.
	/// </summary>
	public ReaderBuilder()
	{
		yfs = true;
		yga = true;
		ygd = 512;
		yge = true;
	}

	private ParseResult CreateResult(TokenReaderBase reader, MarkupWriterBase writer)
	{
		BufferState bufferState;
		DecoderContext decoderContext;
		// Set before any resource is built, so every result made here leaves the underlying
		// streams open.
		leaveOpen = true;
		ResourceBase resource = null;
		// A resource is built only when a path or key is given; Enabled mode takes the stream
		// channel, any other mode the keyed reader.
		if (yfv != null || yfx != null)
		{
			if (yfw == ToggleMode.Value1)
			{
				resource = new StreamChannel(yfv, yfx, yfw, yft, yfu);
			}
			else
			{
				resource = new KeyedReader(yfv, yfx);
			}
		}
		bufferState = new BufferState(reader, ygi, ygh, ygd);
		decoderContext = new DecoderContext(writer, yft, false);
		// Only one of the two resource kinds reaches the pump; the other slot gets null, chosen by
		// the same Mode test as above.
		return new PacketPump(
			bufferState,
			new HtmlWriter(decoderContext, yfw == ToggleMode.Value1 ? resource as StreamChannel : null, ygb, yft, yfu),
			yfw == ToggleMode.Value1 ? null : resource as KeyedReader,
			ygg,
			yge,
			ygf);
	}

	internal override ParseResult BeginTransform(Stream input, BlockStream output)
	{
		// Both Build overloads need an input encoding; nothing falls back when it is unset.
		if (yfy == null)
		{
			throw new InvalidOperationException("InputEncodingRequired");
		}
		TokenReaderBase reader = new StreamTextReader(input, false, yfy, yfs, 4096, 0, BufferSize(), this, output);
		// While yga is true the output is written in the input encoding, so yfz is ignored.
		MarkupWriterBase writer = new EncodingStreamWriter(output, false, true, yga ? yfy : yfz, yga, this, null);
		return CreateResult(reader, writer);
	}

	internal override ParseResult BeginTransformSource(BlockStream input, Stream output)
	{
		if (yfy == null)
		{
			throw new InvalidOperationException("InputEncodingRequired");
		}
		TokenReaderBase reader = new StreamTextReader(input, true, yfy, yfs, 4096, 0, BufferSize(), this, null);
		MarkupWriterBase writer = new EncodingStreamWriter(output, true, true, yga ? yfy : yfz, yga, this, input);
		return CreateResult(reader, writer);
	}

	internal ReaderBuilder WithDetectEncoding(bool value)
	{
		DetectEncoding = value;
		return this;
	}

	internal ReaderBuilder WithKey(string value)
	{
		Key = value;
		return this;
	}

	internal ReaderBuilder WithPath(string value)
	{
		Path = value;
		return this;
	}

	internal ReaderBuilder WithMode(ToggleMode value)
	{
		Mode = value;
		return this;
	}

	internal ReaderBuilder WithEncoding(Encoding value)
	{
		DefaultEncoding = value;
		return this;
	}

	internal ReaderBuilder WithMaxLength(int value)
	{
		// This sets the base buffer size, not ygd; WithBufferSize sets ygd.
		SetBufferSize(value);
		return this;
	}

	internal ReaderBuilder WithFallbackEncoding(Encoding value)
	{
		FallbackEncoding = value;
		return this;
	}

	internal override void OnProgress(ExportFormat option, object value)
	{
		switch (option)
		{
			case ExportFormat.InputEncoding:
				// A value of another type throws InvalidCastException here, before the base class
				// is notified.
				yfy = (Encoding)value;
				break;
			case ExportFormat.OutputEncoding:
				yfz = (Encoding)value;
				break;
		}
		// Every option, including ones not handled above, is passed on to the base class.
		base.OnProgress(option, value);
	}

	/// <summary>
	/// The value is dropped; IgnoreErrors stays as it was.
	/// </summary>
	internal ReaderBuilder WithIgnoreErrors(bool value)
	{
		return this;
	}

	internal ReaderBuilder WithInput(Stream value)
	{
		ygc = value;
		return this;
	}

	internal ReaderBuilder WithBufferSize(int value)
	{
		ygd = value;
		return this;
	}

	internal ReaderBuilder WithReadAhead(bool value)
	{
		yge = value;
		return this;
	}

	internal ReaderBuilder WithCapacity(int value)
	{
		ygf = value;
		return this;
	}

	internal ReaderBuilder WithBaseStream(Stream value)
	{
		ygg = value;
		return this;
	}

	internal ReaderBuilder WithAutoFlush(bool value)
	{
		AutoFlush = value;
		return this;
	}

	internal ReaderBuilder WithSkipHeader(bool value)
	{
		SkipHeader = value;
		return this;
	}

	internal bool DetectEncoding
	{
		get { return yfs; }
		set { yfs = value; }
	}

	internal bool IgnoreErrors
	{
		get { return yft; }
		set { yft = value; }
	}

	internal string Key
	{
		get { return yfx; }
		set { yfx = value; }
	}

	internal string Path
	{
		get { return yfv; }
		set { yfv = value; }
	}

	internal ToggleMode Mode
	{
		get { return yfw; }
		set { yfw = value; }
	}

	private ValueChangedHandler ChangeHandler
	{
		get { return yfu; }
		set { yfu = value; }
	}

	internal Encoding DefaultEncoding
	{
		get { return yfy; }
		set { yfy = value; }
	}

	internal Encoding FallbackEncoding
	{
		get { return yfz; }
		set
		{
			yfz = value;
			// Setting a fallback turns off reuse of the input encoding; setting null turns it back
			// on.
			yga = value == null;
		}
	}

	internal bool Validate
	{
		get { return ygb; }
		set { ygb = value; }
	}

	internal bool AutoFlush
	{
		get { return ygi; }
		set { ygi = value; }
	}

	internal bool SkipHeader
	{
		get { return ygh; }
		set { ygh = value; }
	}
}
