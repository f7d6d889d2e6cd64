internal class ProtocolHelperThree
{
    /// <summary>
    /// The command is written straight to the session writer here, and only the tag is handed on to
    /// be executed.
    /// </summary>
    internal string[] GetCapabilities(MailAuthSession session, int timeout)
    {
        string tag = ProtocolHelperThree.WriteCapabilityCommand(session);
        return ProtocolHelperThree.ParseCapabilities(ImapCommandBytes.Helper.ExecuteWithTimeout(session, tag, timeout));
    }

    private static string[] ParseCapabilities(ServerResponse[] responses)
    {
        bool flag = responses == null;
        if (flag)
        {
            throw new ServerResponseException("Invalid response for CAPABILITY command");
        }
        bool flag2 = responses.Length < 1;
        if (flag2)
        {
            throw new ServerResponseException("Invalid response for CAPABILITY command");
        }
        // The last line must be a tagged OK; otherwise its status and text are raised as an error.
        ServerResponse last = responses[responses.Length - 1];
        bool flag3 = last.Status != ResponseStatus.Ok;
        if (flag3)
        {
            throw new ServerResponseException(last.Status, last.LineText);
        }
        // Every line before the final status line is returned as one entry, so an OK with no
        // untagged lines gives an empty array.
        string[] array = new string[responses.Length - 1];
        for (int i = 0; i < array.Length; i++)
        {
            array[i] = responses[i].LineText;
        }
        return array;
    }

    private static string WriteCapabilityCommand(MailAuthSession session)
    {
        // The line sent is the new tag, a space (byte 32), the command bytes and CRLF.
        string tag = session.ReadBuffer.NextTag();
        session.Writer.Write(tag);
        session.Writer.Write((byte)32);
        session.Writer.Write(ImapCommandBytes.CapabilityBytes);
        session.Writer.Write(ImapCommandBytes.CrLfBytes);
        return tag;
    }
}
