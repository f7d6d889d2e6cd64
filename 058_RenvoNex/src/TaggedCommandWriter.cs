/// <summary>
/// Writes one tagged command line: a new tag from the session's read buffer, RenameKeyword, the
/// argument and CRLF, separated by spaces. It returns the tag for matching the reply.
/// </summary>
internal class TaggedCommandWriter : AuthCommandBase
{
    internal TaggedCommandWriter()
    {
    }

    protected override string WriteCommand(MailAuthSession session, string argument)
    {
        string tag = session.ReadBuffer().NextTag();
        session.Writer().Write(tag);
        session.Writer().Write((byte)' ');
        session.Writer().Write(ImapCommandBytes.RenameKeyword);
        session.Writer().Write((byte)' ');
        session.Writer().Write(argument);
        session.Writer().Write(ImapCommandBytes.CrLfBytes);
        return tag;
    }
}
