/// <summary>
/// Returns a new point that keeps the input's first three values and passes its fourth, multiplied
/// by ᜂ().ᜀ(), through sprἣ.ᜂ.
/// </summary>
internal class AlphaFadeFilter : Operation
{
    public override Point2D Apply(Point2D A_0)
    {
        return new Point2D(A_0.ᜁ(), A_0.ᜃ(), A_0.ᜆ(), sprἣ.ᜂ(A_0.ᜄ() * ᜂ().ᜀ()));
    }

    /// <summary>
    /// A plain new instance is enough because this class declares no fields of its own.
    /// </summary>
    protected override Operation Clone()
    {
        return new AlphaFadeFilter();
    }
}
