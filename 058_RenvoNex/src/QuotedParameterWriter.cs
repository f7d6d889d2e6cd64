/// <summary>
/// Writes one tagged command line: the tag, byte 32, CreateKeyword, byte 32, and the parameter with
/// byte 34 on each side, ended by CrLfBytes. It returns the tag for the caller.
/// </summary>
internal class QuotedParameterWriter : AuthCommandBase
{
    internal QuotedParameterWriter()
    {
    }
    protected override string __n5feceb66ffc86f38d952786c(MailAuthSession session, string parameter)
    {
        string tag = session.ReadBuffer().uev();
        session.gze().xjt(tag);
        session.gze().xjt((byte)32);
        session.gze().xjt(ImapCommandBytes.CreateKeyword);
        session.gze().xjt((byte)32);
        session.gze().xjt((byte)34);
        session.gze().xjt(parameter);
        session.gze().xjt((byte)34);
        session.gze().xjt(ImapCommandBytes.CrLfBytes);
        return tag;
    }
}
