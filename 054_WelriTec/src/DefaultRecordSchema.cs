/// <summary>
/// Part factory, built with base argument 13, that creates a SchemaRecord for each requested id.
/// </summary>
internal class DefaultRecordSchema : PartFactory
{
    internal DefaultRecordSchema()
        : base(13)
    {
    }

    protected override object __n5feceb66ffc86f38d952786c(int id)
    {
        return new SchemaRecord(id);
    }
}
