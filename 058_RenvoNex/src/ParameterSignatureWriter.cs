/// <summary>
/// Builds a tagged command line in the connection's write buffer and returns the tag it used. Each
/// line is a fresh tag, a space, a fixed reserved-word sequence, a space, the caller's argument and
/// a fixed closing sequence; CreateTag can also put a second reserved-word sequence and a space
/// before the first.
/// </summary>
internal class ParameterSignatureWriter : ImapCommandBase
{
    internal ParameterSignatureWriter()
    {
    }

    protected override string WriteCommand(MailConnection connection, string argument)
    {
        // The tag comes from the response buffer, and the same string is written first and
        // returned.
        string tag = connection.GetResponseBuffer().NextTag();
        connection.GetWriteBuffer().Write(tag);
        connection.GetWriteBuffer().Write((byte) ' ');
        connection.GetWriteBuffer().Write(ReservedWordTables.ReservedWordBytes10);
        connection.GetWriteBuffer().Write((byte) ' ');
        // The argument is written exactly as given, with no quoting or escaping here.
        connection.GetWriteBuffer().Write(argument);
        connection.GetWriteBuffer().Write(ReservedWordTables.ReservedWordBytes21);
        return tag;
    }

    protected override string CreateTag(MailConnection connection, bool withPrefix, string argument)
    {
        string tag = connection.GetResponseBuffer().NextTag();
        connection.GetWriteBuffer().Write(tag);
        connection.GetWriteBuffer().Write((byte) ' ');
        // With withPrefix false, the bytes written are the same as in WriteCommand.
        if (withPrefix)
        {
            connection.GetWriteBuffer().Write(ReservedWordTables.ReservedWordBytes12);
            connection.GetWriteBuffer().Write((byte) ' ');
        }
        connection.GetWriteBuffer().Write(ReservedWordTables.ReservedWordBytes10);
        connection.GetWriteBuffer().Write((byte) ' ');
        connection.GetWriteBuffer().Write(argument);
        connection.GetWriteBuffer().Write(ReservedWordTables.ReservedWordBytes21);
        return tag;
    }
}
