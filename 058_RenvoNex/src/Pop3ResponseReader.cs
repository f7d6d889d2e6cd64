/// <summary>
/// Sends one tagged command line, optionally prefixed by an extra reserved word, then reads the
/// replies for that tag. It scans them for the first tagged response, returning it when its kind is
/// OK and throwing ImapException with its kind and keyword otherwise.
/// </summary>
internal class Pop3ResponseReader
{
    private static ImapResponse CheckResponse(ImapResponse[] responses, string tag)
    {
        // Untagged lines are skipped, and only the first tagged line decides the outcome.
        for (int i = 0; i < responses.Length; i++)
        {
            if (responses[i].Origin() != LoadStage.Tagged)
            {
                continue;
            }
            // The tagged reply is returned when it is OK and thrown otherwise (OK is 0, as ImapFetchParser's
            // `Kind() != 0` failure tests read it).
            if (responses[i].Kind() == ServiceOperation.Ok)
            {
                return responses[i];
            }
            throw new ImapException(responses[i].Kind(), responses[i].Keyword());
        }
        // With no tagged line, the first response is returned unchecked; an empty array throws
        // IndexOutOfRangeException.
        return responses[0];
    }

    private static string WriteCommand(MailConnection connection, bool useUid, string argument)
    {
        string tag = connection.GetResponseBuffer().NextTag();
        connection.GetWriteBuffer().Write(tag);
        connection.GetWriteBuffer().Write(0x20);
        // When useUid is true, ReservedWordBytes12 and a space go before the command word, giving
        // "tag word12 word13 argument".
        if (useUid)
        {
            connection.GetWriteBuffer().Write(ReservedWordTables.ReservedWordBytes12);
            connection.GetWriteBuffer().Write(0x20);
        }
        connection.GetWriteBuffer().Write(ReservedWordTables.ReservedWordBytes13);
        connection.GetWriteBuffer().Write(0x20);
        connection.GetWriteBuffer().Write(argument);
        connection.GetWriteBuffer().Write(ReservedWordTables.ReservedWordBytes21);
        return tag;
    }

    internal ImapResponse ExecuteCommand(MailConnection connection, bool useUid, string argument, int timeout)
    {
        string tag = WriteCommand(connection, useUid, argument);
        return CheckResponse(ReservedWordTables.SharedInstance14.ReadResponses(connection, tag, timeout), tag);
    }
}
