/*
 * Sends a UIDL command, for one message or for all, through the SaslSessionClient write buffer and
 * runs it with ProtocolRegistry.Mapper. Single-line and multi-line replies are then parsed into
 * Pop3Message entries of number and unique id. A failed status on a single-line reply throws,
 * while on a list reply it yields an empty collection. Both UidlString overloads return "UIDL" as
 * the command name handed to the executor.
 */
using System;
using RenvoNex.Pop3;

internal class Pop3UidlReader
{
    private static Pop3MessageInfoCollection CreateMessageInfoCollection(ImapStatusResponse[] response)
    {
        // A list reply must hold at least two lines, the status line and a closing line, or it is
        // rejected.
        if (response == null || response.Length < 2)
        {
            throw new Pop3Exception("The server returned an invalid response for the UIDL command.");
        }
        Pop3MessageInfoCollection info = new Pop3MessageInfoCollection();
        if (response[0].StatusCode() != LayoutMode2.Ok)
        {
            return info;
        }
        // Exactly two lines means a status and a closing line with no entries between them.
        if (response.Length <= 2)
        {
            return info;
        }
        // The first and last lines are excluded, so a four-line reply parses the lines at indexes
        // 1 and 2.
        for (int i = 1; i < response.Length - 1; i++)
        {
            ImapTokenizer tokenizer = response[i].Tokenize();
            string[] tokens = new string[2];
            // Lines without two tokens are skipped rather than failing the whole list.
            if (2 != tokenizer.ReadTokens(2, tokens))
            {
                continue;
            }
            // A line whose first token does not parse as a long is dropped without error, and the
            // parsed number is narrowed to int.
            try
            {
                long num = long.Parse(tokens[0]);
                string str = tokens[1];
                info.Add(new Pop3Message((int) num, str));
            }
            catch
            {
            }
        }
        return info;
    }

    private static Pop3Message CreateMessageInfoFromSingleLine(ImapStatusResponse raw)
    {
        if (raw.StatusCode() != LayoutMode2.Ok)
        {
            throw new Pop3Exception(LayoutMode2.Error, raw.ToString(), true);
        }
        ImapTokenizer tokenizer = raw.Tokenize();
        // The first token of the single-line reply is passed over so the next two read are the
        // message number and id.
        tokenizer.MoveNext();
        string[] strArray = new string[2];
        if (2 != tokenizer.ReadTokens(2, strArray))
        {
            throw new Pop3Exception(LayoutMode2.Error, raw.ToString(), true);
        }
        try
        {
            long num = long.Parse(strArray[0]);
            string mUIdentifier = strArray[1];
            return new Pop3Message((int) num, mUIdentifier);
        }
        catch (Exception)
        {
            throw new Pop3Exception("Unexcpected server reply");
        }
    }

    private static string UidlString(SaslSessionClient stream, string fUniqueIdToRanslate)
    {
        string str = "UIDL";
        // The line written is the command bytes, a space, the given id and the CrLfBytes
        // terminator.
        stream.GetWriteBuffer().Write(ProtocolRegistry.UidlCommand);
        stream.GetWriteBuffer().WriteByte(0x20);
        stream.GetWriteBuffer().WriteString(fUniqueIdToRanslate);
        stream.GetWriteBuffer().Write(ProtocolRegistry.CrLfBytes);
        return str;
    }

    private static string UidlString(SaslSessionClient stream)
    {
        string str = "UIDL";
        stream.GetWriteBuffer().Write(ProtocolRegistry.UidlCommand);
        stream.GetWriteBuffer().Write(ProtocolRegistry.CrLfBytes);
        return str;
    }

    internal Pop3Message GetUidlEntry(SaslSessionClient stream, string fUniqueId)
    {
        string command = UidlString(stream, fUniqueId);
        return CreateMessageInfoFromSingleLine(ProtocolRegistry.Mapper.ExecuteSingleLine(stream, command));
    }

    internal Pop3MessageInfoCollection GetUidlList(SaslSessionClient stream)
    {
        string command = UidlString(stream);
        return CreateMessageInfoCollection(ProtocolRegistry.Mapper.ExecuteMultiLine(stream, command));
    }
}
