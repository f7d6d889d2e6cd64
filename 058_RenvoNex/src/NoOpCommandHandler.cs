/// <summary>
/// Writes the NoopCommand bytes and then CrLfBytes into the client's write buffer, ignores the
/// string argument, and returns "NOOP".
/// </summary>
internal class NoOpCommandHandler : CommandBase
{
    internal NoOpCommandHandler()
    {
    }

    internal override string WriteCommand(SaslSessionClient A_0, string A_1)
    {
        string text = "NOOP";
        A_0.GetWriteBuffer().Write(ProtocolRegistry.NoopCommand);
        A_0.GetWriteBuffer().Write(ProtocolRegistry.CrLfBytes);
        return text;
    }
}
