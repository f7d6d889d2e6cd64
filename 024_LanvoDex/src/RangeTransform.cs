/// <summary>
/// Filter that rebuilds a color through Matrix2, adding this.ᜂ().ᜀ() to ᜃ(); Clone returns a fresh
/// instance.
/// </summary>
internal class RangeTransform : Filter
{
    public RangeTransform() { }

    public override ArgbColor Translate(ArgbColor color)
    {
        Matrix2 matrix = new Matrix2(color);

        matrix.ᜀ(matrix.ᜃ() + this.ᜂ().ᜀ());

        return new ArgbColor(color.ᜁ(), matrix.ᜁ());
    }

    protected override Filter Clone()
    {
        return new RangeTransform();
    }
}
