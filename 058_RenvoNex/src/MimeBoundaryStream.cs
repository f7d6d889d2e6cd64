/*
 * Writes a MIME multipart body onto an inner stream. Each part's headers and content are preceded
 * by a boundary line, and closing writes the final delimiter and closes the inner stream. Header
 * and boundary bytes collect in a ByteWriter and are flushed either with a plain Write or through
 * BeginWrite, with OnWriteCompleted finishing the AsyncOperation2. Opening content returns the
 * inner stream wrapped in an encoder and a NotifyOnCloseStream. When that wrapper is closed,
 * OnStreamClosed re-arms the boundary for the next part and allows headers again.
 */
using System;
using System.Text;
using RenvoNex.Outlook;
using System.IO;
internal class MimeBoundaryStream : BodyStream
{

	private static int DefaultLineLength;

	private static byte[] dashBytes;

	private static byte[] crLfBytes;

	private byte[] boundaryBytes;

	private ByteWriter buffer = new ByteWriter();

	private Stream activeStream;

	private bool isStreamOpen;

	private int lineLength;

	private EventHandler flushHandler;

	private Stream innerStream;

	/// <summary>
	/// When this is true, the next header or content open first writes a boundary line. The
	/// single-argument constructor clears it, and OnStreamClosed sets it again.
	/// </summary>
	private bool ownsBoundary = true;

	/// <summary>
	/// The trailer is written once, ahead of the first boundary, and is then dropped.
	/// </summary>
	private string trailer;

	private static AsyncCallback writeCallback;

	internal MimeBoundaryStream(Stream stream)
		: this(stream, "")
	{
		ownsBoundary = false;
	}

	internal MimeBoundaryStream(Stream stream, string boundary)
		: this(stream, boundary, (string)null, DefaultLineLength)
	{
	}

	internal MimeBoundaryStream(Stream stream, string boundary, string trailer, int lineLength)
	{
		if (stream == null)
		{
			throw new ArgumentNullException("stream");
		}
		if (boundary == null)
		{
			throw new ArgumentNullException("boundary");
		}
		// Lines must be at least 40 characters long; the default is 78.
		if (lineLength < 40)
		{
			throw new ArgumentOutOfRangeException("lineLength", lineLength, "Maximum line length too small.");
		}
		innerStream = stream;
		this.lineLength = lineLength;
		flushHandler = OnStreamClosed;
		boundaryBytes = Encoding.ASCII.GetBytes(boundary);
		this.trailer = trailer;
	}

	internal IAsyncResult BeginClose(AsyncCallback callback, object state)
	{
		AsyncOperation2 operation = new AsyncOperation2(this, callback, state);
		WriteClosingBoundary(operation);
		operation.imd();
		return operation;
	}

	internal void EndClose(IAsyncResult result)
	{
		AsyncOperation2.imb(result);
		innerStream.Close();
	}

	internal override void Close()
	{
		WriteClosingBoundary(null);
		innerStream.Close();
	}

	private void WriteClosingBoundary(AsyncOperation2 operation)
	{
		// The closing delimiter is CRLF, "--", boundary, "--", CRLF. For a boundary of "b1" this
		// gives "\r\n--b1--\r\n".
		buffer.WriteBytes(crLfBytes);
		buffer.WriteBytes(dashBytes);
		buffer.WriteBytes(boundaryBytes);
		buffer.WriteBytes(dashBytes);
		buffer.WriteBytes(crLfBytes);
		FlushBuffer(operation);
	}

	internal IAsyncResult BeginOpenStream(ValueEncoding encoding, AsyncCallback callback, object state)
	{
		AsyncOperation2 operation = new AsyncOperation2(this, callback, state);
		Stream stream = OpenContentStream(encoding, operation);
		// The stream becomes the operation's result only if the operation has not already recorded
		// an Exception. EndOpen rethrows an Exception result.
		if (!(operation.aqd() is Exception))
		{
			operation.aqe(stream);
		}
		operation.imd();
		return operation;
	}

	internal override IAsyncResult BeginOpen(AsyncCallback callback, object state)
	{
		return BeginOpenStream(ValueEncoding.SevenBit, callback, state);
	}

	internal override Stream EndOpen(IAsyncResult result)
	{
		object obj = AsyncOperation2.imb(result);
		if (obj is Exception)
		{
			throw (Exception)obj;
		}
		return (Stream)obj;
	}

	internal Stream Open(ValueEncoding encoding)
	{
		// Only one content stream may be open at a time. OnStreamClosed clears this flag.
		if (isStreamOpen)
		{
			throw new InvalidOperationException("This operation cannot be performed.");
		}
		isStreamOpen = true;
		return OpenContentStream(encoding, null);
	}

	internal override Stream Open()
	{
		return Open(ValueEncoding.EightBit);
	}

	private Stream OpenContentStream(ValueEncoding encoding, AsyncOperation2 operation)
	{
		WriteBoundary();
		// This CRLF follows the last header line, producing the blank line that separates headers
		// from content.
		buffer.WriteBytes(crLfBytes);
		FlushBuffer(operation);
		Stream stream = innerStream;
		// Only SevenBit, QuotedPrintable and Base64 get an encoding wrapper. Any other encoding,
		// such as EightBit from Open(), writes straight to the inner stream and is wrapped only
		// for close notification.
		if (encoding == ValueEncoding.SevenBit)
		{
			stream = new ValidatingStream(stream);
		}
		else if (encoding == ValueEncoding.QuotedPrintable)
		{
			stream = new spr13523(stream, lineLength);
		}
		else if (encoding == ValueEncoding.Base64)
		{
			stream = new spr7063(stream, lineLength);
		}
		NotifyOnCloseStream notifyStream = new NotifyOnCloseStream(stream, flushHandler);
		activeStream = notifyStream;
		return notifyStream;
	}

	internal override void WriteHeader(string name, string value)
	{
		if (value == null)
		{
			value = "";
		}
		if (isStreamOpen)
		{
			throw new InvalidOperationException("This operation cannot be performed.");
		}
		WriteBoundary();
		buffer.WriteString(name);
		buffer.WriteString(": ");
		// The header name plus ": " already occupy the line. For "Subject" that is 9 characters,
		// so the first line allows lineLength - 9 characters of value.
		WriteFolded(value, name.Length + 2);
		buffer.WriteBytes(crLfBytes);
	}

	internal override void WriteHeaders(OutlookHeaderCollection headers)
	{
		foreach (string text in headers)
		{
			__n5feceb66ffc86f38d952786c(text, headers[text]);
		}
	}

	private void OnStreamClosed(object sender, EventArgs e)
	{
		// Closes from any stream other than the current content stream are ignored.
		if (activeStream != sender)
		{
			return;
		}
		activeStream.Flush();
		activeStream = null;
		ownsBoundary = true;
		isStreamOpen = false;
	}

	private void WriteBoundary()
	{
		if (trailer != null)
		{
			buffer.WriteString(trailer);
			trailer = null;
		}
		if (ownsBoundary)
		{
			// The boundary line is CRLF, "--", boundary, CRLF. It is written only while
			// ownsBoundary is set, then cleared.
			buffer.WriteBytes(crLfBytes);
			buffer.WriteBytes(dashBytes);
			buffer.WriteBytes(boundaryBytes);
			buffer.WriteBytes(crLfBytes);
			ownsBoundary = false;
		}
	}

	private static void OnWriteCompleted(IAsyncResult result)
	{
		// Synchronous completions are already ended by FlushBuffer, so returning here avoids a
		// second EndWrite.
		if (result.CompletedSynchronously)
		{
			return;
		}
		AsyncOperation2 operation = (AsyncOperation2)result.AsyncState;
		MimeBoundaryStream writer = (MimeBoundaryStream)operation.ily();
		try
		{
			writer.innerStream.EndWrite(result);
			operation.ima();
		}
		catch (Exception ex)
		{
			operation.imb(ex);
		}
		catch
		{
			operation.imb(new Exception("A non-CLS Compliant Exception."));
		}
	}

	private void FlushBuffer(AsyncOperation2 operation)
	{
		// When the buffer is empty nothing is written, and in the asynchronous case the operation
		// is left untouched.
		if (buffer.Length <= 0)
		{
			return;
		}
		if (operation != null)
		{
			// operation.ilz() runs before the write starts, and operation.ima() runs after
			// EndWrite, either here or in OnWriteCompleted.
			operation.ilz();
			IAsyncResult asyncResult = innerStream.BeginWrite(buffer.GetBuffer(), 0, buffer.Length, writeCallback, operation);
			if (asyncResult.CompletedSynchronously)
			{
				innerStream.EndWrite(asyncResult);
				operation.ima();
			}
		}
		else
		{
			innerStream.Write(buffer.GetBuffer(), 0, buffer.Length);
		}
		buffer.Reset();
	}

	/// <summary>
	/// Breaks only at spaces or tabs. When a whitespace character is found at least lineLength -
	/// charsOnLine characters past lineStart, the text up to the previous whitespace is written,
	/// followed by CRLF. The next line then begins with that whitespace. For example, with
	/// lineLength 78 and charsOnLine 9, the first break occurs at a whitespace 69 or more
	/// characters in; after that, charsOnLine is 0 and the limit is 78. A value with no whitespace
	/// is never folded.
	/// </summary>
	private void WriteFolded(string value, int charsOnLine)
	{
		int index = 0;
		int lastSpace = 0;
		int lineStart = 0;
		while (index != value.Length)
		{
			if (value[index] == ' ' || value[index] == '\t')
			{
				if (index - lineStart >= lineLength - charsOnLine)
				{
					charsOnLine = 0;
					// If no earlier whitespace exists on this line, the break falls at the current
					// whitespace instead.
					if (lastSpace == lineStart)
					{
						lastSpace = index;
					}
					buffer.WriteStringRange(value, lineStart, lastSpace - lineStart);
					buffer.WriteBytes(crLfBytes);
					lineStart = lastSpace;
				}
				lastSpace = index;
			}
			index++;
		}
		// Whatever remains after the last break is written unfolded, even if it is longer than the
		// limit.
		if (index - lineStart > 0)
		{
			buffer.WriteStringRange(value, lineStart, index - lineStart);
		}
	}

	static MimeBoundaryStream()
	{
		DefaultLineLength = 78;
		dashBytes = new byte[2]
		{
			45,
			45
		};
		crLfBytes = new byte[2]
		{
			13,
			10
		};
		writeCallback = OnWriteCompleted;
	}
}
