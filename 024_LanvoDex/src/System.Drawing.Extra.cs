/// <summary>
/// Two per-pixel color transforms: one multiplies only the blue channel by the parameter value and
/// clamps it, the other shifts hue by half.
/// </summary>
internal class ChannelScaleOperation : PixelOperation
{
	public override Color Process(Color A_0)
	{
		return new Color(A_0.GetRed(), A_0.GetGreen(), ColorMath.Clamp(A_0.GetBlue() * this.GetParameter().GetValue()), A_0.GetAlpha());
	}

	protected override PixelOperation Clone()
	{
		return new ChannelScaleOperation();
	}
}

internal class FractionFilter : FilterBase
{
	public override Color Process(Color A_0)
	{
		HueRotationMatrix @new = new HueRotationMatrix(A_0);
		// For example, hue 0.7 becomes 1.2, then 0.2 after the loop; a sum of exactly 1.0 stays
		// 1.0.
		double num = @new.GetHue() + 0.5;
		while (num > 1.0)
		{
			num -= 1.0;
		}
		@new.SetHue(num);
		return @new.ToColor();
	}

	public override FilterDescriptor Describe()
	{
		return new FractionFilter();
	}
}
