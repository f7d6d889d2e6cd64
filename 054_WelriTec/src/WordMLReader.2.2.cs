/*
 * Reads run-level character properties from WordprocessingML elements into a CharacterFormat or a
 * LocaleTarget, with one helper per property element, each called while the XmlReader is
 * positioned on that element. Most of the reader helpers fetch the element's "val" attribute
 * through the attributeNames namespace table, return without changes when it is absent, and turn
 * the string into an enum value, locale ID or Color. Underline values and font attribute names are
 * looked up in static string-to-index dictionaries on AttributeLookup, which are built on first
 * use and then shared by every reader instance. Font theme names are resolved to concrete font
 * names through document.Themes when a theme table is loaded.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Xml;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Formatting;

internal partial class WordMLReader : IDisposable
{
	/// <summary>
	/// Sets the vertical alignment of the run; any val outside the three compared strings leaves
	/// SubSuperScript unchanged.
	/// </summary>
	private void ReadSubSuperScript(XmlReader reader, CharacterFormat format)
	{
		string value = reader.GetAttribute("val", attributeNames["val"]);
		if (value == null)
		{
			// A missing val keeps whatever SubSuperScript the format already holds.
			return;
		}
		if (value == "subscript")
		{
			format.SubSuperScript = SubSuperScript.SubScript;
		}
		else if (value == "superscript")
		{
			format.SubSuperScript = SubSuperScript.SuperScript;
		}
		else if (value == WelriTec.BookmarkStart.b("", 8))
		{
			format.SubSuperScript = SubSuperScript.None;
		}
	}

	private void ReadUnderline(XmlReader reader, CharacterFormat format)
	{
		string value = reader.GetAttribute("val", attributeNames["val"]);
		if (value == null)
		{
			return;
		}
		int styleIndex;
		// The map is created once and then reused; its initial capacity of 17 equals the number of
		// underline names it holds.
		if (AttributeLookup.UnderlineStyleMap == null)
		{
			AttributeLookup.UnderlineStyleMap = new Dictionary<string, int>(17)
			{
				{ "none", 0 },
				{ "single", 1 },
				{ "double", 2 },
				{ "dotted", 3 },
				{ "dottedHeavy", 4 },
				{ "dash", 5 },
				{ "dashedHeavy", 6 },
				{ "dashLong", 7 },
				{ "dashLongHeavy", 8 },
				{ "dotDash", 9 },
				{ "dashDotHeavy", 10 },
				{ "dotDotDash", 11 },
				{ "dashDotDotHeavy", 12 },
				{ "wave", 13 },
				{ "waveDouble", 14 },
				{ "waveHeavy", 15 },
				{ "words", 16 }
			};
		}
		// An unrecognised underline name clears the underline to None rather than keeping the
		// previous style.
		if (!AttributeLookup.UnderlineStyleMap.TryGetValue(value, out styleIndex))
		{
			format.UnderlineStyle = UnderlineStyle.None;
		}
		else
		{
			switch (styleIndex)
			{
			case 0:
				format.UnderlineStyle = UnderlineStyle.Single;
				break;
			case 1:
				format.UnderlineStyle = UnderlineStyle.Words;
				break;
			case 2:
				format.UnderlineStyle = UnderlineStyle.Double;
				break;
			case 3:
				format.UnderlineStyle = UnderlineStyle.Dotted;
				break;
			case 4:
				format.UnderlineStyle = UnderlineStyle.Thick;
				break;
			case 5:
				format.UnderlineStyle = UnderlineStyle.Dash;
				break;
			case 6:
				format.UnderlineStyle = UnderlineStyle.DotDash;
				break;
			case 7:
				format.UnderlineStyle = UnderlineStyle.DotDotDash;
				break;
			case 8:
				format.UnderlineStyle = UnderlineStyle.Wavy;
				break;
			case 9:
				format.UnderlineStyle = UnderlineStyle.DashLong;
				break;
			case 10:
				format.UnderlineStyle = UnderlineStyle.DottedHeavy;
				break;
			case 11:
				format.UnderlineStyle = UnderlineStyle.DashHeavy;
				break;
			case 12:
				format.UnderlineStyle = UnderlineStyle.DashLongHeavy;
				break;
			case 13:
				format.UnderlineStyle = UnderlineStyle.DotDashHeavy;
				break;
			case 14:
				format.UnderlineStyle = UnderlineStyle.DotDotDashHeavy;
				break;
			case 15:
				format.UnderlineStyle = UnderlineStyle.WavyHeavy;
				break;
			case 16:
				format.UnderlineStyle = UnderlineStyle.WavyDouble;
				break;
			default:
				format.UnderlineStyle = UnderlineStyle.None;
				break;
			}
		}
		// The colour attribute is handled separately from val, so it is applied even when the
		// style name was not recognised.
		string color = reader.GetAttribute("color", attributeNames["color"]);
		if (color != null)
		{
			format.UnderlineColor = ParseColor(color);
		}
	}

	/// <summary>
	/// Walks the attributes by position rather than by name, so each attribute is handled once, in
	/// document order; afterwards the reader is left on the last attribute, not on the element.
	/// </summary>
	private void ReadFonts(XmlReader reader, CharacterFormat format)
	{
		int index = 0;
		int count = reader.AttributeCount;
		while (index < count)
		{
			reader.MoveToAttribute(index);
			string localName = reader.LocalName;
			int attributeIndex;
			if (localName != null)
			{
				if (AttributeLookup.FontAttributeMap == null)
				{
					AttributeLookup.FontAttributeMap = new Dictionary<string, int>(9)
					{
						{ "ascii", 0 },
						{ "hAnsi", 1 },
						{ "eastAsia", 2 },
						{ "cs", 3 },
						{ "asciiTheme", 4 },
						{ "hAnsiTheme", 5 },
						{ "eastAsiaTheme", 6 },
						{ "cstheme", 7 },
						{ "hint", 8 }
					};
				}
				// Matching uses the local name only, so the namespace prefix is ignored, and
				// attributes not in the map are skipped.
				if (AttributeLookup.FontAttributeMap.TryGetValue(localName, out attributeIndex))
				{
					switch (attributeIndex)
					{
					case 0:
					{
						string fontName = reader.GetAttribute(index);
						format.FontNameAscii = fontName;
						break;
					}
					case 1:
						format.FontNameNonFarEast = reader.GetAttribute(index);
						break;
					case 2:
						format.FontNameFarEast = reader.GetAttribute(index);
						break;
					case 3:
						format.FontNameBidi = reader.GetAttribute(index);
						break;
					case 4:
					{
						string asciiTheme = reader.GetAttribute(index);
						format.AsciiTheme = asciiTheme;
						// The theme name is stored even without a theme table; the concrete font
						// name is replaced only when the theme lookup returns a non-empty name.
						if (document.Themes != null)
						{
							string asciiFont = document.Themes.GetFontName(asciiTheme, FontTypeHint.Default);
							if (!string.IsNullOrEmpty(asciiFont))
							{
								format.FontNameAscii = asciiFont;
							}
						}
						break;
					}
					case 5:
					{
						string eastAsiaTheme = reader.GetAttribute(index);
						format.EastAsiaTheme = eastAsiaTheme;
						if (document.Themes != null)
						{
							string eastAsiaFont = document.Themes.GetFontName(eastAsiaTheme, FontTypeHint.EastAsia);
							if (!string.IsNullOrEmpty(eastAsiaFont))
							{
								format.FontNameFarEast = eastAsiaFont;
							}
						}
						break;
					}
					case 6:
					{
						string hAnsiTheme = reader.GetAttribute(index);
						format.HAnsiTheme = hAnsiTheme;
						if (document.Themes != null)
						{
							string hAnsiFont = document.Themes.GetFontName(hAnsiTheme, FontTypeHint.Default);
							if (!string.IsNullOrEmpty(hAnsiFont))
							{
								format.FontNameNonFarEast = hAnsiFont;
							}
						}
						break;
					}
					case 7:
					{
						string csTheme = reader.GetAttribute(index);
						format.CsTheme = csTheme;
						if (document.Themes != null)
						{
							string csFont = document.Themes.GetFontName(csTheme, FontTypeHint.ComplexScript);
							if (!string.IsNullOrEmpty(csFont))
							{
								format.FontNameBidi = csFont;
							}
						}
						break;
					}
					case 8:
					{
						string hint = reader.GetAttribute(index);
						// A missing hint and any unmatched hint both fall back to
						// FontTypeHint.Default.
						if (hint == null)
						{
							format.FontTypeHint = FontTypeHint.Default;
						}
						else if (hint == WelriTec.BookmarkStart.b("", 17))
						{
							format.FontTypeHint = FontTypeHint.EastAsia;
						}
						else if (hint == WelriTec.BookmarkStart.b("", 17))
						{
							format.FontTypeHint = FontTypeHint.ComplexScript;
						}
						else
						{
							format.FontTypeHint = FontTypeHint.Default;
						}
						break;
					}
					}
				}
			}
			index++;
		}
	}

	/// <summary>
	/// Hyphens become underscores because enum member names cannot contain '-'. For example,
	/// "en-US" is checked as "en_US".
	/// </summary>
	private bool IsLocaleDefined(string A_0)
	{
		if (string.IsNullOrEmpty(A_0))
		{
			return false;
		}
		string name = A_0.Replace('-', '_');
		return Enum.IsDefined(typeof(WelriTec.LocaleIDs), name);
	}

	private int GetLocaleId(string A_0)
	{
		// Returns -1 for a null or empty tag; otherwise the same hyphen-to-underscore form is
		// parsed and returned as its numeric enum value.
		if (string.IsNullOrEmpty(A_0))
		{
			return -1;
		}
		string name = A_0.Replace('-', '_');
		return (int)LocaleParser.Parse(name);
	}

	private void ReadLocale(XmlReader reader, CharacterFormat format)
	{
		string value = reader.GetAttribute("val", attributeNames["val"]);
		if (!string.IsNullOrEmpty(value))
		{
			// A result of x_none counts as unparsed, so the existing LocaleIdASCII is kept; valid
			// results are narrowed to short for storage.
			WelriTec.LocaleIDs asciiLocale = LocaleParser.Parse(value);
			if (asciiLocale != WelriTec.LocaleIDs.x_none)
			{
				format.LocaleIdASCII = (short)asciiLocale;
			}
		}
		value = reader.GetAttribute("val", attributeNames["val"]);
		if (!string.IsNullOrEmpty(value))
		{
			WelriTec.LocaleIDs farEastLocale = LocaleParser.Parse(value);
			if (farEastLocale != WelriTec.LocaleIDs.x_none)
			{
				format.LocaleIdFarEast = (short)farEastLocale;
			}
		}
		string text = reader.GetAttribute("val", attributeNames["val"]);
		if (!string.IsNullOrEmpty(text))
		{
			WelriTec.LocaleIDs bidiLocale = LocaleParser.Parse(text);
			if (bidiLocale != WelriTec.LocaleIDs.x_none)
			{
				format.LocaleIdBi = (short)bidiLocale;
			}
		}
	}

	/// <summary>
	/// Applies the same parsing and x_none filtering as ReadLocale, but stores results through the
	/// target's setters instead of a CharacterFormat.
	/// </summary>
	private void ReadLocaleIds(XmlReader reader, LocaleTarget target)
	{
		string source = reader.GetAttribute("val", attributeNames["val"]);
		if (!string.IsNullOrEmpty(source))
		{
			WelriTec.LocaleIDs asciiLocale = LocaleParser.Parse(source);
			if (asciiLocale != WelriTec.LocaleIDs.x_none)
			{
				target.SetLocaleIdAscii((short)asciiLocale);
			}
		}
		source = reader.GetAttribute("val", attributeNames["val"]);
		if (!string.IsNullOrEmpty(source))
		{
			WelriTec.LocaleIDs farEastLocale = LocaleParser.Parse(source);
			if (farEastLocale != WelriTec.LocaleIDs.x_none)
			{
				target.SetLocaleIdFarEast((short)farEastLocale);
			}
		}
		string text = reader.GetAttribute("val", attributeNames["val"]);
		if (!string.IsNullOrEmpty(text))
		{
			WelriTec.LocaleIDs bidiLocale = LocaleParser.Parse(text);
			if (bidiLocale != WelriTec.LocaleIDs.x_none)
			{
				target.SetLocaleIdBi((short)bidiLocale);
			}
		}
	}

	/// <summary>
	/// A missing val leaves HighlightColor unchanged.
	/// </summary>
	private void ReadHighlight(XmlReader reader, CharacterFormat format)
	{
		string value = reader.GetAttribute("val", attributeNames["val"]);
		if (value == null)
		{
			return;
		}
		// ToLower makes the "auto" check case-insensitive; every other value goes to ParseColor.
		if (value.ToLower() == "auto")
		{
			format.HighlightColor = Color.Gold;
			return;
		}
		format.HighlightColor = ParseColor(value);
	}
}
