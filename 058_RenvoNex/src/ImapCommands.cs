/*
 * Writes a tagged folder-selection command and returns the server's reply carrying that tag.
 * SelectFolder does this at once with a timeout, and the BeginSelectFolder/EndSelectFolder pair
 * does it asynchronously.
 */
using System;

internal class ImapCommands
{
    internal ImapCommands()
    {
    }

    internal static IAsyncResult BeginSelectFolder(MailConnection connection, string folder, AsyncCallback callback, object state)
    {
        string tag = WriteSelectCommand(connection, folder);
        // The tag itself is handed on as the async state, so EndSelectFolder can read it back from
        // result.AsyncState to find the matching reply.
        return ImapAsyncCommands.BeginCommand(connection, tag, callback, tag);
    }

    /// <summary>
    /// Scans from the last reply backwards and returns the latest one whose prefix equals the tag.
    /// If none matches, the last reply is returned.
    /// </summary>
    private static ImapResponse FindTaggedResponse(ImapResponse[] responses, string tag)
    {
        for (int i = responses.Length - 1; i >= 0; i--)
        {
            if (responses[i].Prefix() == tag)
            {
                return responses[i];
            }
        }
        return responses[responses.Length - 1];
    }

    internal static ImapResponse EndSelectFolder(IAsyncResult result)
    {
        return FindTaggedResponse(ImapAsyncCommands.EndCommand(result), (string)result.AsyncState);
    }

    private static string WriteSelectCommand(MailConnection connection, string folder)
    {
        string tag = connection.GetResponseBuffer().NextTag();
        connection.GetWriteBuffer().xiz(tag);
        connection.GetWriteBuffer().xiz(32);
        connection.GetWriteBuffer().xiz(ReservedWordTables.ReservedWordBytes01);
        connection.GetWriteBuffer().xiz(32);
        connection.GetWriteBuffer().xiz(folder);
        connection.GetWriteBuffer().xiz(ReservedWordTables.ReservedWordBytes21);
        return tag;
    }

    internal ImapResponse SelectFolder(MailConnection connection, string folder, int timeout)
    {
        string tag = WriteSelectCommand(connection, folder);
        return FindTaggedResponse(ReservedWordTables.SharedInstance14.FetchResponsesWithTimeout(connection, tag, timeout), tag);
    }
}
