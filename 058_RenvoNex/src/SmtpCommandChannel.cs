/*
 * Writes a recipient command line through session.gze() and classifies the server's reply, either
 * synchronously through SendCommand or as a Begin/End pair. Both paths share PrepareCommand for
 * the request and CheckResponse for the reply, so they accept and reject the same codes.
 */
using System;

/// <summary>
/// Sends the recipient command to an SMTP server and checks the reply.
/// </summary>
internal class SmtpCommandChannel
{
    internal SmtpCommandChannel()
    {
    }

    internal IAsyncResult BeginSendCommand(MailSession session, string recipient, AsyncCallback callback, object state)
    {
        PrepareCommand(session, recipient);
        return SmtpCommands.ResponseReader.ubi(session, callback, state);
    }

    private static bool CheckResponse(ReplyCode code, string response)
    {
        switch (code)
        {
            case ReplyCode.Ok:
            case ReplyCode.UserNotLocalWillForward:
                return true;

            // These mailbox-level refusals return false, rejecting only this recipient without
            // throwing.
            case ReplyCode.MailboxBusy:
            case ReplyCode.InsufficientStorage:
            case ReplyCode.MailboxUnavailable:
            case ReplyCode.UserNotLocalTryAlternatePath:
            case ReplyCode.ExceededStorageAllocation:
            case ReplyCode.MailboxNameNotAllowed:
                return false;
        }

        // Any other code of 400 or more becomes a ProtocolException that carries the code; an
        // unlisted code below 400 is reported as a protocol violation.
        if ((int)code >= 400)
        {
            throw new ProtocolException(code, response, true);
        }
        throw new ProtocolException("The server committed a protocol violation.", response);
    }

    internal bool EndSendCommand(IAsyncResult result, out string response)
    {
        ReplyCode code = (ReplyCode)SmtpCommands.ResponseReader.ubi(result, out response);
        return CheckResponse(code, response);
    }

    private static void PrepareCommand(MailSession session, string recipient)
    {
        // Writing a recipient is refused while session.gzg() reports true, before anything is
        // written.
        if (session.gzg())
        {
            throw new InvalidOperationException("Data stream is not close.");
        }
        session.gze().xjt(SmtpCommands.RcptToCommand);
        session.gze().xjt(recipient);
        session.gze().xjt(SmtpCommands.CrLf);
    }

    internal bool SendCommand(MailSession session, string recipient, out string response)
    {
        PrepareCommand(session, recipient);
        ReplyCode code = SmtpCommands.ResponseReader.ubi(session, out response);
        return CheckResponse(code, response);
    }
}
