/*
 * Overrides the base factory's hooks so each product is a new IndexRange, with a retry limit of 8.
 */
#region Classes

internal class DefaultFactory : FactoryBase
{
    protected override RecordBase CreateProduct()
    {
        return new IndexRange();
    }

    protected override ushort GetMaxRetries()
    {
        return 8;
    }

    public DefaultFactory()
    {
    }
}

#endregion
