/// <summary>
/// Applies the filter argument's value as a transform to a Matrix2 built from the color. It then
/// rebuilds the color with the original alpha, and CreateCopy returns a new TransformOperator.
/// </summary>
internal class TransformOperator : Filter
{
    public override ArgbColor ApplyTransform(ArgbColor color)
    {
        Matrix2 matrix = new Matrix2(color);
        matrix.Transform(this.GetArgument().GetValue());
        return new ArgbColor(color.GetAlpha(), matrix.ToColor());
    }

    protected override Filter CreateCopy()
    {
        return new TransformOperator();
    }
}
