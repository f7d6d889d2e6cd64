/// <summary>
/// Builds a record with code 551, the same code ReadRecord stores as context.Message.
/// BinaryCodec.WriteString writes the text into a buffer of four bytes plus two per character.
/// </summary>
internal class TextMessage : RecordBase2
{
    internal TextMessage(string text)
    {
        RecordCode = 551;
        RecordData = new byte[4 + text.Length * 2];
        int offset = 0;
        BinaryCodec.WriteString(RecordData, ref offset, text);
    }
}
