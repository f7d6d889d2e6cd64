/// <summary>
/// Writes the registry's STLS command bytes and CRLF, then reads the server's status reply through
/// the shared mapper, passing "STLS" as the command name. No TLS negotiation happens here; it only
/// sends the request and returns the reply.
/// </summary>
internal class StartTlsCommand
{
    internal StartTlsCommand()
    {
    }

    private static string SendCommand(SaslSessionClient client)
    {
        string str = "STLS";
        client.GetWriteBuffer().Write(ProtocolRegistry.StlsCommand);
        client.GetWriteBuffer().Write(ProtocolRegistry.CrLfBytes);
        return str;
    }

    internal ImapStatusResponse StartTls(SaslSessionClient client)
    {
        string str = SendCommand(client);
        return ProtocolRegistry.Mapper.ReadResponse(client, str);
    }
}
