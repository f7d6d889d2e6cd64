/// <summary>
/// Overrides two ProviderBase hooks: each CreateHandler call returns a new SimpleHandler, and
/// GetBufferSize always returns 8.
/// </summary>
internal class SimpleProvider : ProviderBase
{
    protected override RecordBase CreateHandler()
    {
        return new SimpleHandler();
    }

    protected override ushort GetBufferSize()
    {
        return 8;
    }
}
