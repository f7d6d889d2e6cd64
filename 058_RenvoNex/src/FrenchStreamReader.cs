/*
 * Sends POP3 commands over a SaslClientSession and turns the server's replies into results.
 * MessageListOperations offers blocking calls and a Begin/End pair. In that pair an
 * AsyncOperation2 opens one step for a connection check and one for a command fetch, and each step
 * is closed either inline, when its call finished synchronously, or in a static callback.
 * Pop3Retriever sends a retrieve command and copies the reply body into a MemoryStream, stopping
 * at the CRLF.CRLF terminator. It then parses that stream into a MailMessage2 on a worker thread
 * while the calling thread waits in 30-second slices.
 */
using System;
using System.IO;
using System.Text;
using System.Threading;

internal class MessageListOperations
{
    /// <summary>
    /// Both callbacks are built once in the static constructor and shared by every call. The
    /// per-call AsyncOperation2 travels as the AsyncState instead.
    /// </summary>
    private static AsyncCallback fetchCallback;
    private static AsyncCallback checkCallback;

    internal MessageListOperations()
    {
    }

    static MessageListOperations()
    {
        fetchCallback = new AsyncCallback(OnFetchCompleted);
        checkCallback = new AsyncCallback(OnCheckCompleted);
    }

    /// <summary>
    /// Each step is opened with BeginStep before its Begin call and closed with EndStep where that
    /// call ends. Complete runs only after both steps are registered, and the operation itself is
    /// returned as the IAsyncResult for EndListMessages.
    /// </summary>
    internal static IAsyncResult BeginListMessages(SaslClientSession session, string command, AsyncCallback callback, object state)
    {
        AsyncOperation2 operation = new AsyncOperation2(session, callback, state);
        operation.BeginStep();
        IAsyncResult checkResult = session.BeginCheckConnected(checkCallback, operation);
        // When the check finished on this thread, the callback returns early, so EndCheckConnected
        // and EndStep must run here. Otherwise OnCheckCompleted does them.
        if (checkResult.CompletedSynchronously)
        {
            ((ClientBase)session).EndCheckConnected(checkResult);
            operation.EndStep();
        }

        QueryCommand2 request = session.Stream().CreateRequest(command);
        operation.BeginStep();
        IAsyncResult fetchResult = request.BeginExecute(fetchCallback, operation);
        if (fetchResult.CompletedSynchronously)
        {
            CommandResponse[] responses = session.Stream().CurrentRequest.EndFetch(fetchResult);
            // A result that is already an Exception is kept rather than replaced by the responses,
            // so the earlier failure is what EndListMessages rethrows.
            if (!(operation.GetResult() is Exception))
            {
                operation.SetResult(responses);
            }
            operation.EndStep();
        }

        operation.Complete();
        return operation;
    }

    internal static CommandResponse[] EndListMessages(IAsyncResult result)
    {
        // Blocks until the operation has a result. A stored Exception is rethrown, and anything
        // else is cast to the response array.
        object outcome = AsyncOperation2.WaitForResult(result);
        if (outcome is Exception)
        {
            throw (Exception)outcome;
        }
        return (CommandResponse[])outcome;
    }

    private static void OnFetchCompleted(IAsyncResult result)
    {
        // Synchronous completions are finished inline by BeginListMessages, so handling them here
        // too would run EndFetch and EndStep twice.
        if (result.CompletedSynchronously)
        {
            return;
        }

        AsyncOperation2 operation = (AsyncOperation2)result.AsyncState;
        try
        {
            SaslClientSession session = (SaslClientSession)operation.GetOwner();
            CommandResponse[] responses = session.Stream().CurrentRequest.EndFetch(result);
            if (!(operation.GetResult() is Exception))
            {
                operation.SetResult(responses);
            }
            operation.EndStep();
        }
        catch (Exception ex)
        {
            // Failures go to the operation instead of escaping on the callback thread, so they can
            // reach the caller through EndListMessages.
            operation.Fail(ex);
        }
        catch
        {
            // Thrown objects that are not System.Exception are wrapped, so the operation always
            // receives an Exception.
            operation.Fail(new Exception("A non-CLS Compliant Exception."));
        }
    }

    /// <summary>
    /// Mirrors OnFetchCompleted for the connection check. It ends the check and closes its step but
    /// stores no result.
    /// </summary>
    private static void OnCheckCompleted(IAsyncResult result)
    {
        if (result.CompletedSynchronously)
        {
            return;
        }

        AsyncOperation2 operation = (AsyncOperation2)result.AsyncState;
        try
        {
            SaslClientSession session = (SaslClientSession)operation.GetOwner();
            ((ClientBase)session).EndCheckConnected(result);
            operation.EndStep();
        }
        catch (Exception ex)
        {
            operation.Fail(ex);
        }
        catch
        {
            operation.Fail(new Exception("A non-CLS Compliant Exception."));
        }
    }

    internal CommandResponse GetMessage(SaslClientSession session, string command)
    {
        session.CheckConnected();
        return session.Stream().CreateRequest(command).Execute();
    }

    internal CommandResponse[] ListMessages(SaslClientSession session, string command)
    {
        session.CheckConnected();
        return session.Stream().CreateRequest(command).ExecuteAll();
    }

    /// <summary>
    /// Unlike ListMessages, this skips CheckConnected and sends the command on the stream as it
    /// stands.
    /// </summary>
    internal CommandResponse[] GetMessages(SaslClientSession session, string command)
    {
        return session.Stream().CreateRequest(command).ExecuteAll();
    }
}

internal class Pop3Retriever
{
    /// <summary>
    /// The parser thread writes these fields and RetrieveMessage reads them, so one instance must
    /// not run two retrievals at once.
    /// </summary>
    private MailMessage2 message;
    private Exception parseError;

    internal Pop3Retriever()
    {
    }

    /// <summary>
    /// Download a message from the POP3 server.
    /// </summary>
    /// <param name="session">The POP3 connection object.</param>
    /// <param name="messageNumber">Message number.</param>
    internal MailMessage2 RetrieveMessage(SaslClientSession session, string messageNumber)
    {
        // ReadMessageData buffers the whole reply before the parser thread starts, so the parser
        // reads only from memory.
        string command = SendRetrieveCommand(session, messageNumber);
        Stream data = ReadMessageData(session, command);
        // Cleared on every call so that a message or error from an earlier retrieval is not
        // returned.
        message = null;
        parseError = null;

        Thread parser = new Thread(new ParameterizedThreadStart(ParseMessage));
        parser.Start(data);

        while (parser.IsAlive)
        {
            // Each pass waits at most 30 seconds. A stored parse error is rethrown as soon as it
            // is seen, and Pop3Constants.Component06.Handle(session) is called once per pass.
            parser.Join(30000);
            // Check for exceptions.
            if (parseError != null)
            {
                throw parseError;
            }
            Pop3Constants.Component06.Handle(session);
        }

        // Covers a parser that had already finished before the loop first checked IsAlive, when
        // the loop body never ran.
        if (parseError != null)
        {
            throw parseError;
        }

        data.Close();
        return message;
    }

    /// <summary>
    /// Returns the same buffered, rewound MemoryStream that RetrieveMessage parses, without parsing
    /// it.
    /// </summary>
    internal Stream OpenMessageStream(SaslClientSession session, string messageNumber)
    {
        string command = SendRetrieveCommand(session, messageNumber);
        return ReadMessageData(session, command);
    }

    /// <summary>
    /// Reads one retrieve reply in three stages: the status check, the rest of the status line,
    /// then the body up to but not including the terminator. After an OK or an -ERR reply the
    /// session's reader is set back to Idle. A read that returns zero bytes before the reply ends
    /// throws Pop3Exception.
    /// </summary>
    private static Stream ReadMessageData(SaslClientSession session, string command)
    {
        session.CheckConnected();
        QueryCommand2 request = session.Stream().CreateRequest(command);
        Stream input = request.OpenStream(); // The input stream from the server.
        byte[] buffer = new byte[2000];

        // Read the server response and analyze it.
        int count = input.Read(buffer, 0, buffer.Length);
        // At least three bytes are needed to compare against "+OK"; a Read returning 0 at end of
        // stream ends the read with an error.
        while (count < 3)
        {
            int read = input.Read(buffer, count, buffer.Length - count);
            if (read <= 0)
            {
                throw new Pop3Exception("Connection closed before the response was complete.");
            }
            count += read;
        }

        // The compare ignores case, so "+ok" also passes; every other status goes to the error
        // path.
        string status = Encoding.ASCII.GetString(buffer, 0, 3);
        if (!status.Equals(OkStatus, StringComparison.OrdinalIgnoreCase))
        {
            // The line starts with the bytes already in buffer, so it includes the status. For
            // example, "-ERR no such message" becomes "no such message" after Substring(5).
            string response = ReadResponseLine(input, buffer, count);
            session.Stream().State(ResponseReader.ReadState.Idle);
            session.Stream().ResponseKind(TripleState.No);
            if (!response.StartsWith(ErrStatus, StringComparison.OrdinalIgnoreCase))
            {
                throw new Pop3Exception(string.Format("Unexpected response: {0}", response));
            }
            throw new Pop3Exception(response.Substring(5));
        }

        // Skip the rest of the status line.
        int position = 3;
        // afterCr remembers a CR at the end of one buffer, so that an LF at the start of the next
        // buffer still ends the line.
        bool afterCr = false;
        while (true)
        {
            if (position >= count)
            {
                count = input.Read(buffer, 0, buffer.Length);
                position = 0;
                if (count <= 0)
                {
                    throw new Pop3Exception("Connection closed before the response was complete.");
                }
            }
            // A second CR leaves afterCr set, so CR CR LF also ends the line.
            if (buffer[position] == 13)
            {
                afterCr = true;
            }
            else if (afterCr && buffer[position] == 10)
            {
                position++;
                break;
            }
            else
            {
                afterCr = false;
            }
            position++;
        }

        MemoryStream output = new MemoryStream();
        // Bytes that could begin the terminator are held in matched rather than written until it
        // is clear whether they are content.
        byte[] terminator = new byte[] { 13, 10, 46, 13, 10 }; // Command termination sequence.
        int matched = 0; // Terminator bytes matched so far.

        while (true)
        {
            // The terminator is only looked for at the end of the data read, since the server
            // sends it last. If the buffer holds more bytes than the held partial match still
            // needs, the match cannot finish there, so the held bytes are written out as content.
            if (count - position > terminator.Length - matched)
            {
                if (matched > 0)
                {
                    output.Write(terminator, 0, matched);
                }
            }
            else
            {
                // Continue matching the terminator from the previous buffer.
                while (matched < terminator.Length && position < count)
                {
                    if (terminator[matched] == buffer[position])
                    {
                        matched++;
                        position++;
                    }
                    else
                    {
                        if (matched > 0)
                        {
                            output.Write(terminator, 0, matched);
                        }
                        break;
                    }
                }
                if (matched == terminator.Length)
                {
                    break;
                }
            }

            // Only the last five bytes can begin the terminator, so everything before them is
            // written at once.
            if (count - position > terminator.Length)
            {
                output.Write(buffer, position, count - position - terminator.Length);
                position = count - terminator.Length;
            }

            // Find the longest tail of the buffer that starts the terminator.
            matched = count - position;
            while (matched > 0)
            {
                int index = matched - 1;
                while (index >= 0 && terminator[index] == buffer[count - matched + index])
                {
                    index--;
                }
                if (index < 0)
                {
                    break;
                }
                matched--;
            }

            // A full match means the terminator ended this read, and its bytes are never written
            // to output.
            if (matched == terminator.Length)
            {
                break;
            }

            output.Write(buffer, position, count - position - matched);
            count = input.Read(buffer, 0, buffer.Length);
            position = 0;
            if (count <= 0)
            {
                throw new Pop3Exception("Connection closed before the message was complete.");
            }
        }

        // Rewound so that readers start at the first body byte.
        output.Seek(0L, SeekOrigin.Begin);
        session.Stream().State(ResponseReader.ReadState.Idle);
        session.Stream().ResponseKind(TripleState.Yes);
        return output;
    }

    /// <summary>
    /// Gathers the rest of an error line as ASCII, starting from the count bytes already read, and
    /// returns it without CRLF. The line is taken to end where a read ends: the last two bytes of
    /// each chunk are checked for CRLF, and a lone trailing CR is carried in pendingCr. For
    /// example, a 22-byte chunk "-ERR no such message\r\n" appends 20 characters and stops.
    /// </summary>
    private static string ReadResponseLine(Stream input, byte[] buffer, int count)
    {
        StringBuilder line = new StringBuilder(); // Holds a command reply line.
        bool pendingCr = false; // We may be in the middle of \r\n.

        while (true)
        {
            // A one-byte read may be the LF that completes a CR held over from the previous chunk.
            if (count <= 1)
            {
                if (pendingCr && buffer[0] == 10)
                {
                    break;
                }
                if (pendingCr)
                {
                    line.Append('\r');
                }
                if (buffer[0] != 13)
                {
                    pendingCr = false;
                    line.Append((char)buffer[0]);
                }
                else
                {
                    pendingCr = true;
                }
            }
            else
            {
                if (pendingCr)
                {
                    line.Append('\r');
                }
                line.Append(Encoding.ASCII.GetString(buffer, 0, count - 2));
                if (buffer[count - 2] == 13 && buffer[count - 1] == 10)
                {
                    break;
                }
                if (buffer[count - 1] == 13)
                {
                    line.Append((char)buffer[count - 2]);
                    pendingCr = true;
                }
                else
                {
                    line.Append((char)buffer[count - 2]);
                    line.Append((char)buffer[count - 1]);
                    pendingCr = false;
                }
            }
            count = input.Read(buffer, 0, buffer.Length);
        }

        return line.ToString();
    }

    /// <summary>
    /// Transmit the fetch command and parameter.
    /// </summary>
    /// <param name="session">Connection object.</param>
    /// <param name="messageNumber">Command parameter.</param>
    private static string SendRetrieveCommand(SaslClientSession session, string messageNumber)
    {
        // This text is only what is handed to CreateRequest; the bytes actually sent are written
        // below.
        string command = "RETR"; // Fetch command.

        session.Writer().Write(Pop3Constants.RetrieveVerb); // Begin text.
        session.Writer().Write((byte)' ');
        session.Writer().Write(messageNumber); // Parameter.
        session.Writer().Write(Pop3Constants.CrlfBytes); // Done.
        return command;
    }

    /// <summary>
    /// Runs on the parser thread. An exception is stored for RetrieveMessage to rethrow on the
    /// caller's thread rather than left unhandled on this thread.
    /// </summary>
    private void ParseMessage(object state)
    {
        try
        {
            message = MailMessage2.Load(state as Stream);
        }
        catch (Exception ex)
        {
            parseError = ex;
        }
    }

    private const string OkStatus = "+OK";
    /// <summary>
    /// The trailing space makes this exactly five characters, the length that Substring(5) removes.
    /// </summary>
    private const string ErrStatus = "-ERR ";
}
