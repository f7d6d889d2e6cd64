/// <summary>
/// Adds a value scaled from 255 to a colour's third component and keeps the other three components;
/// the factory override returns a new ShadowEffect.
/// </summary>
internal class ShadowEffect : ShadowEffectBase
{
	public override ColorValue __n4e07408562bedb8b60ce05c1(ColorValue A_0)
	{
		return new ColorValue(A_0.abhh(), A_0.abhi(), A_0.abhj() + AngleMath.ajrk(255.0 * jdz().aiyk()), A_0.abhk());
	}

	protected override ShadowEffectBase __n4e07408562bedb8b60ce05c1()
	{
		return new ShadowEffect();
	}
}
