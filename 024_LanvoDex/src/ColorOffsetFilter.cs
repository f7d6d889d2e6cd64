/// <summary>
/// Adds the filter parameter times 255 to a sample's first channel, so a parameter of 0.1 passes
/// 25.5 to ToChannel.
/// </summary>
internal class ColorOffsetFilter : ColorFilter
{
	public override ColorSample Apply(ColorSample A_0)
	{
		return new ColorSample(A_0.GetChannel1() + ColorMath.ToChannel(255.0 * base.GetParameter().GetValue()), A_0);
	}

	protected override ColorFilter CreateInstance()
	{
		return new ColorOffsetFilter();
	}
}
