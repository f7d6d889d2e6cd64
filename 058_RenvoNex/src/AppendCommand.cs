/*
 * Sends an IMAP APPEND in two round trips. It writes a tagged command line naming the folder and
 * reads the responses for that tag. Only when that first result is Ok with a Continuation does it
 * stream the message onto the transport and read the final tagged response. Both reads go through
 * ParseResponse, which throws unless the last response is Ok.
 */
using System.IO;

internal class AppendCommand
{
    internal AppendUidResponse Append(MailConnection connection, Stream content, string folderName, int timeout)
    {
        // The same tag is passed to both reads, so the two sets of responses are matched to this
        // one command.
        string text = connection.GetResponseBuffer().NextTag();
        connection.GetWriteBuffer().xiz(text);
        connection.GetWriteBuffer().xiz((byte)' ');
        connection.GetWriteBuffer().xiz(ReservedWordTables.ReservedWordBytes24);
        connection.GetWriteBuffer().xiz((byte)' ');
        connection.GetWriteBuffer().xiz(folderName);
        connection.GetWriteBuffer().xiz(ReservedWordTables.ReservedWordBytes21);
        AppendUidResponse result = AppendCommand.ParseResponse(ReservedWordTables.SharedInstance14.FetchResponsesWithTimeout(connection, text, timeout));

        // Any other outcome ends the append here and returns the first parsed result unchanged.
        if (result.Status() != ServiceOperation.Ok || result.Mailbox() != LoadStage.Continuation)
        {
            return result;
        }

        Stream stream = connection.GetTransport();

        // Rewinds so the whole message is sent even if the stream was read before, so content must
        // be seekable.
        content.Seek(0, SeekOrigin.Begin);
        StreamCopier2.CopyStream(content, stream);

        // The message is followed by the first two bytes of ReservedWordBytes21, the table that
        // also ended the command line.
        stream.Write(ReservedWordTables.ReservedWordBytes21, 0, 2);
        stream.Flush();

        result = AppendCommand.ParseResponse(ReservedWordTables.SharedInstance14.FetchResponsesWithTimeout(connection, text, timeout));
        return result;
    }

    private static AppendUidResponse ParseResponse(ImapResponse[] responses)
    {
        if (responses == null || responses.Length < 1)
        {
            throw new ImapException("Invalid response for APPEND command");
        }
        // Only the last response decides success, and earlier ones are dropped.
        if (responses[responses.Length - 1].Kind() != ServiceOperation.Ok)
        {
            throw new ImapException(responses[responses.Length - 1].Kind(), responses[responses.Length - 1].Keyword());
        }
        return new AppendUidResponse(responses[responses.Length - 1]);
    }
}
