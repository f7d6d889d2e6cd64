/// <summary>
/// Writes a tagged command line: the read buffer supplies the next tag, then tag, space, value and
/// CRLF are written, and the responses read for that tag are wrapped with it in an AuthResult.
/// </summary>
internal class AuthCommandSender
{
    internal AuthResult SendAuthCommand(MailAuthSession session, string command, int timeout)
    {
        string tag;
        tag = session.ReadBuffer().NextTag();
        session.Writer().Write(tag);
        session.Writer().Write((byte)' ');
        return SendAuthValue(session, command, tag, timeout);
    }
    internal AuthResult SendAuthValue(MailAuthSession session, string value, string tag, int timeout)
    {
        session.Writer().Write(value);
        session.Writer().Write(ImapCommandBytes.CrLfBytes);
        return new AuthResult(tag, ImapCommandBytes.ResponseReader.ReadResponses(session, tag, timeout));
    }
}
