/// <summary>
/// Writes the RSET command bytes, then CRLF, into the session's write buffer and returns the verb
/// name RSET.
/// </summary>
internal class DispatcherService : CommandBase
{
    internal DispatcherService()
    {
    }

    internal override string WriteCommand(SaslSessionClient session, string argument)
    {
        string result = "RSET";
        session.GetWriteBuffer().xiz(ProtocolRegistry.RsetCommand);
        session.GetWriteBuffer().xiz(ProtocolRegistry.CrLfBytes);
        return result;
    }
}
