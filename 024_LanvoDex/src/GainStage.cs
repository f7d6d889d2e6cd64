/// <summary>
/// Multiplies a color's HSL lightness by the stage parameter's value, carrying the original alpha
/// through unchanged.
/// </summary>
internal class GainStage : ColorStage
{
	public override StageColor Apply(StageColor color)
	{
		HslColor hslColor = new HslColor(color);
		hslColor.SetLightness(hslColor.GetLightness() * GetParameter().GetValue());
		return new StageColor(color.GetAlpha(), hslColor.ToRgb());
	}

	protected override ColorStage CreateInstance()
	{
		return new GainStage();
	}
}
