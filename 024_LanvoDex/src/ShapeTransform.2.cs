/// <summary>
/// Scales a value measured from the input color by the factor ᜂ().ᜀ() and rebuilds the color;
/// duplicates carry no state.
/// </summary>
internal class ShapeTransform : ColorFilter
{
    public override Color Transform(Color A_0)
    {
        LayoutMeasure measure = new LayoutMeasure(A_0);
        measure.ᜁ(measure.ᜀ() * ᜂ().ᜀ());
        return new Color(A_0.ᜁ(), measure.ᜁ());
    }

    protected override ColorFilter Duplicate()
    {
        return new ShapeTransform();
    }
}
