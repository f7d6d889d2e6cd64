/*
 * Turns attribute values from character-formatting XML into CharacterFormat settings for text
 * effects, ligatures, number forms, number spacing and stylistic sets, and records format
 * revisions. Several parsers map a string to an int index through a dictionary kept in
 * ElementIndexTable, then switch on that index to pick an enum member. Each dictionary is built on
 * the first call and reused afterwards. The readers fetch an attribute from the current XmlReader
 * node, using a name and a namespace looked up in attributeNames. ReadStylisticSet and
 * ReadFormatRevision move the reader forward, so callers find it at a later node when they return.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using System.Drawing;
using WelriTec;
using WelriTec.Formatting;
using WelriTec.Documents;

internal partial class DocxReader : IDisposable
{
	/// <summary>
	/// Maps a text-effect attribute value to a TextEffect; null, unknown values and the table's
	/// index 9 all yield TextEffect.None.
	/// </summary>
	private TextEffect ParseTextEffect(string value)
	{
		// The lookup table is shared through a static field and filled only while still null, so
		// later calls skip the ten Add calls.
		if (ElementIndexTable.ភ == null)
		{
			Dictionary<string, int> effects = new Dictionary<string, int>(10);
			effects.Add(BookmarkStart.b("", 13), 0);
			effects.Add(BookmarkStart.b("", 13), 1);
			effects.Add(BookmarkStart.b("", 13), 2);
			effects.Add(BookmarkStart.b("", 13), 3);
			effects.Add(BookmarkStart.b("", 13), 4);
			effects.Add(BookmarkStart.b("", 13), 5);
			effects.Add(BookmarkStart.b("", 13), 6);
			effects.Add(BookmarkStart.b("", 13), 7);
			effects.Add(BookmarkStart.b("", 13), 8);
			effects.Add(BookmarkStart.b("", 13), 9);
			ElementIndexTable.ភ = effects;
		}
		int index;
		if (value != null && ElementIndexTable.ភ.TryGetValue(value, out index))
		{
			// Several indices collapse onto one effect: 0 and 1 give BlinkingBackground, 3 and 4
			// give MarchingBlackAnts, and 5 and 6 give MarchingRedAnts.
			switch (index)
			{
			case 0:
			case 1:
				return TextEffect.BlinkingBackground;
			case 2:
				return TextEffect.LasVegasLights;
			case 3:
			case 4:
				return TextEffect.MarchingBlackAnts;
			case 5:
			case 6:
				return TextEffect.MarchingRedAnts;
			case 7:
				return TextEffect.Shimmer;
			case 8:
				return TextEffect.SparkleText;
			}
		}
		return TextEffect.None;
	}

	/// <summary>
	/// Reads one attribute from the current element and sets LigaturesType from it; when the
	/// attribute is missing or its value is not in the table, the format keeps the LigaturesType it
	/// already had.
	/// </summary>
	private void ReadLigatures(XmlReader reader, CharacterFormat format)
	{
		string attribute = reader.GetAttribute(BookmarkStart.b("", 4), attributeNames[BookmarkStart.b("", 4)]);
		// Same lazy pattern as ParseTextEffect: the sixteen-entry table is created once and then
		// shared.
		if (ElementIndexTable.ម == null)
		{
			ElementIndexTable.ម = new Dictionary<string, int>(16)
			{
				{
					BookmarkStart.b("", 4),
					0
				},
				{
					BookmarkStart.b("", 4),
					1
				},
				{
					BookmarkStart.b("", 4),
					2
				},
				{
					BookmarkStart.b("", 4),
					3
				},
				{
					BookmarkStart.b("", 4),
					4
				},
				{
					BookmarkStart.b("", 4),
					5
				},
				{
					BookmarkStart.b("", 4),
					6
				},
				{
					BookmarkStart.b("", 4),
					7
				},
				{
					BookmarkStart.b("", 4),
					8
				},
				{
					BookmarkStart.b("", 4),
					9
				},
				{
					BookmarkStart.b("", 4),
					10
				},
				{
					BookmarkStart.b("", 4),
					11
				},
				{
					BookmarkStart.b("", 4),
					12
				},
				{
					BookmarkStart.b("", 4),
					13
				},
				{
					BookmarkStart.b("", 4),
					14
				},
				{
					BookmarkStart.b("", 4),
					15
				}
			};
		}
		int value;
		if (attribute != null && ElementIndexTable.ម.TryGetValue(attribute, out value))
		{
			// Each index from 0 to 15 sets a distinct LigatureType in table order, so adding a
			// value means adding both a dictionary entry and a case with the same number.
			switch (value)
			{
			case 0:
				format.LigaturesType = LigatureType.None;
				break;
			case 1:
				format.LigaturesType = LigatureType.Standard;
				break;
			case 2:
				format.LigaturesType = LigatureType.Contextual;
				break;
			case 3:
				format.LigaturesType = LigatureType.DefaultContextual;
				break;
			case 4:
				format.LigaturesType = LigatureType.Historical;
				break;
			case 5:
				format.LigaturesType = LigatureType.DefaultHistorical;
				break;
			case 6:
				format.LigaturesType = LigatureType.ContextualHistorical;
				break;
			case 7:
				format.LigaturesType = LigatureType.DefaultContextualHistorical;
				break;
			case 8:
				format.LigaturesType = LigatureType.Discretional;
				break;
			case 9:
				format.LigaturesType = LigatureType.DefaultDiscretional;
				break;
			case 10:
				format.LigaturesType = LigatureType.ContextualDiscretional;
				break;
			case 11:
				format.LigaturesType = LigatureType.DefaultContextualDiscretional;
				break;
			case 12:
				format.LigaturesType = LigatureType.HistoricalDiscretional;
				break;
			case 13:
				format.LigaturesType = LigatureType.DefaultHistoricalDiscretional;
				break;
			case 14:
				format.LigaturesType = LigatureType.ContextualHistoricalDiscretional;
				break;
			case 15:
				format.LigaturesType = LigatureType.All;
				break;
			}
		}
	}

	/// <summary>
	/// Sets NumberFormType only when the attribute equals one of three compared strings; otherwise
	/// the format is left unchanged.
	/// </summary>
	private void ReadNumberForm(XmlReader reader, CharacterFormat format)
	{
		string attribute = reader.GetAttribute(BookmarkStart.b("", 10), attributeNames[BookmarkStart.b("", 10)]);
		if (attribute != null)
		{
			if (attribute == BookmarkStart.b("", 10))
			{
				format.NumberFormType = NumberFormType.Default;
			}
			else if (attribute == BookmarkStart.b("", 10))
			{
				format.NumberFormType = NumberFormType.Lining;
			}
			else if (attribute == BookmarkStart.b("", 10))
			{
				format.NumberFormType = NumberFormType.Old;
			}
		}
	}

	/// <summary>
	/// Works like ReadNumberForm but for NumberSpaceType; the comparisons run in order and the
	/// first match wins.
	/// </summary>
	private void ReadNumberSpacing(XmlReader reader, CharacterFormat format)
	{
		string attribute = reader.GetAttribute(BookmarkStart.b("", 18), attributeNames[BookmarkStart.b("", 18)]);
		if (attribute != null)
		{
			if (attribute == BookmarkStart.b("", 18))
			{
				format.NumberSpaceType = NumberSpaceType.Default;
			}
			else if (attribute == BookmarkStart.b("", 18))
			{
				format.NumberSpaceType = NumberSpaceType.Proportional;
			}
			else if (attribute == BookmarkStart.b("", 18))
			{
				format.NumberSpaceType = NumberSpaceType.Tabular;
			}
		}
	}

	/// <summary>
	/// Reads a container element and applies each matching child's attribute through
	/// ParseStylisticSet, so when several children match, the last one read decides
	/// StylisticSetType.
	/// </summary>
	private void ReadStylisticSet(XmlReader reader, CharacterFormat format)
	{
		if (reader == null)
		{
			throw new Exception(BookmarkStart.b("", 16));
		}
		// Skips non-element nodes such as whitespace or comments so that the name check below
		// looks at the first element.
		while (reader.NodeType != XmlNodeType.Element)
		{
			reader.Read();
		}
		if (reader.LocalName != BookmarkStart.b("", 16))
		{
			throw new XmlException(BookmarkStart.b("", 16));
		}
		// A self-closing container has no children, so returning here leaves the format untouched
		// and the reader on that element.
		if (reader.IsEmptyElement)
		{
			return;
		}
		reader.Read();
		SkipWhitespace(reader);
		// Loops until the reader reaches a node with the container's local name, such as its end
		// tag; each pass advances by one node and then skips whitespace.
		while (reader.LocalName != BookmarkStart.b("", 16))
		{
			if (reader.NodeType == XmlNodeType.Element && reader.LocalName == BookmarkStart.b("", 16))
			{
				string attribute = reader.GetAttribute(BookmarkStart.b("", 16), attributeNames[BookmarkStart.b("", 16)]);
				format.StylisticSetType = ParseStylisticSet(attribute);
			}
			reader.Read();
			SkipWhitespace(reader);
		}
	}

	/// <summary>
	/// Starts from Default so that null or unlisted values return Default; index 0 also maps to
	/// Default, and indices 1 to 20 map to StylisticSet01 through StylisticSet20.
	/// </summary>
	private StylisticSetType ParseStylisticSet(string value)
	{
		StylisticSetType result = StylisticSetType.Default;
		if (ElementIndexTable.យ == null)
		{
			ElementIndexTable.យ = new Dictionary<string, int>(21)
			{
				{
					BookmarkStart.b("", 12),
					0
				},
				{
					BookmarkStart.b("", 12),
					1
				},
				{
					BookmarkStart.b("", 12),
					2
				},
				{
					BookmarkStart.b("", 12),
					3
				},
				{
					BookmarkStart.b("", 12),
					4
				},
				{
					BookmarkStart.b("", 12),
					5
				},
				{
					BookmarkStart.b("", 12),
					6
				},
				{
					BookmarkStart.b("", 12),
					7
				},
				{
					BookmarkStart.b("", 12),
					8
				},
				{
					BookmarkStart.b("", 12),
					9
				},
				{
					BookmarkStart.b("", 12),
					10
				},
				{
					BookmarkStart.b("", 12),
					11
				},
				{
					BookmarkStart.b("", 12),
					12
				},
				{
					BookmarkStart.b("", 12),
					13
				},
				{
					BookmarkStart.b("", 12),
					14
				},
				{
					BookmarkStart.b("", 12),
					15
				},
				{
					BookmarkStart.b("", 12),
					16
				},
				{
					BookmarkStart.b("", 12),
					17
				},
				{
					BookmarkStart.b("", 12),
					18
				},
				{
					BookmarkStart.b("", 12),
					19
				},
				{
					BookmarkStart.b("", 12),
					20
				}
			};
		}
		int index;
		if (value != null && ElementIndexTable.យ.TryGetValue(value, out index))
		{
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
		}
		return result;
	}

	/// <summary>
	/// Uses the string stored under property key 230 as a font name; when none is stored, or it is
	/// empty, nothing happens.
	/// </summary>
	private void ApplyFontStyle(CharacterFormat format)
	{
		string text = format.HasValue(230) ? (string)format.GetPropertyValue(230) : null;
		if (string.IsNullOrEmpty(text))
		{
			return;
		}
		// A match here sets Italic before the style flags are gathered, so the Italic check below
		// also picks it up.
		if (text == BookmarkStart.b("", 17))
		{
			format.Italic = true;
		}
		// Each flag counts only when its property key is present as well as its value being set;
		// for example, Bold under key 60 plus a non-None underline under key 140 gives Bold |
		// Underline.
		FontStyle fontStyle = FontStyle.Regular;
		if (format.HasValue(60) && format.Bold)
		{
			fontStyle |= FontStyle.Bold;
		}
		if (format.HasValue(70) && format.Italic)
		{
			fontStyle |= FontStyle.Italic;
		}
		if (format.HasValue(140) && format.UnderlineStyle != UnderlineStyle.None)
		{
			fontStyle |= FontStyle.Underline;
		}
		if (format.HasValue(80) && format.IsStrikeout)
		{
			fontStyle |= FontStyle.Strikeout;
		}
		// The font is built at a fixed 11-point size and added to UsedFontNames only if Contains
		// does not already find it.
		Font item = FontFactory.CreateFont(text, 11f, fontStyle);
		if (!document.UsedFontNames.Contains(item))
		{
			document.UsedFontNames.Add(item);
		}
	}

	private void ApplyFormatBase(FormatBase format, short key, bool value)
	{
	}

	/// <summary>
	/// Marks the format as changed and attaches a FormatRevisionInfo holding a fresh
	/// CharacterFormat plus two attribute values, the second converted to a DateTime.
	/// </summary>
	private void ReadFormatRevision(XmlReader reader, CharacterFormat format)
	{
		string attribute = reader.GetAttribute(BookmarkStart.b("", 15), attributeNames[BookmarkStart.b("", 15)]);
		DateTime kot = XmlDateConverter.ToDateTime(reader.GetAttribute(BookmarkStart.b("", 15), attributeNames[BookmarkStart.b("", 15)]));
		format.IsChangedFormat = true;
		CharacterFormat characterFormat = new CharacterFormat(document);
		FormatRevisionInfo formatRevision = new FormatRevisionInfo(characterFormat, attribute, kot);
		format.FormatRevision = formatRevision;
		// For an empty element the revision's format stays blank; otherwise the child content is
		// read into characterFormat, not into format, so those child properties fill the
		// revision's format rather than the current one.
		if (reader.IsEmptyElement)
		{
			return;
		}
		reader.Read();
		SkipWhitespace(reader);
		ReadCharacterFormat(reader, characterFormat);
	}
}
