/// <summary>
/// Returns a new MessageLogger on every Items call and keeps no state.
/// </summary>
internal class DefaultLoggerProvider : LoggerProvider
{
    public IMessageLog Items()
    {
        return new MessageLogger();
    }
}
