/// <summary>
/// Issues the STAT command and reads back mailbox totals. ExecuteStat writes the verb and line
/// ending to the session buffer, gets a response through the registry mapper and passes it to
/// ParseStatResponse. Both outputs start at -1 and stay there if the response is not OK or if two
/// tokens cannot be read after the first. Otherwise the first of those two tokens gives the message
/// count and the second the occupied size.
/// </summary>
internal class ReaderService : CommandBase
{
    internal ReaderService()
    {
    }

    internal ImapStatusResponse ParseStatResponse(ImapStatusResponse response, string verb, out long occupiedSize, out long messageCount)
    {
        occupiedSize = -1L;
        messageCount = -1L;
        if (!response.IsOk())
        {
            return response;
        }
        ImapTokenizer tokenizer = response.Tokenize();
        tokenizer.MoveNext();
        string[] items = new string[2];
        if (2 != tokenizer.ReadTokens(2, items))
        {
            return response;
        }
        NumberParser.TryParse(items[0], out messageCount);
        NumberParser.TryParse(items[1], out occupiedSize);
        return response;
    }

    internal override string WriteCommand(SaslSessionClient session, string argument)
    {
        string result = "STAT";
        session.GetWriteBuffer().xiz(ProtocolRegistry.StatCommand);
        session.GetWriteBuffer().xiz(ProtocolRegistry.CrLfBytes);
        return result;
    }

    internal ImapStatusResponse ExecuteStat(SaslSessionClient session, out long occupiedSize, out long messageCount)
    {
        string verb = WriteCommand(session, null);
        return ParseStatResponse(ProtocolRegistry.Mapper.tcq(session, verb), verb, out occupiedSize, out messageCount);
    }
}
