internal class BoundRecord : StyleCollection
{
    internal BoundRecord(SpreadsheetFactory factory, object parent)
        : base(factory, parent)
    {
    }
}
