/// <summary>
/// Adds the filter amount, scaled by 255 and rounded, to a color's alpha and leaves red, green and
/// blue unchanged.
/// </summary>
internal class AlphaTransform : ColorFilter
{
	public override Argb Transform(Argb A_0)
	{
		double a = 255.0 * (double)GetAmount().GetValue();
		double num = MathUtil.Round(a);
		return new Argb(A_0.Red(), A_0.Green(), A_0.Blue(), A_0.Alpha() + num);
	}

	protected override ColorFilter Clone()
	{
		return new AlphaTransform();
	}
}
