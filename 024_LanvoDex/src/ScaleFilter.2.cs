/// <summary>
/// Multiplies the scale of a matrix built from the colour by the filter's argument and keeps the
/// original alpha.
/// </summary>
internal class ScaleFilter : ColorFilter
{
	public override ArgbColor Apply(ArgbColor color)
	{
		Matrix2 matrix = new Matrix2(color);
		matrix.Scale = matrix.Scale * this.Argument.Value;
		return new ArgbColor(color.Alpha, matrix.Value);
	}

	protected override ColorFilter Create()
	{
		return new ScaleFilter();
	}
}
