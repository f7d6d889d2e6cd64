/// <summary>
/// Accepts an item only when the value reader's value exactly equals the item's bounds width, and
/// passes both readers to the base class.
/// </summary>
internal class WidthMatchFilter : ConstraintBase, IAcceptor
{
    public WidthMatchFilter(CssTokenReader nameReader, CssTokenReader valueReader) : base(nameReader, valueReader)
    {
    }

    public override bool Accept(AcceptItem item)
    {
        return GetValueReader().GetValue() == item.GetBounds().Width;
    }
}
