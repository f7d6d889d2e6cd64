/*
 * Reads numeric-coded text replies from a stream, where each line is three ASCII digits, a space
 * or hyphen, text and CRLF. A hyphen marks a continuation line and a space marks the final line.
 * ParseLine is a resumable state machine: its position is kept in State between calls, the digits
 * build up in Status, and the separator is kept in Marker. OpenSession sets State to Hundreds and
 * creates a Connection bound to this reader, and ReadResponses, ReadBuffered and ReleaseSession
 * act only when passed that same Connection. Bytes read past the parsed reply are passed to
 * Transport.wkd.
 */
using System;
using System.Collections;
using System.IO;
using System.Text;

internal class ResponseReader2
{
    /// <summary>
    /// This is the size of Buffer and of Chars, both of which are created on first use.
    /// </summary>
    internal const int BufferSize = 1024;
    private const string InvalidResponse = "An invalid response returned from server.";
    internal ByteSource Transport;
    internal byte[] Buffer;
    internal char[] Chars;
    internal Connection Session;
    internal ConflictResolution State;
    /// <summary>
    /// Built up one digit at a time by ParseLine.
    /// </summary>
    internal ReplyCode Status;
    /// <summary>
    /// Holds the last separator byte as a char, a space or a hyphen.
    /// </summary>
    internal char Marker;

    internal ResponseReader2(Stream stream)
    {
        Transport = new ByteSource(stream);
    }

    /// <summary>
    /// If the reply is unfinished, this parses the rest of it into Buffer before detaching the
    /// session. It does nothing unless the given connection is the current one.
    /// </summary>
    internal void ReleaseSession(Connection connection)
    {
        if (Session != connection)
        {
            return;
        }
        if (State != ConflictResolution.Complete)
        {
            if (Buffer == null)
            {
                Buffer = new byte[BufferSize];
            }
            // ReadBuffered returns 0 once State is Complete. ParseLine throws if the transport
            // yields no bytes before that point.
            while (ReadBuffered(connection, Buffer, 0, Buffer.Length) != 0)
            {
            }
        }
        Session = null;
    }

    internal IAsyncResult BeginReceive(Connection connection, AsyncCallback callback, object state)
    {
        // The AsyncReader starts processing immediately through ProcessChunk, and EndReceive later
        // collects its records.
        AsyncReader result = new AsyncReader(this, callback, state);
        result.ProcessChunk(connection);
        return result;
    }

    internal Record[] EndReceive(IAsyncResult asyncResult)
    {
        return AsyncReader.GetResults(asyncResult);
    }

    internal Connection OpenSession()
    {
        if (Session != null)
        {
            Session.yfk();
        }
        // Setting State here makes the next byte parsed be read as the hundreds digit of a new
        // reply.
        State = ConflictResolution.Hundreds;
        Session = new Connection(this);
        return Session;
    }

    /// <summary>
    /// Returns the number of bytes consumed. When the data runs out, it stores the current step in
    /// State and returns, so the next call resumes mid-line. With stopAtLineEnd set, it returns
    /// after each continuation line's LF with State at Hundreds, and ReadResponses uses that to
    /// split lines. A count of 0 throws, because it means the read returned nothing.
    /// </summary>
    internal int ParseLine(byte[] data, int offset, int count, bool stopAtLineEnd)
    {
        if (count == 0)
        {
            throw new IOException(string.Format("Unable to read data from the transport connection: {0}.", "The connection was closed."));
        }
        int start = offset;
        int pos = offset;
        int end = offset + count;
        // The working state lives in a local variable and is written back to State only on return.
        ConflictResolution state = State;
        while (true)
        {
            switch (state)
            {
                case ConflictResolution.Hundreds:
                {
                    if (pos >= end)
                    {
                        State = ConflictResolution.Hundreds;
                        return pos - start;
                    }
                    byte digit = data[pos++];
                    if (digit < 48 || digit > 57)
                    {
                        throw new FormatException(InvalidResponse);
                    }
                    // Bytes 48 to 57 are ASCII '0' to '9'. For "250", this step gives 200, the
                    // next adds 50 and the last adds 0, for 250.
                    Status = (ReplyCode)(100 * (digit - 48));
                    state = ConflictResolution.Tens;
                    break;
                }
                case ConflictResolution.Tens:
                {
                    if (pos >= end)
                    {
                        State = ConflictResolution.Tens;
                        return pos - start;
                    }
                    byte digit = data[pos++];
                    if (digit < 48 || digit > 57)
                    {
                        throw new FormatException(InvalidResponse);
                    }
                    Status = (ReplyCode)((int)Status + 10 * (digit - 48));
                    state = ConflictResolution.Units;
                    break;
                }
                case ConflictResolution.Units:
                {
                    if (pos >= end)
                    {
                        State = ConflictResolution.Units;
                        return pos - start;
                    }
                    byte digit = data[pos++];
                    if (digit < 48 || digit > 57)
                    {
                        throw new FormatException(InvalidResponse);
                    }
                    Status = (ReplyCode)((int)Status + (digit - 48));
                    state = ConflictResolution.Separator;
                    break;
                }
                case ConflictResolution.Separator:
                {
                    if (pos >= end)
                    {
                        State = ConflictResolution.Separator;
                        return pos - start;
                    }
                    byte separator = data[pos++];
                    Marker = (char)separator;
                    // Byte 32 is a space and marks the last line. Byte 45 is a hyphen and means
                    // more lines follow.
                    if (separator == 32)
                    {
                        state = ConflictResolution.FinalText;
                    }
                    else if (separator == 45)
                    {
                        state = ConflictResolution.ContinuationText;
                    }
                    else
                    {
                        throw new FormatException(InvalidResponse);
                    }
                    break;
                }
                case ConflictResolution.ContinuationText:
                    if (pos >= end)
                    {
                        State = ConflictResolution.ContinuationText;
                        return pos - start;
                    }
                    // Text bytes are skipped until a CR (13) is seen.
                    if (data[pos++] == 13)
                    {
                        state = ConflictResolution.ContinuationLineFeed;
                    }
                    break;
                case ConflictResolution.ContinuationLineFeed:
                    if (pos >= end)
                    {
                        State = ConflictResolution.ContinuationLineFeed;
                        return pos - start;
                    }
                    // A CR must be followed directly by LF (10), or the reply is rejected.
                    if (data[pos++] != 10)
                    {
                        throw new FormatException(InvalidResponse);
                    }
                    if (stopAtLineEnd)
                    {
                        State = ConflictResolution.Hundreds;
                        return pos - start;
                    }
                    // Without stopAtLineEnd, parsing continues straight into the next line's
                    // digits within the same call.
                    state = ConflictResolution.Hundreds;
                    break;
                case ConflictResolution.FinalText:
                    if (pos >= end)
                    {
                        State = ConflictResolution.FinalText;
                        return pos - start;
                    }
                    if (data[pos++] == 13)
                    {
                        state = ConflictResolution.FinalLineFeed;
                    }
                    break;
                case ConflictResolution.FinalLineFeed:
                    if (pos >= end)
                    {
                        State = ConflictResolution.FinalLineFeed;
                        return pos - start;
                    }
                    if (data[pos++] != 10)
                    {
                        throw new FormatException(InvalidResponse);
                    }
                    State = ConflictResolution.Complete;
                    return pos - start;
                // A finished reply consumes nothing further, so bytes after it are left for the
                // caller.
                case ConflictResolution.Complete:
                    State = ConflictResolution.Complete;
                    return pos - start;
                default:
                    return pos - start;
            }
        }
    }

    /// <summary>
    /// Returns the number of parsed bytes, not the number read. For example, if 100 bytes arrive
    /// and the reply ends at byte 40, it returns 40 and the other 60 are passed to Transport.wkd.
    /// </summary>
    internal int ReadBuffered(Connection connection, byte[] buffer, int offset, int count)
    {
        if (count == 0 || Session != connection || State == ConflictResolution.Complete)
        {
            return 0;
        }
        int read = Transport.Read(buffer, offset, count);
        int consumed = ParseLine(buffer, offset, read, false);
        if (consumed < read)
        {
            Transport.wkd(buffer, offset + consumed, read - consumed);
        }
        return consumed;
    }

    /// <summary>
    /// Returns one Record per line of the reply. The result is empty if the connection is not the
    /// current one or the reply is already complete.
    /// </summary>
    internal Record[] ReadResponses(Connection connection)
    {
        if (connection != Session || State == ConflictResolution.Complete)
        {
            return new Record[0];
        }
        if (Buffer == null)
        {
            Buffer = new byte[BufferSize];
        }
        if (Chars == null)
        {
            Chars = new char[BufferSize];
        }
        StringBuilder text = new StringBuilder();
        ArrayList records = new ArrayList();
        int skipped = 0;
        int pos = 0;
        int length = 0;
        while (true)
        {
            // The buffer refills only when every byte in it has been parsed. On the first pass
            // both values are 0, so a read happens.
            if (pos == length)
            {
                length = Transport.Read(Buffer, 0, Buffer.Length);
                pos = 0;
            }
            int consumed = ParseLine(Buffer, pos, length - pos, true);
            // The first four bytes of each line, the three digits and the separator, are kept out
            // of the text, and the count carries across partial reads. For example, if ParseLine
            // consumes 2 bytes and then 10, the 2 are skipped entirely, then 2 more are skipped
            // and 8 go to the text.
            if (skipped < 4)
            {
                int skip = Math.Min(4 - skipped, consumed);
                skipped += skip;
                pos += skip;
                consumed -= skip;
                if (consumed == 0)
                {
                    continue;
                }
            }
            // Each byte is widened to a char at the same index, so Chars mirrors Buffer's
            // positions.
            for (int i = pos; i < pos + consumed; i++)
            {
                Chars[i] = (char)Buffer[i];
            }
            text.Append(Chars, pos, consumed);
            pos += consumed;
            // Hundreds after a return means a continuation line has just ended, so skipped is
            // reset for the next line's code.
            if (State == ConflictResolution.Hundreds)
            {
                skipped = 0;
                // Trimming two chars removes the CRLF, so "250-Hello" followed by CRLF yields the
                // text "Hello".
                records.Add(new Record(Status, text.ToString(0, text.Length - 2), Marker));
                text = new StringBuilder();
            }
            else if (State == ConflictResolution.Complete)
            {
                records.Add(new Record(Status, text.ToString(0, text.Length - 2), Marker));
                // Bytes in Buffer after the final line are passed to Transport.wkd before
                // returning.
                Transport.wkd(Buffer, pos, length - pos);
                return (Record[])records.ToArray(typeof(Record));
            }
        }
    }
}
