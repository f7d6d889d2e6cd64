/// <summary>
/// Colour transform that raises the green channel by the amount scaled to 0–255, so an amount of
/// 0.2 adds 51. Alpha, red and blue are left unchanged.
/// </summary>
internal class ShiftTransform : ActionElement
{
    public override ArgbColor Transform(ArgbColor color)
    {
        return new ArgbColor(color.GetAlpha(), color.GetRed(), color.GetGreen() + MathUtil2.RoundToInt(255.0 * this.GetAmount().GetValue()), color.GetBlue());
    }

    protected override ActionElement CreateCopy()
    {
        return new ShiftTransform();
    }
}
