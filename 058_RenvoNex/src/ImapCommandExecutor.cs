/*
 * Sends a tagged IMAP command built from a fixed keyword and checks its completion. ExecuteCommand
 * writes "<tag> <keyword>\r\n" into the client's send buffer, reads responses up to that tag, and
 * ExtractResponse throws ImapException unless the tagged status is Ok.
 */
using RenvoNex.Implementation.Imap;
using System;

internal class ImapCommandExecutor
{
    public ImapCommandExecutor()
    {
    }

    internal ImapResponseLine ExecuteCommand(ImapSession2 client, int timeout)
    {
        string tag = WriteCommand(client);
        return ExtractResponse(ImapKeywords.FetchHandler.ReadResponses(client, tag, timeout), tag);
    }

    private static ImapResponseLine ExtractResponse(ImapResponseLine[] result, string tag)
    {
        // Null or no responses at all count as an invalid reply.
        if (result == null || result.Length < 1)
        {
            throw new ImapException("Invalid response for command");
        }
        if (string.IsNullOrEmpty(tag))
        {
            if (result[0].Status() != ImapStatusCode.Ok)
            {
                throw new ImapException(result[0].Status(), result[0].Message());
            }
            return result[0];
        }
        // Every line whose tag matches, ignoring case, must have Ok status; if none matches, the
        // reply is invalid. The first line is returned even when it is untagged, e.g. for
        // responses "* OK", "A1 OK" and tag "A1", "* OK" is returned.
        bool notFound = true;
        foreach (ImapResponseLine response in result)
        {
            if (tag.Equals(response.Tag(), StringComparison.InvariantCultureIgnoreCase))
            {
                notFound = false;
                if (response.Status() != ImapStatusCode.Ok)
                {
                    throw new ImapException(response.Status(), response.Message());
                }
            }
        }
        if (notFound)
        {
            throw new ImapException("Invalid response for command");
        }
        return result[0];
    }

    private static string WriteCommand(ImapSession2 client)
    {
        string buffer = client.GetCommandQueue().GetCommandIndex();
        client.get_SendBuffer().Write(buffer);
        // Byte 32 is the space separating the tag from the keyword.
        client.get_SendBuffer().Write((byte)32);
        client.get_SendBuffer().Write(ImapKeywords.CloseKeyword);
        client.get_SendBuffer().Write(ImapKeywords.CrlfBytes);
        return buffer;
    }
}
