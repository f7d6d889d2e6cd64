/*
 * Turns WordprocessingML attribute strings into formatting values: a shading pattern name becomes
 * a TextureStyle, and the attributes on the reader's current element are written into a
 * CharacterFormat for vertical alignment, underline and fonts. It also checks and converts
 * language tags. Attribute lookups share the attributeNames map, which supplies the second
 * argument to each GetAttribute call. Font reading also draws on document.Themes. Known strings
 * are matched through ElementIndexTable lookups, and each switch relies on the table's index order
 * matching its case order.
 */
using System;
using System.Xml;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Formatting;

/// <summary>
/// Represents Microsoft Word as a Open XML file format.
/// </summary>
internal partial class WordXmlReader : IDisposable
{
	#region Methods

	/// <summary>
	/// Maps a shading pattern string to a TextureStyle by the index it holds in
	/// ElementIndexTable.ល, so table index 0 gives Texture5Percent and index 35 gives
	/// TextureVertical; reordering the table or the cases changes every result.
	/// </summary>
	private TextureStyle ParseTextureStyle(string value)
	{
		
			if (value != null)
			{
				int index;
				// A null value, a string not found in the table, or an index outside 0 to 35 all
				// skip the returns and fall through to TextureNone.
				if (ElementIndexTable.ល.TryGetValue(value, out index))
				{
					switch (index)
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

	#region Deserialization

	/// <summary>
	/// Deserializes the <see cref="CharacterFormat.SubSuperScript"/> from the vertical alignment attribute.
	/// </summary>
	/// <param name="reader"><see cref="XmlReader"/> object.</param>
	/// <param name="characterFormat">An object of type <see cref="CharacterFormat"/> .</param>
	private void ReadVerticalAlignment(XmlReader reader, CharacterFormat characterFormat)
	{
		string style;
		
		// The name argument is the concatenated string "w:val", and attributeNames supplies the
		// second argument under that same key; a missing attribute leaves SubSuperScript as it
		// was.
		if ((style = reader.GetAttribute("w" + ':' + "val", attributeNames["w" + ':' + "val"])) != null)
		{
			// Only three values have an effect: "baseline" resets to None, and "superscript" and
			// "subscript" set their flags. Any other string leaves the current setting untouched
			// instead of resetting it.
			if (!(style == "baseline"))
			{
				if (style == "superscript")
				{
					characterFormat.SubSuperScript = SubSuperScript.SuperScript;
				}
				else
				{
					if (style == "subscript")
					{
						characterFormat.SubSuperScript = SubSuperScript.SubScript;
					}
				}
			}
			else
			{
				characterFormat.SubSuperScript = SubSuperScript.None;
			}
		}
			
	}

	/// <summary>
	/// Deserializes the <see cref="CharacterFormat.UnderlineStyle"/> from <see cref="String"/> underlineStyle.
	/// </summary>
	/// <param name="reader"><see cref="XmlReader"/> object.</param>
	/// <param name="characterFormat">An object of type <see cref="CharacterFormat"/> .</param>
	private void ReadUnderline(XmlReader reader, CharacterFormat characterFormat)
	{
		string color;
		int index;
		string value;
		
			// Without w:val the method returns at once, so a w:color on the same element is not
			// read either.
			if ((value = reader.GetAttribute("w" + ':' + "val", attributeNames["w" + ':' + "val"])) == null)
			{
				return;
			}

			// A value missing from ElementIndexTable.វ becomes -1 and reaches the default branch.
			// That branch also catches any index outside 0 to 16, so unrecognised styles set
			// UnderlineStyle to None rather than keeping the old value.
			switch (ElementIndexTable.វ.TryGetValue(value, out index) ? index : -1)
			{
				case 0:
					characterFormat.UnderlineStyle = UnderlineStyle.Single;
					break;
				case 1:
					characterFormat.UnderlineStyle = UnderlineStyle.Words;
					break;
				case 2:
					characterFormat.UnderlineStyle = UnderlineStyle.Double;
					break;
				case 3:
					characterFormat.UnderlineStyle = UnderlineStyle.Dotted;
					break;
				case 4:
					characterFormat.UnderlineStyle = UnderlineStyle.Thick;
					break;
				case 5:
					characterFormat.UnderlineStyle = UnderlineStyle.Dash;
					break;
				case 6:
					characterFormat.UnderlineStyle = UnderlineStyle.DotDash;
					break;
				case 7:
					characterFormat.UnderlineStyle = UnderlineStyle.DotDotDash;
					break;
				case 8:
					characterFormat.UnderlineStyle = UnderlineStyle.Wavy;
					break;
				case 9:
					characterFormat.UnderlineStyle = UnderlineStyle.DashLong;
					break;
				case 10:
					characterFormat.UnderlineStyle = UnderlineStyle.DottedHeavy;
					break;
				case 11:
					characterFormat.UnderlineStyle = UnderlineStyle.DashHeavy;
					break;
				case 12:
					characterFormat.UnderlineStyle = UnderlineStyle.DashLongHeavy;
					break;
				case 13:
					characterFormat.UnderlineStyle = UnderlineStyle.DotDashHeavy;
					break;
				case 14:
					characterFormat.UnderlineStyle = UnderlineStyle.DotDotDashHeavy;
					break;
				case 15:
					characterFormat.UnderlineStyle = UnderlineStyle.WavyHeavy;
					break;
				case 16:
					characterFormat.UnderlineStyle = UnderlineStyle.WavyDouble;
					break;
				default:
					characterFormat.UnderlineStyle = UnderlineStyle.None;
					break;
			}
		
		// The colour is applied separately from the style, so an element whose w:val maps to None
		// still records UnderlineColor through ParseColor when w:color is present.
		if ((color = reader.GetAttribute("w" + ':' + "color", attributeNames["w" + ':' + "color"])) != null)
		{
			characterFormat.UnderlineColor = ParseColor(color);
		}
	}

	/// <summary>
	/// Deserializes the font attributes of a CharacterFormat object.
	/// </summary>
	/// <param name="reader"><see cref="XmlReader"/> object.</param>
	/// <param name="characterFormat">An object of type <see cref="CharacterFormat"/> .</param>
	private void ReadFonts(XmlReader reader, CharacterFormat characterFormat)
	{
		string value, themeFont;
		int key;
		string obj;
		int index, count;
		// Walks every attribute by position instead of asking for names, matches each local name
		// against ElementIndexTable.ឝ, and ignores names not found there. MoveToElement is never
		// called, so when attributes exist the reader is left on the last one visited.
		for (index = 0, count = reader.AttributeCount; index < count; index++)
		{
			reader.MoveToAttribute(index);
			if ((obj = reader.LocalName) == null)
			{
				continue;
			}
			if (!ElementIndexTable.ឝ.TryGetValue(obj, out key))
			{
				continue;
			}
			switch (key)
			{
				case 0:
					characterFormat.FontNameAscii = reader.GetAttribute(index);
					break;
				case 1:
					characterFormat.FontNameNonFarEast = reader.GetAttribute(index);
					break;
				case 2:
					characterFormat.FontNameFarEast = reader.GetAttribute(index);
					break;
				case 3:
					characterFormat.FontNameBidi = reader.GetAttribute(index);
					break;
				// A theme attribute stores the theme name. When the document has themes and the
				// theme lookup returns a non-empty name, it also overwrites the matching explicit
				// font. Attributes are handled in document order, so an asciiTheme after w:ascii
				// replaces that font, while one before it is itself overwritten by case 0.
				case 4:
					value = reader.GetAttribute(index);
					characterFormat.AsciiTheme = value;
					if (document.Themes != null)
					{
						themeFont = document.Themes.ᜀ(value, FontTypeHint.Default);
						if (!string.IsNullOrEmpty(themeFont))
						{
							characterFormat.FontNameAscii = themeFont;
						}
					}
					break;
				case 5:
					value = reader.GetAttribute(index);
					characterFormat.EastAsiaTheme = value;
					if (document.Themes != null)
					{
						themeFont = document.Themes.ᜀ(value, FontTypeHint.EastAsia);
						if (!string.IsNullOrEmpty(themeFont))
						{
							characterFormat.FontNameFarEast = themeFont;
						}
					}
					break;
				// Each theme uses its own hint and target: the East Asia theme uses EastAsia and
				// fills FontNameFarEast, hAnsi uses Default and fills FontNameNonFarEast, and the
				// complex-script theme uses ComplexScript and fills FontNameBidi.
				case 6:
					value = reader.GetAttribute(index);
					characterFormat.HAnsiTheme = value;
					if (document.Themes != null)
					{
						themeFont = document.Themes.ᜀ(value, FontTypeHint.Default);
						if (!string.IsNullOrEmpty(themeFont))
						{
							characterFormat.FontNameNonFarEast = themeFont;
						}
					}
					break;
				case 7:
					value = reader.GetAttribute(index);
					characterFormat.CsTheme = value;
					if (document.Themes != null)
					{
						themeFont = document.Themes.ᜀ(value, FontTypeHint.ComplexScript);
						if (!string.IsNullOrEmpty(themeFont))
						{
							characterFormat.FontNameBidi = themeFont;
						}
					}
					break;
				case 8:
					value = reader.GetAttribute(index);
					// Any hint other than "eastAsia" or "cs", including an empty string, becomes
					// Default.
					if (value == "eastAsia")
					{
						characterFormat.FontTypeHint = FontTypeHint.EastAsia;
					}
					else if (value == "cs")
					{
						characterFormat.FontTypeHint = FontTypeHint.ComplexScript;
					}
					else
					{
						characterFormat.FontTypeHint = FontTypeHint.Default;
					}
					break;
			}
		}
	}

	/// <summary>
	/// Validates the language id.
	/// </summary>
	/// <param name="languageId">The language id.</param>
	private bool IsValidLanguageId(string languageId)
	{
		// Null or empty input is rejected before any string work, so Replace is never called on
		// null.
		if (string.IsNullOrEmpty(languageId))
		{
			return false;
		}
		else
		{
			// Hyphens become underscores so a tag such as "en-US" can match a LocaleIDs member
			// name such as "en_US". Enum.IsDefined compares names case-sensitively, so "EN-us" is
			// only accepted if a member with that exact spelling exists.
			string tag = languageId.Replace('-', '_');
			return Enum.IsDefined(typeof(LocaleIDs), tag);
		}
	}

	/// <summary>
	/// Converts Language ID to LCID.
	/// </summary>
	/// <param name="languageId">The language id.</param>
	private int ConvertLanguageIdToLcid(string languageId)
	{
		if (string.IsNullOrEmpty(languageId))
		{
			// Null or empty input returns -1 without calling the parser.
			return -1;
		}
		else
		{
			// Applies the same hyphen-to-underscore change as IsValidLanguageId, so a tag accepted
			// there reaches LocaleIdParser.jwk in the same form; the parser's result is cast to
			// int.
			string tag = languageId.Replace('-', '_');
			return (int)LocaleIdParser.jwk(tag);
		}
	}

	#endregion

	#endregion
}
