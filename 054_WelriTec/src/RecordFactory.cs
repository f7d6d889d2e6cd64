/// <summary>
/// Record factory whose parts come from ByteValueFactory, so each part serializes as one byte.
/// </summary>
internal class RecordFactory : FactoryBase
{
    protected override PartFactory CreatePartFactory()
    {
        return new ByteValueFactory();
    }

    public RecordFactory()
    {
    }
}
