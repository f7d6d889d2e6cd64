/// <summary>
/// Sets channel 2 to 255 times the filter's scale, ignoring the input's own channel 2, and keeps
/// channels 0, 1 and 3; Clone returns a new instance.
/// </summary>
internal class FixedChannelFilter : ColorFilter
{
	public override Color Apply(Color A_0)
	{
		Color result = default(Color);
		short num = A_0.GetChannel0();
		short num2 = A_0.GetChannel1();
		double num4 = 255.0 * GetScale().ToDouble();
		short num3 = ColorMath.ToChannel(num4);
		short num5 = A_0.GetChannel3();
		result = new Color(num, num2, num3, num5);
		return result;
	}

	protected override ColorFilter Clone()
	{
		return new FixedChannelFilter();
	}
}
