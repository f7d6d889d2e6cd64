/// <summary>
/// Adjusts red, green and blue by the options' Amount in gamma-linear space, leaving alpha
/// untouched.
/// </summary>
internal class ScaleTransform : OptionTransform
{
	public ScaleTransform()
	{
	}

	public ScaleTransform(ColorOptions options)
	{
		SetOptions(options);
	}

	public override ArgbColor Apply(ArgbColor color)
	{
		return new ArgbColor(color.Alpha(), this.Adjust(color.Red()), this.Adjust(color.Green()), this.Adjust(color.Blue()));
	}

	private int Adjust(int value)
	{
		double num = GammaCurve.ToLinear(value);
		double num2 = (double)this.Options().Amount();
		// Positive Amount blends toward 1: Amount 0.25 on linear 0.4 gives 0.1+0.75=0.85, and
		// Amount 1 leaves it unchanged.
		if (num2 > 0.0)
		{
			num = num * num2 + (1.0 - num2);
		}
		else
		{
			// Zero or negative Amount scales down: −0.25 on 0.4 gives 0.3.
			num *= 1.0 + num2;
		}
		return GammaCurve.FromLinear(num);
	}

	protected override OptionTransform Clone()
	{
		return new ScaleTransform();
	}
}
