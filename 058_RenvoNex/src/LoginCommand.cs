/// <summary>
/// Writes a tagged login line: the next tag from the read buffer, a space, the login keyword, a
/// space, the quoted user name, then CRLF. It returns the tag so the server's responses can be
/// matched.
/// </summary>
internal class LoginCommand : AuthCommandBase
{
    internal LoginCommand()
    {
    }
    protected override string WriteCommand(MailAuthSession session, string userName)
    {
        string tag;
        tag = session.ReadBuffer().NextTag();
        session.Writer().Write(tag);
        session.Writer().Write((byte)' ');
        session.Writer().Write(ImapCommandBytes.LoginKeyword);
        session.Writer().Write((byte)' ');
        session.Writer().Write((byte)'"');
        session.Writer().Write(userName);
        session.Writer().Write((byte)'"');
        session.Writer().Write(ImapCommandBytes.CrLfBytes);
        return tag;
    }
}
