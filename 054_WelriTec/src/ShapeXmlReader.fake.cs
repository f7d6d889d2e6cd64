/*
 * Reads section-level page settings from an XML stream into a document's sections.
 * ReadSectionProperties checks the current element and owner, then walks the child nodes. Each
 * child's name is mapped through a lazily built name-to-index table to a handler that updates the
 * Section or its PageSetup. Header and footer references are resolved through RelationshipMap and
 * FindPackageStream and read from a separate part by ReadHeaderFooter. Note settings go to
 * ReadNotePositions and ReadNoteStartNumbers, which write to either the last section's or the
 * document-wide footnote or endnote options, chosen by two flags.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Xml;
using Spire.CompoundFile.Doc;
using WelriTec;
using WelriTec.Interface;

internal partial class ShapeXmlReader : IDisposable
{
	/// <summary>
	/// The reader must be on an element with the expected name and owner must be non-null, or an
	/// exception is thrown; an empty element returns with nothing changed. Handlers receive owner
	/// cast to Section.
	/// </summary>
	private void ReadSectionProperties(XmlReader reader, IDocumentObject owner)
	{
		int key = 5;
		if (reader.LocalName != ClipboardData.b("", key))
		{
			throw new XmlException(ClipboardData.b("", key));
		}
		if (owner == null)
		{
			throw new ArgumentException(ClipboardData.b("", key));
		}
		if (reader.IsEmptyElement)
		{
			return;
		}
		Section section = owner as Section;
		// Moving past the start tag and any whitespace puts the loop on the first child.
		reader.Read();
		SkipWhitespace(reader);
		// The loop stops when the local name equals a fixed name, which an end tag also matches;
		// only Element nodes are dispatched, and all other nodes are just stepped over.
		while (reader.LocalName != ClipboardData.b("", key))
		{
			if (reader.NodeType == XmlNodeType.Element)
			{
				string name = reader.LocalName;
				if (name != null)
				{
					// The table is built once, kept in a static field shared by all calls, and
					// names missing from it are skipped. For example, a child mapped to 3 goes to
					// ReadPageSize.
					if (AlignmentLookup.vzt == null)
					{
						AlignmentLookup.vzt = new Dictionary<string, int>(18)
						{
							{ ClipboardData.b("", key), 0 },
							{ ClipboardData.b("", key), 1 },
							{ ClipboardData.b("", key), 2 },
							{ ClipboardData.b("", key), 3 },
							{ ClipboardData.b("", key), 4 },
							{ ClipboardData.b("", key), 5 },
							{ ClipboardData.b("", key), 6 },
							{ ClipboardData.b("", key), 7 },
							{ ClipboardData.b("", key), 8 },
							{ ClipboardData.b("", key), 9 },
							{ ClipboardData.b("", key), 10 },
							{ ClipboardData.b("", key), 11 },
							{ ClipboardData.b("", key), 12 },
							{ ClipboardData.b("", key), 13 },
							{ ClipboardData.b("", key), 14 },
							{ ClipboardData.b("", key), 15 },
							{ ClipboardData.b("", key), 16 },
							{ ClipboardData.b("", key), 17 }
						};
					}
					int index;
					if (AlignmentLookup.vzt.TryGetValue(name, out index))
					{
						switch (index)
						{
							case 0:
							case 1:
							{
								// The attribute's value is a key into RelationshipMap. The entry's
								// key decides header or footer, and its value names the part to
								// open.
								DictionaryEntry entry = RelationshipMap[reader.GetAttribute(ClipboardData.b("", key))];
								string type = reader.GetAttribute(ClipboardData.b("", key), ClipboardData.b("", key));
								bool isHeader = (string)entry.Key == ClipboardData.b("", key);
								ContentPart part = FindPackageStream(ClipboardData.b("", key), entry.Value.ToString());
								// ClipboardText holds the part name plus a suffix only while
								// ReadHeaderFooter runs and is reset to empty afterward. The
								// headers and footers come from document.LastSection, not from
								// section.
								ClipboardText = string.Concat(entry.Value.ToString(), ClipboardData.b("", key));
								ReadHeaderFooter(document.LastSection.HeadersFooters, part, type, isHeader);
								ClipboardText = string.Empty;
								break;
							}
							case 2:
							{
								string breakType = reader.GetAttribute(ClipboardData.b("", key), ClipboardData.b("", key));
								SetSectionBreak(section, breakType);
								break;
							}
							case 3:
								ReadPageSize(reader, section);
								break;
							case 4:
								ReadPageMargins(reader, section);
								break;
							case 5:
								ReadColumns(reader, section);
								break;
							case 6:
								// The element's presence alone turns the flag on, and no attribute
								// is read.
								section.PageSetup.DifferentFirstPageHeaderFooter = true;
								break;
							case 7:
								ReadPageBorders(reader, section);
								break;
							case 8:
								ReadDocumentGrid(reader, section);
								break;
							case 9:
								ReadVerticalAlignment(reader, section);
								break;
							case 10:
								ReadLineNumbering(reader, section);
								break;
							case 11:
								// Case 11 handles footnotes and case 12 endnotes, and both write
								// to document.LastSection because isSection is true.
								ReadNotePositions(reader, true, true);
								break;
							case 12:
								ReadNotePositions(reader, false, true);
								break;
							case 13:
								ReadTextDirection(reader, (IDocumentObject)section);
								break;
							case 14:
								// When the attribute reads true, the right margin grows by the
								// current fontSize value.
								if (ReadBoolAttribute(reader))
								{
									section.PageSetup.Margins.Right += fontSize;
								}
								break;
							case 15:
								ReadPageNumbering(reader, section);
								break;
							case 16:
								section.PageSetup.Bidi = ReadBoolAttribute(reader);
								break;
							case 17:
								section.ProtectForm = ReadBoolAttribute(reader);
								break;
						}
					}
				}
			}
			reader.Read();
			SkipWhitespace(reader);
		}
	}

	/// <summary>
	/// Picks one of six targets from type and isHeader. A null or unrecognized type leaves target
	/// null, so the opened part is not read.
	/// </summary>
	private void ReadHeaderFooter(HeadersFooters headersFooters, ContentPart part, string type, bool isHeader)
	{
		int key = 12;
		IDocumentObject target = null;
		XmlReader reader = TextFormatHelpers.OpenXmlReader(part.lye());
		if (type != null)
		{
			if (type == ClipboardData.b("", key))
			{
				target = isHeader ? headersFooters.OddHeader : headersFooters.OddFooter;
			}
			else if (type == ClipboardData.b("", key))
			{
				target = isHeader ? headersFooters.FirstPageHeader : headersFooters.FirstPageFooter;
			}
			else if (type == ClipboardData.b("", key))
			{
				target = isHeader ? headersFooters.EvenHeader : headersFooters.EvenFooter;
			}
		}
		if (target != null)
		{
			// MoveToContent skips any declaration or whitespace so reading starts at the part's
			// root element.
			reader.MoveToContent();
			ReadDocumentObject2(reader, target);
		}
	}

	/// <summary>
	/// Reads children until a node has the starting element's name again, usually its end tag.
	/// isFootnote picks footnote or endnote options, and isSection picks the last section or the
	/// whole document.
	/// </summary>
	private void ReadNotePositions(XmlReader reader, bool isFootnote, bool isSection)
	{
		int key = 7;
		string elementName = reader.LocalName;
		reader.Read();
		SkipWhitespace(reader);
		while (reader.LocalName != elementName)
		{
			string name = reader.LocalName;
			if (name != null)
			{
				if (name == ClipboardData.b("", key))
				{
					string value = reader.GetAttribute(ClipboardData.b("", key), ClipboardData.b("", key));
					// A missing or empty value leaves the position unchanged. A value whose
					// position belongs to the other note kind is also ignored; for example, the
					// value mapped to PrintAsEndOfSection changes nothing when isFootnote is true.
					if (!string.IsNullOrEmpty(value))
					{
						if (value == ClipboardData.b("", key))
						{
							if (isFootnote)
							{
								if (isSection)
								{
									document.LastSection.FootnoteOptions.Position = FootnotePosition.PrintImmediatelyBeneathText;
								}
								else
								{
									document.FootnoteOptions.Position = FootnotePosition.PrintImmediatelyBeneathText;
								}
							}
						}
						else if (value == ClipboardData.b("", key))
						{
							if (isFootnote)
							{
								if (isSection)
								{
									document.LastSection.FootnoteOptions.Position = FootnotePosition.PrintAtBottomOfPage;
								}
								else
								{
									document.FootnoteOptions.Position = FootnotePosition.PrintAtBottomOfPage;
								}
							}
						}
						else if (value == ClipboardData.b("", key))
						{
							if (!isFootnote)
							{
								if (isSection)
								{
									document.LastSection.EndnoteOptions.Position = FootnotePosition.PrintAsEndOfDocument;
								}
								else
								{
									document.EndnoteOptions.Position = FootnotePosition.PrintAsEndOfDocument;
								}
							}
						}
						else if (value == ClipboardData.b("", key))
						{
							if (!isFootnote)
							{
								if (isSection)
								{
									document.LastSection.EndnoteOptions.Position = FootnotePosition.PrintAsEndOfSection;
								}
								else
								{
									document.EndnoteOptions.Position = FootnotePosition.PrintAsEndOfSection;
								}
							}
						}
					}
				}
				else if (name == ClipboardData.b("", key))
				{
					ApplyNumberFormat(reader, isFootnote, isSection);
				}
				else if (name == ClipboardData.b("", key))
				{
					ReadNoteRestart(reader, isFootnote, isSection);
				}
				else if (name == ClipboardData.b("", key))
				{
					ReadNoteStartNumbers(reader, isFootnote, isSection);
				}
			}
			reader.Read();
			SkipWhitespace(reader);
		}
	}

	/// <summary>
	/// A missing or empty attribute returns early. Otherwise int.Parse converts it, so "3" sets
	/// StartNumber to 3, while non-numeric or out-of-range text throws.
	/// </summary>
	private void ReadNoteStartNumbers(XmlReader reader, bool isFootnote, bool isSection)
	{
		int key = 5;
		string value = reader.GetAttribute(ClipboardData.b("", key), ClipboardData.b("", key));
		if (string.IsNullOrEmpty(value))
		{
			return;
		}
		if (isFootnote)
		{
			if (isSection)
			{
				document.LastSection.FootnoteOptions.StartNumber = int.Parse(value);
			}
			else
			{
				document.FootnoteOptions.StartNumber = int.Parse(value);
			}
		}
		else
		{
			if (isSection)
			{
				document.LastSection.EndnoteOptions.StartNumber = int.Parse(value);
			}
			else
			{
				document.EndnoteOptions.StartNumber = int.Parse(value);
			}
		}
	}
}
