/// <summary>
/// Multiplies only the green component by the parameter value and clamps the result with
/// ColorMath2.Clamp; alpha, red and blue pass through unchanged.
/// </summary>
internal class LineSpacingScaler : ColorTransform
{
	public override ColorValue Transform(ColorValue color)
	{
		return new ColorValue(color.GetAlpha(), color.GetRed(), ColorMath2.Clamp(color.GetGreen() * GetParameter().GetValue()), color.GetBlue());
	}

	protected override ColorTransform Clone()
	{
		return new LineSpacingScaler();
	}

	public LineSpacingScaler()
	{
	}
}
