/// <summary>
/// Adds no behaviour of its own: construction passes the factory and parent straight to the
/// ExtendedFormat2 base.
/// </summary>
internal class SheetRecord2 : ExtendedFormat2
{
    internal SheetRecord2(ExcelObjectFactory factory, object parent)
        : base(factory, parent)
    {
    }
}
