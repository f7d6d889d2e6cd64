/*
 * Configures and assembles a reading pipeline through fluent setters, each of which stores one
 * field and returns the builder for chaining. The two ApplyFilter overloads build a scanner and a
 * walker for one of two directions, stream into sink or sink out to stream, and pass both to
 * Build. Build wraps the scanner in a TokenReader and may add a resource chosen by file path,
 * password and mode. Setters only take effect if called before ApplyFilter, because Build reads
 * the fields at that moment.
 */
using System.IO;
using System.Text;

internal partial class ReaderBuilder : StreamCopier
{
	private RtfConversionStep Build(TextScanner scanner, NodeWalker walker)
	{
		// Set on every build, so each pipeline produced here buffers no matter what was set
		// earlier.
		UseBuffering = true;
		ResourceBase resource = null;
		// With both path and password null, resource stays null and the pipeline is built without
		// one.
		if (filePath != null || password != null)
		{
			// Only CBC mode passes the mode on to BinaryPackageWriter; any other mode picks
			// BufferedStreamReader2, which gets just path and password.
			if (mode == BooleanToggle.CBC)
			{
				resource = new BinaryPackageWriter(filePath, password, mode, false, null);
			}
			else
			{
				resource = new BufferedStreamReader2(filePath, password);
			}
		}
		return new ReaderPipeline(new TokenReader(scanner, leaveOpen, isAsync, blockSize), walker, resource, outputStream, checksum, bufferSize);
	}

	internal override RtfConversionStep ApplyFilter(Stream input, ByteSink sink)
	{
		// Stream-to-sink direction: the scanner reads the input stream and the walker writes into
		// the sink.
		TextScanner scanner = new BufferedTextReader(input, false, encoding, detectEncoding, 4096, 0, GetReadBufferSize(), this, sink);
		NodeWalker walker = new StreamContext(sink, false, false, this, (IFlushListener)null, (Cache)null, inputStream);
		return Build(scanner, walker);
	}

	internal override RtfConversionStep ApplyFilter(ByteSink sink, Stream output)
	{
		TextScanner scanner = new BufferedTextReader(sink, true, encoding, detectEncoding, 4096, 0, GetReadBufferSize(), this, null);
		// Reverse direction: the sink is the scanner's source and is also handed to the walker
		// alongside the output stream.
		NodeWalker walker = new StreamContext(output, true, false, this, sink, (Cache)null, inputStream);
		return Build(scanner, walker);
	}

	internal ReaderBuilder WithDetectEncoding(bool value)
	{
		DetectEncoding = value;
		return this;
	}

	internal ReaderBuilder WithPassword(string value)
	{
		Password = value;
		return this;
	}

	internal ReaderBuilder WithFilePath(string value)
	{
		FilePath = value;
		return this;
	}

	internal ReaderBuilder WithMode(BooleanToggle value)
	{
		Mode = value;
		return this;
	}

	internal ReaderBuilder WithEncoding(Encoding value)
	{
		Encoding = value;
		return this;
	}

	internal ReaderBuilder WithMaxRetries(int value)
	{
		SetReadBufferSize(value);
		return this;
	}

	internal override void OnProcess(OptionKey key, object value)
	{
		switch (key)
		{
		// The value must be an Encoding or the cast throws; every key, this one included, still
		// reaches the base class.
		case OptionKey.ISO2022:
			encoding = (Encoding)value;
			break;
		}
		base.OnProcess(key, value);
	}

	internal ReaderBuilder WithInputStream(Stream value)
	{
		inputStream = value;
		return this;
	}

	internal ReaderBuilder WithBlockSize(int value)
	{
		blockSize = value;
		return this;
	}

	internal ReaderBuilder WithAutoFlush(bool value)
	{
		autoFlush = value;
		return this;
	}

	internal ReaderBuilder WithChecksum(bool value)
	{
		checksum = value;
		return this;
	}

	internal ReaderBuilder WithBufferSize(int value)
	{
		bufferSize = value;
		return this;
	}

	internal ReaderBuilder WithOutputStream(Stream value)
	{
		outputStream = value;
		return this;
	}

	internal ReaderBuilder WithLeaveOpen(bool value)
	{
		LeaveOpen = value;
		return this;
	}

	internal ReaderBuilder WithAsync(bool value)
	{
		Async = value;
		return this;
	}

	internal bool DetectEncoding
	{
		get { return detectEncoding; }
		set { detectEncoding = value; }
	}

	internal string Password
	{
		get { return password; }
		set { password = value; }
	}

	internal string FilePath
	{
		get { return filePath; }
		set { filePath = value; }
	}

	internal BooleanToggle Mode
	{
		get { return mode; }
		set { mode = value; }
	}

	internal Encoding Encoding
	{
		get { return encoding; }
		set { encoding = value; }
	}

	internal bool LeaveOpen
	{
		get { return leaveOpen; }
		set { leaveOpen = value; }
	}

	internal bool Async
	{
		get { return isAsync; }
		set { isAsync = value; }
	}

	/// <summary>
	/// With these defaults and no path or password set, Build creates no resource.
	/// </summary>
	public ReaderBuilder()
	{
		detectEncoding = true;
		blockSize = 512;
		checksum = true;
	}
}
