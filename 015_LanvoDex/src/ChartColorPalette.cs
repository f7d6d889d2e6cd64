/*
 * Builds fixed six-entry tables of theme colors and color transforms once, in the static
 * constructor, and the private constructor keeps the class from being instantiated. Percent
 * arguments go through CreatePercentAmount or CreatePercentOffset, which divide by 100 before
 * wrapping the fraction in a transform.
 */
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Themes;
internal class ChartColorPalette
{
    internal static readonly ThemeColor[] AccentThemeColors;

	internal static readonly ThemeColor[] TintSourceColors;

	internal static readonly ThemeColor[] EmptyThemeColors;

	internal static readonly ColorItem[] TintLevels;

	internal static readonly ColorItem[] TintModifiers;

	internal static readonly ThemeColor[] ShadeSourceColors;

	internal static readonly ColorItem[] HalfModifiers;

	internal static readonly ThemeColor[] FallbackColors;

	internal static readonly ColorItem[] ShadeLevels;

	static ChartColorPalette()
	{
		AccentThemeColors = new ThemeColor[]
		{
			ThemeColor.Accent1,
			ThemeColor.Accent2,
			ThemeColor.Accent3,
			ThemeColor.Accent4,
			ThemeColor.Accent5,
			ThemeColor.Accent6
		};
		// Six default ThemeColor values, which FallbackColors later shares.
		EmptyThemeColors = new ThemeColor[6];
		TintLevels = new ColorItem[]
		{
			ChartColorPalette.CreatePercentAmount(88.5),
			ChartColorPalette.CreatePercentAmount(55.0),
			ChartColorPalette.CreatePercentAmount(78.0),
			ChartColorPalette.CreatePercentAmount(92.5),
			ChartColorPalette.CreatePercentAmount(70.0),
			ChartColorPalette.CreatePercentAmount(30.0)
		};
		// The tint and shade source tables are the same array instance as AccentThemeColors, so a
		// write through any one of them shows up in all three.
		TintSourceColors = ChartColorPalette.AccentThemeColors;
		// Six null entries rather than transforms.
		TintModifiers = new ColorItem[6];
		ShadeSourceColors = ChartColorPalette.AccentThemeColors;
		HalfModifiers = new ColorItem[]
		{
			ChartColorPalette.CreatePercentOffset(50.0),
			ChartColorPalette.CreatePercentOffset(50.0),
			ChartColorPalette.CreatePercentOffset(50.0),
			ChartColorPalette.CreatePercentOffset(50.0),
			ChartColorPalette.CreatePercentOffset(50.0),
			ChartColorPalette.CreatePercentOffset(50.0)
		};
		FallbackColors = ChartColorPalette.EmptyThemeColors;
		ShadeLevels = new ColorItem[]
		{
			ChartColorPalette.CreatePercentAmount(5.0),
			ChartColorPalette.CreatePercentAmount(55.0),
			ChartColorPalette.CreatePercentAmount(78.0),
			ChartColorPalette.CreatePercentAmount(15.0),
			ChartColorPalette.CreatePercentAmount(70.0),
			ChartColorPalette.CreatePercentAmount(30.0)
		};
	}

	private ChartColorPalette()
	{
	}

	internal static OffsetColorTransform CreatePercentOffset(double A_0)
	{
		// For example, 50.0 becomes the fraction 0.5.
		return new OffsetColorTransform(BaselineKind.FromFraction(A_0 / 100.0));
	}

	internal static AdjustedColorTransform CreatePercentAmount(double A_0)
	{
		// For example, 88.5 becomes 0.885.
		return new AdjustedColorTransform(BaselineKind.FromFraction(A_0 / 100.0));
	}}
