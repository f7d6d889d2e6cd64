/// <summary>
/// Writes Pop3Constants.NoopVerb then CrlfBytes through session.gze().xjt, ignores argument, and
/// returns "NOOP".
/// </summary>
class NoopCommand : CommandBuilder
{
    internal NoopCommand()
    { }

    internal override string Build(SaslClientSession session, string argument)
    {
        string retMessage = "NOOP";
        session.gze().xjt(Pop3Constants.NoopVerb);
        session.gze().xjt(Pop3Constants.CrlfBytes);
        return retMessage;
    }
}
