/// <summary>
/// A StyleCollection subtype that adds nothing of its own; its constructor passes the factory and
/// parent straight to the base.
/// </summary>
internal class BoundRecord : StyleCollection
{
    internal BoundRecord(ExcelObjectFactory factory, object parent)
        : base(factory, parent)
    {
    }
}
