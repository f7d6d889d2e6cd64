/// <summary>
/// Factory whose override hands out a new DefaultRecordSchema on every call.
/// </summary>
internal class SchemaFactory : FactoryBase
{
    protected override PartFactory __n5feceb66ffc86f38d952786c()
    {
        return new DefaultRecordSchema();
    }
}
