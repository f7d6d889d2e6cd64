/// <summary>
/// Matches when kyd().iuw() exactly equals the Width from the element's wlp().
/// </summary>
class ExactWidthCondition
    : WidthBase
    , ICondition
{
    public ExactWidthCondition(CssTerm term, CssTerm value)
        : base(term, value)
    {
    }

    public override bool __n5feceb66ffc86f38d952786c(MediaElement A_0)
    {
        return kyd().iuw() == A_0.wlp().Width;
    }
}
