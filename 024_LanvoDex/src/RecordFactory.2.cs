/// <summary>
/// Makes GeometryFormula records for the base factory, reporting a size of 8.
/// </summary>
internal class RecordFactory : FactoryBase
{
    protected override RecordBase CreateRecord()
    {
        return new GeometryFormula();
    }
    protected override ushort RecordSize()
    {
        return 8;
    }
}
