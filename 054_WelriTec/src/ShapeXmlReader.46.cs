/*
 * Reads character formatting from the attributes of the current XML element into a CharacterFormat
 * or LocaleIds object: underline style, font names and theme fonts, script hint, locale
 * identifiers and highlight color. Each reader method looks up attributes by fixed names and
 * writes only the properties whose attributes it finds, so absent attributes leave earlier values
 * in place. Locale strings go through IsValidLocaleId before ParseLocaleId, so only names defined
 * in LocaleIDs are converted. Theme font names are resolved through the document's Themes when
 * they are loaded.
 */
using System;
using WelriTec;
using WelriTec.Documents;
using System.Drawing;
using System.Xml;
using WelriTec.Formatting;
using WelriTec.Collections;
using WelriTec.Fields;
using WelriTec.Tables;

internal partial class ShapeXmlReader : IDisposable
{
	/// <summary>
	/// A missing attribute leaves the current underline style as it is, but a present value that
	/// matches no case resets the style to None rather than keeping the old one.
	/// </summary>
	private void ReadUnderlineStyle(XmlReader reader, CharacterFormat characterFormat)
	{
		string value = reader.GetAttribute(gws.sss.sru, gws.sss.sru);
		if (value == null)
		{
			return;
		}
		switch (value)
		{
		case gws.sss.pfs:
			characterFormat.UnderlineStyle = UnderlineStyle.Single;
			return;
		case gws.sss.riu:
			characterFormat.UnderlineStyle = UnderlineStyle.Words;
			return;
		case gws.sss.gfs:
			characterFormat.UnderlineStyle = UnderlineStyle.Double;
			return;
		case gws.sss.avu:
			characterFormat.UnderlineStyle = UnderlineStyle.Dotted;
			return;
		case gws.sss.ytu:
			characterFormat.UnderlineStyle = UnderlineStyle.Thick;
			return;
		case gws.sss.tqn:
			characterFormat.UnderlineStyle = UnderlineStyle.Dash;
			return;
		case gws.sss.con:
			characterFormat.UnderlineStyle = UnderlineStyle.DotDash;
			return;
		case gws.sss.zin:
			characterFormat.UnderlineStyle = UnderlineStyle.DotDotDash;
			return;
		case gws.sss.dyu:
			characterFormat.UnderlineStyle = UnderlineStyle.Wavy;
			return;
		case gws.sss.kxa:
			characterFormat.UnderlineStyle = UnderlineStyle.DashLong;
			return;
		case gws.sss.blv:
			characterFormat.UnderlineStyle = UnderlineStyle.DottedHeavy;
			return;
		case gws.sss.oda:
			characterFormat.UnderlineStyle = UnderlineStyle.DashHeavy;
			return;
		case gws.sss.ugm:
			characterFormat.UnderlineStyle = UnderlineStyle.DashLongHeavy;
			return;
		case gws.sss.fyu:
			characterFormat.UnderlineStyle = UnderlineStyle.DotDashHeavy;
			return;
		case gws.sss.vdn:
			characterFormat.UnderlineStyle = UnderlineStyle.DotDotDashHeavy;
			return;
		case gws.sss.bbk:
			characterFormat.UnderlineStyle = UnderlineStyle.WavyHeavy;
			return;
		case gws.sss.mxn:
			characterFormat.UnderlineStyle = UnderlineStyle.WavyDouble;
			return;
		}
		characterFormat.UnderlineStyle = UnderlineStyle.None;
	}

	/// <summary>
	/// Walks the attributes by index in document order, so when two attributes write the same
	/// property the later one wins; for example, the plain font case and the ascii theme case both
	/// set FontName. The method leaves the reader positioned on the last attribute, not on the
	/// element.
	/// </summary>
	private void ReadFontProperties(XmlReader reader, CharacterFormat characterFormat)
	{
		int attributeCount = reader.AttributeCount;
		for (int i = 0; i < attributeCount; i++)
		{
			reader.MoveToAttribute(i);
			string text;
			switch (reader.LocalName)
			{
			case gws.sss.lz:
				text = reader.GetAttribute(i);
				// This one attribute feeds both the ASCII font name and the general FontName.
				characterFormat.FontNameAscii = text;
				characterFormat.FontName = text;
				break;
			case gws.sss.woo:
				characterFormat.FontNameFarEast = reader.GetAttribute(i);
				break;
			case gws.sss.obc:
				characterFormat.FontNameBidi = reader.GetAttribute(i);
				break;
			case gws.sss.fbn:
				characterFormat.FontNameNonFarEast = reader.GetAttribute(i);
				break;
			case gws.sss.hk:
			{
				string attribute6 = reader.GetAttribute(i);
				characterFormat.AsciiTheme = attribute6;
				// The theme name is stored even when no Themes are loaded; the resolved font
				// replaces FontName only when the lookup returns a non-empty string.
				if (document.Themes != null)
				{
					string themeFont3 = document.Themes.tne(attribute6);
					if (themeFont3 != string.Empty)
					{
						characterFormat.FontName = themeFont3;
					}
				}
				break;
			}
			case gws.sss.ry:
			{
				string attribute7 = reader.GetAttribute(i);
				characterFormat.HAnsiTheme = attribute7;
				if (document.Themes != null)
				{
					string themeFont2 = document.Themes.tne(attribute7);
					if (themeFont2 != string.Empty)
					{
						characterFormat.FontNameNonFarEast = themeFont2;
					}
				}
				break;
			}
			case gws.sss.cop:
			{
				string attribute5 = reader.GetAttribute(i);
				characterFormat.EastAsiaTheme = attribute5;
				if (document.Themes != null)
				{
					string themeFont = document.Themes.tne(attribute5);
					if (themeFont != string.Empty)
					{
						characterFormat.FontNameFarEast = themeFont;
					}
				}
				break;
			}
			case gws.sss.yea:
			{
				string attribute4 = reader.GetAttribute(i);
				characterFormat.CsTheme = attribute4;
				if (document.Themes != null)
				{
					string text2 = document.Themes.tne(attribute4);
					if (text2 != string.Empty)
					{
						characterFormat.FontNameBidi = text2;
					}
				}
				break;
			}
			case gws.sss.oo:
			{
				string key = reader.GetAttribute(i);
				// Any other value, including an empty one, falls back to IdctHint.Default.
				if (key == gws.sss.lpn)
				{
					characterFormat.IdctHintValue = IdctHint.EastAsia;
				}
				else if (key == gws.sss.yan)
				{
					characterFormat.IdctHintValue = IdctHint.ComplexScript;
				}
				else
				{
					characterFormat.IdctHintValue = IdctHint.Default;
				}
				break;
			}
			}
		}
	}

	private bool IsValidLocaleId(string localeCode)
	{
		// Null or empty is rejected up front. Hyphens become underscores because enum member names
		// cannot contain hyphens, so "en-US" is checked as "en_US". The string overload of
		// Enum.IsDefined matches names exactly, case included.
		if (string.IsNullOrEmpty(localeCode))
		{
			return false;
		}
		return Enum.IsDefined(typeof(LocaleIDs), localeCode.Replace('-', '_'));
	}

	private int ParseLocaleId(string localeCode)
	{
		// Returns -1 for null or empty. Enum.Parse throws on a name it cannot resolve, which is
		// why every caller checks IsValidLocaleId first.
		if (string.IsNullOrEmpty(localeCode))
		{
			return -1;
		}
		return (int)Enum.Parse(typeof(LocaleIDs), localeCode.Replace('-', '_'));
	}

	private void ReadLocaleIds(XmlReader reader, CharacterFormat characterFormat)
	{
		string value = reader.GetAttribute(gws.sss.sss, gws.sss.cof);
		// Each locale property is assigned only when the attribute holds a defined LocaleIDs name.
		// The int result is narrowed to short to fit the property.
		if (IsValidLocaleId(value))
		{
			characterFormat.LocaleIdASCII = (short)ParseLocaleId(value);
		}
		value = reader.GetAttribute(gws.sss.sss, gws.sss.cof);
		if (IsValidLocaleId(value))
		{
			characterFormat.LocaleIdFarEast = (short)ParseLocaleId(value);
		}
		string bidiValue = reader.GetAttribute(gws.sss.sss, gws.sss.cof);
		if (IsValidLocaleId(bidiValue))
		{
			characterFormat.LocaleIdBi = (short)ParseLocaleId(bidiValue);
		}
	}

	private void ReadLocaleSettings(XmlReader reader, LocaleIds localeIds)
	{
		// A missing or undefined code leaves the matching setting on localeIds unchanged; only
		// valid codes are passed to it.
		string value = reader.GetAttribute(gws.sss.sss, gws.sss.wo);
		if (IsValidLocaleId(value))
		{
			localeIds.AlternateLocale((short)ParseLocaleId(value));
		}
		value = reader.GetAttribute(gws.sss.sss, gws.sss.lt);
		if (IsValidLocaleId(value))
		{
			localeIds.FallbackLocale((short)ParseLocaleId(value));
		}
		string defaultValue = reader.GetAttribute(gws.sss.sss, gws.sss.cof);
		if (IsValidLocaleId(defaultValue))
		{
			localeIds.DefaultLocale((short)ParseLocaleId(defaultValue));
		}
	}

	private void ReadHighlightColor(XmlReader reader, CharacterFormat characterFormat)
	{
		string value = reader.GetAttribute(gws.sss.api, gws.sss.api);
		// A missing attribute leaves the highlight color unchanged.
		if (value == null)
		{
			return;
		}
		// The value is lowercased before the comparison, so this match ignores case. It maps
		// straight to Color.Gold, and every other value is handed to ParseColor2.
		if (value.ToLower() == gws.sss.sr)
		{
			characterFormat.HighlightColor = Color.Gold;
			return;
		}
		characterFormat.HighlightColor = ParseColor2(value);
	}
}
