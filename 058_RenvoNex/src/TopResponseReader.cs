/*
 * Sends a POP3 TOP request and turns the reply lines into a mail message. RetrieveMessage has
 * BuildTopCommand write the request into the session's write buffer, passes the session to the
 * shared mapper to send and collect the reply, then ParseMessage checks the status and loads the
 * joined body lines.
 */
using System;
using System.IO;
using System.Text;

internal class TopResponseReader
{
    private const string InvalidTopResponse = "The server returned an invalid response to the TOP command.";

    internal TopResponseReader()
    {
    }

    private static MailMessage2 ParseMessage(ImapStatusResponse[] A_0)
    {
        MailMessage2 baseMessage;
        StringBuilder stringBuilder;
        int i;
        StringBuilderStream stream;

        if (A_0 == null || A_0.Length == 0)
        {
            throw new Pop3Exception("The server returned an invalid response to the TOP command.");
        }
        // An Ok status and at least three entries are required: the first entry is the status and
        // the last is dropped, so fewer entries leave no content.
        if (A_0[0].StatusCode() != LayoutMode2.Ok || A_0.Length <= 2)
        {
            throw new Pop3Exception("The server returned an invalid response to the TOP command." + A_0[0].ToString());
        }

        try
        {
            stringBuilder = new StringBuilder();
            // With five entries, indices 1 to 3 are appended, each followed by a newline.
            for (i = 1; i < A_0.Length - 1; i++)
            {
                stringBuilder.AppendLine(A_0[i].Response());
            }
            stream = new StringBuilderStream(stringBuilder);
            baseMessage = MailMessage2.DetectAndLoad(stream);
        }
        catch (Exception ex)
        {
            // Any failure while loading becomes a Pop3Exception that keeps the original as its
            // inner exception.
            throw new Pop3Exception("The server returned an invalid response to the TOP command.", ex);
        }

        return baseMessage;
    }

    private static string BuildTopCommand(SaslSessionClient A_0, string A_1)
    {
        // The returned string only labels the command; the bytes actually sent are written to the
        // buffer below.
        string result = "TOP";
        A_0.GetWriteBuffer().Write(ProtocolRegistry.TopCommand);
        A_0.GetWriteBuffer().WriteByte((byte)' ');
        A_0.GetWriteBuffer().WriteString(A_1);
        A_0.GetWriteBuffer().Write(ProtocolRegistry.CrLfBytes);
        return result;
    }

    internal MailMessage2 RetrieveMessage(SaslSessionClient A_0, string A_1)
    {
        string text = BuildTopCommand(A_0, A_1);
        return ParseMessage(ProtocolRegistry.Mapper.SendAndReceive(A_0, text));
    }
}
