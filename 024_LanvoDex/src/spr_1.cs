/// <summary>
/// Gives the base provider a new DefaultProviderItem for each record request and a block size of 8.
/// </summary>
internal class DefaultProvider : ProviderBase
{
    protected override RecordBase CreateRecord()
    {
        return new DefaultProviderItem();
    }

    protected override ushort GetBlockSize()
    {
        return 8;
    }

    public DefaultProvider()
    {
    }
}

/// <summary>
/// Inherits record creation and block size from DefaultProvider unchanged.
/// </summary>
internal class DefaultProviderVariant : DefaultProvider
{
    public DefaultProviderVariant()
    {
    }
}
