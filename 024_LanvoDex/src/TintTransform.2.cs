/// <summary>
/// Converts red, green and blue to linear values, then with a positive amount a maps each v to v·a
/// + (1−a), so 0.5 gives 0.5v + 0.5; otherwise it scales v by 1 + a, so −0.25 gives 0.75v. Alpha
/// passes unchanged.
/// </summary>
internal class TintTransform : Effect
{
	public TintTransform()
	{
	}

	public TintTransform(TransformContext A_0)
	{
		Initialize(A_0);
	}

	public override Color Transform(Color A_0)
	{
		int red = AdjustChannel(A_0.GetRed());
		int green = AdjustChannel(A_0.GetGreen());
		int blue = AdjustChannel(A_0.GetBlue());
		return new Color(A_0.GetAlpha(), red, green, blue);
	}

	private int AdjustChannel(int A_0)
	{
		double linear = ColorGamma.ToLinear(A_0);
		double amount = this.GetAmount().GetValue();
		if (amount > 0.0)
		{
			linear = linear * amount + (1.0 - amount);
		}
		else
		{
			linear *= 1.0 + amount;
		}
		return ColorGamma.FromLinear(linear);
	}

	protected override Effect Create()
	{
		return new TintTransform();
	}
}
