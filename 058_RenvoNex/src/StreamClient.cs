using System;

internal class StreamClient
{
    internal StreamClient() { }

    private static void SendDataCommand(MailSession session)
    {
        // DATA is refused while a data stream is still open, because a new body can't begin before
        // the previous one is closed.
        if (session.gzg())
        {
            throw new System.InvalidOperationException("Data stream is not close.");
        }
        session.gze().xjt(SmtpCommands.DataCommand);
    }

    /// <summary>
    /// Accepts only the start-mail-input reply; any other reply raises a
    /// ProtocolException.
    /// </summary>
    private static void CheckResponse(ReplyCode replyCode, string response)
    {
        if (replyCode == ReplyCode.StartMailInput)
        {
            return;
        }
        // A reply below 400 is not a failure code, but it isn't the one expected here either, so
        // it counts as a protocol violation; 4xx and 5xx replies report the code itself.
        if ((int)replyCode < 400)
        {
            throw new ProtocolException("The server committed a protocol violation.", response);
        }
        throw new ProtocolException(replyCode, response, true);
    }

    /// <summary>
    /// Sends the DATA command and starts an asynchronous read of the server reply.
    /// </summary>
    internal System.IAsyncResult BeginSend(MailSession session, System.AsyncCallback callback, object state)
    {
        SendDataCommand(session);
        return SmtpCommands.ResponseReader.ubi(session, callback, state);
    }

    /// <summary>
    /// Finishes the asynchronous read of the reply to the DATA command.
    /// </summary>
    internal void EndSend(System.IAsyncResult result)
    {
        string response;
        // The reader's result is cast to ReplyCode here; the synchronous path in Send gets a
        // ReplyCode directly.
        ReplyCode replyCode = (ReplyCode)SmtpCommands.ResponseReader.ubi(result, out response);
        CheckResponse(replyCode, response);
    }

    /// <summary>
    /// Sends the DATA command and checks the server reply.
    /// </summary>
    internal void Send(MailSession session)
    {
        SendDataCommand(session);
        string response;
        ReplyCode replyCode = SmtpCommands.ResponseReader.ubi(session, out response);
        CheckResponse(replyCode, response);
    }
}
