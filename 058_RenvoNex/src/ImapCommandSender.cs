/// <summary>
/// Builds an IMAP command in the client's send buffer and wraps the responses read for its tag in
/// an ImapCommandReply. SendCommandWithTag first writes a fresh tag and a space; SendCommand writes
/// only the key and CRLF, so a direct caller must already have written the tag.
/// </summary>
internal class ImapCommandSender
{
    public ImapCommandSender()
    {
    }

    internal ImapCommandReply SendCommandWithTag(ImapSession2 client, string key, int timeout)
    {
        string str = client.GetCommandQueue().GetCommandIndex();
        client.get_SendBuffer().Write(str);
        client.get_SendBuffer().Write((byte)32);
        return this.SendCommand(client, key, str, timeout);
    }

    internal ImapCommandReply SendCommand(ImapSession2 client, string key, string commandIndex, int timeout)
    {
        client.get_SendBuffer().Write(key);
        client.get_SendBuffer().Write(ImapKeywords.CrlfBytes);
        return new ImapCommandReply(commandIndex, ImapKeywords.FetchHandler.ReadResponses(client, commandIndex, timeout));
    }
}
