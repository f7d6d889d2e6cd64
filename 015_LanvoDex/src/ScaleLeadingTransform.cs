/// <summary>
/// Returns a color whose alpha is the input alpha times GetThickness().afcg(), rounded, built from
/// the input color.
/// </summary>
internal class ScaleLeadingTransform : ThickPathBase
{
    public override ArgbColor __n4e07408562bedb8b60ce05c1(ArgbColor A_0)
    {
        return new ArgbColor(MathUtil.RoundToInt(A_0.Alpha * this.GetThickness().afcg()), A_0);
    }

    protected override ThickPathBase __n4e07408562bedb8b60ce05c1()
    {
        return new ScaleLeadingTransform();
    }
}
