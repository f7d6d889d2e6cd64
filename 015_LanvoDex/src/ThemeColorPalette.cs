/*
 * Holds fixed six-entry tables of theme colours and colour modifiers. PrimaryColors and
 * HighlightColors refer to the same AccentColors array, and SpareColors to PlaceholderColors,
 * whose entries keep default values, as do SecondaryTints; writing to one shared array changes the
 * other name too.
 */
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Themes;

internal class ThemeColorPalette
{
	internal static readonly ThemeColor[] AccentColors = { ThemeColor.Accent1, ThemeColor.Accent2, ThemeColor.Accent3, ThemeColor.Accent4, ThemeColor.Accent5, ThemeColor.Accent6 };
	internal static readonly ThemeColor[] PlaceholderColors = new ThemeColor[6];
	internal static readonly ColorModifier[] LightTints = { CreateLighterColor(88.5), CreateLighterColor(55), CreateLighterColor(78), CreateLighterColor(92.5), CreateLighterColor(70), CreateLighterColor(30) };
	internal static readonly ThemeColor[] PrimaryColors = AccentColors;
	internal static readonly ColorModifier[] SecondaryTints = new ColorModifier[6];
	internal static readonly ThemeColor[] HighlightColors = AccentColors;
	internal static readonly ColorModifier[] HalfTones = { CreateDarkerColor(50), CreateDarkerColor(50), CreateDarkerColor(50), CreateDarkerColor(50), CreateDarkerColor(50), CreateDarkerColor(50) };
	internal static readonly ThemeColor[] SpareColors = PlaceholderColors;
	internal static readonly ColorModifier[] DarkTints = { CreateLighterColor(5), CreateLighterColor(55), CreateLighterColor(78), CreateLighterColor(15), CreateLighterColor(70), CreateLighterColor(30) };

	private ThemeColorPalette()
	{
	}

	/// <summary>
	/// Divides the percentage by 100 before scaling, so 88.5 gives ScaledValue.FromValue(0.885);
	/// CreateDarkerColor does the same for BrightnessFilter2, turning 50 into 0.5.
	/// </summary>
	internal static GammaTransform CreateLighterColor(double percent)
	{
		return new GammaTransform(ScaledValue.FromValue(percent / 100.0));
	}

	internal static BrightnessFilter2 CreateDarkerColor(double percent)
	{
		return new BrightnessFilter2(ScaledValue.FromValue(percent / 100.0));
	}
}
