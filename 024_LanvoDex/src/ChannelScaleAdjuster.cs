/// <summary>
/// Multiplies red, green and blue by the adjustment value as fractions, clamped to 0 to 1, and
/// keeps alpha; with an adjustment of 2.0, a channel fraction of 0.6 becomes 1.2 and is clamped to
/// 1.0.
/// </summary>
internal class ChannelScaleAdjuster : ColorAdjuster
{
	public ChannelScaleAdjuster()
	{
	}

	public ChannelScaleAdjuster(ConverterOptions A_0)
	{
		SetAdjustment(A_0);
	}

	public override Color Transform(Color A_0)
	{
		int r = this.ScaleChannel(A_0.Red());
		int g = this.ScaleChannel(A_0.Green());
		int b = this.ScaleChannel(A_0.Blue());
		return new Color(A_0.Alpha(), r, g, b);
	}

	private int ScaleChannel(int A_0)
	{
		double value = ColorChannel.ToFraction(A_0);
		value *= Adjustment().Value();
		return ColorChannel.FromFraction(MathUtil.Clamp(value, 0.0, 1.0));
	}

	protected override ColorAdjuster Create()
	{
		return new ChannelScaleAdjuster();
	}
}
