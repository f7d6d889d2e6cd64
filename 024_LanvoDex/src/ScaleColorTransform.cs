/// <summary>
/// Scales the red, green and blue channels of a color by the input's current value and clamps each
/// result, while passing alpha through unchanged.
/// </summary>
internal class ScaleColorTransform : ColorTransform
{
	public ScaleColorTransform()
	{
	}

	public ScaleColorTransform(ColorInput A_0)
	{
		base.SetInput(A_0);
	}

	public override ArgbColor Transform(ArgbColor A_0)
	{
		int a = ScaleChannel(A_0.GetRed());
		int b = ScaleChannel(A_0.GetGreen());
		int c = ScaleChannel(A_0.GetBlue());
		return new ArgbColor(A_0.GetAlpha(), a, b, c);
	}

	private int ScaleChannel(int A_0)
	{
		double a = ValueConverter.ToUnit(A_0);
		a *= GetInput().GetValue();
		// For example, a channel at 0.8 scaled by 1.5 gives 1.2, which clamps to 1.0.
		a = GeometryUtil2.Clamp(a, 0.0, 1.0);
		return ValueConverter.ToByte(a);
	}

	protected override ColorTransform Clone()
	{
		return new ScaleColorTransform();
	}
}
