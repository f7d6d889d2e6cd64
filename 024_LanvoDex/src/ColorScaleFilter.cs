/// <summary>
/// Multiplies a sample's third channel by the filter parameter through ToChannel, passing channels
/// one, two and four through unchanged.
/// </summary>
internal class ColorScaleFilter : ColorFilter
{
	public override ColorSample Apply(ColorSample A_0)
	{
		return new ColorSample(A_0.GetChannel1(), A_0.GetChannel2(), ColorMath.ToChannel(A_0.GetChannel3Value() * base.GetParameter().GetValue()), A_0.GetChannel4());
	}

	protected override ColorFilter CreateInstance()
	{
		return new ColorScaleFilter();
	}
}
