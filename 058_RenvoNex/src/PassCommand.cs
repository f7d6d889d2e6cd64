/// <summary>
/// Writes the password line: the pass verb, a space, the password as given, then CRLF. It returns
/// the fixed string "PASS", not a tag.
/// </summary>
internal class PassCommand : CommandBuilder
{
    internal PassCommand()
    {
    }
    internal override string WriteCommand(SaslClientSession session, string password)
    {
        string command;
        command = "PASS";
        session.Writer().Write(Pop3Constants.PassVerb);
        session.Writer().Write((byte)' ');
        session.Writer().Write(password);
        session.Writer().Write(Pop3Constants.CrlfBytes);
        return command;
    }
}
