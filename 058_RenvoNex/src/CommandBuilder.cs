internal abstract partial class CommandBuilder
{
    internal CommandBuilder()
    {
    }

    /// <summary>
    /// The default passes the reply through unchanged. Overrides receive the text returned by
    /// WriteCommand.
    /// </summary>
    internal virtual CommandResponse HandleResponse(CommandResponse response, string command)
    {
        return response;
    }

    internal virtual CommandResponse Build(SaslClientSession session, string argument)
    {
        // The request is written to the session first, and SendCommand is called after it.
        string command = this.WriteCommand(session, argument);
        return this.HandleResponse(Pop3Constants.Component15.SendCommand(session, command), command);
    }

    internal virtual CommandResponse Build(SaslClientSession session)
    {
        return this.Build(session, null);
    }
}
