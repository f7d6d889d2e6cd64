/*
 * Reads IMAP-style server responses from a stream and splits them into ImapResponseLine records,
 * either synchronously or through an IAsyncResult operation. StartCommand makes one command
 * current and resets the parser, and reads for any other command return nothing.
 * ParseResponseBytes is a resumable byte-level state machine that keeps its position in the state
 * field between calls. Callers feed it successive slices of byteBuffer and inspect the resulting
 * state: Untagged means an untagged line ended, Done a tagged or '+' line, and ContinueOctet a
 * line announcing a {n} literal. Bytes that were read but not parsed are handed to
 * ByteSource.WriteToBuffer before a method returns, and FinishCommand drains what remains for the
 * current command before clearing it.
 */
using System;
using System.Collections;
using System.IO;
using System.Net.Sockets;
using System.Security.Authentication;
using System.Text;
using System.Threading;

using RenvoNex.Implementation.Imap;

/// <summary>
/// A single parser state is shared by the synchronous loops and the nested AsyncReadOperation, so a
/// read on one path changes what the other path sees.
/// </summary>
internal class ImapResponseReader
{
    /// <summary>
    /// Size of both lazily allocated buffers; one read returns at most 1024 bytes, which bounds the
    /// charBuffer indexes that mirror byteBuffer.
    /// </summary>
    private const int BufferSize = 1024;
    private ByteSource stream;
    /// <summary>
    /// byteBuffer and charBuffer are allocated on first use and reused; charBuffer[i] is filled
    /// with the char cast of byteBuffer[i], so both are indexed with the same positions.
    /// </summary>
    private byte[] byteBuffer;
    private char[] charBuffer;
    private ImapCommand currentCommand;
    /// <summary>
    /// Resume point of ParseResponseBytes; it survives between calls so a line split across reads
    /// continues where the previous slice stopped.
    /// </summary>
    private ReadState state;
    /// <summary>
    /// statusCode, tagType and tag describe the line being parsed and are copied into each
    /// ImapResponseLine when that line completes.
    /// </summary>
    private ImapStatusCode statusCode;
    private CommandTagType tagType;
    /// <summary>
    /// Result list of the latest ReadResponseLoop call, exposed by GetResponses; AsyncReadOperation
    /// collects into its own list instead.
    /// </summary>
    private ArrayList responses;
    private string tag = "";

    internal ImapResponseReader(Stream innerStream)
    {
        this.stream = new ByteSource(innerStream);
    }

    internal ImapCommand GetCurrentCommand()
    {
        return this.currentCommand;
    }

    internal ImapStatusCode GetStatusCode()
    {
        return this.statusCode;
    }

    /// <summary>
    /// Copies the list to a typed array; when no loop has run yet or it found nothing, an empty
    /// array is returned rather than null.
    /// </summary>
    internal ImapResponseLine[] GetResponses()
    {
        if (responses != null && responses.Count >= 1)
        {
            return (ImapResponseLine[])responses.ToArray(typeof(ImapResponseLine));
        }
        return new ImapResponseLine[0];
    }

    /// <summary>
    /// Starts an asynchronous read that collects every untagged line until a tagged or '+' line
    /// ends the response; the returned object is passed to EndExecute.
    /// </summary>
    internal IAsyncResult BeginExecute(ImapCommand command, AsyncCallback callback, object asyncState)
    {
        AsyncReadOperation operation = new AsyncReadOperation(this, callback, asyncState);
        operation.BeginOperation(command);
        return operation;
    }

    /// <summary>
    /// Same as BeginExecute, but it completes after the first untagged line and leaves the rest of
    /// the input for a later call.
    /// </summary>
    internal IAsyncResult BeginExecuteStreaming(ImapCommand command, AsyncCallback callback, object asyncState)
    {
        AsyncReadOperation operation = new AsyncReadOperation(this, callback, asyncState, true);
        operation.BeginOperation(command);
        return operation;
    }

    /// <summary>
    /// Does nothing for a command that is no longer current. Otherwise it reads and parses until
    /// ReadAndParse returns 0, then clears currentCommand so later reads for that command return
    /// nothing.
    /// </summary>
    internal void FinishCommand(ImapCommand command)
    {
        if (this.currentCommand != command)
        {
            return;
        }

        if (state != ReadState.Done)
        {
            if (byteBuffer == null)
            {
                byteBuffer = new byte[BufferSize];
            }

            while (ReadAndParse(command, byteBuffer, 0, byteBuffer.Length) != 0)
            {
            }
        }

        this.currentCommand = null;
    }

    /// <summary>
    /// Blocks until the operation completes, then returns the lines it collected.
    /// </summary>
    internal ImapResponseLine[] EndExecute(IAsyncResult result)
    {
        return AsyncReadOperation.EndOperation(result);
    }

    /// <summary>
    /// Returns only the first collected line, or the type's default value when no line arrived.
    /// </summary>
    internal ImapResponseLine EndExecuteSingle(IAsyncResult result)
    {
        ImapResponseLine[] lines = AsyncReadOperation.EndOperation(result);
        if (lines != null && lines.Length > 0)
        {
            return lines[0];
        }

        return default(ImapResponseLine);
    }

    /// <summary>
    /// Calls pew on any command that is still current before replacing it. It then resets the
    /// parser to expect a line start and binds the new command to this reader.
    /// </summary>
    internal ImapCommand StartCommand(string text)
    {
        if (currentCommand != null)
        {
            currentCommand.pew();
        }

        state = ReadState.Status0;
        currentCommand = new ImapCommand(this);
        currentCommand.pet(text);
        return this.currentCommand;
    }

    /// <summary>
    /// Consumes at most one response line from buffer[offset, offset+count) and returns the byte
    /// count; callers pass the rest on the next call. If the slice ends mid-line, the reached state
    /// is saved and the next call resumes there.
    /// </summary>
    internal int ParseResponseBytes(byte[] buffer, int offset, int count, bool parseLiteral, out long literalLength)
    {
        literalLength = 0;
        int start = offset;
        int position = offset;
        int end = offset + count;
        ReadState current = this.state;

        // These states are not handled here, so nothing is consumed until a caller changes state;
        // ReadResponseLoop sets Status0 after reading a literal.
        if (current == ReadState.ContinueCR || current == ReadState.ContinueLF || current == ReadState.ContinueOctet)
        {
            return position - start;
        }

        if (current == ReadState.Status0)
        {
            if (position >= end)
            {
                this.state = ReadState.Status0;
                return position - start;
            }

            // The first byte picks the line kind: a digit starts a three-character tag, '*' an
            // untagged line, and '+' a continuation request. Any other byte is consumed and
            // dropped while the parser stays in Status0.
            byte first = buffer[position++];
            if (first >= '0' && first <= '9')
            {
                this.tag = ((char)first).ToString();
                current = ReadState.Status1;
            }
            else if (first == '*')
            {
                current = ReadState.Untagged;
            }
            else if (first == '+')
            {
                current = ReadState.Plus;
            }
            else
            {
                this.state = ReadState.Status0;
                return position - start;
            }
        }

        if (current == ReadState.Status1)
        {
            if (position >= end)
            {
                this.state = ReadState.Status1;
                return position - start;
            }

            // The tag is always three characters, e.g. bytes '0','4','2' give tag "042"; only the
            // first byte is checked to be a digit.
            this.tag += (char)buffer[position++];
            current = ReadState.Status2;
        }

        if (current == ReadState.Status2)
        {
            if (position >= end)
            {
                this.state = ReadState.Status2;
                return position - start;
            }

            this.tag += (char)buffer[position++];
            this.tagType = CommandTagType.IdentifierTag;
            current = ReadState.ContinueFlag;
        }

        // A call that starts in Untagged assumes the '*' was already read, which is why the loops
        // set Status0 after storing an untagged line.
        if (current == ReadState.Untagged)
        {
            this.tag = "*";
            this.tagType = CommandTagType.StarTag;
            current = ReadState.ContinueFlag;
        }

        if (current == ReadState.ContinueFlag)
        {
            if (position >= end)
            {
                this.state = ReadState.ContinueFlag;
                return position - start;
            }

            // A space must follow the tag. Any other byte is consumed and the parser waits in
            // ContinueFlag for the next byte.
            byte separator = buffer[position++];
            if (separator != ' ')
            {
                this.state = ReadState.ContinueFlag;
                return position - start;
            }

            // The status word is matched only against bytes already in this slice and only in
            // all-upper or all-lower case. So "OK" split across two reads, or "Ok", leaves
            // Unsolicited, and "* BA" at the end of a slice is Unsolicited.
            this.statusCode = ImapStatusCode.Unsolicited;
            if (position + 1 < end &&
                ((buffer[position] == 'O' && buffer[position + 1] == 'K') ||
                 (buffer[position] == 'o' && buffer[position + 1] == 'k')))
            {
                this.statusCode = ImapStatusCode.Ok;
            }
            else if (position + 1 < end &&
                ((buffer[position] == 'N' && buffer[position + 1] == 'O') ||
                 (buffer[position] == 'n' && buffer[position + 1] == 'o')))
            {
                this.statusCode = ImapStatusCode.No;
            }
            else if (position + 2 < end &&
                ((buffer[position] == 'B' && buffer[position + 1] == 'A' && buffer[position + 2] == 'D') ||
                 (buffer[position] == 'b' && buffer[position + 1] == 'a' && buffer[position + 2] == 'd')))
            {
                this.statusCode = ImapStatusCode.Bad;
            }

            current = ReadState.LastCR;
        }

        // A '+' line gets no space check and goes straight to scanning for the end of line.
        if (current == ReadState.Plus)
        {
            this.tag = "+";
            this.tagType = CommandTagType.PlusTag;
            current = ReadState.LastCR;
        }

        // Everything up to and including the first CR is consumed; when the slice has no CR, all
        // of it is consumed and the search continues on the next call.
        if (current == ReadState.LastCR)
        {
            bool foundCR = false;
            while (position < end)
            {
                if (buffer[position++] == '\r')
                {
                    foundCR = true;
                    break;
                }
            }

            if (!foundCR)
            {
                this.state = ReadState.LastCR;
                return position - start;
            }

            current = ReadState.LastLF;
        }

        if (current == ReadState.LastLF)
        {
            if (position >= end)
            {
                this.state = ReadState.LastLF;
                return position - start;
            }

            // A CR that is not followed by LF is treated as a protocol error.
            if (buffer[position++] != '\n')
            {
                throw new FormatException("An invalid response returned from server.");
            }
        }

        // A line ending in "}\r\n" announces a literal. Digits are read backwards from the byte
        // before '}' with a growing multiplier: for "{42}\r\n", '2' adds 2, '4' adds 40, and the
        // '{' stops the scan at 42. Only this call's slice is examined, and it must exceed four
        // bytes.
        int consumed = position - start;
        if (consumed > 4 && buffer[position - 3] == '}')
        {
            int index = position - 4;
            long value = 0;
            long multiplier = 1;
            while (index != start && buffer[index] != '{')
            {
                if (buffer[index] >= '0' && buffer[index] <= '9')
                {
                    value += (buffer[index] - '0') * multiplier;
                }
                multiplier *= 10;
                index--;
            }

            // Without a '{' inside this slice, the line is handled as an ordinary line.
            if (buffer[index] == '{')
            {
                literalLength = value;
                this.state = ReadState.ContinueOctet;
                return consumed;
            }
        }

        // A '+' continuation line ends as Done, the same as a tagged status line.
        this.state = this.tagType == CommandTagType.StarTag ? ReadState.Untagged : ReadState.Done;
        return consumed;
    }

    /// <summary>
    /// Reads one chunk, parses it from the start and hands the unparsed tail to WriteToBuffer, so
    /// each call advances by at most one line. It returns 0 when count is zero, the command is not
    /// current, the response is Done, or nothing was consumed.
    /// </summary>
    internal int ReadAndParse(ImapCommand command, byte[] buffer, int offset, int count)
    {
        if (count == 0 || this.currentCommand != command || state == ReadState.Done)
        {
            return 0;
        }

        int bytesRead = ReadFromStream(this.stream, buffer, offset, count);
        long literalLength = 0;
        int consumed = this.ParseResponseBytes(buffer, offset, bytesRead, false, out literalLength);
        if (consumed < bytesRead)
        {
            this.stream.WriteToBuffer(buffer, offset + consumed, bytesRead - consumed);
        }

        return consumed;
    }

    /// <summary>
    /// Stops after the first untagged line. The command's pes() value becomes returnString, which
    /// changes behaviour only when it is null.
    /// </summary>
    internal ImapResponseLine ReadSingleResponse(ImapCommand command)
    {
        ImapResponseLine[] lines = this.ReadResponseLoop(command, true, command.pes());
        if (lines != null && lines.Length > 0)
        {
            return lines[0];
        }

        return default(ImapResponseLine);
    }

    /// <summary>
    /// Collects lines until a tagged or '+' line arrives. With a null returnString, it first waits
    /// for data on a NetworkStream and returns after the first untagged line.
    /// </summary>
    internal ImapResponseLine[] ExecuteCommand(ImapCommand command, string returnString)
    {
        return this.ReadResponseLoop(command, false, returnString);
    }

    /// <summary>
    /// Only AuthenticationException becomes an ImapException. Any other exception is caught and
    /// reported as 0 bytes read: ReadResponseLoop then throws IOException, and ReadAndParse stops
    /// draining.
    /// </summary>
    private static int ReadFromStream(ByteSource source, byte[] buffer, int offset, int count)
    {
        int bytesRead = 0;
        try
        {
            bytesRead = source.Read(buffer, offset, count);
        }
        catch (AuthenticationException ex)
        {
            throw new ImapException("Fail authenticated", ex);
        }
        catch
        {
        }

        return bytesRead;
    }

    /// <summary>
    /// Refills byteBuffer once all its bytes are parsed, feeds the rest to ParseResponseBytes, and
    /// accumulates consumed text in line until the state shows a finished line. It returns an empty
    /// array for a command that is not current or a response that is already Done.
    /// </summary>
    internal ImapResponseLine[] ReadResponseLoop(ImapCommand command, bool singleResponse, string returnString)
    {
        if (command != this.currentCommand || state == ReadState.Done)
        {
            return new ImapResponseLine[0];
        }

        if (byteBuffer == null)
        {
            byteBuffer = new byte[BufferSize];
        }

        if (charBuffer == null)
        {
            charBuffer = new char[BufferSize];
        }

        // responses is replaced on every call, so GetResponses reflects only the latest loop.
        StringBuilder line = new StringBuilder();
        responses = new ArrayList();

        // On a NetworkStream with a null returnString, DataAvailable is polled every 10 ms up to
        // 1000 times (about ten seconds) before ImapException(ServiceOperation.No) is thrown. The
        // check compares the exact type name, so subclasses skip this wait.
        if (returnString == null && stream.GetBaseStream().GetType().FullName == "System.Net.Sockets.NetworkStream")
        {
            NetworkStream netStream = stream.GetBaseStream() as NetworkStream;
            int waits = 0;
            while (waits < 1000)
            {
                Thread.Sleep(10);
                if (netStream.DataAvailable)
                {
                    break;
                }
                waits++;
            }

            if (!netStream.DataAvailable)
            {
                throw new ImapException(ServiceOperation.No);
            }
        }

        int position = 0;
        int length = 0;

        while (true)
        {
            // A zero-byte read here comes from a closed peer or from a failed read that
            // ReadFromStream swallowed.
            if (length <= position)
            {
                length = ReadFromStream(stream, byteBuffer, 0, byteBuffer.Length);
                position = 0;
                if (length == 0)
                {
                    throw new IOException(string.Format("Unable to read data from the transport connection: {0}.", "The connection was closed."));
                }
            }

            long literalLength = 0;
            int consumed = this.ParseResponseBytes(byteBuffer, position, length - position, true, out literalLength);
            // Each byte becomes the char with the same value (0–255), without decoding, at the
            // same index it has in byteBuffer.
            for (int i = position; i < position + consumed; i++)
            {
                charBuffer[i] = (char)byteBuffer[i];
            }

            line.Append(charBuffer, position, consumed);
            position += consumed;
            ReadState current = state;

            // line ends with the CRLF the parser consumed, and ToString(0, Length - 2) drops it.
            // With a null returnString, the first untagged line finishes the whole response and
            // the state is set to Done.
            if (current == ReadState.Untagged)
            {
                if (returnString == null)
                {
                    state = ReadState.Done;
                    responses.Add(new ImapResponseLine(tag, tagType, statusCode, line.ToString(0, line.Length - 2)));
                    stream.WriteToBuffer(byteBuffer, position, length - position);
                    return (ImapResponseLine[])responses.ToArray(typeof(ImapResponseLine));
                }

                responses.Add(new ImapResponseLine(tag, tagType, statusCode, line.ToString(0, line.Length - 2)));
                if (singleResponse)
                {
                    stream.WriteToBuffer(byteBuffer, position, length - position);
                    return (ImapResponseLine[])responses.ToArray(typeof(ImapResponseLine));
                }

                // Resetting to Status0 makes the next '*' or tag byte start a new line.
                line = new StringBuilder();
                state = ReadState.Status0;
            }
            else if (current == ReadState.Done)
            {
                // A tagged or '+' line ends the response; the bytes after it are handed back for
                // the next read.
                responses.Add(new ImapResponseLine(tag, tagType, statusCode, line.ToString(0, line.Length - 2)));
                stream.WriteToBuffer(byteBuffer, position, length - position);
                return (ImapResponseLine[])responses.ToArray(typeof(ImapResponseLine));
            }
            else if (current == ReadState.ContinueOctet)
            {
                // header is the announcing line without its CRLF. line is reused for the literal
                // body, and trailer collects the text after it up to ")\r\n".
                string header = line.ToString(0, line.Length - 2);
                line = new StringBuilder();
                StringBuilder trailer = new StringBuilder();

                try
                {
                    // All unparsed bytes are handed back and the local buffer is emptied, so
                    // literal reading begins with a fresh read.
                    stream.WriteToBuffer(byteBuffer, position, length - position);
                    position = 0;
                    length = 0;

                    long literalRead = 0;
                    // For a {0} literal, these flags track the sequence "\r\n)\r\n" that marks the
                    // end; any byte other than CR, LF or ')' clears them, and they persist across
                    // chunks.
                    bool firstCR = false;
                    bool firstLF = false;
                    bool paren = false;
                    bool secondCR = false;
                    bool secondLF = false;
                    bool terminatorFound = false;
                    int terminatorIndex = 0;

                    // Runs until the announced count is read or, for {0}, until the sequence is
                    // found; setting literalLength to -1 ends that second case.
                    while (literalRead < literalLength || literalLength == 0)
                    {
                        if (position >= length)
                        {
                            length = ReadFromStream(stream, byteBuffer, 0, byteBuffer.Length);
                            position = 0;
                            if (length == 0)
                            {
                                throw new IOException(string.Format("Unable to read data from the transport connection: {0}.", "The connection was closed."));
                            }
                        }

                        if (literalLength != 0)
                        {
                            for (int i = 0; i < length; i++)
                            {
                                charBuffer[i] = (char)byteBuffer[i];
                            }
                        }
                        else
                        {
                            for (int i = 0; i < length; i++)
                            {
                                charBuffer[i] = (char)byteBuffer[i];
                                char ch = charBuffer[i];
                                if (ch == '\n')
                                {
                                    if (firstCR && !firstLF)
                                    {
                                        firstLF = true;
                                    }
                                    else if (firstCR && firstLF && paren && secondCR && !secondLF)
                                    {
                                        secondLF = true;
                                    }
                                }
                                else if (ch == '\r')
                                {
                                    if (!firstCR)
                                    {
                                        firstCR = true;
                                    }
                                    else if (firstLF && paren && !secondCR)
                                    {
                                        secondCR = true;
                                    }
                                }
                                else if (ch == ')')
                                {
                                    if (firstCR && firstLF && !paren)
                                    {
                                        paren = true;
                                    }
                                }
                                else
                                {
                                    firstCR = false;
                                    firstLF = false;
                                    paren = false;
                                    secondCR = false;
                                    secondLF = false;
                                }

                                if (firstCR && firstLF && paren && secondCR && secondLF)
                                {
                                    terminatorFound = true;
                                    terminatorIndex = i - 2;
                                    break;
                                }
                            }
                        }

                        // On the last chunk of a counted literal, only literalLength - literalRead
                        // bytes belong to it. For example, with 100 bytes announced and 40 already
                        // read, a chunk of 80 contributes 60 and the other 20 are handed back.
                        if (literalRead + length >= literalLength && (terminatorFound || literalLength != 0))
                        {
                            if (literalLength == 0)
                            {
                                // A negative index means the ')' came in the previous chunk, which
                                // was appended whole. For -2, the previous chunk ended in ")\r":
                                // those two chars are cut from line, and ")\r" plus this whole
                                // chunk is handed back so the trailer scan sees ")\r\n".
                                if (terminatorIndex < 0)
                                {
                                    byte[] rest = new byte[length - terminatorIndex];
                                    Encoding.ASCII.GetBytes(")\r", 0, -terminatorIndex, rest, 0);
                                    Array.Copy(byteBuffer, 0, rest, -terminatorIndex, length);
                                    line.Length += terminatorIndex;
                                    stream.WriteToBuffer(rest, 0, rest.Length);
                                    terminatorIndex = length;
                                }
                                else
                                {
                                    // The literal ends just before the ')'; position stays at the
                                    // ')' so it is handed back with the bytes after it.
                                    line.Append(charBuffer, 0, terminatorIndex);
                                }
                                position = terminatorIndex;
                                literalLength = -1;
                            }
                            else
                            {
                                int remaining = (int)(literalLength - literalRead);
                                line.Append(charBuffer, 0, remaining);
                                position = remaining;
                                literalRead = literalLength;
                            }
                        }
                        else
                        {
                            // The whole chunk belongs to the literal.
                            line.Append(charBuffer, 0, length);
                            literalRead += length;
                            position = length;
                        }
                    }

                    // Bytes after the literal are handed back and read again by the trailer scan.
                    stream.WriteToBuffer(byteBuffer, position, length - position);
                    position = 0;
                    length = 0;

                    // matchState tracks ")\r\n": it is 1 after ')', 2 after ")\r" and 3 after
                    // ")\r\n". A repeated ')' keeps 1 and anything else returns to 0. Each byte
                    // goes into trailer, and the scan stops on the next pass after 3 without
                    // consuming that byte.
                    int matchState = 0;
                    bool inTrailer = true;
                    while (inTrailer)
                    {
                        if (position >= length)
                        {
                            length = ReadFromStream(stream, byteBuffer, 0, byteBuffer.Length);
                            position = 0;
                            if (length == 0)
                            {
                                throw new IOException(string.Format("Unable to read data from the transport connection: {0}.", "The connection was closed."));
                            }
                        }

                        int index = position;
                        int limit = position + length;
                        while (index < limit && inTrailer)
                        {
                            if (matchState == 3)
                            {
                                inTrailer = false;
                                break;
                            }

                            byte value = byteBuffer[index];
                            if (matchState == 0)
                            {
                                matchState = value == ')' ? 1 : 0;
                            }
                            else if (matchState == 1)
                            {
                                matchState = value == '\r' ? 2 : (value == ')' ? 1 : 0);
                            }
                            else
                            {
                                matchState = value == '\n' ? 3 : 0;
                            }

                            trailer.Append((char)value);
                            index++;
                        }

                        position = index;
                    }

                    // One ImapResponseLine carries the header, the literal body and the trailer.
                    responses.Add(new ImapResponseLine(tag, tagType, statusCode, header, line.ToString(), trailer.ToString()));
                }
                catch (ThreadAbortException)
                {
                    // On a thread abort, the partly read literal is still recorded before the
                    // abort continues.
                    responses.Add(new ImapResponseLine(tag, tagType, statusCode, header, line.ToString(), trailer.ToString()));
                    throw;
                }

                // Otherwise parsing resumes with the bytes after the trailer that are still in
                // byteBuffer.
                if (singleResponse)
                {
                    stream.WriteToBuffer(byteBuffer, position, length - position);
                    return (ImapResponseLine[])responses.ToArray(typeof(ImapResponseLine));
                }

                line = new StringBuilder();
                state = ReadState.Status0;
            }
        }
    }

    /// <summary>
    /// Asynchronous counterpart of ReadResponseLoop built on AsyncResultBase. It reads into the
    /// owner's buffers and advances the owner's parser state, collecting lines in its own list
    /// until a finished line triggers InvokeCallback.
    /// </summary>
    private class AsyncReadOperation : AsyncResultBase
    {
        /// <summary>
        /// One static delegate serves every operation; the operation itself travels as the
        /// BeginRead state object.
        /// </summary>
        private static AsyncCallback readCallback = new AsyncCallback(OnReadCompleted);
        private StringBuilder line;
        private ArrayList responses;
        private ImapResponseReader owner;
        private int bytesRead;
        private bool singleResponse;

        internal AsyncReadOperation(ImapResponseReader owner, AsyncCallback callback, object asyncState)
            : base((object)null, asyncState, callback)
        {
            this.owner = owner;
        }

        internal AsyncReadOperation(ImapResponseReader owner, AsyncCallback callback, object asyncState, bool singleResponse)
            : base((object)null, asyncState, callback)
        {
            this.singleResponse = singleResponse;
            this.owner = owner;
        }

        internal void BeginOperation(ImapCommand command)
        {
            // A command that is not current, or a response that is already Done, completes at once
            // with an empty list.
            if (owner.currentCommand != command || owner.state == ReadState.Done)
            {
                responses = new ArrayList();
                InvokeCallback();
                return;
            }

            if (owner.byteBuffer == null)
            {
                owner.byteBuffer = new byte[BufferSize];
            }

            if (owner.charBuffer == null)
            {
                owner.charBuffer = new char[BufferSize];
            }

            line = new StringBuilder();
            responses = new ArrayList();
            StartRead();
        }

        internal static ImapResponseLine[] EndOperation(IAsyncResult result)
        {
            AsyncReadOperation operation = (AsyncReadOperation)result;
            // Waits for completion, then returns the collected lines.
            operation.WaitForCompletion();
            return (ImapResponseLine[])operation.responses.ToArray(typeof(ImapResponseLine));
        }

        /// <summary>
        /// Synchronous completions are processed in this loop rather than in the callback, so a run
        /// of them does not nest callbacks. The loop exits when a read goes asynchronous or when
        /// ProcessBuffer reports the response finished.
        /// </summary>
        private void StartRead()
        {
            while (true)
            {
                IAsyncResult result = owner.stream.BeginRead(owner.byteBuffer, 0, owner.byteBuffer.Length, readCallback, this);
                if (!result.CompletedSynchronously)
                {
                    return;
                }

                bytesRead = owner.stream.EndRead(result);
                if (!ProcessBuffer())
                {
                    return;
                }
            }
        }

        /// <summary>
        /// Ignores synchronous completions, which StartRead already handles. For asynchronous ones
        /// it ends the read and continues the cycle, and any exception, including a closed
        /// connection, completes the operation with that error.
        /// </summary>
        private static void OnReadCompleted(IAsyncResult result)
        {
            if (result.CompletedSynchronously)
            {
                return;
            }

            Exception error = null;
            AsyncReadOperation operation = (AsyncReadOperation)result.AsyncState;
            try
            {
                operation.bytesRead = operation.owner.stream.EndRead(result);
                if (operation.ProcessBuffer())
                {
                    operation.StartRead();
                }
            }
            catch (Exception ex)
            {
                error = ex;
            }
            catch
            {
                error = new Exception("A non-CLS Compliant Exception.");
            }

            if (error != null)
            {
                operation.InvokeCallback(error);
            }
        }

        /// <summary>
        /// Parses the bytesRead bytes just read. It returns true when more input is needed and
        /// false once the operation has been completed, and a zero-byte read is thrown as
        /// IOException.
        /// </summary>
        private bool ProcessBuffer()
        {
            if (bytesRead == 0)
            {
                throw new IOException(string.Format("Unable to read data from the transport connection: {0}.", "The connection was closed."));
            }

            int position = 0;
            while (position != bytesRead)
            {
                long literalLength = 0;
                int consumed = owner.ParseResponseBytes(owner.byteBuffer, position, bytesRead - position, true, out literalLength);
                if (literalLength > 0)
                {
                    continue;
                }

                for (int i = position; i < position + consumed; i++)
                {
                    owner.charBuffer[i] = (char)owner.byteBuffer[i];
                }

                line.Append(owner.charBuffer, position, consumed);
                position += consumed;

                // In streaming mode, each untagged line completes the operation, and the remaining
                // bytes are handed back for the next BeginExecuteStreaming.
                if (owner.state == ReadState.Untagged)
                {
                    responses.Add(new ImapResponseLine(owner.tag, owner.tagType, owner.statusCode, line.ToString(0, line.Length - 2)));
                    line = new StringBuilder();
                    owner.state = ReadState.Status0;
                    if (singleResponse)
                    {
                        owner.stream.WriteToBuffer(owner.byteBuffer, position, bytesRead - position);
                        InvokeCallback();
                        return false;
                    }
                }
                else if (owner.state == ReadState.Done)
                {
                    // A tagged or '+' line completes the response. The state stays Done, so later
                    // operations for this command complete at once with no lines.
                    responses.Add(new ImapResponseLine(owner.tag, owner.tagType, owner.statusCode, line.ToString(0, line.Length - 2)));
                    owner.stream.WriteToBuffer(owner.byteBuffer, position, bytesRead - position);
                    InvokeCallback();
                    return false;
                }
            }

            return true;
        }
    }

    /// <summary>
    /// Status0–Status2 read the three tag bytes, ContinueFlag the space and status word, and
    /// LastCR/LastLF the line end. Untagged, Done and ContinueOctet mark a finished line, and Plus
    /// a '+' line just begun.
    /// </summary>
    private enum ReadState
    {
        Status0 = 0,
        Status1 = 1,
        Status2 = 2,
        ContinueFlag = 3,
        ContinueCR = 4,
        ContinueLF = 5,
        LastCR = 6,
        LastLF = 7,
        Untagged = 8,
        Plus = 9,
        ContinueOctet = 10,
        Done = 11
    }
}
