/*
 * Maps a chart style number from 1 to 48 to theme colours, modifiers, scheme levels, shades,
 * subgroups and outline colours. Each public method validates the style first and then splits it
 * two ways. (style - 1) / 8 picks one of six groups, which index the per-group tables, and (style
 * - 1) % 8 picks one of eight colour and modifier sets. For example, style 20 falls in group 2 and
 * colour set 3, which is Accent2. The static constructor fills every table once, and after that
 * they are only read.
 */
using System;
using LanvoDex.Actions;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Themes;

internal class ChartStylePalette
{
	internal static ColorRef GetShadedColor(int style)
	{
		ValidateStyle(style);
		int index = (style - 1) / 8;
		ThemeColor[] colors = GetThemeColors(style);
		fc[] modifiers = GetModifiers(style);
		float shade = (float)sprᲝ.ᜊ(shades[index]);
		return new ColorRef(0, colors, modifiers, (double)shade);
	}

	internal static ColorSchemeGroup GetSchemeGroup(int style, bool alternate)
	{
		ValidateStyle(style);
		int index = (style - 1) / 8;
		// alternateLevels is all zeros, so the alternate flag only changes the level for groups 2,
		// 3 and 5, whose normal level is 2.
		int level = alternate ? alternateLevels[index] : levels[index];
		return new ColorSchemeGroup(level, GetThemeColors(style), GetModifiers(style));
	}

	internal static ColorRef GetOutlineColor(int style)
	{
		ValidateStyle(style);
		int index = (style - 1) / 8;
		ColorRef result = outlineColors[index];
		// Styles 33 to 40 replace the group default with a colour built here. Other styles keep
		// outlineColors[index], which is null except in group 1 (styles 9 to 16).
		switch (style)
		{
		case 33:
			result = new ColorRef(0, ThemeColor.Dark1, sprả.ᜀ(50.0));
			break;
		case 34:
			result = new ColorRef(0, sprả.ᜅ, sprả.ᜆ);
			break;
		case 35:
			result = new ColorRef(0, ThemeColor.Accent1, sprả.ᜀ(50.0));
			break;
		case 36:
			result = new ColorRef(0, ThemeColor.Accent2, sprả.ᜀ(50.0));
			break;
		case 37:
			result = new ColorRef(0, ThemeColor.Accent3, sprả.ᜀ(50.0));
			break;
		case 38:
			result = new ColorRef(0, ThemeColor.Accent4, sprả.ᜀ(50.0));
			break;
		case 39:
			result = new ColorRef(0, ThemeColor.Accent5, sprả.ᜀ(50.0));
			break;
		case 40:
			result = new ColorRef(0, ThemeColor.Accent6, sprả.ᜀ(50.0));
			break;
		}

		return result;
	}

	internal static ColorRef GetFillColor(int style)
	{
		ValidateStyle(style);
		return new ColorRef(0, GetThemeColors(style), GetModifiers(style));
	}

	internal static ColorSchemeSubgroup GetSubgroup(int style)
	{
		ValidateStyle(style);
		int index = (style - 1) / 8;
		return subgroups[index];
	}

	private static void ValidateStyle(int style)
	{
		int messageId = 15;
		// Rejecting anything outside 1 to 48 keeps the group index within 0 to 5 and the set index
		// within 0 to 7.
		if (style < 1 || style > 48)
		{
			throw new ArgumentException(PdfNamedAction.b("", messageId));
		}
	}

	private static ThemeColor[] GetThemeColors(int style)
	{
		int index = (style - 1) % 8;
		ThemeColor[] colors = (ThemeColor[])themeColorSets[index];
		// Style 41 is the only style whose colours come from sprả.ᜇ instead of its colour set.
		if (style == 41)
		{
			colors = sprả.ᜇ;
		}

		return colors;
	}

	private static fc[] GetModifiers(int style)
	{
		int index = (style - 1) % 8;
		// Sets 2 to 7 are null, so styles in those positions get null modifiers.
		fc[] modifiers = (fc[])modifierSets[index];
		if (style == 41)
		{
			modifiers = sprả.ᜈ;
		}

		return modifiers;
	}

	static ChartStylePalette()
	{
		themeColorSets = new object[]
		{
			sprả.hob,
			sprả.ᜃ,
			new ThemeColor[]
			{
				ThemeColor.Accent1
			},
			new ThemeColor[]
			{
				ThemeColor.Accent2
			},
			new ThemeColor[]
			{
				ThemeColor.Accent3
			},
			new ThemeColor[]
			{
				ThemeColor.Accent4
			},
			new ThemeColor[]
			{
				ThemeColor.Accent5
			},
			new ThemeColor[]
			{
				ThemeColor.Accent6
			}
		};
		modifierSets = new object[]
		{
			sprả.ᜂ,
			sprả.ᜄ,
			null,
			null,
			null,
			null,
			null,
			null
		};
		levels = new int[]
		{
			0,
			0,
			2,
			2,
			0,
			2
		};
		alternateLevels = new int[6];
		shades = new int[]
		{
			3,
			5,
			5,
			7,
			5,
			5
		};
		// Groups 0 and 4 are null, so GetSubgroup returns null for styles 1 to 8 and 33 to 40.
		subgroups = new ColorSchemeSubgroup[]
		{
			null,
			new ColorSchemeSubgroup(0, ThemeColor.Dark1, null),
			new ColorSchemeSubgroup(1, ThemeColor.Dark1, null),
			new ColorSchemeSubgroup(2, ThemeColor.Dark1, null),
			null,
			new ColorSchemeSubgroup(2, ThemeColor.Dark1, null)
		};
		outlineColors = new ColorRef[]
		{
			null,
			new ColorRef(0, ThemeColor.Light1, null),
			null,
			null,
			null,
			null
		};
	}

	private static readonly object[] themeColorSets;

	private static readonly object[] modifierSets;

	private static readonly int[] levels;

	private static readonly int[] alternateLevels;

	private static readonly int[] shades;

	private static readonly ColorSchemeSubgroup[] subgroups;

	private static readonly ColorRef[] outlineColors;
}
