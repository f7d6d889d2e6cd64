// Written by its role: the STARTTLS command, the ninth helper of SmtpCommands (twin CertificateChecker,
// CertificateValidator in the left-out SmtpCommands.2 rendering: same checks), over DataStream; DataStream.Connect sends
// it before switching the link to TLS. Only ServiceReady (220) lets the switch go on.
internal class StreamFactory
{
	internal StreamFactory()
	{
	}

	internal void Send(DataStream stream)
	{
		if (stream.gym())
		{
			throw new System.InvalidOperationException("Data stream is not close.");
		}
		stream.gyk().xiz(SmtpCommands.StartTlsCommand);
		stream.gyk().xiz(SmtpCommands.CrLf);
		string response;
		ReplyCode code = SmtpCommands.ReplyParser.uao(stream, out response);
		if (code == ReplyCode.ServiceReady)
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
