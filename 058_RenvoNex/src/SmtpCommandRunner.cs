/// <summary>
/// Writes a tagged CLOSE line to the session and reads responses up to that tag. A null or empty
/// response array throws. With an empty tag, only the first response is judged, and it is returned
/// if Ok or thrown otherwise. With a tag, every response whose tag matches it, ignoring case, must
/// be Ok, and at least one must match, or a ServerResponseException is thrown. When the check
/// passes, the first response is returned, which is not always the tagged one.
/// </summary>
internal class SmtpCommandRunner
{
    internal ServerResponse SendCommand(MailAuthSession session, int timeout)
    {
        string tag;
        tag = WriteCloseCommand(session);
        return CheckResponses(ImapCommandBytes.ResponseReader.ReadResponses(session, tag, timeout), tag);
    }
    private static ServerResponse CheckResponses(ServerResponse[] responses, string tag)
    {
        ServerResponse[] items;
        ServerResponse response;
        bool notFound;
        if (responses == null)
            throw new ServerResponseException("Invalid response for command");
        if (responses.Length < 1)
            throw new ServerResponseException("Invalid response for command");
        if (string.IsNullOrEmpty(tag))
            if (responses[0].Status() == ResponseStatus.Ok)
                return responses[0];
            else throw new ServerResponseException(responses[0].Status(), responses[0].LineText());
        notFound = true;
        items = responses;
        for (int i = 0; i < items.Length; i++)
        {
            response = items[i];
            if (tag.Equals(response.Tag(), System.StringComparison.InvariantCultureIgnoreCase))
            {
                notFound = false;
                if (response.Status() != ResponseStatus.Ok)
                    throw new ServerResponseException(response.Status(), response.LineText());
            }
        }
        if (notFound)
            throw new ServerResponseException("Invalid response for command");
        return responses[0];
    }
    private static string WriteCloseCommand(MailAuthSession session)
    {
        string tag;
        tag = session.ReadBuffer().NextTag();
        session.Writer().Write(tag);
        session.Writer().Write((byte)' ');
        session.Writer().Write(ImapCommandBytes.CloseKeyword);
        session.Writer().Write(ImapCommandBytes.CrLfBytes);
        return tag;
    }
}
