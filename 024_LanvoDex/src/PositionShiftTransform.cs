/// <summary>
/// Adds the effect's parameter value to the position read from the colour's Matrix and keeps the
/// original alpha; CreateCopy returns a fresh instance.
/// </summary>
internal class PositionShiftTransform : ColorEffect
{
    public override Color Transform(Color color)
    {
        Matrix matrix = new Matrix(color);
        matrix.SetPosition(matrix.GetPosition() + GetParameter().GetValue());
        return new Color(color.GetAlpha(), matrix.ToColor());
    }

    protected override ColorEffect CreateCopy()
    {
        return new PositionShiftTransform();
    }
}
