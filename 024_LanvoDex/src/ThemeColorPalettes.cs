/*
 * Holds fixed six-entry palettes built once by the static constructor: the six accent colors,
 * arrays of default entries, and tint or shade values made by dividing a percentage by 100 into a
 * FixedDecimal. Several fields share one array instance rather than holding copies.
 */
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Themes;
using System.Drawing.Drawing2D;
internal class ThemeColorPalettes
{
	internal static readonly ThemeColor[] AccentColors;
	internal static readonly ThemeColor[] BlankThemeColors;
	internal static readonly ChartAxis2[] AccentTints;
	internal static readonly ThemeColor[] AccentColorAlias;
	internal static readonly ChartAxis2[] EmptyTransforms;
	internal static readonly ThemeColor[] FallbackAccents;
	internal static readonly ChartAxis2[] HalfShades;
	internal static readonly ThemeColor[] FallbackBlanks;
	internal static readonly ChartAxis2[] ShadeFactors;
	private ThemeColorPalettes()
	{
	}
	internal static CubicEasing PercentToTint(double A_0)
	{
		// For example, 88.5 becomes 0.885 before being wrapped.
		return new CubicEasing(FixedDecimal.FromDouble(A_0 / 100.0));
	}
	internal static AuthorizationAction PercentToShade(double A_0)
	{
		return new AuthorizationAction(FixedDecimal.FromDouble(A_0 / 100.0));
	}
	static ThemeColorPalettes()
	{
		AccentColors = new ThemeColor[6]
		{
			ThemeColor.Accent1,
			ThemeColor.Accent2,
			ThemeColor.Accent3,
			ThemeColor.Accent4,
			ThemeColor.Accent5,
			ThemeColor.Accent6
		};
		BlankThemeColors = new ThemeColor[6];
		AccentTints = new ChartAxis2[6]
		{
			PercentToTint(88.5),
			PercentToTint(55.0),
			PercentToTint(78.0),
			PercentToTint(92.5),
			PercentToTint(70.0),
			PercentToTint(30.0)
		};
		// Plain reference assignment: AccentColorAlias and FallbackAccents are the same array as
		// AccentColors, so a write through any of them shows in all, and AccentColors must be
		// assigned first or both would be null.
		AccentColorAlias = AccentColors;
		EmptyTransforms = new ChartAxis2[6];
		FallbackAccents = AccentColors;
		HalfShades = new ChartAxis2[6]
		{
			PercentToShade(50.0),
			PercentToShade(50.0),
			PercentToShade(50.0),
			PercentToShade(50.0),
			PercentToShade(50.0),
			PercentToShade(50.0)
		};
		FallbackBlanks = BlankThemeColors;
		// Uses PercentToTint; it matches AccentTints except for the first and fourth entries, 5
		// and 15 instead of 88.5 and 92.5.
		ShadeFactors = new ChartAxis2[6]
		{
			PercentToTint(5.0),
			PercentToTint(55.0),
			PercentToTint(78.0),
			PercentToTint(15.0),
			PercentToTint(70.0),
			PercentToTint(30.0)
		};
	}
}
