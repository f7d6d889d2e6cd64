/// <summary>
/// Replaces the third channel with the rounded scale value times 255, ignoring its old value; other
/// channels pass through.
/// </summary>
internal class ScaleByteChannelFilter : ColorFilter
{
	public override ColorValue Transform(ColorValue A_0)
	{
		return new ColorValue(A_0.GetChannel1(), A_0.GetChannel2(), Arithmetic.Round(255d * GetScale().GetValue()), A_0.GetChannel4());
	}

	protected override ColorFilter Create()
	{
		return new ScaleByteChannelFilter();
	}
}
