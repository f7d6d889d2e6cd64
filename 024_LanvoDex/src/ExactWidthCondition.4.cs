/// <summary>
/// A width condition that holds only when lav().ixq() equals context.wtp().Width exactly.
/// </summary>
internal class ExactWidthCondition : BinaryCondition, ICondition
{
    public ExactWidthCondition(ComponentValue feature, ComponentValue value)
        : base(feature, value)
    {
    }

    public override bool __n5feceb66ffc86f38d952786c(LayoutContext context)
    {
        return lav().ixq() == context.wtp().Width;
    }
}
