/// <summary>
/// Writes the STLS verb and CRLF, then passes the command text to Component15 and returns its
/// CommandResponse.
/// </summary>
internal class SharedComponent14
{
    internal SharedComponent14()
    {
    }

    private static string StartTls(SaslClientSession client)
    {
        string result = "STLS";
        client.ClientChannel.WriteByte(Pop3Constants.StlsVerb);
        client.ClientChannel.WriteByte(Pop3Constants.CrlfBytes);
        return result;
    }

    internal CommandResponse Execute(SaslClientSession client)
    {
        string command = StartTls(client);
        // StartTls runs first, so the request is on the channel before Execute is called.
        return Pop3Constants.Component15.Execute(client, command);
    }
}
