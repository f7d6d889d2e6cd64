/// <summary>
/// Accepts a layout item when ᜀ().ᜇ() is at least the Width from its ᜁ().
/// </summary>
class WidthFitRule : Rule
{
    public WidthFitRule(spr⁀ A_0, spr⁀ A_1) : base(A_0, A_1)
    {
    }

    public override bool Check(LayoutItem A_0)
    {
        return ᜀ().ᜇ() >= A_0.ᜁ().Width;
    }
}
