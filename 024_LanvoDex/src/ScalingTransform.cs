/// <summary>
/// Wraps the input in a Matrix2, multiplies its ᜀ() value by ᜂ().ᜀ(), and rebuilds a ColorFactory
/// from the input's ᜁ() and the updated matrix.
/// </summary>
class ScalingTransform : Effect
{
    public override ColorFactory Transform(ColorFactory A_0)
    {
        Matrix2 matrix = new Matrix2(A_0);
        matrix.ᜁ(matrix.ᜀ() * ᜂ().ᜀ());
        return new ColorFactory(A_0.ᜁ(), matrix.ᜁ());
    }
    protected override Effect CreateInstance()
    {
        return new ScalingTransform();
    }
}
