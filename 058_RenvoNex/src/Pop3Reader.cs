/*
 * Reads POP3 server replies from a stream, one byte at a time, with a state machine. ParseBuffer
 * tracks where the reader is inside a reply in readState, which persists between calls, so a reply
 * split across reads carries on where it stopped. Three paths feed buffers through ParseBuffer:
 * the blocking ReadResponses, the callback-driven AsyncReadResult, and the raw ReadBytes. The
 * first two gather each finished line into a Pop3Response. Every path pushes bytes past the end of
 * the reply back into the PushbackStream, so the next command's reply starts at its own status
 * line. Only one command is current at a time: StartCommand resets the parser, and FinishCommand
 * drains what is left of the reply.
 */
using System;
using System.Collections;
using System.IO;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using RenvoNex.Implementation.Pop3;

internal class Pop3Reader 
{
    /// <summary>
    /// Bytes requested per read. messageBuffer has the same size because it is indexed at the same
    /// positions as buffer.
    /// </summary>
    private const int bufferSize = 256;
    #region Private members
    /// <summary>
    /// Wraps the transport so that bytes read beyond the end of a reply can be handed back with
    /// Unread.
    /// </summary>
    private PushbackStream stream;

    //buffer
    private byte[] buffer;
    /// <summary>
    /// Char copy of buffer at matching indices. Each byte is widened to a char with the same code,
    /// with no UTF-8 decoding.
    /// </summary>
    private char[] messageBuffer;

    //status
    private Pop3Command command;
    /// <summary>
    /// Shared by the sync and async paths. It is reset to Status0 only by StartCommand.
    /// </summary>
    private ReadState readState;
    /// <summary>
    /// Set by ParseBuffer from the status indicator. It decides whether a line ending ends the
    /// reply.
    /// </summary>
    private Pop3StatusCode statusCode;
    private string description;

    /// <summary>
    /// Status0 waits for '+' or '-'. ContinueCR and ContinueLF consume a line up to its CRLF.
    /// ContinueFlag is the start of the next line of a multi-line reply. LastCR and LastLF end a "+
    /// " continuation line. LastDotCRLF1 and LastDotCRLF2 match the terminating ".\r\n".
    /// </summary>
    internal enum ReadState 
    {
        Status0,
        StatusOK,
        StatusOK1,
        StatusError,
        ContinueFlag,

        ContinueCR,
        ContinueLF,


        LastCR,
        LastLF,
        LastDotCRLF1,
        LastDotCRLF2,

        Done
    }

    #endregion

    #region Internal properties

    internal Pop3Command CurrentCommand 
    {
        get 
        {
            return this.command;
        }
    }

    internal Pop3StatusCode StatusCode 
    {
        get 
        {
            return this.statusCode;
        }

        set 
        {
            this.statusCode = value;
        }
    }

    internal PushbackStream Stream 
    {
        get 
        {
            return this.stream;
        }
    }

    internal ReadState State 
    {
        get 
        {
            return this.readState;
        }

        set 
        {
            this.readState = value;
        }
    }

    #endregion

    #region async

    /// <summary>
    /// Async read state. Parsing runs inline while reads complete synchronously and moves to
    /// OnReceive when they do not. It completes through InvokeCallback on Done, on the no-status
    /// case, or on an error.
    /// </summary>
    private class AsyncReadResult : AsyncResultBase 
    {
        private System.Text.StringBuilder messageLine;
        private ArrayList messageContent;

        private Pop3Reader reader;
        private static readonly AsyncCallback receiveCallback = new AsyncCallback(OnReceive);
        private int receivedBytes;

        private int bufferCount;
        /// <summary>
        /// False for BeginGetResponse, which parses one status line. True for BeginGetResponses,
        /// which parses a multi-line reply.
        /// </summary>
        private bool continueOnNoData;

        internal AsyncReadResult(Pop3Reader reader, AsyncCallback callback, object state) : base(null, state, callback)
        {
            this.reader = reader;
        }

        internal AsyncReadResult(Pop3Reader reader, AsyncCallback callback, object state, bool continueOnNoData) : base(null, state, callback)
        {
            this.continueOnNoData = continueOnNoData;
            this.reader = reader;
        }

        internal void Initialize(Pop3Command command)
        {
            // A stale command or a finished reply completes at once, before messageContent is
            // allocated, so GetResults returns an empty array.
            if (this.reader.command != command || this.reader.readState == ReadState.Done)
            {
                this.InvokeCallback();
                return;
            }

            if (this.reader.buffer == null)
            {
                this.reader.buffer = new byte[bufferSize];
            }

            if (this.reader.messageBuffer == null)
            {
                this.reader.messageBuffer = new char[bufferSize];
            }

            this.messageLine = new System.Text.StringBuilder();
            this.messageContent = new ArrayList();

            this.MultiLineReceive();
        }

        internal static Pop3Response[] GetResults(IAsyncResult result)
        {
            AsyncReadResult asyncResult = (AsyncReadResult)result;

            asyncResult.InternalEndRead();

            // messageContent is null only when Initialize completed without reading.
            if (asyncResult.messageContent == null)
            {
                return new Pop3Response[0];
            }

            return (Pop3Response[])asyncResult.messageContent.ToArray(typeof(Pop3Response));
        }

        /// <summary>
        /// Loops for as long as BeginRead completes synchronously, so a run of buffered data does
        /// not nest callbacks. An exception thrown here during Initialize propagates out of the
        /// Begin call.
        /// </summary>
        private void MultiLineReceive()
        {
            do
            {
                IAsyncResult result = this.reader.stream.BeginRead(this.reader.buffer, 0, this.reader.buffer.Length, receiveCallback, this);

                if (!result.CompletedSynchronously)
                {
                    return;
                }

                this.receivedBytes = this.reader.stream.EndRead(result);
            }
            while (this.ContinueReceive());
        }

        private static void OnReceive(IAsyncResult result)
        {
            // Synchronous completions are left to the loop in MultiLineReceive, which calls
            // EndRead itself. Handling them here too would parse the same data twice.
            if (result.CompletedSynchronously)
            {
                return;
            }

            Exception error = null;
            AsyncReadResult asyncResult = (AsyncReadResult)result.AsyncState;

            try
            {
                asyncResult.receivedBytes = asyncResult.reader.stream.EndRead(result);

                if (asyncResult.ContinueReceive())
                {
                    asyncResult.MultiLineReceive();
                }
            }
            catch (Exception e)
            {
                error = e;
            }

            // A false ContinueReceive has already invoked the callback, so only errors are
            // reported here.
            if (error != null)
            {
                asyncResult.InvokeCallback(error);
            }
        }

        private bool ContinueReceive()
        {
            // A zero-byte read means the peer closed the connection before the reply was complete.
            if (this.receivedBytes == 0)
            {
                throw new IOException(string.Format("Unable to read data from the transport connection: {0}.", "The connection was closed."));
            }

            int bufferPos = 0;

            while (bufferPos != this.receivedBytes)
            {
                // Parsing stops at each line end in multi-line mode. It returns the number of
                // bytes consumed, which are then copied and appended before the next chunk.
                int num = this.reader.ParseBuffer(this.reader.buffer, bufferPos, this.receivedBytes - bufferPos, !this.continueOnNoData);

                for (int i = bufferPos; i < bufferPos + num; i++)
                {
                    this.reader.messageBuffer[i] = (char)this.reader.buffer[i];
                }

                this.messageLine.Append(this.reader.messageBuffer, bufferPos, num);
                bufferPos += num;

                // The state stays Status0 only when the chunk held no '+' or '-'. The partial line
                // is then dropped, and in multi-line mode the read completes with whatever has
                // been collected so far.
                if (this.reader.readState == ReadState.Status0)
                {
                    this.messageLine = new System.Text.StringBuilder();
                    this.bufferCount = 0;

                    if (this.continueOnNoData)
                    {
                        this.reader.stream.Unread(this.reader.buffer, bufferPos, this.receivedBytes - bufferPos);
                        this.InvokeCallback();
                        return false;
                    }
                }
                else if (this.reader.readState == ReadState.ContinueFlag)
                {
                    // Length - 2 strips the CRLF that ParseBuffer counted as part of the line.
                    this.messageContent.Add(new Pop3Response(this.reader.command.GetCommandString(), this.reader.statusCode, this.messageLine.ToString(0, this.messageLine.Length - 2)));
                    this.messageLine = new System.Text.StringBuilder();
                }
                else if (this.reader.readState == ReadState.Done)
                {
                    this.messageContent.Add(new Pop3Response(this.reader.command.GetCommandString(), this.reader.statusCode, this.messageLine.ToString(0, this.messageLine.Length - 2)));
                    // Bytes after the terminator belong to the next reply, so they go back to the
                    // stream.
                    this.reader.stream.Unread(this.reader.buffer, bufferPos, this.receivedBytes - bufferPos);
                    this.InvokeCallback();
                    return false;
                }
            }

            return true;
        }
    }

    #endregion

    #region Constructor

    internal Pop3Reader(System.IO.Stream stream) 
    {
        this.stream = new PushbackStream(stream);
    }

    #endregion

    #region Commands

    /// <summary>
    /// Resetting to Status0 makes the parser expect a fresh status indicator for the new command.
    /// </summary>
    internal Pop3Command StartCommand(string commandText)
    {
        if (this.command != null)
        {
            this.command.Close();
        }

        this.readState = ReadState.Status0;
        this.command = new Pop3Command(this);
        this.command.Send(commandText);

        return this.command;
    }

    internal void FinishCommand(Pop3Command command)
    {
        // A command that is no longer current has nothing left to drain.
        if (this.command != command)
        {
            return;
        }

        if (this.readState != ReadState.Done)
        {
            if (this.buffer == null)
            {
                this.buffer = new byte[bufferSize];
            }

            // Reads and discards the rest of the reply until ReadBytes reports Done by returning
            // 0, so the next command starts reading at its own reply.
            while (this.ReadBytes(command, this.buffer, 0, this.buffer.Length) != 0)
            {
            }
        }

        this.command = null;
    }

    #endregion

    #region Sync

    /// <summary>
    /// Parses a single status line and returns it, or null when the command is stale.
    /// </summary>
    internal Pop3Response GetResponse(Pop3Command command)
    {
        Pop3Response[] responses = this.ReadResponses(command, true, command.GetCommandString());

        if (responses != null && responses.Length > 0)
        {
            return responses[0];
        }

        return null;
    }

    internal Pop3Response[] GetResponses(Pop3Command command, string commandText) 
    {
        return this.ReadResponses(command, false, commandText);
    }

    /// <summary>
    /// Blocking parse. singleLine makes every line end finish the reply, and otherwise each line
    /// becomes one response. Example: for "+OK 2\r\n1 10\r\n.\r\n" the responses are "+OK 2", "1
    /// 10" and ".".
    /// </summary>
    internal Pop3Response[] ReadResponses(Pop3Command command, bool singleLine, string commandText) 
    {
        if (command != this.command || this.readState == ReadState.Done)
        {
            return new Pop3Response[0];
        }

        if (this.buffer == null)
        {
            this.buffer = new byte[bufferSize];
        }

        if (this.messageBuffer == null)
        {
            this.messageBuffer = new char[bufferSize];
        }

        StringBuilder messageLine = new StringBuilder();
        ArrayList messageContent = new ArrayList();

        // Only when commandText is null and the base stream's exact type is NetworkStream. It
        // polls up to 1000 times at 10 ms intervals, and throws Pop3Exception if no data has
        // arrived.
        if (commandText == null && this.stream.BaseStream.GetType().FullName == "System.Net.Sockets.NetworkStream")
        {
            NetworkStream networkStream = this.stream.BaseStream as NetworkStream;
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
                throw new Pop3Exception();
            }
        }

        int bufferPos = 0;
        int bufferCount = 0;

        while (true) 
        {
            // Refills only once the previous chunk is fully consumed. A read of 0 bytes makes
            // ParseBuffer throw.
            if (bufferPos == bufferCount)
            {
                bufferCount = this.stream.Read(this.buffer, 0, this.buffer.Length);
                bufferPos = 0;
            }

            int num = this.ParseBuffer(this.buffer, bufferPos, bufferCount - bufferPos, singleLine);

            for (int i = bufferPos; i < bufferPos + num; i++)
            {
                this.messageBuffer[i] = (char) this.buffer[i];
            }

            messageLine.Append(this.messageBuffer, bufferPos, num);
            bufferPos += num;

            // messageBuffer is reused for each new chunk, but messageLine keeps text across
            // chunks, so a line split between reads is still joined.
            if (this.readState == ReadState.ContinueFlag)
            {
                messageContent.Add(new Pop3Response(commandText, this.statusCode, messageLine.ToString(0, messageLine.Length - 2)));

                if (singleLine)
                {
                    this.stream.Unread(this.buffer, bufferPos, bufferCount - bufferPos);
                    return (Pop3Response[]) messageContent.ToArray(typeof(Pop3Response));
                }

                messageLine = new System.Text.StringBuilder();
            }
            else if (this.readState == ReadState.Done)
            {
                // The last entry of a multi-line reply is the "." terminator line, and for a
                // single line it is the status line itself.
                messageContent.Add(new Pop3Response(commandText, this.statusCode, messageLine.ToString(0, messageLine.Length - 2)));
                this.stream.Unread(this.buffer, bufferPos, bufferCount - bufferPos);
                return (Pop3Response[]) messageContent.ToArray(typeof(Pop3Response));
            }
        }
    }

    #endregion

    #region Async

    internal IAsyncResult BeginGetResponse(Pop3Command command, AsyncCallback callback, object state) 
    {
        AsyncReadResult result = new AsyncReadResult(this, callback, state);
        result.Initialize(command);

        return result;
    }

    internal IAsyncResult BeginGetResponses(Pop3Command command, AsyncCallback callback, object state) 
    {
        AsyncReadResult result = new AsyncReadResult(this, callback, state, true);
        result.Initialize(command);

        return result;
    }

    internal Pop3Response[] EndGetResponses(IAsyncResult result)
    {
        return AsyncReadResult.GetResults(result);
    }

    internal Pop3Response EndGetResponse(IAsyncResult result)
    {
        Pop3Response[] responses = AsyncReadResult.GetResults(result);

        if (responses != null && responses.Length > 0)
        {
            return responses[0];
        }

        return null;
    }

    #endregion


    #region Parse

    /// <summary>
    /// Advances readState over buf[pos..pos+stats) and returns how many bytes belong to the current
    /// reply. In multi-line mode it returns right after each line's LF. Once Done, it stops before
    /// the next byte, so callers can Unread it.
    /// </summary>
    internal int ParseBuffer(byte[] buf, int pos, int stats, bool stopLine)
    {
        // An empty chunk is refused, which also covers a closed stream returning 0.
        if (stats <= 0)
        {
            throw new Pop3Exception();
        }

        int offset = 0;
        int index = pos;

        while (index < pos + stats)
        {
            var ch = (char)buf[index];

            switch (this.readState)
            {
                // Bytes before the first '+' or '-' are skipped but still counted.
                case ReadState.Status0:
                    {
                        if (ch == '-')
                        {
                            this.readState = ReadState.StatusError;
                        }
                        else if (ch == '+')
                        {
                            this.readState = ReadState.StatusOK;
                        }

                        break;
                    }

                // "+O"/"+o" is read as OK. "+ " is a continuation line, which ends after one line
                // whatever stopLine is. Any other byte keeps the state waiting here.
                case ReadState.StatusOK:
                    {
                        if (char.ToUpper(ch) == 'O')
                        {
                            this.statusCode = Pop3StatusCode.Ok;
                            this.readState = ReadState.ContinueCR;
                        }
                        else if (ch == ' ')
                        {
                            this.statusCode = Pop3StatusCode.Continue;
                            this.readState = ReadState.LastCR;
                        }

                        break;
                    }

                case ReadState.StatusOK1:
                    break;

                // The byte after '-' is consumed unchecked. Error replies end at their first line
                // end, because of the check in ContinueLF.
                case ReadState.StatusError:
                    {
                        this.statusCode = Pop3StatusCode.Error;
                        this.readState = ReadState.ContinueCR;
                        break;
                    }

                // First byte of a new line: '.' may start the terminator, and a bare CR is an
                // empty line.
                case ReadState.ContinueFlag:
                    if (ch == '.')
                    {
                        readState = ReadState.LastDotCRLF1;
                    }
                    else if (ch == '\r')
                    {
                        readState = ReadState.ContinueLF;
                    }
                    else
                    {
                        readState = ReadState.ContinueCR;
                    }
                    break;

                case ReadState.ContinueCR:
                    {
                        if (ch != '\r')
                        {
                            readState = ReadState.ContinueCR;
                            break;
                        }

                        readState = ReadState.ContinueLF;
                        break;
                    }

                // The byte after CR is taken as the LF without a check. In multi-line, non-error
                // mode it is counted and the call returns so the caller can close off the line.
                case ReadState.ContinueLF:
                    if (!stopLine && this.statusCode != Pop3StatusCode.Error)
                    {
                        readState = ReadState.ContinueFlag;
                        offset++;
                        return offset;
                    }

                    readState = ReadState.Done;
                    break;

                case ReadState.LastCR:
                    {
                        if (ch != '\r')
                        {
                            readState = ReadState.LastCR;
                            break;
                        }

                        readState = ReadState.LastLF;
                        break;
                    }

                case ReadState.LastLF:
                    {
                        if (ch == '\n')
                        {
                            this.readState = ReadState.Done;
                        }
                        else
                        {
                            this.readState = ReadState.LastCR;
                        }

                        break;
                    }

                // A '.' followed by anything but CRLF is ordinary line content.
                case ReadState.LastDotCRLF1:
                    if (ch == '\r')
                    {
                        readState = ReadState.LastDotCRLF2;
                    }
                    else
                    {
                        readState = ReadState.ContinueCR;
                    }
                    break;

                case ReadState.LastDotCRLF2:
                    {
                        if (ch != '\n')
                        {
                            this.readState = ReadState.ContinueCR;
                            break;
                        }

                        this.readState = ReadState.Done;
                        break;
                    }

                // Reached on the byte after the reply's last LF, which is left unconsumed.
                case ReadState.Done:
                    return offset;
            }

            offset++;
            index++;
        }

        return offset;
    }

    /// <summary>
    /// Returns up to one line's worth of raw reply bytes per call. It returns 0 once the reply is
    /// Done, the command is stale, or count is 0.
    /// </summary>
    internal int ReadBytes(Pop3Command command, byte[] buf, int offset, int count) 
    {
        if (count == 0 || this.command != command || this.readState == ReadState.Done)
        {
            return 0;
        }

        int read = this.stream.Read(buf, offset, count);
        int parsed = this.ParseBuffer(buf, offset, read, false);

        // Bytes past the parse point are pushed back so the next call starts with them.
        if (parsed < read)
        {
            this.stream.Unread(buf, offset + parsed, read - parsed);
        }

        return parsed;
    }

    #endregion
}
