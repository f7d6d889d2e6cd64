/*
 * Walks the child tokens of an RTF element and turns each one into document content, routing it by
 * a keyword lookup to paragraph, list, content, field, nested-section, section-format or
 * formatting writers. Before each token is dispatched, PrepareSection picks the container that
 * receives it. For body-level tokens it may append a new section to the target document, either
 * cloned from the top of the reader's state stack or taken from the current section info, and it
 * moves the reader's pending paragraphs into that section's body. The section info comes from a
 * style lookup on the reader's last text, with a fallback to a default entry of the reader's
 * section list. A static flag raised by one keyword makes later new sections start on a new page.
 */
using System;
using System.Collections.Generic;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Fields;

internal class RtfSectionHandler
{
	/// <summary>
	/// Only ever set to true, by dispatch index 14, and read in PrepareSection; being static, it is
	/// shared by every reader and call.
	/// </summary>
	private static bool forceNewPage;

	/// <summary>
	/// Token names that IsBodyContentToken treats as body-level content, found by a linear search.
	/// </summary>
	private static readonly string[] BodyTokenNames = new string[]
	{
		"", "", "", "", "", "", "", "", "", "",
		"", "", "", "", "", "", "", "", ""
	};

	private RtfSectionHandler()
	{
	}

	internal static void InsertSection(RtfDocumentReader reader, string endName, DocumentObject owner)
	{
		InsertSectionCore(reader, endName, owner, null);
	}

	/// <summary>
	/// Reads sibling tokens until endName closes the element. Each token becomes the reader's
	/// current token as a subtree, and the section state and owner are refreshed before dispatch.
	/// Tokens that no handler claims are skipped so the cursor moves past them.
	/// </summary>
	internal static void InsertSectionCore(RtfDocumentReader reader, string endName, DocumentObject owner, Bookmark2 bookmark)
	{
		NodeCursor cursor = reader.CurrentToken;
		while (cursor.MoveToNext(endName))
		{
			reader.CurrentToken = cursor.ReadSubtree("", "");
			SectionInfo sectionInfo = GetCurrentSectionState(reader);
			// The returned owner replaces the parameter for this token and the following ones, so
			// later tokens can land in a section body created for an earlier token.
			owner = PrepareSection(reader, sectionInfo, owner);
			if (!ProcessToken(reader, owner, bookmark, sectionInfo))
			{
				// Skipping keeps an unclaimed token's children from being read as separate
				// content.
				cursor.Skip();
			}
		}
	}

	internal static bool TryAttachSection(RtfDocumentReader reader, DocumentObject owner, SectionInfo sectionInfo)
	{
		return ProcessToken(reader, owner, null, sectionInfo);
	}

	/// <summary>
	/// The formatted-object inserter gets the first try, and the keyword table is consulted only if
	/// it declines. Unnamed or unknown tokens return false, so the caller skips them.
	/// </summary>
	private static bool ProcessToken(RtfDocumentReader reader, DocumentObject owner, Bookmark2 bookmark, SectionInfo sectionInfo)
	{
		NodeCursor cursor = reader.CurrentToken;
		if (RtfDocumentReader.InsertFormattedObject(reader, owner, null, null))
		{
			return true;
		}
		string name = cursor.GetName();
		if (name == null)
		{
			return false;
		}
		// Built lazily on first use and kept in a shared static, so later calls reuse the same
		// table.
		if (KeywordTables.TokenTable108 == null)
		{
			KeywordTables.TokenTable108 = new Dictionary<string, int>(15)
			{
				{ "", 0 },
				{ "", 1 },
				{ "", 2 },
				{ "", 3 },
				{ "", 4 },
				{ "", 5 },
				{ "", 6 },
				{ "", 7 },
				{ "", 8 },
				{ "", 9 },
				{ "", 10 },
				{ "", 11 },
				{ "", 12 },
				{ "", 13 },
				{ "", 14 }
			};
		}
		int index;
		if (!KeywordTables.TokenTable108.TryGetValue(name, out index))
		{
			return false;
		}
		switch (index)
		{
		case 0:
		case 1:
			ParagraphWriter.WriteParagraph(reader, cursor.GetName(), owner);
			return true;
		case 2:
			ListStyleImporter.ImportListStyle(reader, owner, null);
			return true;
		case 3:
			ContentWriter.WriteContentWithBookmark(reader, owner, bookmark);
			return true;
		case 4:
		case 5:
		case 6:
		case 7:
		case 8:
		case 9:
		case 10:
			// Seven indices share the field builder, and its own result decides whether the token
			// counts as handled.
			return FieldBuilder2.InsertTocSection(reader, owner, sectionInfo);
		case 11:
			// Nested elements are read recursively with the same loop and owner, but without a
			// bookmark.
			InsertSection(reader, "", owner);
			return true;
		case 12:
			SectionWriter.WriteSection(reader, sectionInfo);
			return true;
		case 13:
			RtfSectionFormatter.Apply(reader, owner, null, null);
			return true;
		case 14:
			forceNewPage = true;
			return true;
		default:
			return false;
		}
	}

	/// <summary>
	/// Returns the container for the next token. For non-body tokens, or a non-Body owner, the
	/// owner is kept and pending paragraphs without an owner are attached to it; a null owner is
	/// returned as is. Table cells, text boxes and headers/footers also keep their owner.
	/// </summary>
	internal static DocumentObject PrepareSection(RtfDocumentReader reader, SectionInfo sectionInfo, DocumentObject owner)
	{
		if (!IsBodyContentToken(reader) || (owner != null && !(owner is Body)))
		{
			if (owner == null)
			{
				return owner;
			}
			foreach (Paragraph paragraph in reader.Paragraphs)
			{
				if (paragraph.Owner == null)
				{
					owner.AppendChild(paragraph);
				}
			}
			return owner;
		}

		if (owner is TableCell || owner is TextBox || owner is HeaderFooter)
		{
			return owner;
		}

		Section section = reader.TargetDocument.LastSection;
		bool startsNewSection = IsNewSection(reader, sectionInfo);
		// A section is added after a row end, inside a header part, when a new section starts by
		// style, or when the document has no sections yet.
		bool addSection = reader.HasRowEnd || reader.IsHeaderPart || startsNewSection || reader.TargetDocument.Sections.Count == 0;

		if (addSection || (owner == null && reader.StateStack.Count == 0))
		{
			// With saved state, the new section clones the stacked section and takes the current
			// section's properties, then gets the stacked section's column layout reapplied on
			// top.
			if (reader.StateStack.Count != 0)
			{
				Section saved = (Section)reader.StateStack.Peek();
				section = saved.Clone();
				sectionInfo.Section.SectPr.CopyTo(section.SectPr);
				CopyColumnLayout((SectionFormat)saved.SectPr.Clone(), section.SectPr);
				reader.TargetDocument.Sections.Add(section);
			}
			else if (addSection)
			{
				section = sectionInfo.Section;
				reader.TargetDocument.Sections.Add(section);
			}

			// The deep search for the first section always finds one here, because an empty
			// document forces addSection and one of the branches above adds a section.
			Section firstSection = (Section)reader.TargetDocument.GetChildElements(DocumentObjectType.Section, true)[0];
			// A new-page break is set only when a new section starts and the flag is raised, and
			// then only if no list info is pending or the first section already has content.
			if (startsNewSection
				&& (reader.ListInfo == null || reader.ListInfo.IsEmpty() || firstSection.Body.ChildObjects.Count != 0)
				&& forceNewPage)
			{
				section.SectPr.SetBreakCode(SectionBreakType.NewPage);
			}

			// Refreshes the current font name and hidden flag from the style of the last text;
			// IsNewSection compares against these on the next token.
			LabeledItem style = reader.StyleTable.Lookup(reader.LastText, null, reader.IsFieldResult, true);
			if (!(style is SectionStyleItem))
			{
				DocumentNode node = (DocumentNode)style;
				reader.CurrentFontName = node != null ? node.GetStyleName() : "";
				reader.IsHidden = reader.LastText != "" && node != null && node is BreakRecord && CommonHelper.IsNotNullOrEmpty(node.GetStyleName());
			}
		}

		InheritPageSetup(reader.TargetDocument);
		reader.HasRowEnd = false;
		reader.IsHeaderPart = false;
		// Paragraphs already in this body stay where they are. The pending list is then emptied,
		// and the body becomes the new owner.
		foreach (Paragraph paragraph in reader.Paragraphs)
		{
			if (paragraph.ParentObject != section.Body)
			{
				section.Body.AppendChild(paragraph);
			}
		}
		reader.Paragraphs.Clear();
		return section.Body;
	}

	private static void CopyColumnLayout(SectionFormat source, SectionFormat target)
	{
		// A source with zero columns leaves the target untouched, including its break code.
		if (source.GetColumnCount() == 0)
		{
			return;
		}
		target.SetColumnCount(source.GetColumnCount());
		target.SetBreakCode(source.GetBreakCode());
		target.SetColumnSpacing(source.GetColumnSpacing());
		target.SetLineBetween(source.GetLineBetween());
		target.SetEqualColumnWidth(source.GetEqualColumnWidth());
	}

	/// <summary>
	/// Only a last section with no break inherits settings: it copies the page size and all four
	/// margins from the section before it. A lone section keeps its own settings.
	/// </summary>
	private static void InheritPageSetup(Document document)
	{
		PageSetup pageSetup = document.LastSection.PageSetup;
		if (document.LastSection.BreakCode != SectionBreakType.NoBreak)
		{
			return;
		}
		if (document.Sections.Count > 1)
		{
			PageSetup previous = ((Section)document.LastSection.PreviousSibling).PageSetup;
			pageSetup.PageSize = previous.PageSize;
			pageSetup.Margins.Top = previous.Margins.Top;
			pageSetup.Margins.Bottom = previous.Margins.Bottom;
			pageSetup.Margins.Left = previous.Margins.Left;
			pageSetup.Margins.Right = previous.Margins.Right;
		}
	}

	/// <summary>
	/// Returns false unless the last text has a named style that is not a section style. A changed
	/// non-null current name, the hidden flag, or no previous entry returns true. Differing section
	/// properties also return true. Otherwise a break record decides with its own section-break
	/// test.
	/// </summary>
	private static bool IsNewSection(RtfDocumentReader reader, SectionInfo sectionInfo)
	{
		SectionInfo previous = null;
		LabeledItem style = reader.StyleTable.Lookup(reader.LastText, null, reader.IsFieldResult, true);
		if (!(style is SectionStyleItem))
		{
			previous = GetSectionByName(reader, reader.SectionList, reader.CurrentFontName);
		}

		bool hasStyleName = style != null && !(style is SectionStyleItem) && CommonHelper.IsNotNullOrEmpty(((DocumentNode)style).GetStyleName());
		bool nameChanged = sectionInfo.Title != reader.CurrentFontName && reader.CurrentFontName != null;

		if (!hasStyleName)
		{
			return false;
		}
		if (nameChanged || reader.IsHidden || previous == null)
		{
			return true;
		}
		if (!sectionInfo.Section.SectPr.Equals(previous.Section.SectPr))
		{
			return true;
		}
		if (!(style is BreakRecord))
		{
			return false;
		}
		return ((BreakRecord)style).IsSectionBreak();
	}

	/// <summary>
	/// A token counts as body-level if it carries a bookmark start, if its name and value match a
	/// fixed pair, or if its name is listed in BodyTokenNames.
	/// </summary>
	private static bool IsBodyContentToken(RtfDocumentReader reader)
	{
		NodeCursor cursor = reader.CurrentToken;
		string name = cursor.GetName();
		string value = cursor.GetValue();
		if (DocumentFormatHelper.HasBookmarkStart(cursor))
		{
			return true;
		}
		if (value == "" && name == "")
		{
			return true;
		}
		return Array.IndexOf(BodyTokenNames, name) >= 0;
	}

	private static void AdjustMargins(RtfDocumentReader reader, SectionInfo sectionInfo, Section section)
	{
		// Adds the section style's start distance to the top margin and its end distance to the
		// bottom margin, skipping whichever is missing. A name that does not resolve to a section
		// style changes nothing.
		SectionStyleItem style = reader.StyleTable.Lookup(sectionInfo.Name, null, reader.IsFieldResult, true) as SectionStyleItem;
		if (style == null)
		{
			return;
		}
		if (style.Start != null)
		{
			section.SectPr.GetMargins().Top = section.SectPr.GetMargins().Top + style.Start.GetDistance();
		}
		if (style.End != null)
		{
			section.SectPr.GetMargins().Bottom = section.SectPr.GetMargins().Bottom + style.End.GetDistance();
		}
	}

	/// <summary>
	/// A section-style match goes straight to the list's default entry. Otherwise the style's name,
	/// or the current font name when no style is found, is resolved through GetSectionByName.
	/// </summary>
	internal static SectionInfo GetCurrentSectionState(RtfDocumentReader reader)
	{
		LabeledItem style = reader.StyleTable.Lookup(reader.LastText, null, reader.IsFieldResult, true);
		if (style is SectionStyleItem)
		{
			return reader.SectionList.Find("");
		}
		DocumentNode node = (DocumentNode)style;
		string name = node != null ? node.GetStyleName() : reader.CurrentFontName;
		return GetSectionByName(reader, reader.SectionList, name);
	}

	/// <summary>
	/// When the name is not found, returns whatever the lookup of the list's fixed default key
	/// gives.
	/// </summary>
	internal static SectionInfo GetSectionByName(RtfDocumentReader reader, NamedItemList sections, string name)
	{
		SectionInfo sectionInfo = sections.Find(name);
		if (sectionInfo != null)
		{
			return sectionInfo;
		}
		return sections.Find("");
	}
}
