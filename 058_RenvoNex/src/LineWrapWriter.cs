/*
 * Writes a MIME-style entity to a stream. Header lines collect in a byte buffer, with single-line
 * values folded near 78 columns. A content stream is then opened once, after which headers are
 * rejected. Opening it writes the blank line that ends the headers, flushes the buffer either
 * synchronously or through an AsyncCommandState, and wraps the target stream according to the
 * RetryPolicy3 value. Close and Finish append a final CRLF.
 */
using System;
using System.IO;
using RenvoNex.Outlook;

internal partial class LineWrapWriter : IMimeSink
{
	private static readonly byte[] CRLF;

	private static readonly int DefaultLineLength;

	private static readonly AsyncCallback WriteCallback;

	private EventedStream contentStream;

	private bool inContent;

	private int lineLength;

	private EventHandler onContentClosed;

	private Stream stream;

	private ByteBuffer buffer;

	internal LineWrapWriter(Stream A_0) : this(A_0, LineWrapWriter.DefaultLineLength)
	{
	}

	internal LineWrapWriter(Stream A_0, int A_1)
	{
		this.buffer = new ByteBuffer();
		if (A_0 == null)
		{
			throw new ArgumentNullException("stream");
		}
		// Zero is allowed; lineLength is passed only to the QuotedPrintable and Base64 wrapper
		// streams.
		if (A_1 < 0)
		{
			throw new ArgumentOutOfRangeException("lineLength");
		}
		this.stream = A_0;
		this.lineLength = A_1;
		this.onContentClosed = new EventHandler(this.OnContentClosed);
	}

	public void Flush()
	{
		this.FlushBuffer(null);
	}

	/// <summary>
	/// A true A_0 leaves the underlying stream open after the closing CRLF; unlike Close, buffered
	/// header bytes are not flushed first.
	/// </summary>
	internal void Finish(bool A_0)
	{
		this.stream.Write(LineWrapWriter.CRLF, 0, 2);
		if (!A_0)
		{
			this.stream.Close();
		}
	}

	internal override void Close()
	{
		this.FlushBuffer(null);
		this.stream.Write(LineWrapWriter.CRLF, 0, 2);
		this.stream.Close();
	}

	internal IAsyncResult BeginFlushAsync(RetryPolicy3 A_0, AsyncCallback A_1, object A_2)
	{
		AsyncCommandState asyncResult = new AsyncCommandState(this, A_1, A_2);
		Stream o = this.CreateContentStream(A_0, asyncResult);
		if (!(asyncResult.apj() is Exception))
		{
			asyncResult.apk(o);
		}
		asyncResult.ilj();
		return asyncResult;
	}

	internal override IAsyncResult BeginFlush(AsyncCallback A_0, object A_1)
	{
		return this.BeginFlushAsync(RetryPolicy3.EightBit, A_0, A_1);
	}

	/// <summary>
	/// An exception stored in the result is rethrown; otherwise the stored object is the content
	/// stream.
	/// </summary>
	internal override Stream EndFlush(IAsyncResult A_0)
	{
		object o = AsyncCommandState.ilh(A_0);
		Exception ex = o as Exception;
		if (ex != null)
		{
			throw ex;
		}
		return (Stream)o;
	}

	internal Stream GetStreamForMode(RetryPolicy3 A_0)
	{
		return this.CreateContentStream(A_0, null);
	}

	internal override Stream GetStream()
	{
		return this.GetStreamForMode(RetryPolicy3.EightBit);
	}

	internal override void WriteHeader(string A_0, string A_1)
	{
		if (A_0 == null)
		{
			throw new ArgumentNullException("name");
		}
		if (A_1 == null)
		{
			throw new ArgumentNullException("value");
		}
		if (this.inContent)
		{
			throw new InvalidOperationException("This operation cannot be performed.");
		}
		this.buffer.WriteString(A_0);
		this.buffer.WriteString(": ");
		// Only a value with no CRLF at all is normalized: bare CRs become CRLF if any CR is
		// present, otherwise bare LFs do, so "a\nb" becomes "a\r\nb".
		if (!A_1.Contains("\r\n") && (A_1.Contains("\r") || A_1.Contains("\n")))
		{
			A_1 = A_1.Replace(A_1.Contains("\r") ? "\r" : "\n", "\r\n");
		}
		// Single-line values are folded; multi-line values are written as they are and get a
		// closing CRLF only if they lack one.
		if (!A_1.Contains("\r\n"))
		{
			this.WriteFolded(A_1);
			this.buffer.Write(LineWrapWriter.CRLF);
			return;
		}
		this.buffer.WriteString(A_1);
		if (!A_1.EndsWith("\r\n"))
		{
			this.buffer.Write(LineWrapWriter.CRLF);
		}
	}

	internal override void WriteHeaders(OutlookHeaderCollection A_0)
	{
		if (A_0 == null)
		{
			throw new ArgumentNullException("outlookHeaders");
		}
		if (this.inContent)
		{
			throw new InvalidOperationException("This operation cannot be performed.");
		}
		foreach (string name in A_0.OutllookKey)
		{
			string[] values = A_0.GetValues(name);
			if (values != null)
			{
				for (int i = 0; i < values.Length; i++)
				{
					this.WriteHeader(name, values[i]);
				}
			}
		}
	}

	/// <summary>
	/// Only asynchronous completion is handled here; FlushBuffer ends synchronous writes itself, so
	/// returning early keeps EndWrite from running twice. A failing EndWrite goes to ilh instead of
	/// being thrown.
	/// </summary>
	private static void OnWriteCompleted(IAsyncResult A_0)
	{
		if (A_0.CompletedSynchronously)
		{
			return;
		}
		AsyncCommandState state = (AsyncCommandState)A_0.AsyncState;
		LineWrapWriter writer = (LineWrapWriter)state.ile();
		try
		{
			writer.stream.EndWrite(A_0);
			state.ilg();
		}
		catch (Exception e)
		{
			state.ilh(e);
		}
	}

	/// <summary>
	/// Runs at most once per writer, since inContent is set and not reset in this class.
	/// QuotedPrintable maps to ColumnWrapStream, Base64 to LineBreakStream and SevenBit to
	/// AsciiStream; any other mode, such as EightBit, writes straight to the stream.
	/// </summary>
	private Stream CreateContentStream(RetryPolicy3 A_0, AsyncCommandState A_1)
	{
		if (this.inContent)
		{
			throw new InvalidOperationException("This operation cannot be performed.");
		}
		this.inContent = true;
		this.buffer.Write(LineWrapWriter.CRLF);
		this.FlushBuffer(A_1);
		Stream stream = this.stream;
		if (A_0 == RetryPolicy3.QuotedPrintable)
		{
			stream = new ColumnWrapStream(stream, this.lineLength);
		}
		else if (A_0 != RetryPolicy3.SevenBit)
		{
			if (A_0 == RetryPolicy3.Base64)
			{
				stream = new LineBreakStream(stream, this.lineLength);
			}
		}
		else
		{
			stream = new AsciiStream(stream);
		}
		EventedStream b = new EventedStream(stream, this.onContentClosed);
		this.contentStream = b;
		return b;
	}

	/// <summary>
	/// Raised when the returned EventedStream is closed; dropping the reference ends the content
	/// phase's hold on it.
	/// </summary>
	private void OnContentClosed(object A_0, EventArgs A_1)
	{
		this.contentStream.Flush();
		this.contentStream = null;
	}

	private void FlushBuffer(AsyncCommandState A_0)
	{
		if (this.buffer.Length <= 0)
		{
			return;
		}
		if (A_0 == null)
		{
			this.stream.Write(this.buffer.ToArray(), 0, this.buffer.Length);
		}
		else
		{
			// ilf is called before the write starts, and ilg once it ends, either here or in
			// OnWriteCompleted.
			A_0.ilf();
			IAsyncResult asyncResult = this.stream.BeginWrite(this.buffer.ToArray(), 0, this.buffer.Length, LineWrapWriter.WriteCallback, A_0);
			if (asyncResult.CompletedSynchronously)
			{
				this.stream.EndWrite(asyncResult);
				A_0.ilg();
			}
		}
		this.buffer.Reset();
	}

	/// <summary>
	/// Breaks at the last space in each 78-char window and leaves that space at the start of the
	/// next line. The search covers i+1 to i+77, so the space just used is skipped. For 100 chars
	/// with a space at 50: chars 0–49, CRLF, then the remaining 50. A window with no space is
	/// written whole with no break.
	/// </summary>
	private void WriteFolded(string A_0)
	{
		if (A_0.Length < LineWrapWriter.DefaultLineLength)
		{
			this.buffer.WriteString(A_0);
			return;
		}
		int i = 0;
		int num = A_0.Length;
		while (num - i > LineWrapWriter.DefaultLineLength)
		{
			int num2 = A_0.LastIndexOf(' ', i + LineWrapWriter.DefaultLineLength - 1, LineWrapWriter.DefaultLineLength - 1);
			if (num2 > -1)
			{
				this.buffer.WriteStringRange(A_0, i, num2 - i);
				this.buffer.Write(LineWrapWriter.CRLF);
				i = num2;
			}
			else
			{
				this.buffer.WriteStringRange(A_0, i, LineWrapWriter.DefaultLineLength);
				i += LineWrapWriter.DefaultLineLength;
			}
		}
		if (i < num)
		{
			this.buffer.WriteStringRange(A_0, i, num - i);
		}
	}

	static LineWrapWriter()
	{
		LineWrapWriter.CRLF = new byte[]
		{
			13,
			10
		};
		LineWrapWriter.DefaultLineLength = 78;
		LineWrapWriter.WriteCallback = new AsyncCallback(LineWrapWriter.OnWriteCompleted);
	}
}
