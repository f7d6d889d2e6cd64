/// <summary>
/// Scales a dimension horizontally: the width is multiplied by the factor and rounded, and left,
/// top and height are kept.
/// </summary>
internal class Scaler : Transformer
{
    public override Dimension Scale(Dimension A_0)
    {
        // Example: width 10 with factor 1.5 gives Round(15.0), so the new width is 15.
        return new Dimension(A_0.GetLeft(), A_0.GetTop(), Arithmetic.Round(A_0.GetWidth() * GetFactor().GetValue()), A_0.GetHeight());
    }

    protected override Transformer CreateInstance()
    {
        return new Scaler();
    }
}
