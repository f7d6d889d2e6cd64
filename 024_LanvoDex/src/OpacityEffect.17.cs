/// <summary>
/// Rebuilds each pixel with its second constructor value set to fst().yev() times 255 passed
/// through MathUtil2.ysk, keeping the other three values from the input; the parameterless override
/// returns a new OpacityEffect.
/// </summary>
internal class OpacityEffect : PixelEffect
{
	public override ArgbPixel __n5feceb66ffc86f38d952786c(ArgbPixel pixel)
	{
		return new ArgbPixel(pixel.sfh(), MathUtil2.ysk(fst().yev() * 255.0), pixel.sfj(), pixel.sfk());
	}

	protected override PixelEffect __n5feceb66ffc86f38d952786c()
	{
		return new OpacityEffect();
	}
}
