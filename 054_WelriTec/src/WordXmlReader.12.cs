/*
 * Reads border and text-shading attributes from the current element of an XmlReader and copies
 * them onto formatting objects. ReadBorder pulls each attribute through GetAttribute with a
 * namespace looked up in namespaceUris, converts it, and sets IsChanged on the Border for width,
 * style, colour and shadow. Style and texture strings are turned into enum values through two
 * lookup tables that are built on first use and kept in static fields of KeywordTables, so every
 * reader instance shares them. ReadTextBackground applies a texture and a background colour to a
 * CharacterFormat in the same way, using ParseTextureStyle and ParseColor.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Xml;
using WelriTec;

internal partial class WordXmlReader : System.IDisposable
{
	/// <summary>
	/// Attributes that are absent leave the matching Border property as it was, so values already
	/// on the border survive. The style is read before the colour because the colour branch tests
	/// BorderType.
	/// </summary>
	private void ReadBorder(XmlReader reader, WelriTec.Formatting.Border border)
	{
		// IsRead stays true for the whole read and is reset only at the end; if float.Parse throws
		// on a malformed number, the method exits with IsRead still true.
		border.IsRead = true;
		string attribute = reader.GetAttribute(BookmarkStart.b("", 0), this.namespaceUris[BookmarkStart.b("", 0)]);
		if (attribute != null)
		{
			// The raw number is divided by 8 before it is stored, so an attribute value of "12"
			// gives a LineWidth of 1.5.
			border.LineWidth = (float)float.Parse(attribute, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture) / 8f;
			border.IsChanged = true;
		}
		attribute = reader.GetAttribute(BookmarkStart.b("", 0), this.namespaceUris[BookmarkStart.b("", 0)]);
		if (attribute != null)
		{
			// ParseBorderStyle also sets HasNoneStyle when the value maps to None, and the
			// fallback at the end of this method depends on that flag.
			border.BorderType = this.ParseBorderStyle(attribute, border);
			border.IsChanged = true;
		}
		attribute = reader.GetAttribute(BookmarkStart.b("", 0), this.namespaceUris[BookmarkStart.b("", 0)]);
		if (attribute != null)
		{
			// Space is stored as parsed, with no scaling, and unlike width, style and colour it
			// does not set IsChanged.
			border.Space = (float)float.Parse(attribute, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture);
		}
		string color = reader.GetAttribute(BookmarkStart.b("", 0), this.namespaceUris[BookmarkStart.b("", 0)]);
		if (color != null)
		{
			// One specific colour value becomes Color.Empty, but only when the style already read
			// is None; with any other style the same string goes to ParseColor.
			if (color == BookmarkStart.b("", 0) && border.BorderType == WelriTec.Documents.BorderStyle.None)
			{
				border.Color = Color.Empty;
			}
			else
			{
				border.Color = this.ParseColor(color);
			}
			border.IsChanged = true;
		}
		attribute = reader.GetAttribute(BookmarkStart.b("", 0), this.namespaceUris[BookmarkStart.b("", 0)]);
		if (attribute != null)
		{
			// Any of three accepted values turns Shadow on; any other value leaves Shadow
			// unchanged rather than clearing it.
			if (attribute == BookmarkStart.b("", 0) || attribute == BookmarkStart.b("", 0) || attribute == BookmarkStart.b("", 0))
			{
				border.Shadow = true;
			}
		}
		// This default applies only to a border that has no style, was not explicitly given a None
		// style, has zero width and is black. For example, an element with no style attribute that
		// leaves the width at 0 becomes a Single border 0.5 wide. An explicit None style sets
		// HasNoneStyle and so stays None.
		if (border.BorderType == WelriTec.Documents.BorderStyle.None && !border.HasNoneStyle && border.LineWidth == 0f && border.Color == Color.Black)
		{
			border.BorderType = WelriTec.Documents.BorderStyle.Single;
			border.LineWidth = 0.5f;
		}
		border.IsRead = false;
	}

	/// <summary>
	/// An unrecognised string also comes back as None from LookupBorderStyle, so it sets
	/// HasNoneStyle just as an explicit None value does.
	/// </summary>
	private WelriTec.Documents.BorderStyle ParseBorderStyle(string value, WelriTec.Formatting.Border border)
	{
		WelriTec.Documents.BorderStyle borderType = this.LookupBorderStyle(value);
		if (borderType == WelriTec.Documents.BorderStyle.None)
		{
			border.HasNoneStyle = true;
		}
		return borderType;
	}

	/// <summary>
	/// A null value returns None without building the table. Any string not in the table also gives
	/// None.
	/// </summary>
	private WelriTec.Documents.BorderStyle LookupBorderStyle(string value)
	{
		WelriTec.Documents.BorderStyle result = WelriTec.Documents.BorderStyle.None;
		if (value == null)
		{
			return result;
		}
		int val;
		// The table is built only once, on the first call, and later calls from any instance reuse
		// the static dictionary. Its 35 keys map to indexes 0 to 34, which the switch below turns
		// into styles.
		if (KeywordTables.TokenTable094 == null)
		{
			System.Collections.Generic.Dictionary<string, int> dictionary = new System.Collections.Generic.Dictionary<string, int>(35);
			dictionary.Add(BookmarkStart.b("", 12), 0);
			dictionary.Add(BookmarkStart.b("", 12), 1);
			dictionary.Add(BookmarkStart.b("", 12), 2);
			dictionary.Add(BookmarkStart.b("", 12), 3);
			dictionary.Add(BookmarkStart.b("", 12), 4);
			dictionary.Add(BookmarkStart.b("", 12), 5);
			dictionary.Add(BookmarkStart.b("", 12), 6);
			dictionary.Add(BookmarkStart.b("", 12), 7);
			dictionary.Add(BookmarkStart.b("", 12), 8);
			dictionary.Add(BookmarkStart.b("", 12), 9);
			dictionary.Add(BookmarkStart.b("", 12), 10);
			dictionary.Add(BookmarkStart.b("", 12), 11);
			dictionary.Add(BookmarkStart.b("", 12), 12);
			dictionary.Add(BookmarkStart.b("", 12), 13);
			dictionary.Add(BookmarkStart.b("", 12), 14);
			dictionary.Add(BookmarkStart.b("", 12), 15);
			dictionary.Add(BookmarkStart.b("", 12), 16);
			dictionary.Add(BookmarkStart.b("", 12), 17);
			dictionary.Add(BookmarkStart.b("", 12), 18);
			dictionary.Add(BookmarkStart.b("", 12), 19);
			dictionary.Add(BookmarkStart.b("", 12), 20);
			dictionary.Add(BookmarkStart.b("", 12), 21);
			dictionary.Add(BookmarkStart.b("", 12), 22);
			dictionary.Add(BookmarkStart.b("", 12), 23);
			dictionary.Add(BookmarkStart.b("", 12), 24);
			dictionary.Add(BookmarkStart.b("", 12), 25);
			dictionary.Add(BookmarkStart.b("", 12), 26);
			dictionary.Add(BookmarkStart.b("", 12), 27);
			dictionary.Add(BookmarkStart.b("", 12), 28);
			dictionary.Add(BookmarkStart.b("", 12), 29);
			dictionary.Add(BookmarkStart.b("", 12), 30);
			dictionary.Add(BookmarkStart.b("", 12), 31);
			dictionary.Add(BookmarkStart.b("", 12), 32);
			dictionary.Add(BookmarkStart.b("", 12), 33);
			dictionary.Add(BookmarkStart.b("", 12), 34);
			KeywordTables.TokenTable094 = dictionary;
		}
		// The lookup uses the dictionary's default comparer, so matching is ordinal and
		// case-sensitive.
		if (KeywordTables.TokenTable094.TryGetValue(value, out val))
		{
			// Several indexes share a result: 1 and 2 both give Triple, 4 and 5 Single, 10 and 11
			// Double, and 12 and 13 both give ThickThinSmallGap. Index 34 returns the same None
			// that an unknown value gets.
			switch (val)
			{
			case 0:
				result = WelriTec.Documents.BorderStyle.TwistedLines1;
				break;
			case 1:
			case 2:
				result = WelriTec.Documents.BorderStyle.Triple;
				break;
			case 3:
				result = WelriTec.Documents.BorderStyle.DashSmallGap;
				break;
			case 4:
			case 5:
				result = WelriTec.Documents.BorderStyle.Single;
				break;
			case 6:
				result = WelriTec.Documents.BorderStyle.Dot;
				break;
			case 7:
				result = WelriTec.Documents.BorderStyle.DotDash;
				break;
			case 8:
				result = WelriTec.Documents.BorderStyle.DotDotDash;
				break;
			case 9:
				result = WelriTec.Documents.BorderStyle.DashLargeGap;
				break;
			case 10:
			case 11:
				result = WelriTec.Documents.BorderStyle.Double;
				break;
			case 12:
				result = WelriTec.Documents.BorderStyle.ThickThinSmallGap;
				break;
			case 13:
				result = WelriTec.Documents.BorderStyle.ThickThinSmallGap;
				break;
			case 14:
				result = WelriTec.Documents.BorderStyle.ThinThickSmallGap;
				break;
			case 15:
				result = WelriTec.Documents.BorderStyle.ThinThickThinSmallGap;
				break;
			case 16:
			case 17:
				result = WelriTec.Documents.BorderStyle.ThinThickThinMediumGap;
				break;
			case 18:
			case 19:
				result = WelriTec.Documents.BorderStyle.ThickThinMediumGap;
				break;
			case 20:
			case 21:
				result = WelriTec.Documents.BorderStyle.ThinThickMediumGap;
				break;
			case 22:
				result = WelriTec.Documents.BorderStyle.ThickThinLargeGap;
				break;
			case 23:
				result = WelriTec.Documents.BorderStyle.ThinThickLargeGap;
				break;
			case 24:
				result = WelriTec.Documents.BorderStyle.ThinThickThinLargeGap;
				break;
			case 25:
				result = WelriTec.Documents.BorderStyle.Thick;
				break;
			case 26:
				result = WelriTec.Documents.BorderStyle.Wave;
				break;
			case 27:
				result = WelriTec.Documents.BorderStyle.DoubleWave;
				break;
			case 28:
				result = WelriTec.Documents.BorderStyle.DashDotStroker;
				break;
			case 29:
				result = WelriTec.Documents.BorderStyle.Engrave3D;
				break;
			case 30:
				result = WelriTec.Documents.BorderStyle.Emboss3D;
				break;
			case 31:
				result = WelriTec.Documents.BorderStyle.Outset;
				break;
			case 32:
				result = WelriTec.Documents.BorderStyle.Inset;
				break;
			case 33:
				result = WelriTec.Documents.BorderStyle.Cleared;
				break;
			case 34:
				result = WelriTec.Documents.BorderStyle.None;
				break;
			}
		}
		return result;
	}

	/// <summary>
	/// Returns 20 when the border belongs directly to a CharacterFormat. A Borders container is
	/// skipped one level up, and its parent is tested instead. Any remaining non-null parent that
	/// is not a ParagraphFormat gives 8. A null parent or a ParagraphFormat gives 20.
	/// </summary>
	private int FindFormatDepth(WelriTec.Formatting.Border border)
	{
		WelriTec.Formatting.FormatBase formatBase = border.ParentFormat;
		if (formatBase is WelriTec.Formatting.CharacterFormat)
		{
			return 20;
		}
		if (formatBase is WelriTec.Documents.Borders)
		{
			formatBase = formatBase.ParentFormat;
		}
		if (formatBase != null && !(formatBase is WelriTec.Formatting.ParagraphFormat))
		{
			return 8;
		}
		return 20;
	}

	/// <summary>
	/// Both attributes are fetched before either is applied, and the texture is set before the
	/// colour. A missing attribute leaves that property on the format unchanged.
	/// </summary>
	private void ReadTextBackground(XmlReader reader, WelriTec.Formatting.CharacterFormat format)
	{
		string attribute = reader.GetAttribute(BookmarkStart.b("", 11), this.namespaceUris[BookmarkStart.b("", 11)]);
		string attribute2 = reader.GetAttribute(BookmarkStart.b("", 11), this.namespaceUris[BookmarkStart.b("", 11)]);
		if (attribute2 != null)
		{
			format.TextureStyle = this.ParseTextureStyle(attribute2);
		}
		if (attribute != null)
		{
			// One specific value clears the background to Color.Empty instead of being passed to
			// ParseColor.
			if (attribute == BookmarkStart.b("", 11))
			{
				format.TextBackgroundColor = Color.Empty;
			}
			else
			{
				format.TextBackgroundColor = this.ParseColor(attribute);
			}
		}
	}

	/// <summary>
	/// A null value, or any string not in the table, returns TextureNone, so an unknown pattern
	/// never throws.
	/// </summary>
	private WelriTec.TextureStyle ParseTextureStyle(string value)
	{
		if (value != null)
		{
			int val;
			// The table is built lazily like the border table and shared through KeywordTables.
			// Its 36 keys map to indexes 0 to 35, and each index gives a different texture.
			if (KeywordTables.TokenTable095 == null)
			{
				System.Collections.Generic.Dictionary<string, int> dictionary = new System.Collections.Generic.Dictionary<string, int>(36);
				dictionary.Add(BookmarkStart.b("", 4), 0);
				dictionary.Add(BookmarkStart.b("", 4), 1);
				dictionary.Add(BookmarkStart.b("", 4), 2);
				dictionary.Add(BookmarkStart.b("", 4), 3);
				dictionary.Add(BookmarkStart.b("", 4), 4);
				dictionary.Add(BookmarkStart.b("", 4), 5);
				dictionary.Add(BookmarkStart.b("", 4), 6);
				dictionary.Add(BookmarkStart.b("", 4), 7);
				dictionary.Add(BookmarkStart.b("", 4), 8);
				dictionary.Add(BookmarkStart.b("", 4), 9);
				dictionary.Add(BookmarkStart.b("", 4), 10);
				dictionary.Add(BookmarkStart.b("", 4), 11);
				dictionary.Add(BookmarkStart.b("", 4), 12);
				dictionary.Add(BookmarkStart.b("", 4), 13);
				dictionary.Add(BookmarkStart.b("", 4), 14);
				dictionary.Add(BookmarkStart.b("", 4), 15);
				dictionary.Add(BookmarkStart.b("", 4), 16);
				dictionary.Add(BookmarkStart.b("", 4), 17);
				dictionary.Add(BookmarkStart.b("", 4), 18);
				dictionary.Add(BookmarkStart.b("", 4), 19);
				dictionary.Add(BookmarkStart.b("", 4), 20);
				dictionary.Add(BookmarkStart.b("", 4), 21);
				dictionary.Add(BookmarkStart.b("", 4), 22);
				dictionary.Add(BookmarkStart.b("", 4), 23);
				dictionary.Add(BookmarkStart.b("", 4), 24);
				dictionary.Add(BookmarkStart.b("", 4), 25);
				dictionary.Add(BookmarkStart.b("", 4), 26);
				dictionary.Add(BookmarkStart.b("", 4), 27);
				dictionary.Add(BookmarkStart.b("", 4), 28);
				dictionary.Add(BookmarkStart.b("", 4), 29);
				dictionary.Add(BookmarkStart.b("", 4), 30);
				dictionary.Add(BookmarkStart.b("", 4), 31);
				dictionary.Add(BookmarkStart.b("", 4), 32);
				dictionary.Add(BookmarkStart.b("", 4), 33);
				dictionary.Add(BookmarkStart.b("", 4), 34);
				dictionary.Add(BookmarkStart.b("", 4), 35);
				KeywordTables.TokenTable095 = dictionary;
			}
			if (KeywordTables.TokenTable095.TryGetValue(value, out val))
			{
				// Indexes 0 to 22 run through the percentage textures in rising order, from 5 to
				// 95 percent, including the 12.5, 37.5, 62.5 and 87.5 steps. Indexes 23 to 35 are
				// the cross, diagonal, horizontal, vertical and solid patterns.
				switch (val)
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
			}
		}
		return TextureStyle.TextureNone;
	}
}
