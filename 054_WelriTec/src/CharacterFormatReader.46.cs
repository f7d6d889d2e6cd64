/*
 * Reads character and paragraph formatting from XML into the document model. Locale attributes are
 * converted to LocaleIDs values and stored only when the result is not x_none, and a highlight
 * attribute becomes a Color. ReadParagraphFormat walks a paragraph-properties element child by
 * child, maps each child's local name to an index through a dictionary cached in
 * LookupTables.ahub, and passes that child to a property setter or a helper reader. Unrecognised
 * children are kept as raw nodes in XmlProps2010, and the reader is left at the closing element or
 * at end of stream.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.Xml;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Formatting;
using WelriTec.Interface;

internal partial class CharacterFormatReader : IDisposable
{
	/// <summary>
	/// Reads three locale attributes from the current element into the ASCII, far-east and
	/// bidirectional locale slots of the format. An attribute that is missing or empty, or whose
	/// AlignmentFormatter.abjh result is x_none, leaves its slot unchanged, so earlier values
	/// survive.
	/// </summary>
	private void ReadCharacterLocale(XmlReader reader, CharacterFormat format)
	{
		string mwVal = reader.GetAttribute(BookmarkStart.b("\x1059A\x105CF\x105CF\x1058B\x10594\x1059C" +
			"\x105B3\x105A9\x1059C", 14), namespaceUris[BookmarkStart.b("\x1059A\x105CF\x105CF\x1058B\x10594\x105" +
			"9C\x105B3\x105A9\x1059C", 14)]);
		if (!string.IsNullOrEmpty(mwVal))
		{
			LocaleIDs ascii = AlignmentFormatter.abjh(mwVal);
			if (ascii != LocaleIDs.x_none)
				format.LocaleIdASCII = (short)ascii;
		}

		string mwLang1 = reader.GetAttribute(BookmarkStart.b("\x1059A\x105CF\x105CF\x1058B\x10594\x1059C" +
			"\x105B3\x105A9\x1059C", 14), namespaceUris[BookmarkStart.b("\x1059A\x105CF\x105CF\x1058B\x10594\x105" +
			"9C\x105B3\x105A9\x1059C", 14)]);
		if (!string.IsNullOrEmpty(mwLang1))
		{
			LocaleIDs farEast = AlignmentFormatter.abjh(mwLang1);
			if (farEast != LocaleIDs.x_none)
				format.LocaleIdFarEast = (short)farEast;
		}

		string mwLangBidi = reader.GetAttribute
			(BookmarkStart.b("\x1059A\x105CF\x105CF\x1058B\x10594\x1059C\x105B3\x105A9\x1059C", 14), namespaceUris
			[BookmarkStart.b("\x1059A\x105CF\x105CF\x1058B\x10594\x1059C\x105B3\x105A9\x1059C", 14)]);
		// The bidirectional check returns early instead of nesting, but it has the same effect as
		// the two blocks above: no value, or x_none, means no change.
		if (string.IsNullOrEmpty(mwLangBidi))
			return;
		LocaleIDs mwBidi = AlignmentFormatter.abjh(mwLangBidi);
		if (mwBidi == LocaleIDs.x_none)
			return;

		format.LocaleIdBi = (short)mwBidi;
	}

	/// <summary>
	/// Works the same way as ReadCharacterLocale, but hands each converted locale to the setter
	/// (lpl, lpo, lpm in that order) instead of writing CharacterFormat properties, so any format
	/// type that LocaleFormatSetter wraps can reuse it.
	/// </summary>
	private void ReadLocaleIds(XmlReader reader, LocaleFormatSetter setter)
	{
		string mwVal = reader.GetAttribute(BookmarkStart.b("\x1059A\x105CF\x105CF\x1058B\x10594\x1059C" +
			"\x105B3\x105A9\x1059C", 18), namespaceUris[BookmarkStart.b("\x1059A\x105CF\x105CF\x1058B\x10594\x105" +
			"9C\x105B3\x105A9\x1059C", 18)]);
		if (!string.IsNullOrEmpty(mwVal))
		{
			LocaleIDs ascii = AlignmentFormatter.abjh(mwVal);
			if (ascii != LocaleIDs.x_none)
				setter.lpl((short)ascii);
		}

		string mwLang1 = reader.GetAttribute(BookmarkStart.b("\x1059A\x105CF\x105CF\x1058B\x10594\x1059C" +
			"\x105B3\x105A9\x1059C", 18), namespaceUris[BookmarkStart.b("\x1059A\x105CF\x105CF\x1058B\x10594\x105" +
			"9C\x105B3\x105A9\x1059C", 18)]);
		if (!string.IsNullOrEmpty(mwLang1))
		{
			LocaleIDs farEast = AlignmentFormatter.abjh(mwLang1);
			if (farEast != LocaleIDs.x_none)
				setter.lpo((short)farEast);
		}

		string mwLangBidi = reader.GetAttribute(BookmarkStart.b("\x1059A\x105CF\x105CF\x1058B\x10594\x1059C" +
			"\x105B3\x105A9\x1059C", 18), namespaceUris[BookmarkStart.b("\x1059A\x105CF\x105CF\x1058B\x10594\x105" +
			"9C\x105B3\x105A9\x1059C", 18)]);
		if (string.IsNullOrEmpty(mwLangBidi))
			return;
		LocaleIDs mwBidi = AlignmentFormatter.abjh(mwLangBidi);
		if (mwBidi == LocaleIDs.x_none)
			return;

		setter.lpm((short)mwBidi);
	}

	/// <summary>
	/// A missing attribute leaves HighlightColor unchanged, and one special name maps to
	/// Color.Gold. Any other value is handed to ParseColor.
	/// </summary>
	private void ReadHighlightColor(XmlReader reader, CharacterFormat format)
	{
		string mwVal = reader.GetAttribute(BookmarkStart.b("\x1059A\x105CF\x105CF\x1058B\x10594\x1059C" +
			"\x105B3\x105A9\x1059C", 4), namespaceUris[BookmarkStart.b("\x1059A\x105CF\x105CF\x1058B\x10594\x105" +
			"9C\x105B3\x105A9\x1059C", 4)]);
		if (mwVal == null)
			return;
		// ToLower makes the special-name match case-insensitive under the current culture's casing
		// rules.
		if (mwVal.ToLower() == BookmarkStart.b("\x1059A\x105CF\x105CF\x1058B\x10594\x1059C" +
			"\x105B3\x105A9\x1059C", 4))
		{
			format.HighlightColor = Color.Gold;
			return;
		}
		format.HighlightColor = ParseColor(mwVal);
	}

	/// <summary>
	/// Reads one paragraph-properties element into format. The reader must be on a start element
	/// with one of the two accepted local names, or an XmlException is thrown, and a null format
	/// throws ArgumentException. An empty element returns at once without moving the reader.
	/// </summary>
	private void ReadParagraphFormat(XmlReader reader, ParagraphFormat format)
	{
		if (reader.LocalName != BookmarkStart.b("\x1059A\x105CF\x105CF\x1058B\x10594\x1059C" +
			"\x105B3\x105A9\x1059C", 3) && reader.LocalName != BookmarkStart.b("", 3))
			throw new XmlException(BookmarkStart.b("\x1059A\x105CF\x105CF\x1058B\x10594\x1059C\x105B3\x10" +
				"5A9\x1059C", 3));
		if (format == null)
			throw new ArgumentException(BookmarkStart.b("", 3));
		if (reader.IsEmptyElement)
			return;

		// The start element's local name is saved because the loop below stops on the first node
		// with that same name, which is normally its end tag.
		string mwElement = reader.LocalName;
		reader.Read();
		SkipWhitespace(reader);
		// A nested element with this name that comes first is read recursively into the same
		// format before the other children, then stepped past.
		if (reader.LocalName == BookmarkStart.b("", 3) && reader.NodeType == XmlNodeType.Element)
		{
			ReadParagraphFormat(reader, format);
			reader.Read();
			SkipWhitespace(reader);
		}

		// Each pass handles one node. Non-element nodes are skipped with a single Read, and
		// element nodes are dispatched by name and then stepped past unless the handler already
		// advanced.
		while (reader.LocalName != mwElement && !reader.EOF)
		{
			bool mwAdvanced = false;
			if (reader.NodeType == XmlNodeType.Element)
			{
				string mwName = reader.LocalName;
				int mwIndex = -1;
				if (mwName != null)
				{
					// The name-to-index table is built once on first use and then shared through
					// the static LookupTables.ahub for all later calls. The indices 0 to 32 are
					// the case labels of the switch below.
					if (LookupTables.ahub == null)
					{
						Dictionary<string, int> mwTable = new Dictionary<string, int>(33);
						mwTable.Add(BookmarkStart.b("", 3), 0);
						mwTable.Add(BookmarkStart.b("", 3), 1);
						mwTable.Add(BookmarkStart.b("", 3), 2);
						mwTable.Add(BookmarkStart.b("", 3), 3);
						mwTable.Add(BookmarkStart.b("", 3), 4);
						mwTable.Add(BookmarkStart.b("", 3), 5);
						mwTable.Add(BookmarkStart.b("", 3), 6);
						mwTable.Add(BookmarkStart.b("", 3), 7);
						mwTable.Add(BookmarkStart.b("", 3), 8);
						mwTable.Add(BookmarkStart.b("", 3), 9);
						mwTable.Add(BookmarkStart.b("", 3), 10);
						mwTable.Add(BookmarkStart.b("", 3), 11);
						mwTable.Add(BookmarkStart.b("", 3), 12);
						mwTable.Add(BookmarkStart.b("", 3), 13);
						mwTable.Add(BookmarkStart.b("", 3), 14);
						mwTable.Add(BookmarkStart.b("", 3), 15);
						mwTable.Add(BookmarkStart.b("", 3), 16);
						mwTable.Add(BookmarkStart.b("", 3), 17);
						mwTable.Add(BookmarkStart.b("", 3), 18);
						mwTable.Add(BookmarkStart.b("", 3), 19);
						mwTable.Add(BookmarkStart.b("", 3), 20);
						mwTable.Add(BookmarkStart.b("", 3), 21);
						mwTable.Add(BookmarkStart.b("", 3), 22);
						mwTable.Add(BookmarkStart.b("", 3), 23);
						mwTable.Add(BookmarkStart.b("", 3), 24);
						mwTable.Add(BookmarkStart.b("", 3), 25);
						mwTable.Add(BookmarkStart.b("", 3), 26);
						mwTable.Add(BookmarkStart.b("", 3), 27);
						mwTable.Add(BookmarkStart.b("", 3), 28);
						mwTable.Add(BookmarkStart.b("", 3), 29);
						mwTable.Add(BookmarkStart.b("", 3), 30);
						mwTable.Add(BookmarkStart.b("", 3), 31);
						mwTable.Add(BookmarkStart.b("", 3), 32);
						LookupTables.ahub = mwTable;
					}
					// A name not in the table gets -1 and falls to the default branch.
					if (!LookupTables.ahub.TryGetValue(mwName, out mwIndex))
						mwIndex = -1;
				}

				switch (mwIndex)
				{
					case 0:
						// Block content is read into the current last section, and AddSection is
						// called afterwards.
						ReadBlock(reader, document.LastSection);
						document.AddSection();
						break;
					// Applies a paragraph style by id. A missing or empty id, an id absent from
					// DocumentStyleIds after trimming, or a lookup that is not an IParagraphStyle
					// ends this case without changes.
					case 1:
					{
						string mwStyleId = reader.GetAttribute(BookmarkStart.b("", 3), namespaceUris[BookmarkStart.b("", 3)]);
						if (string.IsNullOrEmpty(mwStyleId))
							break;
						mwStyleId = mwStyleId.Trim();
						if (!DocumentStyleIds().ContainsKey(mwStyleId))
							break;
						IParagraphStyle mwStyle = document.Styles.cjx(DocumentStyleIds()[mwStyleId], mwStyleId,
							StyleType.ParagraphStyle) as IParagraphStyle;
						if (mwStyle == null)
							break;
						Paragraph mwParagraph = format.OwnerBase as Paragraph;
						// A paragraph whose format has not been changed gets the whole style
						// through adnv. Otherwise only the style's paragraph format is applied as
						// the base, and the style's doc id is recorded under attribute 1000 in
						// both cases.
						if (mwParagraph != null && !mwParagraph.Format.IsChangedFormat)
							mwParagraph.adnv(mwStyle);
						else
							format.ApplyBase(mwStyle.ParagraphFormat);
						format.SetAttr(1000, (mwStyle as Style).StyleDocId);
						break;
					}
					case 2:
						ReadParagraphProperties(reader, format);
						break;
					case 3:
					{
						Paragraph mwParagraph = format.OwnerBase as Paragraph;
						if (mwParagraph != null)
						{
							CharacterFormat ownerCharFormat = mwParagraph.BreakCharacterFormat;
							ReadRunProperties(reader, ownerCharFormat);
						}
						break;
					}
					case 4:
						ReadParagraphRevision(reader, format);
						break;
					case 5:
						format.PageBreakBefore = ShouldSkipElement(reader);
						break;
					case 6:
						format.KeepLines = ShouldSkipElement(reader);
						break;
					case 7:
						format.OverflowPunc = ShouldSkipElement(reader);
						break;
					case 8:
					{
						string mwLevel = reader.GetAttribute(BookmarkStart.b("", 3), namespaceUris[BookmarkStart.b("", 3)]);
						if (mwLevel == null)
							break;
						// Parsed with the invariant culture, so a non-integer value throws
						// FormatException. For example "3" becomes (OutlineLevel)3, while "-1" or
						// "12" fall outside 0..9 and become Body.
						int level = int.Parse(mwLevel, NumberStyles.Integer, CultureInfo.InvariantCulture);
						if (level < 0 || level > 9)
							format.OutlineLevel = OutlineLevel.Body;
						else
							format.OutlineLevel = (OutlineLevel)level;
						break;
					}
					case 9:
						format.KeepFollow = ShouldSkipElement(reader);
						break;
					case 10:
						ParseAlignment(reader, format);
						break;
					case 11:
						ParseIndent(reader, format);
						break;
					case 12:
					{
						string mwDivId = reader.GetAttribute(BookmarkStart.b("", 3), namespaceUris[BookmarkStart.b("", 3)]);
						if (!string.IsNullOrEmpty(mwDivId))
							format.DivId = int.Parse(mwDivId);
						break;
					}
					case 13:
						ParseSpacing(reader, format);
						break;
					case 14:
						ParseShading(reader, format);
						break;
					case 15:
						format.IsBidi = ShouldSkipElement(reader);
						break;
					case 16:
						format.IsWidowControl = ShouldSkipElement(reader);
						break;
					case 17:
						format.AutoSpaceDE = ShouldSkipElement(reader);
						break;
					case 18:
						format.AutoSpaceDN = ShouldSkipElement(reader);
						break;
					case 19:
						format.AdjustRightIndent = ShouldSkipElement(reader);
						break;
					case 20:
						format.SnapToGrid = ShouldSkipElement(reader);
						break;
					case 21:
					{
						string sbChildText = reader.GetAttribute(BookmarkStart.b("\x1059A\x105CF\x105CF\x1058B\x10594\x1059C\x1059" +
							"3\x105A9\x1059C", 3), namespaceUris[BookmarkStart.b("\x1059A\x105CF\x105CF\x1058B\x10594\x1059C\x10" +
							"5B3\x105A9\x1059C", 3)]);
						format.TextAlignment = ParseTextAlignment(sbChildText);
						break;
					}
					case 22:
					{
						// For a style owner, borders are read into the ParagraphStyle's own
						// paragraph borders. If the owner is an IStyle but not a ParagraphStyle,
						// the return leaves the whole method, not just this case.
						if (format.OwnerBase is IStyle && !reader.IsEmptyElement)
						{
							ParagraphStyle ps = format.OwnerBase as ParagraphStyle;
							if (ps == null)
								return;
							Borders mwOwnerBorders = ps.ParagraphFormat.Borders;
							if (mwOwnerBorders != null)
								ReadBorders(reader, mwOwnerBorders);
						}
						else
						{
							ReadParagraphBorders(reader, format.OwnerBase as IDocumentObject);
						}
						break;
					}
					case 23:
						ReadListProperties(reader, format);
						break;
					case 24:
					{
						string id = reader.GetAttribute(BookmarkStart.b("", 3), namespaceUris[BookmarkStart.b("", 3)]);
						// An empty or missing attribute means contextual spacing is on. Otherwise
						// IsTableOptionName decides.
						if (string.IsNullOrEmpty(id))
							format.IsContextualSpacing = true;
						else
							format.IsContextualSpacing = IsTableOptionName(id);
						break;
					}
					case 25:
						ReadParagraphSubElement(reader, format);
						break;
					// This recognised element is ignored, and the Read after the switch steps past
					// it.
					case 26:
						break;
					case 27:
						format.MirrorIndents = ShouldSkipElement(reader);
						break;
					case 28:
						format.SuppressAutoHyphens = ShouldSkipElement(reader);
						break;
					case 29:
						format.WordWrap = ShouldSkipElement(reader);
						break;
					case 30:
						format.TopLinePunctuation = ShouldSkipElement(reader);
						break;
					case 31:
						format.SuppressLineNumbers = ShouldSkipElement(reader);
						break;
					case 32:
						format.FrameSuppressOverlap = ShouldSkipElement(reader);
						break;
					default:
						// Other named elements are captured whole into XmlProps2010. mwAdvanced
						// skips the trailing Read for this element, and every other case relies on
						// that Read to move on.
						if (reader.LocalName != string.Empty && reader.LocalName != BookmarkStart.b("", 3))
						{
							format.XmlProps2010.Add(ReadNodeToStream(reader));
							mwAdvanced = true;
						}
						break;
				}

				if (!mwAdvanced)
					reader.Read();
			}
			else
			{
				reader.Read();
			}
			SkipWhitespace(reader);
		}
	}

	/// <summary>
	/// Passes the same reader and format to the frame layout, frame position, frame size and
	/// drop-cap readers, one after another in that order.
	/// </summary>
	private void ReadParagraphProperties(XmlReader reader, ParagraphFormat format)
	{
		ReadFrameLayout(reader, format);
		ReadFramePosition(reader, format);
		ReadFrameSize(reader, format);
		ReadDropCap(reader, format);
	}
}
