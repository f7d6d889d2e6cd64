/// <summary>
/// A fill style whose defaults table fills only slot 1, with an empty data set; the context's style
/// index selects the entry.
/// </summary>
internal class EmptyStyles : FillStyle
{
    private static readonly SlotList Defaults;

    static EmptyStyles()
    {
        EmptyStyles.Defaults = new SlotList();
        EmptyStyles.Defaults.Set(1, new CategoryDataSet(null, null, null));
    }

    public EmptyStyles(RenderContext3 A_0) : base(A_0)
    {
        base.SetDefinition(EmptyStyles.Defaults.Get(A_0.GetStyleIndex()));
    }
}
