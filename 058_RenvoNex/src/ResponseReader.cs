/*
 * Reads POP3-style replies ("+OK", "-ERR", "+ " continuations, multi-line bodies ended by a lone
 * ".") from a stream using a byte-level state machine. ParseBuffer advances State one byte at a
 * time and stops after each finished line or at the end of the reply. The synchronous
 * ReceiveResponsesCore and the asynchronous ReadAsyncResult both turn each finished line into an
 * ImapStatusResponse. Connect starts a session with State at Start, and every read checks that the
 * caller's AsyncRequest is still that session, so a replaced request gets nothing. Bytes read past
 * a reply's end go back to the transport through WriteToBuffer.
 */
using System;
using System.Collections;
using System.IO;
using System.Net.Sockets;
using System.Text;
using System.Threading;

internal class ResponseReader
{
	private const int BufferSize = 256;

	private ByteSource transport;

	private byte[] buffer;

	/// <summary>
	/// Same size as buffer so both share indexes; each byte is copied as one char with no text
	/// decoding.
	/// </summary>
	private char[] chars;

	private AsyncRequest session;

	private ReadState state;

	/// <summary>
	/// Set by the status line and kept for every later line of the same reply.
	/// </summary>
	private LayoutMode2 kind;

	internal AsyncRequest Session
	{
		get
		{
			return this.session;
		}
	}

	internal LayoutMode2 Kind
	{
		get
		{
			return this.kind;
		}
		set
		{
			this.kind = value;
		}
	}

	internal ByteSource Transport
	{
		get
		{
			return this.transport;
		}
	}

	internal ReadState State
	{
		get
		{
			return this.state;
		}
		set
		{
			this.state = value;
		}
	}

	internal ResponseReader(Stream stream)
	{
		this.transport = new ByteSource(stream);
	}

	internal IAsyncResult BeginReceive(AsyncRequest request, AsyncCallback callback, object asyncState)
	{
		ReadAsyncResult result = new ReadAsyncResult(this, callback, asyncState);
		result.StartReading(request);
		return result;
	}

	internal IAsyncResult BeginReceiveOne(AsyncRequest request, AsyncCallback callback, object asyncState)
	{
		ReadAsyncResult result = new ReadAsyncResult(this, callback, asyncState, true);
		result.StartReading(request);
		return result;
	}

	/// <summary>
	/// Drains the rest of the current reply until FillBuffer returns 0 (State Final), then drops
	/// the session; a stale request is ignored.
	/// </summary>
	internal void Reset(AsyncRequest request)
	{
		if (this.session != request)
		{
			return;
		}
		if (this.state != ReadState.Final)
		{
			if (this.buffer == null)
			{
				this.buffer = new byte[256];
			}
			while (this.FillBuffer(request, this.buffer, 0, this.buffer.Length) != 0)
			{
			}
		}
		this.session = null;
	}

	internal ImapStatusResponse[] EndReceive(IAsyncResult result)
	{
		return ReadAsyncResult.GetResults(result);
	}

	/// <summary>
	/// Returns the type's default when the read ended with no response, such as for a stale
	/// session.
	/// </summary>
	internal ImapStatusResponse EndReceiveOne(IAsyncResult result)
	{
		ImapStatusResponse[] array = ReadAsyncResult.GetResults(result);
		if (array != null && array.Length > 0)
		{
			return array[0];
		}
		return default(ImapStatusResponse);
	}

	/// <summary>
	/// Calls Run on any previous session before replacing it, and resets State so the next reply is
	/// parsed from its first byte.
	/// </summary>
	internal AsyncRequest Connect(string name)
	{
		if (this.session != null)
		{
			this.session.Run();
		}
		this.state = ReadState.Start;
		this.session = new AsyncRequest(this);
		this.session.Name = name;
		return this.session;
	}

	/// <summary>
	/// Returns the number of bytes consumed: it stops just after the '\n' ending a line of a
	/// multi-line reply (State Data) or ending the reply (State Final), otherwise it takes all
	/// count bytes. A zero count, as from a closed connection, throws Pop3Exception.
	/// </summary>
	internal int ParseBuffer(byte[] data, int offset, int count, bool single)
	{
		if (count <= 0)
		{
			throw new Pop3Exception();
		}
		int parsed = 0;
		int index = offset;
		while (index < offset + count)
		{
			char c = (char)data[index];
			switch (this.state)
			{
			case ReadState.Start:
				// Trace of "+OK x\r\n": '+' gives Header, 'O' sets Ok and Dot, the rest stays in
				// Dot, '\r' gives Complete, '\n' ends the line.
				if (c == '-')
				{
					this.state = ReadState.Newline;
				}
				else if (c == '+')
				{
					this.state = ReadState.Header;
				}
				break;
			case ReadState.Header:
				if (char.ToUpper(c) == 'O')
				{
					this.kind = LayoutMode2.Ok;
					this.state = ReadState.Dot;
				}
				else if (c == ' ')
				{
					this.kind = LayoutMode2.Continuation;
					this.state = ReadState.Pending;
				}
				break;
			// The byte after '-' is taken unchecked and marks the reply as an error.
			case ReadState.Newline:
				this.kind = LayoutMode2.Error;
				this.state = ReadState.Dot;
				break;
			// First byte of a following line: ".\r\n" ends the reply through Timeout and Reply;
			// any other line, including one starting with '.', falls back to Dot with its dots
			// kept.
			case ReadState.Data:
				if (c == '.')
				{
					this.state = ReadState.Timeout;
				}
				else if (c == '\r')
				{
					this.state = ReadState.Complete;
				}
				else
				{
					this.state = ReadState.Dot;
				}
				break;
			case ReadState.Dot:
				this.state = (c == '\r') ? ReadState.Complete : ReadState.Dot;
				break;
			// This byte follows '\r' and is not checked. Error replies and single reads end here;
			// otherwise ParseBuffer returns with this byte counted so the caller takes the line
			// before the next one starts.
			case ReadState.Complete:
				if (single || this.kind == LayoutMode2.Error)
				{
					this.state = ReadState.Final;
					break;
				}
				this.state = ReadState.Data;
				return ++parsed;
			// A continuation reply is always one line, ending at CRLF.
			case ReadState.Pending:
				this.state = (c == '\r') ? ReadState.Failed : ReadState.Pending;
				break;
			case ReadState.Failed:
				this.state = (c == '\n') ? ReadState.Final : ReadState.Pending;
				break;
			case ReadState.Timeout:
				this.state = (c == '\r') ? ReadState.Reply : ReadState.Dot;
				break;
			case ReadState.Reply:
				this.state = (c == '\n') ? ReadState.Final : ReadState.Dot;
				break;
			case ReadState.Final:
				return parsed;
			}
			parsed++;
			index++;
		}
		return parsed;
	}

	/// <summary>
	/// Reads once, parses as a multi-line reply and hands bytes past the parsed part back to the
	/// transport. Returns 0 without reading for a stale request, a zero count or a finished reply.
	/// </summary>
	internal int FillBuffer(AsyncRequest request, byte[] data, int offset, int count)
	{
		if (count == 0 || this.session != request || this.state == ReadState.Final)
		{
			return 0;
		}
		int num = this.transport.Read(data, offset, count);
		int num2 = this.ParseBuffer(data, offset, num, false);
		if (num2 < num)
		{
			this.transport.WriteToBuffer(data, offset + num2, num - num2);
		}
		return num2;
	}

	internal ImapStatusResponse ReceiveOne(AsyncRequest request)
	{
		ImapStatusResponse[] array = this.ReceiveResponsesCore(request, true, request.Name);
		if (array != null && array.Length > 0)
		{
			return array[0];
		}
		return default(ImapStatusResponse);
	}

	internal ImapStatusResponse[] ReceiveResponses(AsyncRequest request, string name)
	{
		return this.ReceiveResponsesCore(request, false, name);
	}

	internal ImapStatusResponse[] ReceiveResponsesCore(AsyncRequest request, bool single, string name)
	{
		if (request != this.session || this.state == ReadState.Final)
		{
			return new ImapStatusResponse[0];
		}
		if (this.buffer == null)
		{
			this.buffer = new byte[256];
		}
		if (this.chars == null)
		{
			this.chars = new char[256];
		}
		StringBuilder stringBuilder = new StringBuilder();
		ArrayList arrayList = new ArrayList();
		// Only for a null name on a base stream of exactly type NetworkStream: polls every 10 ms
		// up to 1000 times (about 10 seconds) and throws Pop3Exception if no data arrived.
		if (name == null && this.transport.GetBaseStream().GetType().FullName == "System.Net.Sockets.NetworkStream")
		{
			NetworkStream networkStream = this.transport.GetBaseStream() as NetworkStream;
			int tries = 0;
			while (tries < 1000)
			{
				Thread.Sleep(10);
				if (networkStream.DataAvailable)
				{
					break;
				}
				tries++;
			}
			if (!networkStream.DataAvailable)
			{
				throw new Pop3Exception();
			}
		}
		int position = 0;
		int length = 0;
		while (true)
		{
			// Refills only once every byte is parsed; a zero-byte read reaches ParseBuffer with
			// count 0 and throws.
			if (position == length)
			{
				length = this.transport.Read(this.buffer, 0, this.buffer.Length);
				position = 0;
			}
			int parsed = this.ParseBuffer(this.buffer, position, length - position, single);
			for (int i = position; i < position + parsed; i++)
			{
				this.chars[i] = (char)this.buffer[i];
			}
			stringBuilder.Append(this.chars, position, parsed);
			position += parsed;
			if (this.state == ReadState.Data)
			{
				// Length - 2 drops the CRLF; the reply "+OK\r\nA\r\n.\r\n" yields "+OK" and "A"
				// here and "." at Final.
				arrayList.Add(new ImapStatusResponse(name, this.kind, stringBuilder.ToString(0, stringBuilder.Length - 2)));
				if (single)
				{
					this.transport.WriteToBuffer(this.buffer, position, length - position);
					return (ImapStatusResponse[])arrayList.ToArray(typeof(ImapStatusResponse));
				}
				stringBuilder = new StringBuilder();
			}
			else if (this.state == ReadState.Final)
			{
				arrayList.Add(new ImapStatusResponse(name, this.kind, stringBuilder.ToString(0, stringBuilder.Length - 2)));
				this.transport.WriteToBuffer(this.buffer, position, length - position);
				return (ImapStatusResponse[])arrayList.ToArray(typeof(ImapStatusResponse));
			}
		}
	}

	/// <summary>
	/// Asynchronous counterpart of ReceiveResponsesCore.
	/// </summary>
	private class ReadAsyncResult : AsyncOperationResult
	{
		private StringBuilder builder;

		private ArrayList responses;

		private ResponseReader reader;

		/// <summary>
		/// One shared delegate; the operation itself travels as AsyncState.
		/// </summary>
		private static AsyncCallback readCallback = new AsyncCallback(OnReadCompleted);

		private int bytesRead;

		private int lineOffset;

		private bool single;

		internal ReadAsyncResult(ResponseReader reader, AsyncCallback callback, object asyncState) : base(null, asyncState, callback)
		{
			this.reader = reader;
		}

		internal ReadAsyncResult(ResponseReader reader, AsyncCallback callback, object asyncState, bool single) : base(null, asyncState, callback)
		{
			this.single = single;
			this.reader = reader;
		}

		/// <summary>
		/// A stale request or finished reply completes at once with no responses. The first read
		/// runs on the caller's thread, so an exception from a read that completes synchronously
		/// reaches the caller of BeginReceive.
		/// </summary>
		internal void StartReading(AsyncRequest request)
		{
			if (this.reader.session != request || this.reader.state == ReadState.Final)
			{
				this.CompleteWithoutResult();
				return;
			}
			if (this.reader.buffer == null)
			{
				this.reader.buffer = new byte[256];
			}
			if (this.reader.chars == null)
			{
				this.reader.chars = new char[256];
			}
			this.builder = new StringBuilder();
			this.responses = new ArrayList();
			this.ReadNext();
		}

		/// <summary>
		/// responses stays null when StartReading completed early, which gives an empty array.
		/// </summary>
		internal static ImapStatusResponse[] GetResults(IAsyncResult result)
		{
			ReadAsyncResult operation = (ReadAsyncResult)result;
			operation.WaitForResult();
			if (operation.responses == null)
			{
				return new ImapStatusResponse[0];
			}
			return (ImapStatusResponse[])operation.responses.ToArray(typeof(ImapStatusResponse));
		}

		/// <summary>
		/// Synchronously completed reads are processed in this loop rather than in the callback, so
		/// calls do not nest; an asynchronous completion returns here and OnReadCompleted resumes.
		/// </summary>
		private void ReadNext()
		{
			while (true)
			{
				IAsyncResult result = this.reader.transport.BeginRead(this.reader.buffer, 0, this.reader.buffer.Length, readCallback, this);
				if (!result.CompletedSynchronously)
				{
					return;
				}
				this.bytesRead = this.reader.transport.EndRead(result);
				if (!this.ProcessBuffer())
				{
					return;
				}
			}
		}

		private static void OnReadCompleted(IAsyncResult result)
		{
			if (result.CompletedSynchronously)
			{
				return;
			}
			Exception error = null;
			ReadAsyncResult operation = (ReadAsyncResult)result.AsyncState;
			try
			{
				operation.bytesRead = operation.reader.transport.EndRead(result);
				if (operation.ProcessBuffer())
				{
					operation.ReadNext();
				}
			}
			catch (Exception ex)
			{
				error = ex;
			}
			// Only failures complete the operation here; success completes inside ProcessBuffer.
			if (error != null)
			{
				operation.Complete(error);
			}
		}

		/// <summary>
		/// Returns true when the whole read was parsed and another read is needed, false once the
		/// operation has completed.
		/// </summary>
		private bool ProcessBuffer()
		{
			if (this.bytesRead == 0)
			{
				throw new IOException(string.Format("Unable to read data from the transport connection: {0}.", "The connection was closed."));
			}
			int position = 0;
			while (position != this.bytesRead)
			{
				int parsed = this.reader.ParseBuffer(this.reader.buffer, position, this.bytesRead - position, this.single);
				for (int i = position; i < position + parsed; i++)
				{
					this.reader.chars[i] = (char)this.reader.buffer[i];
				}
				this.builder.Append(this.reader.chars, position, parsed);
				position += parsed;
				// State still Start means no '+' or '-' has been seen, so the parsed bytes are
				// dropped and a single read ends with no responses.
				if (this.reader.state == ReadState.Start)
				{
					this.builder = new StringBuilder();
					this.lineOffset = 0;
					if (this.single)
					{
						this.reader.transport.WriteToBuffer(this.reader.buffer, position, this.bytesRead - position);
						this.CompleteWithoutResult();
						return false;
					}
				}
				else if (this.reader.state == ReadState.Data)
				{
					this.responses.Add(new ImapStatusResponse(this.reader.session.Name, this.reader.kind, this.builder.ToString(0, this.builder.Length - 2)));
					this.builder = new StringBuilder();
				}
				else if (this.reader.state == ReadState.Final)
				{
					this.responses.Add(new ImapStatusResponse(this.reader.session.Name, this.reader.kind, this.builder.ToString(0, this.builder.Length - 2)));
					this.reader.transport.WriteToBuffer(this.reader.buffer, position, this.bytesRead - position);
					this.CompleteWithoutResult();
					return false;
				}
			}
			return true;
		}
	}

	/// <summary>
	/// Dot means inside a line, Newline follows '-', Timeout and Reply follow a '.' that starts a
	/// line, and Failed follows '\r' in a continuation line.
	/// </summary>
	internal enum ReadState
	{
		Start = 0,
		Header = 1,
		Body = 2,
		Newline = 3,
		Data = 4,
		Dot = 5,
		Complete = 6,
		Pending = 7,
		Failed = 8,
		Timeout = 9,
		Reply = 10,
		Final = 11
	}
}
