/*
 * Reads the section-properties block of a Word document and applies each setting to a Section,
 * including the header and footer parts it references. ReadContent dispatches each child element,
 * through a lazily built name-to-index table, to specialised readers or direct setters.
 * ReadSectionRevision records a tracked format change. It then sets the instance flag
 * inHeaderFooter and re-enters ReadContent, so nested settings go into the revision's former
 * properties instead of the live ones. ReadHeaderFooter opens a second XmlReader over a referenced
 * part and parses it into the matching header or footer slot. ReadFootnoteOptions handles note
 * position and numbering at section or document level. Every EnterNamespace call is paired with a
 * PopNamespace call.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Xml;
using WelriTec;
using WelriTec.Interface;

internal partial class DocxReader : IDisposable
{
	/// <summary>
	/// Expects the reader on the section element; an empty element leaves the section unchanged,
	/// and a mismatched name or null owner throws before anything is read.
	/// </summary>
	private void ReadContent(XmlReader reader, IDocumentObject owner)
	{
		int num = 0;
		if (reader.LocalName != BookmarkStart.b("", num))
		{
			throw new XmlException(BookmarkStart.b("", num));
		}
		if (owner == null)
		{
			throw new ArgumentException(BookmarkStart.b("", num));
		}
		if (reader.IsEmptyElement)
		{
			return;
		}
		reader.Read();
		SkipWhitespace(reader);
		// While the flag is set, the revision's former properties get the writes, so the revision
		// object must already be attached to owner (see ReadSectionRevision).
		SectionProperties sectionProperties;
		if (inHeaderFooter)
		{
			sectionProperties = (owner as Section).SectPr.FormatRevision.GetAttributes() as SectionProperties;
		}
		else
		{
			sectionProperties = (owner as Section).SectPr;
		}
		// Loops until it reaches the closing marker or the end of the stream; non-element nodes
		// are stepped over one at a time.
		while (reader.LocalName != BookmarkStart.b("", num) && !reader.EOF)
		{
			if (reader.NodeType != XmlNodeType.Element)
			{
				reader.Read();
				SkipWhitespace(reader);
				continue;
			}
			string localName = reader.LocalName;
			if (localName != null)
			{
				// The table is built once into a static field and shared by all readers. Names not
				// in it are skipped, and the reader advances past them at the bottom of the loop.
				if (LookupTables.ahtk == null)
				{
					Dictionary<string, int> table = new Dictionary<string, int>(19);
					table.Add(BookmarkStart.b("", num), 0);
					table.Add(BookmarkStart.b("", num), 1);
					table.Add(BookmarkStart.b("", num), 2);
					table.Add(BookmarkStart.b("", num), 3);
					table.Add(BookmarkStart.b("", num), 4);
					table.Add(BookmarkStart.b("", num), 5);
					table.Add(BookmarkStart.b("", num), 6);
					table.Add(BookmarkStart.b("", num), 7);
					table.Add(BookmarkStart.b("", num), 8);
					table.Add(BookmarkStart.b("", num), 9);
					table.Add(BookmarkStart.b("", num), 10);
					table.Add(BookmarkStart.b("", num), 11);
					table.Add(BookmarkStart.b("", num), 12);
					table.Add(BookmarkStart.b("", num), 13);
					table.Add(BookmarkStart.b("", num), 14);
					table.Add(BookmarkStart.b("", num), 15);
					table.Add(BookmarkStart.b("", num), 16);
					table.Add(BookmarkStart.b("", num), 17);
					table.Add(BookmarkStart.b("", num), 18);
					LookupTables.ahtk = table;
				}
				int index;
				if (LookupTables.ahtk.TryGetValue(localName, out index))
				{
					switch (index)
					{
					case 0:
					case 1:
					{
						// Resolves the element through Entries by one attribute. The entry key
						// decides header versus footer, and the entry value names the package
						// part.
						DictionaryEntry entry = Entries[reader.GetAttribute(BookmarkStart.b("", num))];
						string relationId = reader.GetAttribute(BookmarkStart.b("", num), namespaceUris[BookmarkStart.b("", num)]);
						bool isHeader = (string)entry.Key == BookmarkStart.b("", num);
						DocumentPart part = FindPackagePart(BookmarkStart.b("", num), entry.Value.ToString());
						// ValuePrefix stays set only while the part is parsed and is cleared
						// afterwards, so later content sees an empty prefix.
						ValuePrefix = string.Concat(entry.Value.ToString(), BookmarkStart.b("", num)).Replace(BookmarkStart.b("", num), string.Empty);
						// Writes into the document's last section, not into owner.
						ReadHeaderFooter(document.LastSection.HeadersFooters, part, relationId, isHeader);
						ValuePrefix = string.Empty;
						break;
					}
					case 2:
					{
						string breakType = reader.GetAttribute(BookmarkStart.b("", num), namespaceUris[BookmarkStart.b("", num)]);
						ApplySectionBreak(owner as Section, breakType);
						break;
					}
					case 3:
						ReadPageSetup(reader, owner as Section);
						break;
					case 4:
						ReadPageMargins(reader, owner as Section);
						break;
					case 5:
						ReadSection(reader, owner as Section);
						break;
					case 6:
						sectionProperties.SetNoEndnote(true);
						break;
					case 7:
						ReadPageBorders(reader, owner as Section);
						break;
					case 8:
						ReadDocGrid(reader, owner as Section);
						break;
					case 9:
						ReadPageAlignment(reader, owner as Section);
						break;
					case 10:
						ReadLineNumbering(reader, owner as Section);
						break;
					case 11:
						// Cases 11 and 12 share one reader. The flag picks footnote (true) or
						// endnote (false), and both write at section level.
						ReadFootnoteOptions(reader, true, true);
						break;
					case 12:
						ReadFootnoteOptions(reader, false, true);
						break;
					case 13:
						ReadTextDirection(reader, (owner as Section));
						break;
					case 14:
						sectionProperties.SetDifferentFirstPage(ReadToggleValue(reader));
						break;
					case 15:
						ReadPageNumberStyle(reader, owner as Section);
						break;
					case 16:
						sectionProperties.SetBidi(ReadToggleValue(reader));
						break;
					case 17:
						// The toggle is stored negated: a true value read here sets protect-form
						// to false.
						sectionProperties.SetProtectForm(!ReadToggleValue(reader));
						break;
					case 18:
						ReadSectionRevision(reader, owner as Section);
						break;
					}
				}
			}
			reader.Read();
			SkipWhitespace(reader);
		}
	}

	/// <summary>
	/// An empty element records no revision. Otherwise the author and date attributes become a
	/// tracked format change on the section.
	/// </summary>
	private void ReadSectionRevision(XmlReader reader, Section section)
	{
		int num = 15;
		if (reader.IsEmptyElement)
		{
			return;
		}
		string author = reader.GetAttribute(BookmarkStart.b("", num), namespaceUris[BookmarkStart.b("", num)]);
		DateTime dateTime = ValueConverter.adfb(reader.GetAttribute(BookmarkStart.b("", num), namespaceUris[BookmarkStart.b("", num)]));
		// Snapshots the section's current properties as the former state before the change flag
		// and revision are set.
		SectionProperties formerProperties = new SectionProperties(section);
		section.SectPr.IsChangedFormat = true;
		section.SectPr.FormatRevision = new FormatRevision2(formerProperties, author, dateTime);
		reader.Read();
		SkipWhitespace(reader);
		// ReadContent reads FormatRevision, so the assignment above must come first. The flag is
		// cleared afterwards so later settings go to the live properties again.
		if (reader.LocalName == BookmarkStart.b("", num))
		{
			inHeaderFooter = true;
			ReadContent(reader, section);
			inHeaderFooter = false;
		}
	}

	/// <summary>
	/// type selects the slot. Two specific values choose the first-page or even-page header or
	/// footer, and any other value, including null, chooses the odd one.
	/// </summary>
	private void ReadHeaderFooter(HeadersFooters headersFooters, DocumentPart part, string type, bool isHeader)
	{
		int num = 16;
		IDocumentObject target = null;
		// Uses a separate reader over the part's content. The main reader keeps its position in
		// the section element.
		XmlReader partReader = DocumentIoHelpers.CreateXmlReader(part.fbr());
		EnterNamespace(partReader, BookmarkStart.b("", num));
		if (type == BookmarkStart.b("", num))
		{
			if (isHeader)
			{
				target = headersFooters.FirstPageHeader;
			}
			else
			{
				target = headersFooters.FirstPageFooter;
			}
		}
		else if (type == BookmarkStart.b("", num))
		{
			if (isHeader)
			{
				target = headersFooters.EvenHeader;
			}
			else
			{
				target = headersFooters.EvenFooter;
			}
		}
		else if (isHeader)
		{
			target = headersFooters.OddHeader;
		}
		else
		{
			target = headersFooters.OddFooter;
		}
		// A slot that returns null is not parsed, but the namespace is still popped so the stack
		// stays balanced.
		if (target != null)
		{
			// MoveToContent moves past any declaration or whitespace to the part's root element
			// before parsing.
			partReader.MoveToContent();
			ParseElement(partReader, target);
		}
		PopNamespace();
	}

	/// <summary>
	/// When inSection is false, sectionProperties stays null and every write goes to the
	/// document-wide FootnoteOptions or EndnoteOptions.
	/// </summary>
	private void ReadFootnoteOptions(XmlReader reader, bool isFootnote, bool inSection)
	{
		int num = 8;
		if (reader.IsEmptyElement)
		{
			return;
		}
		EnterNamespace(reader, BookmarkStart.b("", num));
		// The starting element's name is kept, so the loop ends at its matching end tag.
		string elementName = reader.LocalName;
		reader.Read();
		SkipWhitespace(reader);
		SectionProperties sectionProperties;
		if (!inSection)
		{
			sectionProperties = null;
		}
		else if (inHeaderFooter)
		{
			sectionProperties = document.LastSection.SectPr.FormatRevision.GetAttributes() as SectionProperties;
		}
		else
		{
			sectionProperties = document.LastSection.SectPr;
		}
		while (reader.LocalName != elementName)
		{
			if (reader.NodeType != XmlNodeType.Element)
			{
				reader.Read();
				SkipWhitespace(reader);
				continue;
			}
			string localName = reader.LocalName;
			if (localName != null)
			{
				if (localName == BookmarkStart.b("", num))
				{
					string position = reader.GetAttribute(BookmarkStart.b("", num), namespaceUris[BookmarkStart.b("", num)]);
					// A missing or empty value changes nothing, and so does a value that matches
					// none of the four checked values.
					if (!string.IsNullOrEmpty(position))
					{
						// The first two recognised values apply only to footnotes; for endnotes
						// they are ignored. The last two apply to both note kinds.
						if (position == BookmarkStart.b("", num))
						{
							if (isFootnote)
							{
								if (inSection)
								{
									sectionProperties.GetFootnoteOptions().azm(FootnotePosition.PrintImmediatelyBeneathText);
								}
								else
								{
									document.FootnoteOptions.azm(FootnotePosition.PrintImmediatelyBeneathText);
								}
							}
						}
						else if (position == BookmarkStart.b("", num))
						{
							if (isFootnote)
							{
								if (inSection)
								{
									sectionProperties.GetFootnoteOptions().azm(FootnotePosition.PrintAtBottomOfPage);
								}
								else
								{
									document.FootnoteOptions.azm(FootnotePosition.PrintAtBottomOfPage);
								}
							}
						}
						else if (position == BookmarkStart.b("", num))
						{
							if (isFootnote)
							{
								if (inSection)
								{
									sectionProperties.GetFootnoteOptions().azm(FootnotePosition.PrintAsEndOfDocument);
								}
								else
								{
									document.FootnoteOptions.azm(FootnotePosition.PrintAsEndOfDocument);
								}
							}
							else if (inSection)
							{
								sectionProperties.GetEndnoteOptions().azm(FootnotePosition.PrintAsEndOfDocument);
							}
							else
							{
								document.EndnoteOptions.azm(FootnotePosition.PrintAsEndOfDocument);
							}
						}
						else if (position == BookmarkStart.b("", num))
						{
							if (isFootnote)
							{
								if (inSection)
								{
									sectionProperties.GetFootnoteOptions().azm(FootnotePosition.PrintAsEndOfSection);
								}
								else
								{
									document.FootnoteOptions.azm(FootnotePosition.PrintAsEndOfSection);
								}
							}
							else if (inSection)
							{
								sectionProperties.GetEndnoteOptions().azm(FootnotePosition.PrintAsEndOfSection);
							}
							else
							{
								document.EndnoteOptions.azm(FootnotePosition.PrintAsEndOfSection);
							}
						}
					}
				}
				else if (localName == BookmarkStart.b("", num))
				{
					// The remaining children are passed on with the same footnote and section
					// flags, so they write to the same target as the position setting.
					ReadNoteProperties(reader, isFootnote, inSection);
				}
				else if (localName == BookmarkStart.b("", num))
				{
					ReadFootnoteRestart(reader, isFootnote, inSection);
				}
				else if (localName == BookmarkStart.b("", num))
				{
					ApplyNoteOptions(reader, isFootnote, inSection);
				}
			}
			reader.Read();
			SkipWhitespace(reader);
		}
		PopNamespace();
	}
}
