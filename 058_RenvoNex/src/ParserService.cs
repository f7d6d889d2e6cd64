// Written from its caller (SaslSessionClient's SASL login through ProtocolRegistry.Parser): the POP3 AUTH command
// (RFC 5034); the argument is the mechanism name, the server answers with a "+ " continuation.
internal class ParserService : CommandBase
{
	internal ParserService()
	{
	}

	internal override string WriteCommand(SaslSessionClient session, string mechanism)
	{
		string result = "AUTH";
		session.GetWriteBuffer().Write(ProtocolRegistry.AuthCommand);
		session.GetWriteBuffer().WriteByte(32);
		session.GetWriteBuffer().WriteString(mechanism);
		session.GetWriteBuffer().Write(ProtocolRegistry.CrLfBytes);
		return result;
	}
}
