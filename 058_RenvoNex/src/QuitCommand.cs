/// <summary>
/// Writes the registry's quit command bytes followed by CRLF into the client's write buffer and
/// returns "QUIT" as the command name. The argument is ignored.
/// </summary>
internal class QuitCommand : CommandBase
{
    internal QuitCommand()
    {
    }

    internal override string WriteCommand(SaslSessionClient client, string argument)
    {
        string str = "QUIT";
        client.GetWriteBuffer().Write(ProtocolRegistry.QuitCommand);
        client.GetWriteBuffer().Write(ProtocolRegistry.CrLfBytes);
        return str;
    }
}
