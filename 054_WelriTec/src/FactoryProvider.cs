/// <summary>
/// Makes the stream writer buffer its blocks in a ByteValueFactory.
/// </summary>
internal class FactoryProvider : BlockStreamWriter
{
    protected override BlockBuffer CreateBuffer()
    {
        return new ByteValueFactory();
    }
    public FactoryProvider()
    {
    }
}
