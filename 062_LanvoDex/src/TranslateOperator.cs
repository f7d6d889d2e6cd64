/// <summary>
/// Adds the operand value to the color's current HSL saturation, keeping the original alpha; Clone
/// returns a new TranslateOperator.
/// </summary>
internal class TranslateOperator : ColorOperator
{
	public override ArgbColor Transform(ArgbColor A_0)
	{
		HslColor hslColor = new HslColor(A_0);
		hslColor.SetSaturation(hslColor.Saturation() + Operand().Value());
		return new ArgbColor(A_0.Alpha(), hslColor.ToRgb());
	}

	protected override ColorOperator Clone()
	{
		return new TranslateOperator();
	}
}
