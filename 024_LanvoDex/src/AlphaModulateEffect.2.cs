/// <summary>
/// Builds a new GradientStop from the input, adding MathHelper2.ajga(255 × iqy().ainb()) to its
/// third component; the parameterless override returns a fresh instance.
/// </summary>
internal class AlphaModulateEffect : EffectBase2
{
	public override GradientStop __n4e07408562bedb8b60ce05c1(GradientStop colorMatrix)
	{
		return new GradientStop(colorMatrix.aavw(), colorMatrix.aavx(), colorMatrix.aavy() + MathHelper2.ajga(255.0 * this.iqy().ainb()), colorMatrix.aavz());
	}

	protected override EffectBase2 __n4e07408562bedb8b60ce05c1()
	{
		return new AlphaModulateEffect();
	}
}
