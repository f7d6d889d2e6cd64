/// <summary>
/// Multiplies the second channel by the scale value and rounds, so 100 at scale 0.5 becomes 50;
/// other channels pass through.
/// </summary>
internal class ScaleSecondChannelFilter : ColorFilter
{
	public override ColorValue Transform(ColorValue A_0)
	{
		return new ColorValue(A_0.GetChannel1(), Arithmetic.Round((double)A_0.GetChannel2() * GetScale().GetValue()), A_0.GetChannel3(), A_0.GetChannel4());
	}

	protected override ColorFilter Create()
	{
		return new ScaleSecondChannelFilter();
	}
}
