/*
 * Parses SMTP-style replies from a stream, where each line is three ASCII digits, a space or
 * hyphen, text and CRLF, and a hyphen marks that more lines follow. ParseBuffer is a resumable
 * state machine whose position is kept in State, so a reply split across reads continues where it
 * stopped. Only the ReplyReader2 made by the latest CreateSession may read. FillBuffer streams the
 * raw bytes of the current reply, ReadRecords collects its lines as SmtpResponse objects, and
 * Detach drains whatever is left. Bytes read past the end of a reply are passed back to
 * Reader.wkx.
 */
using System;
using System.IO;
using System.Text;
using System.Collections;

internal class ReplyReader
{
    // Fields
    internal const int BufferSize = 0x400;
    internal BufferedStreamReader Reader;
    internal byte[] Buffer;
    internal char[] CharBuffer;
    internal ReplyReader2 Session;
    /// <summary>
    /// Persists between ParseBuffer calls; Done means the final line of the current reply has been
    /// fully consumed.
    /// </summary>
    internal ParseState State;
    /// <summary>
    /// Built digit by digit in ParseBuffer; Code and Terminator hold the status code and separator
    /// of the line most recently parsed.
    /// </summary>
    internal ReplyCode Code;
    internal char Terminator;

    internal ReplyReader(Stream stream)
	{
        Reader = new BufferedStreamReader(stream);
	}

	/// <summary>
	/// A session that is not current is ignored. Otherwise the unread rest of the reply is read and
	/// discarded through FillBuffer until it returns 0, so the next session starts at a reply
	/// boundary.
	/// </summary>
	internal void Detach(ReplyReader2 session)
	{
		if (Session != session)
			return;

		if (State != ParseState.Done)
		{
			if (Buffer == null)
				Buffer = new byte[BufferSize];

			while (FillBuffer(session, Buffer, 0, Buffer.Length) != 0)
			{
			}
		}

		Session = null;
	}

	internal IAsyncResult BeginRead(ReplyReader2 session, AsyncCallback asyncCallback, object stateObject)
	{
        LineReadResult result = new LineReadResult(this, asyncCallback, stateObject);
        result.Start(session);
        return result;
	}

	internal SmtpResponse[] EndRead(IAsyncResult asyncResult)
	{
		return LineReadResult.Complete(asyncResult);
	}

	/// <summary>
	/// Calls yge on the previous session, then resets State so that the next byte parsed must be
	/// the first status digit.
	/// </summary>
	internal ReplyReader2 CreateSession()
	{
		if (Session != null)
			Session.yge();

		State = ParseState.StatusFirstDigit;
        Session = new ReplyReader2(this);
        return Session;
	}

	/// <summary>
	/// Returns how many bytes from offset belong to the reply; bytes past the final CRLF are left
	/// unconsumed. With singleLine set it also stops after each continuation line's CRLF, leaving
	/// State at StatusFirstDigit.
	/// </summary>
	internal int ParseBuffer(byte[] buffer, int offset, int count, bool singleLine)
	{
        // A zero count means Reader.Read returned nothing, which is treated as the peer closing
        // the connection.
        if (count == 0)
        {
            throw new IOException(String.Format("Unable to read data from the transport connection: {0}.", "The connection was closed."));
        }

        int start = offset;
        int position = offset;
        int end = offset + count;
        ParseState state = State;
        byte value;

        while (true)
        {
            switch (state)
            {
                case ParseState.StatusFirstDigit:
                    if (position >= end)
                    {
                        State = state;
                        return position - start;
                    }
                    value = buffer[position++];
                    if ((value < '0') || (value > '9'))
                    {
                        throw new FormatException("An invalid response returned from server.");
                    }
                    // For "354": the 3 gives 300, the 5 adds 50 and the 4 adds 4, so Code becomes
                    // 354.
                    Code = (ReplyCode)(100 * (value - '0'));
                    state = ParseState.StatusSecondDigit;
                    break;

                case ParseState.StatusSecondDigit:
                    if (position >= end)
                    {
                        State = state;
                        return position - start;
                    }
                    value = buffer[position++];
                    if ((value < '0') || (value > '9'))
                    {
                        throw new FormatException("An invalid response returned from server.");
                    }
                    Code = (ReplyCode)((int)Code + (10 * (value - '0')));
                    state = ParseState.StatusThirdDigit;
                    break;

                case ParseState.StatusThirdDigit:
                    if (position >= end)
                    {
                        State = state;
                        return position - start;
                    }
                    value = buffer[position++];
                    if ((value < '0') || (value > '9'))
                    {
                        throw new FormatException("An invalid response returned from server.");
                    }
                    Code = (ReplyCode)((int)Code + (value - '0'));
                    state = ParseState.Separator;
                    break;

                case ParseState.Separator:
                    if (position >= end)
                    {
                        State = state;
                        return position - start;
                    }
                    value = buffer[position++];
                    // A space ends the reply after this line and a hyphen means another line
                    // follows; Terminator records which of the two was seen.
                    Terminator = (char)value;
                    if (value == ' ')
                    {
                        state = ParseState.LastLineText;
                    }
                    else if (value == '-')
                    {
                        state = ParseState.ContinuationText;
                    }
                    else
                    {
                        throw new FormatException("An invalid response returned from server.");
                    }
                    break;

                case ParseState.ContinuationText:
                    if (position >= end)
                    {
                        State = state;
                        return position - start;
                    }
                    if (buffer[position++] == '\r')
                    {
                        state = ParseState.ContinuationLineFeed;
                    }
                    break;

                case ParseState.ContinuationLineFeed:
                    if (position >= end)
                    {
                        State = state;
                        return position - start;
                    }
                    // Text bytes are not inspected; only CR followed by LF ends a line, and a CR
                    // followed by anything else is rejected.
                    if (buffer[position++] != '\n')
                    {
                        throw new FormatException("An invalid response returned from server.");
                    }
                    if (singleLine)
                    {
                        State = ParseState.StatusFirstDigit;
                        return position - start;
                    }
                    state = ParseState.StatusFirstDigit;
                    break;

                case ParseState.LastLineText:
                    if (position >= end)
                    {
                        State = state;
                        return position - start;
                    }
                    if (buffer[position++] == '\r')
                    {
                        state = ParseState.LastLineFeed;
                    }
                    break;

                case ParseState.LastLineFeed:
                    if (position >= end)
                    {
                        State = state;
                        return position - start;
                    }
                    if (buffer[position++] != '\n')
                    {
                        throw new FormatException("An invalid response returned from server.");
                    }
                    // The loop runs once more into the Done case, which stores Done and returns a
                    // count that includes this LF.
                    state = ParseState.Done;
                    break;

                case ParseState.Done:
                    State = ParseState.Done;
                    return position - start;

                default:
                    return position - start;
            }
        }
	}

	/// <summary>
	/// Returns 0 once the reply is complete or for a stale session, which is what ends Detach's
	/// drain loop. Bytes read beyond the end of the reply go to Reader.wkx so that the next reply
	/// still sees them.
	/// </summary>
	internal int FillBuffer(ReplyReader2 session, byte[] buffer, int offset, int count)
	{
		if (count == 0 || Session != session || State == ParseState.Done)
			return 0;

		int result = Reader.Read(buffer, offset, count);
		int buffered = this.ParseBuffer(buffer, offset, result, false);

		if (buffered < result)
			Reader.wkx(buffer, offset + buffered, result - buffered);
		return buffered;
	}

	internal SmtpResponse[] ReadRecords(ReplyReader2 session)
	{
		if (session != Session || State == ParseState.Done)
			return new SmtpResponse[0];

		if (Buffer == null)
			Buffer = new byte[BufferSize];

		if (CharBuffer == null)
			CharBuffer = new char[BufferSize];

		StringBuilder sb = new StringBuilder();
        ArrayList responses = new ArrayList();

		// Counts the three-digit code and the separator at the start of each line, which are kept
		// out of the response text.
		int skippedCharacters = 0;
		int lastPosition = 0;
		int bufferSize = 0;
		while (true)
		{
			// Refills only when every buffered byte has been parsed; a 0-byte read then makes
			// ParseBuffer throw IOException.
			if (lastPosition == bufferSize)
			{
				bufferSize = Reader.Read(Buffer, 0, Buffer.Length);
				lastPosition = 0;
			}

			int parsed = ParseBuffer(Buffer, lastPosition, bufferSize - lastPosition, true);
			if (skippedCharacters < 4)
			{
				int charCount = Math.Min(4 - skippedCharacters, parsed);
				skippedCharacters = skippedCharacters + charCount;
				lastPosition = lastPosition + charCount;
				parsed = parsed - charCount;
				// If the chunk held only header bytes, parsing resumes from the new position
				// without appending anything.
				if (parsed == 0)
					continue;
			}

			for (int i = lastPosition; i < lastPosition + parsed; i++)
			{
				// Each byte is widened to a char one-for-one, with no text decoding.
				CharBuffer[i] = (char)Buffer[i];
			}

			sb.Append(CharBuffer, lastPosition, parsed);
			lastPosition = lastPosition + parsed;

			// StatusFirstDigit after a single-line parse means a continuation line just ended, and
			// its text without the trailing CRLF becomes one response. For example, "250-A\r\n250
			// B\r\n" yields (250, "A", '-') here and (250, "B", ' ') in the Done branch.
			if (State == ParseState.StatusFirstDigit)
			{
				skippedCharacters = 0;
				responses.Add(new SmtpResponse(this.Code, sb.ToString(0, sb.Length - 2), this.Terminator));
				sb = new StringBuilder();
			}
			else if (State == ParseState.Done)
			{
				responses.Add(new SmtpResponse(this.Code, sb.ToString(0, sb.Length - 2), this.Terminator));
				// Bytes after the final CRLF are handed back to Reader.wkx before the responses
				// are returned.
				this.Reader.wkx(this.Buffer, lastPosition, bufferSize - lastPosition);
				return (SmtpResponse[])responses.ToArray(typeof(SmtpResponse));
			}
		}
	}
}
