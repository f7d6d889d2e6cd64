/// <summary>
/// Writes one tagged command line through session.gze(): the tag, byte 32, SubscribeKeyword, byte
/// 32, the parameter as given, then CrLfBytes. It returns the tag.
/// </summary>
internal class PlainParameterWriter : AuthCommandBase
{
    internal PlainParameterWriter()
    {
    }
    protected override string __n5feceb66ffc86f38d952786c(MailAuthSession session, string parameter)
    {
        string tag = session.ReadBuffer().uev();
        session.gze().xjt(tag);
        session.gze().xjt((byte)32);
        session.gze().xjt(ImapCommandBytes.SubscribeKeyword);
        session.gze().xjt((byte)32);
        session.gze().xjt(parameter);
        session.gze().xjt(ImapCommandBytes.CrLfBytes);
        return tag;
    }
}
