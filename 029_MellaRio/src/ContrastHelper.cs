/*
 * Turns a requested ShadeKind and a base color into a concrete Color: a fixed color, the original,
 * black or white for contrast, or a brightness-adjusted color. Auto kinds are first resolved
 * against a 0.4 brightness threshold, so bright colors get darkened and dark ones lightened.
 */
using System.Drawing;

internal struct ContrastHelper
{
	private static readonly float brightnessThreshold;

	public static Color ResolveColor(ShadeKind kind, Color color)
	{
		float factor = 0f;
		if (kind == ShadeKind.AutoTint || kind == ShadeKind.AutoShade)
		{
			// Reassigning kind means the switch below only ever sees a concrete kind.
			kind = ResolveAutoKind(color, kind);
		}
		switch (kind)
		{
		case ShadeKind.Transparent:
			return Color.Transparent;
		case ShadeKind.WindowText:
			return SystemColors.WindowText;
		case ShadeKind.Original:
			return color;
		case ShadeKind.Contrast:
			return GetContrastColor(color);
		case ShadeKind.DarkerTint:
			factor = 0f - ColorBrightness2.DefaultTintFactor;
			break;
		case ShadeKind.DarkerShade:
			factor = 0f - ColorBrightness2.DefaultShadeFactor;
			break;
		case ShadeKind.LighterTint:
			factor = ColorBrightness2.DefaultTintFactor;
			break;
		case ShadeKind.LighterShade:
			factor = ColorBrightness2.DefaultShadeFactor;
			break;
		}
		// Any kind not returned above arrives here, with factor still 0 unless one of the four
		// tint or shade cases set it.
		return ColorBrightness2.AdjustBrightness(color, factor);
	}

	private static ShadeKind ResolveAutoKind(Color color, ShadeKind kind)
	{
		// For example, a color whose brightness is 0.5 exceeds 0.4, so AutoShade becomes
		// DarkerShade; at exactly 0.4 it becomes LighterShade.
		if (color.GetBrightness() > brightnessThreshold)
		{
			if (kind != ShadeKind.AutoTint)
			{
				return ShadeKind.DarkerShade;
			}
			return ShadeKind.DarkerTint;
		}
		if (kind != ShadeKind.AutoTint)
		{
			return ShadeKind.LighterShade;
		}
		return ShadeKind.LighterTint;
	}

	private static Color GetContrastColor(Color color)
	{
		// Uses the same threshold as ResolveAutoKind, so colors that would be darkened get black
		// here.
		if (color.GetBrightness() > brightnessThreshold)
		{
			return Color.Black;
		}
		return Color.White;
	}

	static ContrastHelper()
	{
		brightnessThreshold = 0.4f;
	}
}
