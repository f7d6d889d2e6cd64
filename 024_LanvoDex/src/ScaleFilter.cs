/// <summary>
/// Multiplies the Matrix2 scale built from a color by the parameter's value, then rebuilds the
/// color keeping its original alpha.
/// </summary>
internal class ScaleFilter : Filter
{
	public override ArgbColor Apply(ArgbColor color)
	{
		Matrix2 matrix = new Matrix2(color);
		matrix.SetScale(matrix.GetScale() * this.GetParameter().GetValue());
		return new ArgbColor(color.GetAlpha(), matrix.ToColor());
	}
	protected override Filter Clone()
	{
		return new ScaleFilter();
	}
}
