/// <summary>
/// Converts the color to HSL and replaces its hue with the amount, then restores the input's alpha.
/// </summary>
internal class ValueFilter : Effect
{
	public override Color Apply(Color color)
	{
		HslColor hsl = new HslColor(color);
		hsl.SetHue(GetAmount().GetValue());
		return new Color(color.GetAlpha(), hsl.ToColor());
	}

	protected override Effect Clone()
	{
		return new ValueFilter();
	}
}
