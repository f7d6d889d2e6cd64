/// <summary>
/// Multiplies channel 1 by the filter's scale (100 at scale 0.5 gives 50.0) before
/// ColorMath.ToChannel, and passes channels 0, 2 and 3 through; Clone returns a new instance.
/// </summary>
internal class ChannelScaleFilter : ColorFilter
{
	public override Color Apply(Color A_0)
	{
		Color result = default(Color);
		short num = A_0.GetChannel0();
		double num2 = A_0.GetChannel1() * GetScale().ToDouble();
		short num3 = ColorMath.ToChannel(num2);
		short num4 = A_0.GetChannel2();
		short num5 = A_0.GetChannel3();
		result = new Color(num, num3, num4, num5);
		return result;
	}

	protected override ColorFilter Clone()
	{
		return new ChannelScaleFilter();
	}
}
