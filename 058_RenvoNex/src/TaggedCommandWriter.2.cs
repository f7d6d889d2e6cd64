/// <summary>
/// Overrides PreWriteData to write a fresh tag, a space, a fixed keyword and CRLF into the client's
/// send buffer, returning the tag.
/// </summary>
internal class TaggedCommandWriter : HeaderWriterBase
{
    internal TaggedCommandWriter()
    {
    }

    protected override string PreWriteData(ImapSession2 client, string key)
    {
        string str = client.GetCommandQueue().GetCommandIndex();
        client.get_SendBuffer().Write(str);
        client.get_SendBuffer().Write((byte)32);
        client.get_SendBuffer().Write(ImapKeywords.CheckKeyword);
        client.get_SendBuffer().Write(ImapKeywords.CrlfBytes);
        return str;
    }
}
