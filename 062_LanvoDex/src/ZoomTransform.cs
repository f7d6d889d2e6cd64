/// <summary>
/// Multiplies only the green channel by the options' amount, converting through MathHelper.ToByte;
/// alpha, red and blue pass through unchanged.
/// </summary>
internal class ZoomTransform : ColorTransform
{
	public override ArgbColor ScaleBounds(ArgbColor A_0)
	{
		double value = A_0.GetGreen() * this.GetOptions().GetAmount();
		return new ArgbColor(A_0.GetAlpha(), A_0.GetRed(), MathHelper.ToByte(value), A_0.GetBlue());
	}

	protected override ColorTransform Clone()
	{
		return new ZoomTransform();
	}
}
