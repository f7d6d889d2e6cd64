/*
 * Maps attribute strings from XML into formatting enum values for borders and character runs, and
 * reads those attributes onto a CharacterFormat. ParseBorderStyle and ParseTextureStyle each build
 * a string-to-index dictionary on their first call, store it in a static field of AlignmentLookup,
 * and then turn the index into an enum value through a switch. Null or unrecognised strings fall
 * back to a default value. ReadTextBackground and ReadSubSuperScript read attributes from the
 * reader's current element and only write the properties whose attributes are present.
 * GetBorderLevel picks one of two numeric levels from the kind of format that owns a border.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Xml;
using Spire.CompoundFile.Doc;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Formatting;

internal partial class ShapeXmlReader : IDisposable
{
	/// <summary>
	/// Returns BorderStyle.None for null input or a string not in the table. The mapping is not
	/// one-to-one: indices 9 and 10, 13 and 14, 15 and 16, and 17 and 18 each share a style.
	/// </summary>
	private BorderStyle ParseBorderStyle(string A_0)
	{
		const int stringKey = 7;
		BorderStyle style = BorderStyle.None;
		if (A_0 == null)
		{
			return style;
		}
		// The table is built only when the static field is still null, so later calls skip
		// straight to the lookup. The number passed to each Add is the case label used below, so
		// both must be changed together or strings will map to the wrong styles.
		if (AlignmentLookup.vzl == null)
		{
			Dictionary<string, int> lookup = new Dictionary<string, int>(32);
			lookup.Add(ClipboardData.b("", stringKey), 0);
			lookup.Add(ClipboardData.b("", stringKey), 1);
			lookup.Add(ClipboardData.b("", stringKey), 2);
			lookup.Add(ClipboardData.b("", stringKey), 3);
			lookup.Add(ClipboardData.b("", stringKey), 4);
			lookup.Add(ClipboardData.b("", stringKey), 5);
			lookup.Add(ClipboardData.b("", stringKey), 6);
			lookup.Add(ClipboardData.b("", stringKey), 7);
			lookup.Add(ClipboardData.b("", stringKey), 8);
			lookup.Add(ClipboardData.b("", stringKey), 9);
			lookup.Add(ClipboardData.b("", stringKey), 10);
			lookup.Add(ClipboardData.b("", stringKey), 11);
			lookup.Add(ClipboardData.b("", stringKey), 12);
			lookup.Add(ClipboardData.b("", stringKey), 13);
			lookup.Add(ClipboardData.b("", stringKey), 14);
			lookup.Add(ClipboardData.b("", stringKey), 15);
			lookup.Add(ClipboardData.b("", stringKey), 16);
			lookup.Add(ClipboardData.b("", stringKey), 17);
			lookup.Add(ClipboardData.b("", stringKey), 18);
			lookup.Add(ClipboardData.b("", stringKey), 19);
			lookup.Add(ClipboardData.b("", stringKey), 20);
			lookup.Add(ClipboardData.b("", stringKey), 21);
			lookup.Add(ClipboardData.b("", stringKey), 22);
			lookup.Add(ClipboardData.b("", stringKey), 23);
			lookup.Add(ClipboardData.b("", stringKey), 24);
			lookup.Add(ClipboardData.b("", stringKey), 25);
			lookup.Add(ClipboardData.b("", stringKey), 26);
			lookup.Add(ClipboardData.b("", stringKey), 27);
			lookup.Add(ClipboardData.b("", stringKey), 28);
			lookup.Add(ClipboardData.b("", stringKey), 29);
			lookup.Add(ClipboardData.b("", stringKey), 30);
			lookup.Add(ClipboardData.b("", stringKey), 31);
			AlignmentLookup.vzl = lookup;
		}
		int index;
		// TryGetValue lets an unknown string return the default instead of throwing.
		if (!AlignmentLookup.vzl.TryGetValue(A_0, out index))
		{
			return style;
		}
		// For example, a string registered with index 12 ends up as ThinThickThinSmallGap.
		switch (index)
		{
		case 0:
			style = BorderStyle.TwistedLines1;
			break;
		case 1:
			style = BorderStyle.Triple;
			break;
		case 2:
			style = BorderStyle.DashSmallGap;
			break;
		case 3:
			style = BorderStyle.Single;
			break;
		case 4:
			style = BorderStyle.Dot;
			break;
		case 5:
			style = BorderStyle.DotDash;
			break;
		case 6:
			style = BorderStyle.DotDotDash;
			break;
		case 7:
			style = BorderStyle.DashLargeGap;
			break;
		case 8:
			style = BorderStyle.Double;
			break;
		case 9:
		case 10:
			style = BorderStyle.ThinThinSmallGap;
			break;
		case 11:
			style = BorderStyle.ThinThickSmallGap;
			break;
		case 12:
			style = BorderStyle.ThinThickThinSmallGap;
			break;
		case 13:
		case 14:
			style = BorderStyle.ThickThickThinMediumGap;
			break;
		case 15:
		case 16:
			style = BorderStyle.ThickThinMediumGap;
			break;
		case 17:
		case 18:
			style = BorderStyle.ThinThickMediumGap;
			break;
		case 19:
			style = BorderStyle.ThickThinLargeGap;
			break;
		case 20:
			style = BorderStyle.ThinThickLargeGap;
			break;
		case 21:
			style = BorderStyle.ThinThickThinLargeGap;
			break;
		case 22:
			style = BorderStyle.Thick;
			break;
		case 23:
			style = BorderStyle.Wave;
			break;
		case 24:
			style = BorderStyle.DoubleWave;
			break;
		case 25:
			style = BorderStyle.DashDotStroker;
			break;
		case 26:
			style = BorderStyle.Engrave3D;
			break;
		case 27:
			style = BorderStyle.Emboss3D;
			break;
		case 28:
			style = BorderStyle.Outset;
			break;
		case 29:
			style = BorderStyle.Inset;
			break;
		case 30:
			// Index 30 gives Cleared, which differs from index 31 and from an unknown string, both
			// of which give None.
			style = BorderStyle.Cleared;
			break;
		case 31:
			style = BorderStyle.None;
			break;
		}
		return style;
	}

	/// <summary>
	/// Returns 20 when the border's direct parent is a CharacterFormat, or when the owner is a
	/// ParagraphFormat or missing. Any other owner gives 8. When the parent is a Borders
	/// collection, the method looks one level up to that collection's parent.
	/// </summary>
	private int GetBorderLevel(Border A_0)
	{
		FormatBase A_1 = A_0.ParentFormat;
		// This check runs before the Borders step, so a CharacterFormat only counts when it is the
		// border's direct parent.
		if (A_1 is CharacterFormat)
		{
			return 20;
		}
		if (A_1 is Borders)
		{
			A_1 = A_1.ParentFormat;
		}
		// Example: Border, then Borders, then ParagraphFormat gives 20. Border, then Borders, then
		// any other format type gives 8.
		if (A_1 == null || A_1 is ParagraphFormat)
		{
			return 20;
		}
		return 8;
	}

	/// <summary>
	/// Reads two namespaced attributes from the current element. The pattern and the colour are
	/// handled independently, so either one can be set without the other.
	/// </summary>
	private void ReadTextBackground(XmlReader A_0, CharacterFormat A_1)
	{
		const int stringKey = 3;
		string fillColor = A_0.GetAttribute(ClipboardData.b("", stringKey), ClipboardData.b("", stringKey));
		string pattern = A_0.GetAttribute(ClipboardData.b("", stringKey), ClipboardData.b("", stringKey));
		// The texture is applied whenever the pattern attribute exists, even if the colour
		// attribute is absent.
		if (pattern != null)
		{
			A_1.TextureStyle = ParseTextureStyle(pattern);
		}
		// A missing colour attribute leaves TextBackgroundColor as it was; it is not reset.
		if (fillColor == null)
		{
			return;
		}
		// One specific attribute value clears the colour to Color.Empty instead of being parsed.
		// Every other value goes through ParseColor2.
		if (fillColor == ClipboardData.b("", stringKey))
		{
			A_1.TextBackgroundColor = Color.Empty;
			return;
		}
		A_1.TextBackgroundColor = ParseColor2(fillColor);
	}

	/// <summary>
	/// Uses the same lazy-table scheme as ParseBorderStyle, with 36 entries cached in
	/// AlignmentLookup.vzm. Null, unknown and unmatched values all give TextureStyle.TextureNone.
	/// </summary>
	private TextureStyle ParseTextureStyle(string A_0)
	{
		const int stringKey = 18;
		if (A_0 == null)
		{
			return TextureStyle.TextureNone;
		}
		// The Add indices 0 to 35 must stay in step with the case labels in the switch below.
		if (AlignmentLookup.vzm == null)
		{
			Dictionary<string, int> lookup = new Dictionary<string, int>(36);
			lookup.Add(ClipboardData.b("", stringKey), 0);
			lookup.Add(ClipboardData.b("", stringKey), 1);
			lookup.Add(ClipboardData.b("", stringKey), 2);
			lookup.Add(ClipboardData.b("", stringKey), 3);
			lookup.Add(ClipboardData.b("", stringKey), 4);
			lookup.Add(ClipboardData.b("", stringKey), 5);
			lookup.Add(ClipboardData.b("", stringKey), 6);
			lookup.Add(ClipboardData.b("", stringKey), 7);
			lookup.Add(ClipboardData.b("", stringKey), 8);
			lookup.Add(ClipboardData.b("", stringKey), 9);
			lookup.Add(ClipboardData.b("", stringKey), 10);
			lookup.Add(ClipboardData.b("", stringKey), 11);
			lookup.Add(ClipboardData.b("", stringKey), 12);
			lookup.Add(ClipboardData.b("", stringKey), 13);
			lookup.Add(ClipboardData.b("", stringKey), 14);
			lookup.Add(ClipboardData.b("", stringKey), 15);
			lookup.Add(ClipboardData.b("", stringKey), 16);
			lookup.Add(ClipboardData.b("", stringKey), 17);
			lookup.Add(ClipboardData.b("", stringKey), 18);
			lookup.Add(ClipboardData.b("", stringKey), 19);
			lookup.Add(ClipboardData.b("", stringKey), 20);
			lookup.Add(ClipboardData.b("", stringKey), 21);
			lookup.Add(ClipboardData.b("", stringKey), 22);
			lookup.Add(ClipboardData.b("", stringKey), 23);
			lookup.Add(ClipboardData.b("", stringKey), 24);
			lookup.Add(ClipboardData.b("", stringKey), 25);
			lookup.Add(ClipboardData.b("", stringKey), 26);
			lookup.Add(ClipboardData.b("", stringKey), 27);
			lookup.Add(ClipboardData.b("", stringKey), 28);
			lookup.Add(ClipboardData.b("", stringKey), 29);
			lookup.Add(ClipboardData.b("", stringKey), 30);
			lookup.Add(ClipboardData.b("", stringKey), 31);
			lookup.Add(ClipboardData.b("", stringKey), 32);
			lookup.Add(ClipboardData.b("", stringKey), 33);
			lookup.Add(ClipboardData.b("", stringKey), 34);
			lookup.Add(ClipboardData.b("", stringKey), 35);
			AlignmentLookup.vzm = lookup;
		}
		int num;
		if (!AlignmentLookup.vzm.TryGetValue(A_0, out num))
		{
			return TextureStyle.TextureNone;
		}
		// The index is the entry's position in the Add sequence. For example, index 11 returns
		// Texture50Percent and index 34 returns TextureSolid.
		switch (num)
		{
		case 0:
			return TextureStyle.Texture5Percent;
		case 1:
			return TextureStyle.Texture10Percent;
		case 2:
			return TextureStyle.Texture12Pt5Percent;
		case 3:
			return TextureStyle.Texture15Percent;
		case 4:
			return TextureStyle.Texture20Percent;
		case 5:
			return TextureStyle.Texture25Percent;
		case 6:
			return TextureStyle.Texture30Percent;
		case 7:
			return TextureStyle.Texture35Percent;
		case 8:
			return TextureStyle.Texture37Pt5Percent;
		case 9:
			return TextureStyle.Texture40Percent;
		case 10:
			return TextureStyle.Texture45Percent;
		case 11:
			return TextureStyle.Texture50Percent;
		case 12:
			return TextureStyle.Texture55Percent;
		case 13:
			return TextureStyle.Texture60Percent;
		case 14:
			return TextureStyle.Texture62Pt5Percent;
		case 15:
			return TextureStyle.Texture65Percent;
		case 16:
			return TextureStyle.Texture70Percent;
		case 17:
			return TextureStyle.Texture75Percent;
		case 18:
			return TextureStyle.Texture80Percent;
		case 19:
			return TextureStyle.Texture85Percent;
		case 20:
			return TextureStyle.Texture87Pt5Percent;
		case 21:
			return TextureStyle.Texture90Percent;
		case 22:
			return TextureStyle.Texture95Percent;
		case 23:
			return TextureStyle.TextureCross;
		case 24:
			return TextureStyle.TextureDarkCross;
		case 25:
			return TextureStyle.TextureDarkDiagonalCross;
		case 26:
			return TextureStyle.TextureDarkDiagonalDown;
		case 27:
			return TextureStyle.TextureDarkDiagonalUp;
		case 28:
			return TextureStyle.TextureDarkHorizontal;
		case 29:
			return TextureStyle.TextureDarkVertical;
		case 30:
			return TextureStyle.TextureDiagonalCross;
		case 31:
			return TextureStyle.TextureDiagonalDown;
		case 32:
			return TextureStyle.TextureDiagonalUp;
		case 33:
			return TextureStyle.TextureHorizontal;
		case 34:
			return TextureStyle.TextureSolid;
		case 35:
			return TextureStyle.TextureVertical;
		}
		return TextureStyle.TextureNone;
	}

	/// <summary>
	/// Leaves SubSuperScript unchanged when the attribute is absent or matches none of the three
	/// compared values. The comparisons run in order and the first match wins.
	/// </summary>
	private void ReadSubSuperScript(XmlReader A_0, CharacterFormat A_1)
	{
		const int stringKey = 8;
		string attr = A_0.GetAttribute(ClipboardData.b("", stringKey), ClipboardData.b("", stringKey));
		if (attr == null)
		{
			return;
		}
		if (attr == ClipboardData.b("", stringKey))
		{
			A_1.SubSuperScript = SubSuperScript.SubScript;
		}
		else if (attr == ClipboardData.b("", stringKey))
		{
			A_1.SubSuperScript = SubSuperScript.SuperScript;
		}
		else if (attr == ClipboardData.b("", stringKey))
		{
			A_1.SubSuperScript = SubSuperScript.None;
		}
	}
}
