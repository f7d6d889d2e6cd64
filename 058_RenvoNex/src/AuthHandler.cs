// Written by its role: the end of the DATA section, the fourth helper of SmtpCommands (ResponseSender in the
// left-out SmtpCommands.2 rendering, called when the session's data stream closes), over DataStream; DataStream's body
// stream sends CRLF.CRLF through it on Close. Only OK (250) accepts the message.
internal class AuthHandler
{
	internal AuthHandler()
	{
	}

	internal void Send(DataStream stream)
	{
		stream.gyk().xiz(SmtpCommands.EndOfDataMarker);
		string response;
		ReplyCode code = SmtpCommands.ReplyParser.uao(stream, out response);
		if (code == ReplyCode.Ok)
		{
			return;
		}
		if ((int)code >= 400)
		{
			throw new ProtocolError(code, response, true);
		}
		throw new ProtocolError("The server committed a protocol violation.", response);
	}
}
