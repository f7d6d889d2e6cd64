/*
 * Recomputes the three components after the first through GammaCurve, leaving the first unchanged;
 * each passes through AdjustChannel on its own.
 */
using System;

internal class GammaTransform : sprᮭ
{
	public GammaTransform()
	{
	}

	public GammaTransform(ColorOptions colorMode)
	{
		ᜀ(colorMode);
	}

	public override ArgbColor Transform(ArgbColor color)
	{
		Int32 lintRed = AdjustChannel(color.ᜃ());
		Int32 lintGreen = AdjustChannel(color.ᜆ());
		Int32 lintBlue = AdjustChannel(color.ᜄ());
		return new ArgbColor(color.ᜁ(), lintRed, lintGreen, lintBlue);
	}

	private Int32 AdjustChannel(Int32 channel)
	{
		// GammaCurve.ᜀ turns the Int32 into a Double, the factor scales it, and MathUtil.ᜁ with
		// bounds 0 and 1 feeds GammaCurve's Double overload back to Int32.
		Double ldblRed = GammaCurve.ᜀ(channel);
		ldblRed *= ᜂ().ᜀ();
		return GammaCurve.ᜀ(MathUtil.ᜁ(ldblRed, 0, 1));
	}

	protected override sprᮭ Create()
	{
		return new GammaTransform();
	}
}
