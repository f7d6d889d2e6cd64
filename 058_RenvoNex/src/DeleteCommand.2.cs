/// <summary>
/// Writes a delete request as the verb, a space byte 0x20, the argument and CRLF. It returns the
/// fixed text DELE for response handling.
/// </summary>
internal class DeleteCommand : CommandBuilder
{
    internal DeleteCommand()
    {
    }

    internal override string WriteCommand(SaslClientSession session, string argument)
    {
        string uiCommand = "DELE";
        session.GetWriter().Write(Pop3Constants.DeleteVerb);
        session.GetWriter().Write((byte) 0x20);
        session.GetWriter().Write(argument);
        session.GetWriter().Write(Pop3Constants.CrlfBytes);
        return uiCommand;
    }
}
