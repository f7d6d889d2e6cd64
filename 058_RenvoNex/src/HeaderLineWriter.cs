/// <summary>
/// Writes one tagged command line: the tag, a space, the SUBSCRIBE word, a space, the argument
/// (the encoded mailbox name, unquoted), then the line ending.
/// </summary>
internal class HeaderLineWriter : ImapCommandBase
{
    internal HeaderLineWriter()
    {
    }

    protected override string WriteCommand(MailConnection connection, string argument)
    {
        // The tag comes from the response buffer, so replies can be matched to this command.
        string tag = connection.GetResponseBuffer().NextTag();
        connection.GetWriteBuffer().Write(tag);
        // Byte 32 is the ASCII space between fields.
        connection.GetWriteBuffer().Write(32);
        connection.GetWriteBuffer().Write(ReservedWordTables.ReservedWordBytes18);
        connection.GetWriteBuffer().Write(32);
        connection.GetWriteBuffer().Write(argument);
        connection.GetWriteBuffer().Write(ReservedWordTables.LineEnding);
        return tag;
    }
}
