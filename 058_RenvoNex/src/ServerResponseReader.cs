/*
 * Reads one command's server responses from a stream and splits them into ServerResponse records.
 * CreateCommand makes a command current and resets the parser. ReadResponse, ReadResponses and
 * FillBuffer then read raw chunks through ReadStream and feed them to ParseLine, a byte state
 * machine that resumes from the state field on each call. ParseResponses turns each finished line
 * into a record, hands a line announcing a {n} literal to ReadLiteral, and stops at a tagged or
 * continuation line. Bytes read past what was consumed go back to the reader through PushBack.
 * Calls for any command other than the current one return nothing.
 */
using System;
using System.Collections;
using System.IO;
using System.Net.Sockets;
using System.Security.Authentication;
using System.Text;
using System.Threading;

internal partial class ServerResponseReader
{
	/// <summary>
	/// Size of both buffer and chars. Both arrays are indexed at the same positions, so they must
	/// stay the same size.
	/// </summary>
	private const int BufferSize = 1024;
	private BufferedStreamReader stream;
	private byte[] buffer;
	private char[] chars;
	/// <summary>
	/// Built by ParseLine: a digit plus two more bytes for tagged lines (for example "001"), or "*"
	/// or "+".
	/// </summary>
	private string tag = "";

	private QueryCommand currentCommand;

	/// <summary>
	/// ParseResponses and FillBuffer read this to tell whether a line, a literal or the whole
	/// response has finished.
	/// </summary>
	private ServerResponseReader.ResponseState state;

	private ResponseStatus status;

	private ResponseKind kind;

	/// <summary>
	/// Replaced on each ParseResponses call and filled by it and by ReadLiteral.
	/// </summary>
	private System.Collections.ArrayList responses;

	internal ServerResponseReader(Stream stream)
	{
		this.stream = new BufferedStreamReader(stream);
	}

	internal QueryCommand GetCurrentCommand()
	{
		return this.currentCommand;
	}

	internal ResponseStatus GetResultCode()
	{
		return this.status;
	}

	/// <summary>
	/// Returns an empty array, not null, when nothing has been parsed.
	/// </summary>
	internal ServerResponse[] GetResponses()
	{
		if (this.responses != null && this.responses.Count >= 1)
		{
			return (ServerResponse[])this.responses.ToArray(typeof(ServerResponse));
		}
		return new ServerResponse[0];
	}

	internal System.IAsyncResult BeginCommand(QueryCommand command, System.AsyncCallback callback, object state)
	{
		ServerResponseReader.AsyncResponseReader reader = new ServerResponseReader.AsyncResponseReader(this, callback, state);
		reader.StartRead(command);
		return reader;
	}

	internal System.IAsyncResult BeginCommandSkipping(QueryCommand command, System.AsyncCallback callback, object state)
	{
		ServerResponseReader.AsyncResponseReader reader = new ServerResponseReader.AsyncResponseReader(this, callback, state, true);
		reader.StartRead(command);
		return reader;
	}

	/// <summary>
	/// Drains the rest of the current response by calling FillBuffer until it consumes nothing,
	/// then clears the command.
	/// </summary>
	internal void CompleteCommand(QueryCommand command)
	{
		// The casts to object force reference comparison, so only the exact instance from
		// CreateCommand matches.
		if ((object)this.currentCommand != (object)command)
		{
			return;
		}
		if (this.state != ServerResponseReader.ResponseState.Connected)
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

	internal ServerResponse[] EndCommand(System.IAsyncResult asyncResult)
	{
		return ServerResponseReader.AsyncResponseReader.EndRead(asyncResult);
	}

	internal ServerResponse EndGetResponse(System.IAsyncResult asyncResult)
	{
		ServerResponse[] array = ServerResponseReader.AsyncResponseReader.EndRead(asyncResult);
		if (array == null || array.Length <= 0)
		{
			return default(ServerResponse);
		}
		return array[0];
	}

	/// <summary>
	/// Resetting to Start stops a half-parsed line from an earlier command from carrying into the
	/// new response.
	/// </summary>
	internal QueryCommand CreateCommand(string commandName)
	{
		if (this.currentCommand != null)
		{
			this.currentCommand.Cancel();
		}
		this.state = ServerResponseReader.ResponseState.Start;
		this.currentCommand = new QueryCommand(this);
		this.currentCommand.CommandName = commandName;
		return this.currentCommand;
	}

	/// <summary>
	/// Consumes bytes of one line and returns how many it took. A finished tagged or continuation
	/// line leaves state Connected, and an untagged line leaves Newline. A line ending in {n} sets
	/// literalSize to n and leaves state Failed.
	/// </summary>
	internal int ParseLine(byte[] data, int offset, int count, bool buffered, out long literalSize)
	{
		literalSize = 0L;
		int start = offset;
		int pos = offset;
		int end = offset + count;
		ServerResponseReader.ResponseState step = this.state;
		while (true)
		{
			switch (step)
			{
			case ServerResponseReader.ResponseState.Start:
			{
				if (pos >= end)
				{
					this.state = ServerResponseReader.ResponseState.Start;
					return pos - start;
				}
				byte ch = data[pos++];
				// A leading digit starts a tagged line. Start, Tag and Code take one byte each, so
				// "001 OK\r\n" gives tag "001". Any other first byte is consumed and dropped.
				if (ch >= '0' && ch <= '9')
				{
					this.tag = ((char)ch).ToString();
					step = ServerResponseReader.ResponseState.Tag;
					continue;
				}
				if (ch == '*')
				{
					step = ServerResponseReader.ResponseState.Newline;
					continue;
				}
				if (ch == '+')
				{
					step = ServerResponseReader.ResponseState.Finished;
					continue;
				}
				this.state = ServerResponseReader.ResponseState.Start;
				return pos - start;
			}
			case ServerResponseReader.ResponseState.Tag:
				if (pos >= end)
				{
					this.state = ServerResponseReader.ResponseState.Tag;
					return pos - start;
				}
				this.tag += (char)data[pos++];
				step = ServerResponseReader.ResponseState.Code;
				continue;
			case ServerResponseReader.ResponseState.Code:
				if (pos >= end)
				{
					this.state = ServerResponseReader.ResponseState.Code;
					return pos - start;
				}
				this.tag += (char)data[pos++];
				this.kind = ResponseKind.Tagged;
				step = ServerResponseReader.ResponseState.Text;
				continue;
			case ServerResponseReader.ResponseState.Text:
				if (pos >= end)
				{
					this.state = ServerResponseReader.ResponseState.Text;
					return pos - start;
				}
				if (data[pos++] != ' ')
				{
					this.state = ServerResponseReader.ResponseState.Text;
					return pos - start;
				}
				// The status comes from the bytes after the space, and only when they are already
				// in this chunk and are all upper or all lower case. "Ok", or a word split across
				// reads, leaves None.
				this.status = ResponseStatus.None;
				if (pos + 1 < end && ((data[pos] == 'O' && data[pos + 1] == 'K') || (data[pos] == 'o' && data[pos + 1] == 'k')))
				{
					this.status = ResponseStatus.Ok;
				}
				else if (pos + 1 < end && ((data[pos] == 'N' && data[pos + 1] == 'O') || (data[pos] == 'n' && data[pos + 1] == 'o')))
				{
					this.status = ResponseStatus.No;
				}
				else if (pos + 2 < end && ((data[pos] == 'B' && data[pos + 1] == 'A' && data[pos + 2] == 'D') || (data[pos] == 'b' && data[pos + 1] == 'a' && data[pos + 2] == 'd')))
				{
					this.status = ResponseStatus.Bad;
				}
				step = ServerResponseReader.ResponseState.Atom;
				continue;
			case ServerResponseReader.ResponseState.Atom:
				if (pos >= end)
				{
					this.state = ServerResponseReader.ResponseState.Atom;
					return pos - start;
				}
				// The rest of the line is skipped, but these bytes still count as consumed, so
				// callers keep them in the line text.
				if (data[pos++] == '\r')
				{
					step = ServerResponseReader.ResponseState.Space;
				}
				continue;
			case ServerResponseReader.ResponseState.Space:
				if (pos >= end)
				{
					this.state = ServerResponseReader.ResponseState.Space;
					return pos - start;
				}
				// A carriage return not followed by a line feed raises FormatException.
				if (data[pos++] != '\n')
				{
					throw new System.FormatException("An invalid response returned from server.");
				}
				step = ServerResponseReader.ResponseState.Connected;
				continue;
			case ServerResponseReader.ResponseState.Connected:
			{
				int lineLength = pos - start;
				// Digits are read right to left from just before the brace. For "* 1 FETCH
				// {12}\r\n" this gives 2, then 1×10, so literalSize is 12. Non-digits still
				// advance the multiplier. If no '{' is found, the line is treated as an ordinary
				// line.
				if (lineLength > 4 && data[pos - 3] == '}')
				{
					int index = pos - 4;
					long size = 0L;
					long multiplier = 1L;
					while (index != start && data[index] != '{')
					{
						if (data[index] >= '0' && data[index] <= '9')
						{
							size += (data[index] - '0') * multiplier;
						}
						multiplier *= 10L;
						index--;
					}
					if (data[index] == '{')
					{
						literalSize = size;
						this.state = ServerResponseReader.ResponseState.Failed;
						return lineLength;
					}
				}
				// Newline keeps ParseResponses reading further lines, while Connected ends the
				// response.
				if (this.kind != ResponseKind.Untagged)
				{
					this.state = ServerResponseReader.ResponseState.Connected;
				}
				else
				{
					this.state = ServerResponseReader.ResponseState.Newline;
				}
				return lineLength;
			}
			case ServerResponseReader.ResponseState.Newline:
				if (pos > end)
				{
					return pos - start;
				}
				// This is reached after a '*' byte, and marks the line untagged before its status
				// is parsed.
				this.tag = "*";
				this.kind = ResponseKind.Untagged;
				step = ServerResponseReader.ResponseState.Text;
				continue;
			case ServerResponseReader.ResponseState.Finished:
				if (pos > end)
				{
					return pos - start;
				}
				// After '+', continuation lines skip status detection and go straight to the line
				// end.
				this.tag = "+";
				this.kind = ResponseKind.Continuation;
				step = ServerResponseReader.ResponseState.Atom;
				continue;
			default:
				return pos - start;
			}
		}
	}

	/// <summary>
	/// Reads one chunk into the caller's array, parses it, and pushes back the unparsed remainder.
	/// Returns 0 for an empty request, for a stale command, or once the response is complete.
	/// </summary>
	internal int FillBuffer(QueryCommand command, byte[] data, int offset, int count)
	{
		if (count == 0)
		{
			return 0;
		}
		if ((object)this.currentCommand != (object)command)
		{
			return 0;
		}
		if (this.state == ServerResponseReader.ResponseState.Connected)
		{
			return 0;
		}
		int read = ServerResponseReader.ReadStream(this.stream, data, offset, count);
		long literalSize = 0L;
		int parsed = this.ParseLine(data, offset, read, false, out literalSize);
		if (parsed < read)
		{
			this.stream.PushBack(data, offset + parsed, read - parsed);
		}
		return parsed;
	}

	internal ServerResponse ReadResponse(QueryCommand command)
	{
		ServerResponse[] array = this.ParseResponses(command, true, command.CommandName);
		if (array == null || array.Length <= 0)
		{
			return default(ServerResponse);
		}
		return array[0];
	}

	internal ServerResponse[] ReadResponses(QueryCommand command, string commandName)
	{
		return this.ParseResponses(command, false, commandName);
	}

	/// <summary>
	/// Authentication, I/O and socket failures are wrapped in ServerResponseException. Any other
	/// exception leaves read at 0, which callers treat as no data.
	/// </summary>
	private static int ReadStream(BufferedStreamReader reader, byte[] data, int offset, int count)
	{
		int read = 0;
		try
		{
			read = reader.Read(data, offset, count);
		}
		catch (AuthenticationException ex)
		{
			throw new ServerResponseException("Fail authenticated", ex);
		}
		catch (IOException ex)
		{
			throw new ServerResponseException("Fail read response", ex);
		}
		catch (SocketException ex)
		{
			throw new ServerResponseException("Fail read response", ex);
		}
		catch
		{
		}
		return read;
	}

	/// <summary>
	/// With single set, it returns after the first record. With commandName null, it returns after
	/// the first untagged line. Each record's text drops its trailing CRLF.
	/// </summary>
	internal ServerResponse[] ParseResponses(QueryCommand command, bool single, string commandName)
	{
		if ((object)command != (object)this.currentCommand)
		{
			return new ServerResponse[0];
		}
		if (this.state == ServerResponseReader.ResponseState.Connected)
		{
			return new ServerResponse[0];
		}
		if (this.buffer == null)
		{
			this.buffer = new byte[BufferSize];
		}
		if (this.chars == null)
		{
			this.chars = new char[BufferSize];
		}
		StringBuilder text = new StringBuilder();
		this.responses = new ArrayList();
		// Polls DataAvailable every 10 ms for up to 1000 tries, about ten seconds, and fails with
		// No if nothing arrives.
		if (commandName == null && this.stream.GetBaseStream().GetType().FullName == "System.Net.Sockets.NetworkStream")
		{
			NetworkStream networkStream = this.stream.GetBaseStream() as NetworkStream;
			int waited = 0;
			while (waited < 1000)
			{
				Thread.Sleep(10);
				if (networkStream.DataAvailable)
				{
					break;
				}
				waited++;
			}
			if (!networkStream.DataAvailable)
			{
				throw new ServerResponseException(ResponseStatus.No);
			}
		}
		int position = 0;
		int length = 0;
		while (true)
		{
			if (length <= position)
			{
				length = ServerResponseReader.ReadStream(this.stream, this.buffer, 0, this.buffer.Length);
				position = 0;
				if (length == 0)
				{
					throw new ServerResponseException(ResponseStatus.No);
				}
			}
			long literalSize = 0L;
			int parsed = this.ParseLine(this.buffer, position, length - position, true, out literalSize);
			// Each byte is widened directly to a char at the same index, so bytes above 127 become
			// the matching Latin-1 code points.
			for (int index = position; index < position + parsed; index++)
			{
				this.chars[index] = (char)this.buffer[index];
			}
			text.Append(this.chars, position, parsed);
			position += parsed;
			// Any other state means the line continues in the next chunk, which the loop reads
			// before ParseLine resumes.
			switch (this.state)
			{
			case ServerResponseReader.ResponseState.Newline:
				if (commandName == null)
				{
					this.state = ServerResponseReader.ResponseState.Connected;
					this.responses.Add(new ServerResponse(this.tag, this.kind, this.status, text.ToString(0, text.Length - 2)));
					this.stream.PushBack(this.buffer, position, length - position);
					return (ServerResponse[])this.responses.ToArray(typeof(ServerResponse));
				}
				this.responses.Add(new ServerResponse(this.tag, this.kind, this.status, text.ToString(0, text.Length - 2)));
				if (single)
				{
					this.stream.PushBack(this.buffer, position, length - position);
					return (ServerResponse[])this.responses.ToArray(typeof(ServerResponse));
				}
				text = new StringBuilder();
				this.state = ServerResponseReader.ResponseState.Start;
				break;
			// ReadLiteral adds the record itself and moves position and length through ref.
			// Parsing then goes on from the line after the trailer.
			case ServerResponseReader.ResponseState.Failed:
				this.ReadLiteral(text, ref position, ref length, literalSize);
				if (single)
				{
					this.stream.PushBack(this.buffer, position, length - position);
					return (ServerResponse[])this.responses.ToArray(typeof(ServerResponse));
				}
				text = new StringBuilder();
				this.state = ServerResponseReader.ResponseState.Start;
				break;
			case ServerResponseReader.ResponseState.Connected:
				this.responses.Add(new ServerResponse(this.tag, this.kind, this.status, text.ToString(0, text.Length - 2)));
				this.stream.PushBack(this.buffer, position, length - position);
				return (ServerResponse[])this.responses.ToArray(typeof(ServerResponse));
			}
		}
	}

	/// <summary>
	/// Reads the literal body announced by the header line, then a trailer up to ")\r\n", and adds
	/// one record holding header, literal and trailer. When literalSize is positive, exactly that
	/// many bytes are copied. When it is 0, the body ends at CR LF ')' CR LF instead.
	/// </summary>
	private void ReadLiteral(StringBuilder text, ref int position, ref int length, long literalSize)
	{
		string header = text.ToString(0, text.Length - 2);
		StringBuilder literal = new StringBuilder();
		StringBuilder trailer = new StringBuilder();
		try
		{
			// Unread bytes are pushed back so that literal reading starts at index 0 of a fresh
			// chunk.
			this.stream.PushBack(this.buffer, position, length - position);
			position = 0;
			length = 0;
			long copied = 0L;
			bool firstCr = false;
			bool firstLf = false;
			bool paren = false;
			bool secondCr = false;
			bool secondLf = false;
			bool found = false;
			int literalEnd = 0;
			while (copied < literalSize || literalSize == 0L)
			{
				if (position >= length)
				{
					length = ServerResponseReader.ReadStream(this.stream, this.buffer, 0, this.buffer.Length);
					position = 0;
					if (length == 0)
					{
						throw new ServerResponseException(ResponseStatus.No);
					}
				}
				if (literalSize == 0L)
				{
					// The flags track CR, LF, ')', CR, LF in order, even across chunks, and any
					// other character resets them. At the final LF, literalEnd is the index of the
					// ')'. The literal therefore keeps its closing CRLF, and ")\r\n" is left for
					// the trailer.
					for (int index = 0; index < length; index++)
					{
						this.chars[index] = (char)this.buffer[index];
						char ch = this.chars[index];
						if (ch == '\n')
						{
							if (firstCr)
							{
								if (!firstLf)
								{
									firstLf = true;
								}
								else if (paren && secondCr && !secondLf)
								{
									secondLf = true;
								}
							}
						}
						else if (ch == '\r')
						{
							if (!firstCr)
							{
								firstCr = true;
							}
							else if (firstLf && paren && !secondCr)
							{
								secondCr = true;
							}
						}
						else if (ch == ')')
						{
							if (firstCr && firstLf && !paren)
							{
								paren = true;
							}
						}
						else
						{
							firstCr = false;
							firstLf = false;
							paren = false;
							secondCr = false;
							secondLf = false;
						}
						if (firstCr && firstLf && paren && secondCr && secondLf)
						{
							found = true;
							literalEnd = index - 2;
							break;
						}
					}
				}
				else
				{
					for (int index = 0; index < length; index++)
					{
						this.chars[index] = (char)this.buffer[index];
					}
				}
				if (copied + length < literalSize || (!found && literalSize == 0L))
				{
					literal.Append(this.chars, 0, length);
					copied += length;
					position = length;
				}
				else if (literalSize == 0L)
				{
					// A negative value means ')' or ")\r" arrived in the previous chunk. With '\n'
					// at index 0 the value is -2: two characters are cut from the literal and
					// pushed back ahead of this chunk, so the trailer scan sees ")\r\n" whole.
					if (literalEnd < 0)
					{
						byte[] rest = new byte[length - literalEnd];
						Encoding.ASCII.GetBytes(")\r", 0, -literalEnd, rest, 0);
						Array.Copy(this.buffer, 0, rest, -literalEnd, length);
						literal.Length += literalEnd;
						this.stream.PushBack(rest, 0, rest.Length);
						literalEnd = length;
					}
					else
					{
						literal.Append(this.chars, 0, literalEnd);
					}
					position = literalEnd;
					// -1 ends the copy loop, since copied starts at 0 and never drops below it.
					literalSize = -1L;
				}
				else
				{
					// Example: with literalSize 12, 5 bytes already copied and a 20-byte chunk, 7
					// bytes are taken and position becomes 7. The other 13 bytes go to the
					// trailer.
					literal.Append(this.chars, 0, (int)(literalSize - copied));
					position = (int)(literalSize - copied);
					copied = literalSize;
				}
			}
			bool inTrailer = true;
			// Trailer bytes are appended through the line feed of ")\r\n". The loop stops on the
			// following byte, which is left unconsumed at position.
			this.stream.PushBack(this.buffer, position, length - position);
			position = 0;
			length = 0;
			int match = 0;
			while (inTrailer)
			{
				if (position >= length)
				{
					length = ServerResponseReader.ReadStream(this.stream, this.buffer, 0, this.buffer.Length);
					position = 0;
					if (length == 0)
					{
						throw new ServerResponseException(ResponseStatus.No);
					}
				}
				int index = position;
				int limit = position + length;
				while (index < limit && inTrailer)
				{
					byte value = this.buffer[index];
					switch (match)
					{
					case 0:
						match = (value == ')') ? 1 : 0;
						break;
					case 1:
						if (value == '\r')
						{
							match = 2;
						}
						else if (value == ')')
						{
							match = 1;
						}
						else
						{
							match = 0;
						}
						break;
					case 2:
						match = (value == '\n') ? 3 : 0;
						break;
					case 3:
						inTrailer = false;
						continue;
					}
					trailer.Append((char)this.buffer[index]);
					index++;
				}
				position = index;
			}
			this.responses.Add(new ServerResponse(this.tag, this.kind, this.status, header, literal.ToString(), trailer.ToString()));
		}
		catch (ThreadAbortException)
		{
			// If the thread is aborted mid-read, the partial record is still added before the
			// abort continues.
			this.responses.Add(new ServerResponse(this.tag, this.kind, this.status, header, literal.ToString(), trailer.ToString()));
			throw;
		}
	}
}
