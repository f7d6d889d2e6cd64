internal class ScaleBlueFilter : ColorEffectBase
{
	// Methods
	public override Color Apply(Color color)
	{
		return new Color(color.GetRed(), ColorMath.ClampToByte(color.GetBlue() * this.GetParameter().GetValue()), color.GetGreen(), color.GetAlpha());
	}

	protected override ColorEffectBase CreateCopy()
	{
		return new ScaleBlueFilter();
	}
}

internal class ScaleToByteFilter : ColorEffectBase
{
	// Methods
	public override Color Apply(Color color)
	{
		return new Color(color.GetRed(), color.GetBlue(), ColorMath.ClampToByte(255d * this.GetParameter().GetValue()), color.GetAlpha());
	}

	protected override ColorEffectBase CreateCopy()
	{
		return new ScaleToByteFilter();
	}
}
