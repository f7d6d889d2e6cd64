/// <summary>
/// Color effect that adds the rounded parameter amount times 255 to red only; amount 0.2 adds 51.
/// </summary>
internal class LightenEffect : ColorEffect
{
	public override ColorValue Apply(ColorValue color)
	{
		return new ColorValue(color.Alpha(), color.Red() + MathHelper.Round(255.0 * Parameter().Amount()), color.Green(), color.Blue());
	}

	protected override ColorEffect CreateInstance()
	{
		return new LightenEffect();
	}

	public LightenEffect()
	{
	}
}
