/// <summary>
/// Writes the QUIT verb bytes and CRLF to the client channel and returns "QUIT" as the command
/// text.
/// </summary>
internal class SharedComponent07 : CommandBuilder
{
    internal SharedComponent07()
    {
    }

    internal override string BuildCommandText(SaslClientSession client, string argument)
    {
        string result = "QUIT";

        client.ClientChannel.WriteByte(Pop3Constants.QuitVerb);
        client.ClientChannel.WriteByte(Pop3Constants.CrlfBytes);

        return result;
    }
}
