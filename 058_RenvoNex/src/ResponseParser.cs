/// <summary>
/// Reads server responses from a stream, splits them into lines that begin with a three-character
/// tag, '*' or '+', and turns each line into an ImapResponse. It does this either synchronously
/// through ParseResponses or asynchronously through the nested ReadAsyncResult. ParseChunk is the
/// shared byte-level state machine: its state field survives between calls, so a line split across
/// reads resumes where it stopped. The state it leaves after a full line tells callers whether an
/// untagged line ended, a literal follows, or the final line arrived. Only the fetcher returned by
/// CreateCommand is served, and bytes read but not consumed are pushed back into the ByteSource
/// with WriteToBuffer so the next read sees them first.
/// </summary>
internal class ResponseParser
{
	/// <summary>
	/// Length of both buffer and chars, which are allocated lazily and used index for index:
	/// chars[i] is filled from buffer[i] as bytes are consumed.
	/// </summary>
	private const int BufferSize = 1024;

	private ByteSource source;

	private byte[] buffer;

	private char[] chars;

	/// <summary>
	/// The one fetcher the read methods serve; replaced by CreateCommand and cleared by Reset.
	/// </summary>
	private MessageFetcher currentCommand;

	/// <summary>
	/// Parser position kept between ParseChunk calls; Closed means the final line of the exchange
	/// has been read, and reads return nothing until CreateCommand sets Initial again.
	/// </summary>
	private ResponseParser.ParseState state;

	private ServiceOperation responseCode;

	private LoadStage responseType;

	private System.Collections.ArrayList entries;

	/// <summary>
	/// Tag of the line being parsed: three characters for a numbered line, otherwise "*" or "+".
	/// </summary>
	private string tag = "";

	internal ResponseParser(System.IO.Stream stream)
	{
		this.source = new ByteSource(stream);
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal MessageFetcher CurrentCommand()
	{
		return this.currentCommand;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal ServiceOperation ResponseCode()
	{
		return this.responseCode;
	}

	/// <summary>
	/// Returns the responses collected by the most recent ParseResponses call, or an empty array
	/// when none has run or it collected nothing; the asynchronous path keeps its own list and does
	/// not fill this one.
	/// </summary>
	[System.Runtime.CompilerServices.SpecialName]
	internal ImapResponse[] Entries()
	{
		if (this.entries == null)
		{
			return new ImapResponse[0];
		}
		if (this.entries.Count < 1)
		{
			return new ImapResponse[0];
		}
		return (ImapResponse[])this.entries.ToArray(typeof(ImapResponse));
	}

	/// <summary>
	/// Starts an asynchronous read that keeps collecting untagged lines until a tagged or
	/// continuation line ends the exchange; EndReceive returns them.
	/// </summary>
	internal System.IAsyncResult BeginCommand(MessageFetcher command, System.AsyncCallback callback, object state)
	{
		ResponseParser.ReadAsyncResult result = new ResponseParser.ReadAsyncResult(this, callback, state);
		result.Start(command);
		return result;
	}

	/// <summary>
	/// Same as BeginCommand, but completes after the first untagged line and leaves later bytes
	/// buffered in the source.
	/// </summary>
	internal System.IAsyncResult BeginReceive(MessageFetcher command, System.AsyncCallback callback, object state)
	{
		ResponseParser.ReadAsyncResult result = new ResponseParser.ReadAsyncResult(this, callback, state, true);
		result.Start(command);
		return result;
	}

	/// <summary>
	/// Drains the current command's remaining response by parsing and discarding chunks until
	/// FillBuffer returns 0, then detaches the command; calls from any other fetcher are ignored.
	/// </summary>
	internal void Reset(MessageFetcher command)
	{
		if (this.currentCommand != command)
		{
			return;
		}
		if (this.state != ResponseParser.ParseState.Closed)
		{
			if (this.buffer == null)
			{
				this.buffer = new byte[BufferSize];
			}
			while (this.FillBuffer(command, this.buffer, 0, this.buffer.Length) != 0)
			{
			}
		}
		this.currentCommand = null;
	}

	internal ImapResponse[] EndReceive(System.IAsyncResult result)
	{
		return ResponseParser.ReadAsyncResult.Complete(result);
	}

	/// <summary>
	/// Waits for the asynchronous read and returns its first response, or null when nothing was
	/// collected.
	/// </summary>
	internal ImapResponse EndReceiveFirst(System.IAsyncResult result)
	{
		ImapResponse[] array = ResponseParser.ReadAsyncResult.Complete(result);
		if (array != null)
		{
			if (array.Length > 0)
			{
				return array[0];
			}
		}
		return null;
	}

	/// <summary>
	/// Starts a new exchange: the previous fetcher is told to cancel, state returns to Initial, and
	/// the new fetcher becomes the only one the read methods will serve.
	/// </summary>
	internal MessageFetcher CreateCommand(string folderName)
	{
		if (this.currentCommand != null)
		{
			this.currentCommand.CancelFetch();
		}
		this.state = ResponseParser.ParseState.Initial;
		this.currentCommand = new MessageFetcher(this);
		this.currentCommand.FolderName = folderName;
		return this.currentCommand;
	}

	/// <summary>
	/// Advances the line state machine over count bytes from offset and returns how many it
	/// consumed. It stops after one complete line or when the bytes run out, storing the state so
	/// the next call continues. literalLength is set when the line ends with a {n} marker.
	/// </summary>
	internal int ParseChunk(byte[] data, int offset, int count, bool lastChunk, out long literalLength)
	{
		literalLength = 0L;
		int start = offset;
		int pos = offset;
		int end = offset + count;
		ResponseParser.ParseState step = this.state;
		while (true)
		{
			switch (step)
			{
			case ResponseParser.ParseState.Initial:
				if (pos >= end)
				{
					this.state = ResponseParser.ParseState.Initial;
					return pos - start;
				}
				// A leading digit starts a numbered tag, '*' an untagged line and '+' a
				// continuation; any other byte is consumed and the parser stays Initial.
				byte first = data[pos++];
				if (first >= '0' && first <= '9')
				{
					this.tag = ((char)first).ToString();
					step = ResponseParser.ParseState.Reading;
				}
				else if (first == '*')
				{
					step = ResponseParser.ParseState.Tagged;
				}
				else if (first == '+')
				{
					step = ResponseParser.ParseState.Literal;
				}
				else
				{
					this.state = ResponseParser.ParseState.Initial;
					return pos - start;
				}
				break;
			// Reading and Done each append one more byte of any value, so a numbered tag is always
			// three characters, e.g. "123".
			case ResponseParser.ParseState.Reading:
				if (pos >= end)
				{
					this.state = ResponseParser.ParseState.Reading;
					return pos - start;
				}
				this.tag += (char)data[pos++];
				step = ResponseParser.ParseState.Done;
				break;
			case ResponseParser.ParseState.Done:
				if (pos >= end)
				{
					this.state = ResponseParser.ParseState.Done;
					return pos - start;
				}
				this.tag += (char)data[pos++];
				this.responseType = LoadStage.Tagged;
				step = ResponseParser.ParseState.Pending;
				break;
			case ResponseParser.ParseState.Pending:
				// The tag must be followed by a space; any other byte is consumed and the state
				// stays Pending.
				if (pos >= end || data[pos++] != ' ')
				{
					this.state = ResponseParser.ParseState.Pending;
					return pos - start;
				}
				this.responseCode = ServiceOperation.Unknown;
				// The status word is recognised only in all-upper or all-lower case, and only when
				// its letters are already in this chunk; otherwise it stays Unknown. For "1a2 OK
				// done" this yields Ok.
				if (pos + 1 < end && ((data[pos] == 'O' && data[pos + 1] == 'K') || (data[pos] == 'o' && data[pos + 1] == 'k')))
				{
					this.responseCode = ServiceOperation.Ok;
				}
				else if (pos + 1 < end && ((data[pos] == 'N' && data[pos + 1] == 'O') || (data[pos] == 'n' && data[pos + 1] == 'o')))
				{
					this.responseCode = ServiceOperation.No;
				}
				else if (pos + 2 < end && ((data[pos] == 'B' && data[pos + 1] == 'A' && data[pos + 2] == 'D') || (data[pos] == 'b' && data[pos + 1] == 'a' && data[pos + 2] == 'd')))
				{
					this.responseCode = ServiceOperation.Bad;
				}
				step = ResponseParser.ParseState.Data;
				break;
			// Tagged and Literal consume no byte; they only set the tag and type for '*' and '+'
			// lines before moving on.
			case ResponseParser.ParseState.Tagged:
				if (pos > end)
				{
					return pos - start;
				}
				this.tag = "*";
				this.responseType = LoadStage.Untagged;
				step = ResponseParser.ParseState.Pending;
				break;
			case ResponseParser.ParseState.Literal:
				if (pos > end)
				{
					return pos - start;
				}
				this.tag = "+";
				this.responseType = LoadStage.Continuation;
				// Continuation lines skip the space and status check and go straight to scanning
				// for the line end.
				step = ResponseParser.ParseState.Data;
				break;
			// Skips to the first carriage return; the text itself is not examined here, only
			// counted in the returned length.
			case ResponseParser.ParseState.Data:
				bool lineBreak = false;
				while (pos < end)
				{
					if (data[pos++] == '\r')
					{
						lineBreak = true;
						break;
					}
				}
				if (!lineBreak)
				{
					this.state = ResponseParser.ParseState.Data;
					return pos - start;
				}
				step = ResponseParser.ParseState.Quoted;
				break;
			case ResponseParser.ParseState.Quoted:
				if (pos >= end)
				{
					this.state = ResponseParser.ParseState.Quoted;
					return pos - start;
				}
				// A carriage return must be followed by a line feed; anything else is rejected as
				// a malformed response.
				if (data[pos++] != '\n')
				{
					throw new System.FormatException("An invalid response returned from server.");
				}
				step = ResponseParser.ParseState.Closed;
				break;
			case ResponseParser.ParseState.Closed:
				// Counts the bytes consumed in this call, so the literal check below sees the
				// marker only when the line's ending "}\r\n" lies in this chunk.
				int lineLength = pos - start;
				// Detects a trailing literal marker: for "* 1 FETCH (BODY[] {342}\r\n",
				// data[pos-3] is '}', the backward scan stops at '{', and the digits give 342.
				if (lineLength > 4 && data[pos - 3] == '}')
				{
					int digit = pos - 4;
					while (digit != start && data[digit] != '{')
					{
						digit--;
					}
					if (data[digit] == '{')
					{
						long size = 0L;
						bool validSize = true;
						for (int index = digit + 1; index < pos - 3; index++)
						{
							int value = data[index] - '0';
							// A non-digit, or a value that would overflow long, abandons the
							// marker and leaves literalLength 0, so the line is handled as plain.
							if (value < 0 || value > 9 || size > (long.MaxValue - value) / 10L)
							{
								validSize = false;
								break;
							}
							size = size * 10L + value;
						}
						if (validSize)
						{
							literalLength = size;
							// A valid {0} still reports Completed; ParseResponses treats a zero
							// length as a body whose end must be found by pattern.
							if (literalLength == 0L)
							{
								this.state = ResponseParser.ParseState.Completed;
								return lineLength;
							}
						}
					}
				}
				// After a full line, a literal gives Completed and a tagged or continuation line
				// gives Closed, which ends the exchange. An untagged line gives Tagged, which
				// callers take as one response done, with more to come.
				if (literalLength > 0L)
				{
					this.state = ResponseParser.ParseState.Completed;
				}
				else if (this.responseType != LoadStage.Untagged)
				{
					this.state = ResponseParser.ParseState.Closed;
				}
				else
				{
					this.state = ResponseParser.ParseState.Tagged;
				}
				return lineLength;
			// Connected, Greeting and Completed consume nothing, so a caller must change the state
			// before parsing can resume.
			default:
				return pos - start;
			}
		}
	}

	/// <summary>
	/// Parses one read's worth of bytes without building responses and returns the number consumed,
	/// pushing the unconsumed tail back into the source. It returns 0 for an empty request, a
	/// different command or a Closed exchange.
	/// </summary>
	internal int FillBuffer(MessageFetcher command, byte[] data, int offset, int count)
	{
		if (count == 0)
		{
			return 0;
		}
		if (this.currentCommand != command)
		{
			return 0;
		}
		if (this.state == ResponseParser.ParseState.Closed)
		{
			return 0;
		}
		int read = ResponseParser.ReadFromSource(this.source, data, offset, count);
		long literalLength = 0L;
		int parsed = this.ParseChunk(data, offset, read, false, out literalLength);
		if (parsed < read)
		{
			this.source.WriteToBuffer(data, offset + parsed, read - parsed);
		}
		return parsed;
	}

	/// <summary>
	/// Returns the first response collected with single set, or null when none was collected.
	/// </summary>
	internal ImapResponse ReceiveOne(MessageFetcher command)
	{
		ImapResponse[] array = this.ParseResponses(command, true, command.FolderName);
		if (array == null)
		{
			return null;
		}
		if (array.Length <= 0)
		{
			return null;
		}
		return array[0];
	}

	internal ImapResponse[] Receive(MessageFetcher command, string folderName)
	{
		return this.ParseResponses(command, false, folderName);
	}

	/// <summary>
	/// Wraps authentication failures in ImapException; any other exception yields 0, which
	/// ParseResponses turns into a closed-connection IOException.
	/// </summary>
	private static int ReadFromSource(ByteSource source, byte[] data, int offset, int count)
	{
		int num = 0;
		try
		{
			num = source.Read(data, offset, count);
		}
		catch (System.Security.Authentication.AuthenticationException innerException)
		{
			throw new ImapException("Fail authenticated", innerException);
		}
		catch
		{
		}
		return num;
	}

	/// <summary>
	/// Synchronously reads and parses lines until the exchange ends or, with single set, until the
	/// first response is complete, returning everything gathered in entries. A null folderName
	/// makes the first untagged line final.
	/// </summary>
	private ImapResponse[] ParseResponses(MessageFetcher command, bool single, string folderName)
	{
		if (command != this.currentCommand)
		{
			return new ImapResponse[0];
		}
		if (this.state == ResponseParser.ParseState.Closed)
		{
			return new ImapResponse[0];
		}
		if (this.buffer == null)
		{
			this.buffer = new byte[BufferSize];
		}
		if (this.chars == null)
		{
			this.chars = new char[BufferSize];
		}
		System.Text.StringBuilder stringBuilder = new System.Text.StringBuilder();
		this.entries = new System.Collections.ArrayList();
		// With no folder name and a socket stream, polls DataAvailable every 10 ms up to 1000
		// times, roughly ten seconds, and fails with ImapException(No) if the server stays silent.
		if (folderName == null && this.source.GetBaseStream().GetType().FullName == "System.Net.Sockets.NetworkStream")
		{
			System.Net.Sockets.NetworkStream networkStream = this.source.GetBaseStream() as System.Net.Sockets.NetworkStream;
			int attempts = 0;
			while (attempts < 1000)
			{
				System.Threading.Thread.Sleep(10);
				if (networkStream.DataAvailable)
				{
					break;
				}
				attempts++;
			}
			if (!networkStream.DataAvailable)
			{
				throw new ImapException(ServiceOperation.No);
			}
		}
		int start = 0;
		int end = 0;
		string header = null;
		System.Text.StringBuilder literal = null;
		while (true)
		{
			// Refills only when every byte of the buffer has been consumed; a read that returns
			// zero or less ends with an IOException.
			if (end <= start)
			{
				end = ResponseParser.ReadFromSource(this.source, this.buffer, 0, this.buffer.Length);
				start = 0;
				if (end <= 0)
				{
					throw new System.IO.IOException(string.Format("Unable to read data from the transport connection: {0}.", "The connection was closed."));
				}
			}
			long literalLength = 0L;
			int parsed = this.ParseChunk(this.buffer, start, end - start, true, out literalLength);
			// Bytes are widened one to one into chars at the same indices, so the text keeps each
			// byte value as its char code.
			for (int copyIndex = start; copyIndex < start + parsed; copyIndex++)
			{
				this.chars[copyIndex] = (char)this.buffer[copyIndex];
			}
			stringBuilder.Append(this.chars, start, parsed);
			start += parsed;
			ResponseParser.ParseState current = this.state;
			// Tagged here means an untagged line just ended; its text is stored without the
			// trailing CR LF by taking Length - 2 characters.
			if (current == ResponseParser.ParseState.Tagged)
			{
				if (folderName == null)
				{
					this.state = ResponseParser.ParseState.Closed;
					this.entries.Add(new ImapResponse(this.tag, this.responseType, this.responseCode, stringBuilder.ToString(0, stringBuilder.Length - 2)));
					// Unconsumed bytes go back to the source so the next exchange reads them
					// first.
					this.source.WriteToBuffer(this.buffer, start, end - start);
					return (ImapResponse[])this.entries.ToArray(typeof(ImapResponse));
				}
				this.entries.Add(new ImapResponse(this.tag, this.responseType, this.responseCode, stringBuilder.ToString(0, stringBuilder.Length - 2)));
				if (single)
				{
					this.source.WriteToBuffer(this.buffer, start, end - start);
					return (ImapResponse[])this.entries.ToArray(typeof(ImapResponse));
				}
				stringBuilder = new System.Text.StringBuilder();
				this.state = ResponseParser.ParseState.Initial;
			}
			else if (current == ResponseParser.ParseState.Completed)
			{
				// Completed means the line announced a literal. The line becomes the header, the
				// literal bytes go to stringBuilder, and the text after them up to ")\r\n" goes to
				// literal.
				header = stringBuilder.ToString(0, stringBuilder.Length - 2);
				stringBuilder = new System.Text.StringBuilder();
				literal = new System.Text.StringBuilder();
				try
				{
					// The rest of the buffer is pushed back, so the literal is read from the
					// source starting at index 0 of a fresh buffer.
					this.source.WriteToBuffer(this.buffer, start, end - start);
					start = 0;
					end = 0;
					long consumed = 0L;
					bool sawCr = false;
					bool sawLf = false;
					bool sawParen = false;
					bool sawSecondCr = false;
					bool sawSecondLf = false;
					bool foundEnd = false;
					int bodyLength = 0;
					// With a positive length the loop runs until that many bytes are consumed;
					// with 0 it runs until the end pattern sets literalLength to -1.
					while (consumed < literalLength || literalLength == 0L)
					{
						if (start >= end)
						{
							end = ResponseParser.ReadFromSource(this.source, this.buffer, 0, this.buffer.Length);
							start = 0;
							if (end <= 0)
							{
								throw new System.IO.IOException(string.Format("Unable to read data from the transport connection: {0}.", "The connection was closed."));
							}
						}
						if (literalLength == 0L)
						{
							// Searches for CR LF ')' CR LF, and any other byte clears all five
							// flags. The flags carry across reads, so the pattern may span
							// buffers. bodyLength is the index of the ')', so the body keeps the
							// CR LF before it.
							int scanIndex = 0;
							while (scanIndex < end)
							{
								this.chars[scanIndex] = (char)this.buffer[scanIndex];
								char c = this.chars[scanIndex];
								if (c == '\n')
								{
									if (sawCr && !sawLf)
									{
										sawLf = true;
									}
									else if (sawCr && sawLf && sawParen && sawSecondCr && !sawSecondLf)
									{
										sawSecondLf = true;
									}
								}
								else if (c == '\r')
								{
									if (!sawCr)
									{
										sawCr = true;
									}
									else if (sawLf && sawParen && !sawSecondCr)
									{
										sawSecondCr = true;
									}
								}
								else if (c == ')')
								{
									if (sawCr && sawLf && !sawParen)
									{
										sawParen = true;
									}
								}
								else
								{
									sawCr = false;
									sawLf = false;
									sawParen = false;
									sawSecondCr = false;
									sawSecondLf = false;
								}
								if (sawCr && sawLf && sawParen && sawSecondCr && sawSecondLf)
								{
									foundEnd = true;
									bodyLength = scanIndex - 2;
									break;
								}
								scanIndex++;
							}
						}
						else
						{
							for (int copyPos = 0; copyPos < end; copyPos++)
							{
								this.chars[copyPos] = (char)this.buffer[copyPos];
							}
						}
						// The whole chunk lies inside the literal. For a 342-byte literal arriving
						// in reads of 300 and 100 bytes, the first read is appended whole and the
						// second contributes 42 bytes, leaving start at 42.
						if (consumed + end < literalLength)
						{
							stringBuilder.Append(this.chars, 0, end);
							consumed += end;
							start = end;
						}
						else if (foundEnd || literalLength != 0L)
						{
							if (literalLength == 0L)
							{
								// A negative bodyLength means the ')' (and perhaps the CR) came in
								// the previous read and was already appended. For -1, one
								// character is removed from the body and ")" is pushed back ahead
								// of this buffer; for -2, ")\r" is. This way the trailer search
								// below still sees ")\r\n".
								if (bodyLength < 0)
								{
									byte[] rest = new byte[end - bodyLength];
									System.Text.Encoding.ASCII.GetBytes(")\r", 0, -bodyLength, rest, 0);
									System.Array.Copy(this.buffer, 0, rest, -bodyLength, end);
									stringBuilder.Length += bodyLength;
									this.source.WriteToBuffer(rest, 0, rest.Length);
									bodyLength = end;
								}
								else
								{
									stringBuilder.Append(this.chars, 0, bodyLength);
								}
								// Setting literalLength to -1 ends the loop; start marks where the
								// unread bytes begin, and those are pushed back after the loop.
								start = bodyLength;
								literalLength = -1L;
							}
							else
							{
								// Only the remaining literal bytes are taken; the rest of the
								// chunk, from start on, is pushed back after the loop.
								stringBuilder.Append(this.chars, 0, (int)(literalLength - consumed));
								start = (int)(literalLength - consumed);
								consumed = literalLength;
							}
						}
						else
						{
							stringBuilder.Append(this.chars, 0, end);
							consumed += end;
							start = end;
						}
					}
					this.source.WriteToBuffer(this.buffer, start, end - start);
					start = 0;
					end = 0;
					// matchState tracks progress through ")\r\n": 1 after ')', 2 after CR, 3 after
					// LF. A mismatch restarts the match, except that a ')' begins a new one. Every
					// byte up to and including the LF is copied into literal, and the byte after
					// it is left unconsumed.
					int matchState = 0;
					bool searching = true;
					while (searching)
					{
						if (start >= end)
						{
							end = ResponseParser.ReadFromSource(this.source, this.buffer, 0, this.buffer.Length);
							start = 0;
							if (end <= 0)
							{
								throw new System.IO.IOException(string.Format("Unable to read data from the transport connection: {0}.", "The connection was closed."));
							}
						}
						int position = start;
						while (position < end && searching)
						{
							byte value = this.buffer[position];
							if (matchState == 3)
							{
								searching = false;
							}
							else
							{
								if (matchState == 1 && value == '\r')
								{
									matchState = 2;
								}
								else if (matchState == 2)
								{
									matchState = (value == '\n') ? 3 : 0;
								}
								else
								{
									matchState = (value == ')') ? 1 : 0;
								}
								literal.Append((char)value);
								position++;
							}
						}
						start = position;
					}
				}
				catch (System.Threading.ThreadAbortException ex)
				{
					this.entries.Add(new ImapResponse(this.tag, this.responseType, this.responseCode, header, stringBuilder.ToString(), literal.ToString()));
					throw ex;
				}
				// The entry carries header, body and trailer; start and end still describe the
				// trailer buffer, so the main loop goes on parsing its remaining bytes.
				this.entries.Add(new ImapResponse(this.tag, this.responseType, this.responseCode, header, stringBuilder.ToString(), literal.ToString()));
				if (single)
				{
					this.source.WriteToBuffer(this.buffer, start, end - start);
					return (ImapResponse[])this.entries.ToArray(typeof(ImapResponse));
				}
				stringBuilder = new System.Text.StringBuilder();
				this.state = ResponseParser.ParseState.Initial;
			}
			else if (current == ResponseParser.ParseState.Closed)
			{
				this.entries.Add(new ImapResponse(this.tag, this.responseType, this.responseCode, stringBuilder.ToString(0, stringBuilder.Length - 2)));
				this.source.WriteToBuffer(this.buffer, start, end - start);
				return (ImapResponse[])this.entries.ToArray(typeof(ImapResponse));
			}
		}
	}

	/// <summary>
	/// Asynchronous counterpart of ParseResponses for plain lines. It reads into the parser's
	/// shared buffer, parses with ParseChunk, and completes when the exchange closes or, with
	/// singleResponse, after the first untagged line.
	/// </summary>
	private class ReadAsyncResult : AsyncOperationResult
	{
		private System.Text.StringBuilder text;

		private System.Collections.ArrayList responses;

		private ResponseParser parser;

		/// <summary>
		/// Created once in the static constructor and shared by every instance; each read passes
		/// the instance as its state.
		/// </summary>
		private static System.AsyncCallback readCallback;

		private int bytesRead;

		private bool singleResponse;

		internal ReadAsyncResult(ResponseParser parser, System.AsyncCallback callback, object state) : base(null, state, callback)
		{
			this.parser = parser;
		}

		internal ReadAsyncResult(ResponseParser parser, System.AsyncCallback callback, object state, bool singleResponse) : base(null, state, callback)
		{
			this.singleResponse = singleResponse;
			this.parser = parser;
		}

		/// <summary>
		/// Completes at once with no responses for a different command or a Closed exchange;
		/// otherwise it allocates the shared buffers and begins reading.
		/// </summary>
		internal void Start(MessageFetcher command)
		{
			if (this.parser.currentCommand != command || this.parser.state == ResponseParser.ParseState.Closed)
			{
				this.responses = new System.Collections.ArrayList();
				this.CompleteWithoutResult();
				return;
			}
			if (this.parser.buffer == null)
			{
				this.parser.buffer = new byte[BufferSize];
			}
			if (this.parser.chars == null)
			{
				this.parser.chars = new char[BufferSize];
			}
			this.text = new System.Text.StringBuilder();
			this.responses = new System.Collections.ArrayList();
			this.ReadNext();
		}

		/// <summary>
		/// Blocks until the operation ends, then returns the collected responses.
		/// </summary>
		internal static ImapResponse[] Complete(System.IAsyncResult asyncResult)
		{
			ResponseParser.ReadAsyncResult result = (ResponseParser.ReadAsyncResult)asyncResult;
			result.WaitForResult();
			return (ImapResponse[])result.responses.ToArray(typeof(ImapResponse));
		}

		/// <summary>
		/// Keeps reading and processing inline while reads complete synchronously; once a read is
		/// pending, OnReadCompleted takes over.
		/// </summary>
		private void ReadNext()
		{
			while (true)
			{
				System.IAsyncResult asyncResult = this.parser.source.BeginRead(this.parser.buffer, 0, this.parser.buffer.Length, ReadAsyncResult.readCallback, this);
				if (!asyncResult.CompletedSynchronously)
				{
					return;
				}
				this.bytesRead = this.parser.source.EndRead(asyncResult);
				if (!this.ProcessData())
				{
					return;
				}
			}
		}

		/// <summary>
		/// Synchronous completions are skipped here because ReadNext handles them itself; any
		/// exception from reading or parsing completes the operation with that exception.
		/// </summary>
		private static void OnReadCompleted(System.IAsyncResult asyncResult)
		{
			if (asyncResult.CompletedSynchronously)
			{
				return;
			}
			System.Exception exception = null;
			ReadAsyncResult result = (ReadAsyncResult)asyncResult.AsyncState;
			try
			{
				result.bytesRead = result.parser.source.EndRead(asyncResult);
				if (result.ProcessData())
				{
					result.ReadNext();
				}
			}
			catch (System.Exception ex)
			{
				exception = ex;
			}
			catch
			{
				exception = new System.Exception("A non-CLS Compliant Exception.");
			}
			if (exception != null)
			{
				result.Complete(exception);
			}
		}

		/// <summary>
		/// Parses the bytes of the last read and returns true when more must be read, or false
		/// after completing the operation; a zero-byte read means the connection closed.
		/// </summary>
		private bool ProcessData()
		{
			if (this.bytesRead == 0)
			{
				throw new System.IO.IOException(string.Format("Unable to read data from the transport connection: {0}.", "The connection was closed."));
			}
			int position = 0;
			while (position != this.bytesRead)
			{
				long literalLength = 0L;
				int parsed = this.parser.ParseChunk(this.parser.buffer, position, this.bytesRead - position, true, out literalLength);
				if (literalLength > 0L)
				{
					continue;
				}
				for (int index = position; index < position + parsed; index++)
				{
					this.parser.chars[index] = (char)this.parser.buffer[index];
				}
				this.text.Append(this.parser.chars, position, parsed);
				position += parsed;
				if (this.parser.state == ResponseParser.ParseState.Tagged)
				{
					this.responses.Add(new ImapResponse(this.parser.tag, this.parser.responseType, this.parser.responseCode, this.text.ToString(0, this.text.Length - 2)));
					this.text = new System.Text.StringBuilder();
					this.parser.state = ResponseParser.ParseState.Initial;
					if (this.singleResponse)
					{
						// Leftover bytes are pushed back to the source, so the next read of this
						// command starts with them.
						this.parser.source.WriteToBuffer(this.parser.buffer, position, this.bytesRead - position);
						this.CompleteWithoutResult();
						return false;
					}
				}
				else if (this.parser.state == ResponseParser.ParseState.Closed)
				{
					this.responses.Add(new ImapResponse(this.parser.tag, this.parser.responseType, this.parser.responseCode, this.text.ToString(0, this.text.Length - 2)));
					this.parser.source.WriteToBuffer(this.parser.buffer, position, this.bytesRead - position);
					this.CompleteWithoutResult();
					return false;
				}
			}
			return true;
		}

		static ReadAsyncResult()
		{
			ReadAsyncResult.readCallback = new System.AsyncCallback(ReadAsyncResult.OnReadCompleted);
		}
	}

	/// <summary>
	/// Initial through Quoted track position inside a line; after a full line, ParseChunk leaves
	/// Tagged, Completed or Closed, and the readers branch on those.
	/// </summary>
	private enum ParseState
	{
		Initial,
		Reading,
		Done,
		Pending,
		Connected,
		Greeting,
		Data,
		Quoted,
		Tagged,
		Literal,
		Completed,
		Closed
	}
}
