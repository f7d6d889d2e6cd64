/*
 * Static methods turn enum values into strings or integers, and build two arrays that fill each
 * slot with the enum value matching its index. Every name method switches on its argument and, for
 * each value it lists, returns the result of CellsColor.b with a second argument fixed per method.
 * No fields are kept, so the methods share no state and can be called in any order. Most methods
 * cast the argument to int before switching, so undefined underlying values reach the switch and
 * take the fallback branch.
 */
using global::System.Drawing;
using global::System.Drawing.Imaging;
using MellaRio.Core.Converter.Spreadsheet.ExcelStyle;

internal class CellColorMapper
{

	/// <summary>
	/// Slot i holds the DashStyle2 value whose underlying number is i, so slots[24] is
	/// (DashStyle2)24; the loop starts at 1, so slot 0 keeps default(DashStyle2), the zero value.
	/// Casting int to an enum does not check that the value is defined, so all 24 casts succeed.
	/// </summary>
	internal static DashStyle2[] CreatePaletteSlots()
	{
		DashStyle2[] slots = new DashStyle2[25];
		for (int i = 1; i < slots.Length; i++)
		{
			slots[i] = (DashStyle2)i;
		}
		return slots;
	}

	/// <summary>
	/// Built like CreatePaletteSlots: tones[i] is (FormatKind2)i for 1 to 24, and tones[0] stays
	/// the zero value of FormatKind2.
	/// </summary>
	internal static FormatKind2[] CreatePaletteTones()
	{
		FormatKind2[] tones = new FormatKind2[25];
		for (int i = 1; i < tones.Length; i++)
		{
			tones[i] = (FormatKind2)i;
		}
		return tones;
	}

	/// <summary>
	/// Values 0 to 19 each take a case; any other number, including negative ones, returns an empty
	/// string without calling CellsColor.b.
	/// </summary>
	internal static string ColorCategoryToName(CellLocation category)
	{
		switch ((int)category)
		{
			case 0:
				return CellsColor.b("", 10);
			case 1:
				return CellsColor.b("", 10);
			case 2:
				return CellsColor.b("", 10);
			case 3:
				return CellsColor.b("", 10);
			case 4:
				return CellsColor.b("", 10);
			case 5:
				return CellsColor.b("", 10);
			case 6:
				return CellsColor.b("", 10);
			case 7:
				return CellsColor.b("", 10);
			case 8:
				return CellsColor.b("", 10);
			case 9:
				return CellsColor.b("", 10);
			case 10:
				return CellsColor.b("", 10);
			case 11:
				return CellsColor.b("", 10);
			case 12:
				return CellsColor.b("", 10);
			case 13:
				return CellsColor.b("", 10);
			case 14:
				return CellsColor.b("", 10);
			case 15:
				return CellsColor.b("", 10);
			case 16:
				return CellsColor.b("", 10);
			case 17:
				return CellsColor.b("", 10);
			case 18:
				return CellsColor.b("", 10);
			case 19:
				return CellsColor.b("", 10);
			default:
				return "";
		}
	}

	/// <summary>
	/// ImageFlags is a flags enum, but the switch matches single exact values only, so a
	/// combination such as HasAlpha | ColorSpaceRgb matches no case and the method returns the
	/// empty initial name. None is 0 and has its own case.
	/// </summary>
	internal static string ImageFlagsToName(ImageFlags flags)
	{
		string name = "";
		switch (flags)
		{
			case ImageFlags.None:
				name = CellsColor.b("", 12);
				break;
			case ImageFlags.Scalable:
				name = CellsColor.b("", 12);
				break;
			case ImageFlags.HasAlpha:
				name = CellsColor.b("", 12);
				break;
			case ImageFlags.HasTranslucent:
				name = CellsColor.b("", 12);
				break;
			case ImageFlags.PartiallyScalable:
				name = CellsColor.b("", 12);
				break;
			case ImageFlags.ColorSpaceRgb:
				name = CellsColor.b("", 12);
				break;
			case ImageFlags.ColorSpaceCmyk:
				name = CellsColor.b("", 12);
				break;
			case ImageFlags.ColorSpaceGray:
				name = CellsColor.b("", 12);
				break;
			case ImageFlags.ColorSpaceYcbcr:
				name = CellsColor.b("", 12);
				break;
			case ImageFlags.ColorSpaceYcck:
				name = CellsColor.b("", 12);
				break;
			case ImageFlags.HasRealDpi:
				name = CellsColor.b("", 12);
				break;
			case ImageFlags.HasRealPixelSize:
				name = CellsColor.b("", 12);
				break;
			case ImageFlags.ReadOnly:
				name = CellsColor.b("", 12);
				break;
			case ImageFlags.Caching:
				name = CellsColor.b("", 12);
				break;
		}
		return name;
	}

	/// <summary>
	/// The listed values are not contiguous: 10, 13, 21 to 23, 26 to 28 and anything above 30 or
	/// below 0 match no case, so name keeps its empty initial value.
	/// </summary>
	internal static string PatternStyleToName(NodeKind2 pattern)
	{
		string name = "";
		switch ((int)pattern)
		{
			case 0:
				name = CellsColor.b("", 17);
				break;
			case 1:
				name = CellsColor.b("", 17);
				break;
			case 2:
				name = CellsColor.b("", 17);
				break;
			case 3:
				name = CellsColor.b("", 17);
				break;
			case 4:
				name = CellsColor.b("", 17);
				break;
			case 5:
				name = CellsColor.b("", 17);
				break;
			case 6:
				name = CellsColor.b("", 17);
				break;
			case 7:
				name = CellsColor.b("", 17);
				break;
			case 8:
				name = CellsColor.b("", 17);
				break;
			case 9:
				name = CellsColor.b("", 17);
				break;
			case 11:
				name = CellsColor.b("", 17);
				break;
			case 12:
				name = CellsColor.b("", 17);
				break;
			case 14:
				name = CellsColor.b("", 17);
				break;
			case 15:
				name = CellsColor.b("", 17);
				break;
			case 16:
				name = CellsColor.b("", 17);
				break;
			case 17:
				name = CellsColor.b("", 17);
				break;
			case 18:
				name = CellsColor.b("", 17);
				break;
			case 19:
				name = CellsColor.b("", 17);
				break;
			case 20:
				name = CellsColor.b("", 17);
				break;
			case 24:
				name = CellsColor.b("", 17);
				break;
			case 25:
				name = CellsColor.b("", 17);
				break;
			case 29:
				name = CellsColor.b("", 17);
				break;
			case 30:
				name = CellsColor.b("", 17);
				break;
		}
		return name;
	}

	/// <summary>
	/// The accepted values are the single bits 1 to 64 plus 63, which is 1+2+4+8+16+32, all six
	/// lower bits together. Zero and every other combination, such as 3, fall to the default and
	/// return an empty string.
	/// </summary>
	internal static string BorderStyleToName(StyleSlot style)
	{
		switch ((int)style)
		{
			case 1:
				return CellsColor.b("", 2);
			case 2:
				return CellsColor.b("", 2);
			case 4:
				return CellsColor.b("", 2);
			case 8:
				return CellsColor.b("", 2);
			case 16:
				return CellsColor.b("", 2);
			case 32:
				return CellsColor.b("", 2);
			case 63:
				return CellsColor.b("", 2);
			case 64:
				return CellsColor.b("", 2);
			default:
				return "";
		}
	}

	/// <summary>
	/// Values 0 to 13 each have a case; every other value returns an empty string.
	/// </summary>
	internal static string AlignmentKindToName(AlignmentKind4 alignment)
	{
		switch ((int)alignment)
		{
			case 0:
				return CellsColor.b("", 14);
			case 1:
				return CellsColor.b("", 14);
			case 2:
				return CellsColor.b("", 14);
			case 3:
				return CellsColor.b("", 14);
			case 4:
				return CellsColor.b("", 14);
			case 5:
				return CellsColor.b("", 14);
			case 6:
				return CellsColor.b("", 14);
			case 7:
				return CellsColor.b("", 14);
			case 8:
				return CellsColor.b("", 14);
			case 9:
				return CellsColor.b("", 14);
			case 10:
				return CellsColor.b("", 14);
			case 11:
				return CellsColor.b("", 14);
			case 12:
				return CellsColor.b("", 14);
			case 13:
				return CellsColor.b("", 14);
			default:
				return "";
		}
	}

	/// <summary>
	/// Values 0 to 18 each have a case; every other value returns an empty string.
	/// </summary>
	internal static string FillPatternToName(FillPattern4 pattern)
	{
		switch ((int)pattern)
		{
			case 0:
				return CellsColor.b("", 9);
			case 1:
				return CellsColor.b("", 9);
			case 2:
				return CellsColor.b("", 9);
			case 3:
				return CellsColor.b("", 9);
			case 4:
				return CellsColor.b("", 9);
			case 5:
				return CellsColor.b("", 9);
			case 6:
				return CellsColor.b("", 9);
			case 7:
				return CellsColor.b("", 9);
			case 8:
				return CellsColor.b("", 9);
			case 9:
				return CellsColor.b("", 9);
			case 10:
				return CellsColor.b("", 9);
			case 11:
				return CellsColor.b("", 9);
			case 12:
				return CellsColor.b("", 9);
			case 13:
				return CellsColor.b("", 9);
			case 14:
				return CellsColor.b("", 9);
			case 15:
				return CellsColor.b("", 9);
			case 16:
				return CellsColor.b("", 9);
			case 17:
				return CellsColor.b("", 9);
			case 18:
				return CellsColor.b("", 9);
			default:
				return "";
		}
	}

	/// <summary>
	/// FontStyle is a flags enum with Regular 0, Bold 1, Italic 2, Underline 4 and Strikeout 8;
	/// combined styles such as Bold | Italic, value 3, hit the default and return an empty string.
	/// </summary>
	internal static string FontStyleToName(FontStyle style)
	{
		switch (style)
		{
			case FontStyle.Regular:
				return CellsColor.b("", 15);
			case FontStyle.Bold:
				return CellsColor.b("", 15);
			case FontStyle.Italic:
				return CellsColor.b("", 15);
			case FontStyle.Underline:
				return CellsColor.b("", 15);
			case FontStyle.Strikeout:
				return CellsColor.b("", 15);
			default:
				return "";
		}
	}

	/// <summary>
	/// The default branch also calls CellsColor.b instead of returning an empty string literal, so
	/// values outside 0 to 5 still go through that call.
	/// </summary>
	internal static string UnderlineKindToName(CellKind6 kind)
	{
		switch ((int)kind)
		{
			case 0:
				return CellsColor.b("", 4);
			case 1:
				return CellsColor.b("", 4);
			case 2:
				return CellsColor.b("", 4);
			case 3:
				return CellsColor.b("", 4);
			case 4:
				return CellsColor.b("", 4);
			case 5:
				return CellsColor.b("", 4);
			default:
				return CellsColor.b("", 4);
		}
	}

	/// <summary>
	/// Roles 0 to 10 map to the indices 1 to 11, each index used once: 1 and 2 swap, 6 goes to 3, 3
	/// to 5 move up one, 7 and 8 stay, and 9 and 10 move up one. For example role 6 gives 3 and
	/// role 3 gives 4. Role 0 and any unlisted role both give 9, so 9 alone cannot tell them apart.
	/// </summary>
	internal static int ColorRoleToIndex(ChartPointKind role)
	{
		switch ((int)role)
		{
			case 0:
				return 9;
			case 1:
				return 2;
			case 2:
				return 1;
			case 3:
				return 4;
			case 4:
				return 5;
			case 5:
				return 6;
			case 6:
				return 3;
			case 7:
				return 7;
			case 8:
				return 8;
			case 9:
				return 10;
			case 10:
				return 11;
			default:
				return 9;
		}
	}

	/// <summary>
	/// Unlike the other name methods, an unlisted role returns null rather than an empty string, so
	/// callers must check for null before using the result.
	/// </summary>
	internal static string ColorRoleToName(ChartPointKind role)
	{
		switch ((int)role)
		{
			case 0:
				return CellsColor.b("", 5);
			case 1:
				return CellsColor.b("", 5);
			case 2:
				return CellsColor.b("", 5);
			case 3:
				return CellsColor.b("", 5);
			case 4:
				return CellsColor.b("", 5);
			case 5:
				return CellsColor.b("", 5);
			case 6:
				return CellsColor.b("", 5);
			case 7:
				return CellsColor.b("", 5);
			case 8:
				return CellsColor.b("", 5);
			case 9:
				return CellsColor.b("", 5);
			case 10:
				return CellsColor.b("", 5);
			default:
				return null;
		}
	}

	/// <summary>
	/// Role 0 has no case of its own and goes to the default branch, which also calls CellsColor.b,
	/// so every role value, listed or not, gets a result from that call.
	/// </summary>
	internal static string ColorRoleToNameInTheme(ChartPointKind role, WorksheetOptions options)
	{
		switch ((int)role)
		{
			case 1:
				return CellsColor.b("", 11);
			case 2:
				return CellsColor.b("", 11);
			case 3:
				return CellsColor.b("", 11);
			case 4:
				return CellsColor.b("", 11);
			case 5:
				return CellsColor.b("", 11);
			case 6:
				return CellsColor.b("", 11);
			case 7:
				return CellsColor.b("", 11);
			case 8:
				return CellsColor.b("", 11);
			case 9:
				return CellsColor.b("", 11);
			case 10:
				return CellsColor.b("", 11);
			default:
				return CellsColor.b("", 11);
		}
	}
}
