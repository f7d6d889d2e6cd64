/// <summary>
/// Color effect whose output combines the input color with the parameter amount times 255, rounded;
/// 0.2 gives 51.
/// </summary>
internal class DarkenEffect : ColorEffect
{
	public override ColorValue Apply(ColorValue color)
	{
		return new ColorValue(MathHelper.Round(255.0 * Parameter().Amount()), color);
	}

	protected override ColorEffect CreateInstance()
	{
		return new DarkenEffect();
	}

	public DarkenEffect()
	{
	}
}
