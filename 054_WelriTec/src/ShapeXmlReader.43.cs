/*
 * Reads character typography settings from XML attributes into a CharacterFormat: ligatures,
 * number form, number spacing and stylistic sets. Each reader takes one attribute from the current
 * element, compares it with fixed strings from ClipboardData.b, and sets the matching enumeration
 * value; when the attribute is absent or unmatched, the format is left unchanged. The ligature and
 * stylistic-set lookups share string-to-index dictionaries held in static AlignmentLookup fields,
 * which are built on first use and reused by every instance. ResolveFont turns the format's bold,
 * italic, underline and strikeout settings into a FontStyle and records the resulting font once in
 * the document's used-font collection.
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
	/// Maps the attribute's text to an index through the cached dictionary, then maps the index to
	/// a LigatureType. For example, a string stored under index 3 yields DefaultContextual; a
	/// string not in the dictionary returns before the switch.
	/// </summary>
	private void ReadLigatures(XmlReader reader, CharacterFormat format)
	{
		int num = 16;
		// Both the local name and the namespace come from ClipboardData.b with key num;
		// XmlReader.GetAttribute returns null when the element lacks that attribute.
		string value = reader.GetAttribute(ClipboardData.b("", num), ClipboardData.b("", num));
		if (value == null)
		{
			return;
		}
		// The dictionary is built only while the static field is still null, so later calls skip
		// its construction; its 16 keys must stay distinct, because Dictionary.Add throws on a
		// duplicate.
		if (AlignmentLookup.vzj == null)
		{
			Dictionary<string, int> dictionary = new Dictionary<string, int>(16);
			dictionary.Add(ClipboardData.b("", num), 0);
			dictionary.Add(ClipboardData.b("", num), 1);
			dictionary.Add(ClipboardData.b("", num), 2);
			dictionary.Add(ClipboardData.b("", num), 3);
			dictionary.Add(ClipboardData.b("", num), 4);
			dictionary.Add(ClipboardData.b("", num), 5);
			dictionary.Add(ClipboardData.b("", num), 6);
			dictionary.Add(ClipboardData.b("", num), 7);
			dictionary.Add(ClipboardData.b("", num), 8);
			dictionary.Add(ClipboardData.b("", num), 9);
			dictionary.Add(ClipboardData.b("", num), 10);
			dictionary.Add(ClipboardData.b("", num), 11);
			dictionary.Add(ClipboardData.b("", num), 12);
			dictionary.Add(ClipboardData.b("", num), 13);
			dictionary.Add(ClipboardData.b("", num), 14);
			dictionary.Add(ClipboardData.b("", num), 15);
			AlignmentLookup.vzj = dictionary;
		}
		int index;
		// Indices 0 to 15 each have one case below, so every string the dictionary matches sets a
		// LigaturesType.
		if (!AlignmentLookup.vzj.TryGetValue(value, out index))
		{
			return;
		}
		switch (index)
		{
		case 0:
			format.LigaturesType = LigatureType.None;
			return;
		case 1:
			format.LigaturesType = LigatureType.Standard;
			return;
		case 2:
			format.LigaturesType = LigatureType.Contextual;
			return;
		case 3:
			format.LigaturesType = LigatureType.DefaultContextual;
			return;
		case 4:
			format.LigaturesType = LigatureType.Historical;
			return;
		case 5:
			format.LigaturesType = LigatureType.DefaultHistorical;
			return;
		case 6:
			format.LigaturesType = LigatureType.ContextualHistorical;
			return;
		case 7:
			format.LigaturesType = LigatureType.DefaultContextualHistorical;
			return;
		case 8:
			format.LigaturesType = LigatureType.Discretional;
			return;
		case 9:
			format.LigaturesType = LigatureType.DefaultDiscretional;
			return;
		case 10:
			format.LigaturesType = LigatureType.ContextualDiscretional;
			return;
		case 11:
			format.LigaturesType = LigatureType.DefaultContextualDiscretional;
			return;
		case 12:
			format.LigaturesType = LigatureType.HistoricalDiscretional;
			return;
		case 13:
			format.LigaturesType = LigatureType.DefaultHistoricalDiscretional;
			return;
		case 14:
			format.LigaturesType = LigatureType.ContextualHistoricalDiscretional;
			return;
		case 15:
			format.LigaturesType = LigatureType.All;
			return;
		}
	}

	/// <summary>
	/// The three comparisons are tried in order and the first match wins; any other value leaves
	/// NumberFormType as it was.
	/// </summary>
	private void ReadNumberForm(XmlReader reader, CharacterFormat format)
	{
		int num = 9;
		string value = reader.GetAttribute(ClipboardData.b("", num), ClipboardData.b("", num));
		if (value == null)
		{
			return;
		}
		if (value == ClipboardData.b("", num))
		{
			format.NumberFormType = NumberFormType.Default;
			return;
		}
		if (value == ClipboardData.b("", num))
		{
			format.NumberFormType = NumberFormType.Lining;
			return;
		}
		if (value == ClipboardData.b("", num))
		{
			format.NumberFormType = NumberFormType.Old;
		}
	}

	/// <summary>
	/// Follows the same first-match rule as ReadNumberForm: a value matching none of the three
	/// strings keeps the current NumberSpaceType.
	/// </summary>
	private void ReadNumberSpacing(XmlReader reader, CharacterFormat format)
	{
		int num = 12;
		string value = reader.GetAttribute(ClipboardData.b("", num), ClipboardData.b("", num));
		if (value == null)
		{
			return;
		}
		if (value == ClipboardData.b("3FCEFGJ32BB1A8C475D03E0DB187C72FB9AC7FFAC46CF3816689E607027E03B7", num))
		{
			format.NumberSpaceType = NumberSpaceType.Default;
			return;
		}
		if (value == ClipboardData.b("CDIIC", num))
		{
			format.NumberSpaceType = NumberSpaceType.Proportional;
			return;
		}
		if (value == ClipboardData.b("", num))
		{
			format.NumberSpaceType = NumberSpaceType.Tabular;
		}
	}

	/// <summary>
	/// Requires a non-null reader and expects to land on an element with a fixed name; any other
	/// element name raises XmlException, and an empty element returns with no change.
	/// </summary>
	private void ReadStylisticSet(XmlReader reader, CharacterFormat format)
	{
		int num = 9;
		if (reader == null)
		{
			throw new Exception(ClipboardData.b("", num));
		}
		// Advances past non-element nodes so that the name check below tests the first element
		// reached.
		while (reader.NodeType != XmlNodeType.Element)
		{
			reader.Read();
		}
		if (reader.LocalName != ClipboardData.b("", num))
		{
			throw new XmlException(ClipboardData.b("", num));
		}
		if (reader.IsEmptyElement)
		{
			return;
		}
		reader.Read();
		SkipWhitespace(reader);
		// Scans child nodes until a node carries the closing name, and leaves the reader
		// positioned on it. Each matching child element overwrites StylisticSetType, so the last
		// one read wins; other elements are skipped.
		while (reader.LocalName != ClipboardData.b("AA", num))
		{
			if (reader.NodeType == XmlNodeType.Element)
			{
				string name = reader.LocalName;
				if (name != null && name == ClipboardData.b("", num))
				{
					string value = reader.GetAttribute(ClipboardData.b("", num), ClipboardData.b("", num));
					format.StylisticSetType = ParseStylisticSet(value);
				}
			}
			reader.Read();
			SkipWhitespace(reader);
		}
	}

	/// <summary>
	/// Returns Default for a null or unrecognised value; otherwise it maps the dictionary index to
	/// a set. For example, index 5 gives StylisticSet05.
	/// </summary>
	private StylisticSetType ParseStylisticSet(string value)
	{
		int num = 15;
		StylisticSetType result = StylisticSetType.Default;
		if (value == null)
		{
			return result;
		}
		// Uses a separate static cache, vzk, with 21 entries covering indices 0 to 20, built on
		// first use like the ligature table.
		if (AlignmentLookup.vzk == null)
		{
			Dictionary<string, int> dictionary = new Dictionary<string, int>(21);
			dictionary.Add(ClipboardData.b("", num), 0);
			dictionary.Add(ClipboardData.b("", num), 1);
			dictionary.Add(ClipboardData.b("", num), 2);
			dictionary.Add(ClipboardData.b("", num), 3);
			dictionary.Add(ClipboardData.b("", num), 4);
			dictionary.Add(ClipboardData.b("", num), 5);
			dictionary.Add(ClipboardData.b("", num), 6);
			dictionary.Add(ClipboardData.b("", num), 7);
			dictionary.Add(ClipboardData.b("", num), 8);
			dictionary.Add(ClipboardData.b("", num), 9);
			dictionary.Add(ClipboardData.b("", num), 10);
			dictionary.Add(ClipboardData.b("", num), 11);
			dictionary.Add(ClipboardData.b("", num), 12);
			dictionary.Add(ClipboardData.b("", num), 13);
			dictionary.Add(ClipboardData.b("", num), 14);
			dictionary.Add(ClipboardData.b("", num), 15);
			dictionary.Add(ClipboardData.b("", num), 16);
			dictionary.Add(ClipboardData.b("", num), 17);
			dictionary.Add(ClipboardData.b("", num), 18);
			dictionary.Add(ClipboardData.b("", num), 19);
			dictionary.Add(ClipboardData.b("", num), 20);
			AlignmentLookup.vzk = dictionary;
		}
		int index;
		if (!AlignmentLookup.vzk.TryGetValue(value, out index))
		{
			return result;
		}
		switch (index)
		{
		case 0:
			result = StylisticSetType.Default;
			break;
		case 1:
			result = StylisticSetType.StylisticSet01;
			break;
		case 2:
			result = StylisticSetType.StylisticSet02;
			break;
		case 3:
			result = StylisticSetType.StylisticSet03;
			break;
		case 4:
			result = StylisticSetType.StylisticSet04;
			break;
		case 5:
			result = StylisticSetType.StylisticSet05;
			break;
		case 6:
			result = StylisticSetType.StylisticSet06;
			break;
		case 7:
			result = StylisticSetType.StylisticSet07;
			break;
		case 8:
			result = StylisticSetType.StylisticSet08;
			break;
		case 9:
			result = StylisticSetType.StylisticSet09;
			break;
		case 10:
			result = StylisticSetType.StylisticSet10;
			break;
		case 11:
			result = StylisticSetType.StylisticSet11;
			break;
		case 12:
			result = StylisticSetType.StylisticSet12;
			break;
		case 13:
			result = StylisticSetType.StylisticSet13;
			break;
		case 14:
			result = StylisticSetType.StylisticSet14;
			break;
		case 15:
			result = StylisticSetType.StylisticSet15;
			break;
		case 16:
			result = StylisticSetType.StylisticSet16;
			break;
		case 17:
			result = StylisticSetType.StylisticSet17;
			break;
		case 18:
			result = StylisticSetType.StylisticSet18;
			break;
		case 19:
			result = StylisticSetType.StylisticSet19;
			break;
		case 20:
			result = StylisticSetType.StylisticSet20;
			break;
		}
		return result;
	}

	private void ResolveFont(CharacterFormat format)
	{
		int num = 14;
		string fontName;
		// The font name is taken only when the format holds a value under key 68; a missing or
		// empty name ends the method before any font is recorded.
		if (format.HasValue(68))
		{
			fontName = format.jt(68);
		}
		else
		{
			fontName = null;
		}
		if (string.IsNullOrEmpty(fontName))
		{
			return;
		}
		// Setting Italic here comes before the style is built, so it affects the style only if
		// HasValue(5) then reports a value.
		if (fontName == ClipboardData.b("73feffff", num))
		{
			format.Italic = true;
		}
		// Each flag is added only when its property is both present and enabled. For example, bold
		// and underline set with no italic or strikeout gives Bold | Underline.
		FontStyle fontStyle = FontStyle.Regular;
		if (format.HasValue(4) && format.Bold)
		{
			fontStyle |= FontStyle.Bold;
		}
		if (format.HasValue(5) && format.Italic)
		{
			fontStyle |= FontStyle.Italic;
		}
		if (format.HasValue(7) && format.UnderlineStyle != UnderlineStyle.None)
		{
			fontStyle |= FontStyle.Underline;
		}
		if (format.HasValue(6) && format.IsStrikeout)
		{
			fontStyle |= FontStyle.Strikeout;
		}
		// The size is always 11 points. The Contains check stops a font that compares equal to one
		// already in the document field's list from being added twice.
		Font font = FontFactory2.pdx(fontName, 11f, fontStyle);
		if (!document.UsedFontNames.Contains(font))
		{
			document.UsedFontNames.Add(font);
		}
	}
}
