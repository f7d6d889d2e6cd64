/*
 * Writes a MIME entity onto a base stream: headers are buffered as bytes in lineBuffer, then the
 * first CreateStream call ends the header block with a blank line, flushes the buffer and returns
 * a body stream wrapped for the chosen encoding. After that, headersWritten blocks any further
 * header writes or body-stream requests. The asynchronous path uses an AsyncOperation2 whose
 * Acquire and Release calls bracket the header flush, and OnWriteCompleted finishes writes that do
 * not complete synchronously.
 */
using System;
using System.IO;
using RenvoNex.Outlook;

internal class MimeWriter : BodyStream
{
	private static byte[] newLine;
	private static int maxLineLength;
	private static AsyncCallback writeCompleted;

	private NotifyOnCloseStream activeStream;
	private bool headersWritten;
	private int lineLength;
	private EventHandler flushHandler;
	private Stream baseStream;
	private ByteWriter lineBuffer;

	/// <summary>
	/// Uses the static default of 78, set in the static constructor.
	/// </summary>
	internal MimeWriter(Stream stream) : this(stream, MimeWriter.maxLineLength)
	{
	}

	/// <summary>
	/// lineLength is only handed to the quoted-printable and base64 wrapping streams; zero is
	/// accepted, negatives throw.
	/// </summary>
	internal MimeWriter(Stream stream, int lineLength)
	{
		this.lineBuffer = new ByteWriter();

		if (stream == null)
		{
			throw new ArgumentNullException("stream");
		}

		if (lineLength < 0)
		{
			throw new ArgumentOutOfRangeException("lineLength");
		}

		this.baseStream = stream;
		this.lineLength = lineLength;
		this.flushHandler = new EventHandler(this.OnStreamClosed);
	}

	public void CompleteWrite()
	{
		this.FlushLineBuffer(null);
	}

	internal void CloseStream(bool leaveOpen)
	{
		// Writes a CRLF before closing; with leaveOpen the base stream stays open for the caller.
		this.baseStream.Write(MimeWriter.newLine, 0, 2);

		if (leaveOpen)
		{
			return;
		}

		this.baseStream.Close();
	}

	internal override void FinishWriting()
	{
		this.baseStream.Write(MimeWriter.newLine, 0, 2);
		this.baseStream.Close();
	}

	internal IAsyncResult BeginWriteMode(ValueEncoding mode, AsyncCallback callback, object state)
	{
		AsyncOperation2 operation = new AsyncOperation2(this, callback, state);
		Stream stream = this.CreateStream(mode, operation);

		// A failed synchronous flush leaves an exception as the result, which EndWrite later
		// rethrows instead of returning a stream.
		if (!(operation.GetResult() is Exception))
		{
			operation.SetResult((object)stream);
		}

		operation.Abandon();

		return operation;
	}

	internal override IAsyncResult BeginWrite(AsyncCallback callback, object state)
	{
		return this.BeginWriteMode(ValueEncoding.Unknown, callback, state);
	}

	internal override Stream EndWrite(IAsyncResult asyncResult)
	{
		object obj = AsyncOperation2.End(asyncResult);

		if (obj is Exception)
		{
			throw (Exception)obj;
		}

		return (Stream)obj;
	}

	internal Stream GetStreamMode(ValueEncoding mode)
	{
		return this.CreateStream(mode, (AsyncOperation2)null);
	}

	internal override Stream GetStream()
	{
		return this.GetStreamMode(ValueEncoding.Unknown);
	}

	internal override void WriteHeader(string name, string value)
	{
		if (name == null)
		{
			throw new ArgumentNullException("name");
		}

		if (value == null)
		{
			throw new ArgumentNullException("value");
		}

		if (this.headersWritten)
		{
			throw new InvalidOperationException("This operation cannot be performed.");
		}

		this.lineBuffer.WriteString(name);
		this.lineBuffer.WriteString(": ");

		// Bare line breaks are normalized only when no CRLF exists: "a\nb" becomes "a\r\nb". A
		// value mixing CR and LF has only the CR replaced.
		if (!value.Contains("\r\n") && (value.Contains("\r") || value.Contains("\n")))
		{
			value = value.Replace(value.Contains("\r") ? "\r" : "\n", "\r\n");
		}

		// A value with CRLF is written verbatim with no wrapping, gaining a trailing CRLF only if
		// it lacks one.
		if (!value.Contains("\r\n"))
		{
			this.WrapValue(value);
			this.lineBuffer.WriteBytes(MimeWriter.newLine);
		}
		else
		{
			this.lineBuffer.WriteString(value);

			if (!value.EndsWith("\r\n"))
			{
				this.lineBuffer.WriteBytes(MimeWriter.newLine);
			}
		}
	}

	internal override void WriteHeaders(OutlookHeaderCollection outlookHeaders)
	{
		if (outlookHeaders == null)
		{
			throw new ArgumentNullException("outlookHeaders");
		}

		if (this.headersWritten)
		{
			throw new InvalidOperationException("This operation cannot be performed.");
		}

		foreach (string key in outlookHeaders.OutllookKey)
		{
			string[] values = outlookHeaders.GetValues(key);

			if (values == null)
			{
				continue;
			}

			for (int index = 0; index < values.Length; index++)
			{
				this.AppendHeader(key, values[index]);
			}
		}
	}

	private static void OnWriteCompleted(IAsyncResult result)
	{
		// Synchronous completions are ended inside FlushLineBuffer, so returning here avoids a
		// second EndWrite on the same result.
		if (result.CompletedSynchronously)
		{
			return;
		}

		AsyncOperation2 operation = (AsyncOperation2)result.AsyncState;
		MimeWriter writer = (MimeWriter)operation.State();

		try
		{
			writer.baseStream.EndWrite(result);
			operation.Release();
		}
		catch (Exception exception)
		{
			// Errors are stored as the operation's result rather than thrown, since no caller is
			// on the stack here.
			operation.Complete((object)exception);
		}
	}

	private Stream CreateStream(ValueEncoding mode, AsyncOperation2 operation)
	{
		if (this.headersWritten)
		{
			throw new InvalidOperationException("This operation cannot be performed.");
		}

		// The CRLF added to the buffered headers produces the empty line that separates headers
		// from the body.
		this.headersWritten = true;
		this.lineBuffer.WriteBytes(MimeWriter.newLine);
		this.FlushLineBuffer(operation);

		Stream stream = this.baseStream;

		// ValueEncoding.Unknown and any other unlisted value leave the base stream unwrapped.
		switch (mode)
		{
			case ValueEncoding.SevenBit:
				stream = new ValidatingStream(stream);
				break;
			case ValueEncoding.QuotedPrintable:
				stream = new LineLengthStream(stream, this.lineLength);
				break;
			case ValueEncoding.Base64:
				stream = new WordWrapStream(stream, this.lineLength);
				break;
		}

		// Closing the returned stream raises flushHandler, so OnStreamClosed flushes it and clears
		// activeStream.
		NotifyOnCloseStream closeStream = new NotifyOnCloseStream(stream, this.flushHandler);
		this.activeStream = closeStream;

		return closeStream;
	}

	private void OnStreamClosed(object sender, EventArgs e)
	{
		this.activeStream.Flush();
		this.activeStream = null;
	}

	private void FlushLineBuffer(AsyncOperation2 operation)
	{
		if (this.lineBuffer.Length() <= 0)
		{
			return;
		}

		if (operation != null)
		{
			// Acquire comes before BeginWrite so the operation stays pending until Release,
			// whether the write finishes here or in OnWriteCompleted.
			operation.Acquire();
			IAsyncResult result = this.baseStream.BeginWrite(this.lineBuffer.GetBuffer(), 0, this.lineBuffer.Length(), MimeWriter.writeCompleted, (object)operation);

			if (result.CompletedSynchronously)
			{
				this.baseStream.EndWrite(result);
				operation.Release();
			}
		}
		else
		{
			this.baseStream.Write(this.lineBuffer.GetBuffer(), 0, this.lineBuffer.Length());
		}

		this.lineBuffer.Reset();
	}

	private void WrapValue(string value)
	{
		if (value.Length < MimeWriter.maxLineLength)
		{
			this.lineBuffer.WriteString(value);
			return;
		}

		int start = 0;
		int end = value.Length;

		while (end - start > MimeWriter.maxLineLength)
		{
			// Searches backward across 77 characters ending at start+77, so a break at the space
			// that begins the current segment is never found again and the loop advances.
			int space = value.LastIndexOf(' ', start + MimeWriter.maxLineLength - 1, MimeWriter.maxLineLength - 1);

			if (space > -1)
			{
				this.lineBuffer.WriteStringRange(value, start, space - start);
				this.lineBuffer.WriteBytes(MimeWriter.newLine);
				// The next segment begins with the space itself, so the continuation line starts
				// with whitespace.
				start = space;
			}
			else
			{
				this.lineBuffer.WriteStringRange(value, start, MimeWriter.maxLineLength);
				start += MimeWriter.maxLineLength;
			}
		}

		if (start < end)
		{
			this.lineBuffer.WriteStringRange(value, start, end - start);
		}
	}

	static MimeWriter()
	{
		MimeWriter.newLine = new byte[] { 13, 10 };
		MimeWriter.maxLineLength = 78;
		MimeWriter.writeCompleted = new AsyncCallback(MimeWriter.OnWriteCompleted);
	}
}
