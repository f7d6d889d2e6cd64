/*
 * Builds a new color from the input and a rounded value of 255 times an opacity fraction.
 */
using System.Runtime.CompilerServices;

internal class OpacityEffect : TransformBase
{
	public override Color2 Apply(Color2 color)
	{
		return new Color2(MathHelper.RoundToInt(255.0 * this.ᜂ().ᜀ()), color);
	}

	protected override TransformBase Clone()
	{
		// The clone is a fresh instance, so it copies no state from this one.
		return new OpacityEffect();
	}
}
