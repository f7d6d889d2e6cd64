// Written from its callers (SmtpTransport.SendEnvelope through SmtpCommands.ErrorMapper): the RCPT TO command on the
// SMTP connection; true when the server takes the recipient, false when it refuses this one mailbox, an error otherwise
// (the same reply rules as SmtpCommandChannel, the left-out copy for MailSession).
using System;

internal class ErrorMapper
{
	internal ErrorMapper()
	{
	}

	internal bool SendRecipient(DataStream stream, string recipient, out string response)
	{
		if (stream.gym())
		{
			throw new InvalidOperationException("Data stream is not close.");
		}
		stream.gyk().Write(SmtpCommands.RcptToCommand);
		stream.gyk().WriteString(recipient);
		stream.gyk().Write(SmtpCommands.CrLf);
		ReplyCode code = SmtpCommands.ReplyParser.uao(stream, out response);
		switch (code)
		{
			case ReplyCode.Ok:
			case ReplyCode.UserNotLocalWillForward:
				return true;
			case ReplyCode.MailboxBusy:
			case ReplyCode.InsufficientStorage:
			case ReplyCode.MailboxUnavailable:
			case ReplyCode.UserNotLocalTryAlternatePath:
			case ReplyCode.ExceededStorageAllocation:
			case ReplyCode.MailboxNameNotAllowed:
				return false;
		}
		if ((int)code >= 400)
		{
			throw new ProtocolError(code, response, true);
		}
		throw new ProtocolError("The server committed a protocol violation.", response);
	}
}
