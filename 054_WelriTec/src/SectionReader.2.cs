/*
 * Reads the child elements of an ODT container into a WelriTec document, one child at a time, and
 * decides which section body each piece of content goes into. ApplySectionWithOptions walks the
 * children up to an end element. For each child it resolves the active SectionInfo with
 * GetCurrentSection, lets PrepareSection pick or create the target body, then hands the element to
 * TryHandleElement. PrepareSection also drains the reader's buffered paragraphs into the chosen
 * body, and it reads the static pageBreakPending flag that TryHandleElement sets.
 */
using System.Collections.Generic;

internal class SectionReader
{
	/// <summary>
	/// Static, so one value is shared by every reader and every call. Case 14 of TryHandleElement
	/// sets it and PrepareSection reads it to force a NewPage break; nothing shown here resets it.
	/// </summary>
	private static bool pageBreakPending;

	private SectionReader() {
	}

	internal static void ApplySection(OdtDocumentReader reader, string endName, WelriTec.DocumentObject parent) {
		ApplySectionWithOptions(reader, endName, parent, (RecordList)null);
	}

	/// <summary>
	/// The parent parameter is reassigned on every pass, so each later child is read into whatever
	/// body the last PrepareSection returned. Children that TryHandleElement rejects are skipped
	/// with cursor.Skip(), so an unknown element never stalls the loop.
	/// </summary>
	internal static void ApplySectionWithOptions(OdtDocumentReader reader, string endName, WelriTec.DocumentObject parent, RecordList records) {
		BookmarkCursor cursor = reader.GetCurrentCursor();
		while (cursor.MoveToNextChild(endName)) {
			// TryHandleElement and PrepareSection read the reader's current cursor, so it must
			// point at the child before either runs.
			reader.SetCurrentCursor(cursor.CreateChildCursor(WelriTec.BookmarkStart.b("", 12), WelriTec.BookmarkStart.b("", 12)));
			SectionInfo section = GetCurrentSection(reader);
			parent = PrepareSection(reader, section, parent);
			if (!TryHandleElement(reader, parent, records, section)) {
				cursor.Skip();
			}
		}
	}

	internal static bool TryHandleSection(OdtDocumentReader reader, WelriTec.DocumentObject parent, SectionInfo section) {
		return TryHandleElement(reader, parent, (RecordList)null, section);
	}

	private static bool TryHandleElement(OdtDocumentReader reader, WelriTec.DocumentObject parent, RecordList records, SectionInfo section) {
		BookmarkCursor cursor = reader.GetCurrentCursor();
		// The generic element reader gets first claim; the name table below handles only what it
		// rejects.
		if (OdtDocumentReader.ReadElement(reader, parent, (WelriTec.Formatting.CharacterFormat)null, (WelriTec.Documents.Style)null)) {
			return true;
		}
		string name = cursor.GetLocalName();
		if (name == null) {
			return false;
		}
		// The table is built once on first use and cached in LookupTables for all later calls.
		// Dictionary.Add throws if two keys are equal, so the 15 names must stay distinct.
		if (LookupTables.SectionElementTypes == null) {
			Dictionary<string, int> types = new Dictionary<string, int>(15);
			types.Add(WelriTec.BookmarkStart.b("", 18), 0);
			types.Add(WelriTec.BookmarkStart.b("", 18), 1);
			types.Add(WelriTec.BookmarkStart.b("", 18), 2);
			types.Add(WelriTec.BookmarkStart.b("", 18), 3);
			types.Add(WelriTec.BookmarkStart.b("", 18), 4);
			types.Add(WelriTec.BookmarkStart.b("", 18), 5);
			types.Add(WelriTec.BookmarkStart.b("", 18), 6);
			types.Add(WelriTec.BookmarkStart.b("", 18), 7);
			types.Add(WelriTec.BookmarkStart.b("", 18), 8);
			types.Add(WelriTec.BookmarkStart.b("", 18), 9);
			types.Add(WelriTec.BookmarkStart.b("", 18), 10);
			types.Add(WelriTec.BookmarkStart.b("", 18), 11);
			types.Add(WelriTec.BookmarkStart.b("", 18), 12);
			types.Add(WelriTec.BookmarkStart.b("", 18), 13);
			types.Add(WelriTec.BookmarkStart.b("", 18), 14);
			LookupTables.SectionElementTypes = types;
		}
		int type;
		// A name missing from the table returns false, and ApplySectionWithOptions then skips the
		// element.
		if (!LookupTables.SectionElementTypes.TryGetValue(name, out type)) {
			return false;
		}
		switch (type) {
			case 0:
			case 1:
				ParagraphFormatter.ReadParagraph(reader, cursor.GetLocalName(), parent);
				return true;
			case 2:
				ListReader.ReadList(reader, parent, null);
				return true;
			case 3:
				TableReader.ReadTable(reader, parent, records);
				return true;
			case 4:
			case 5:
			case 6:
			case 7:
			case 8:
			case 9:
			case 10:
				return SectionBreakHandler.HandleBreak(reader, parent, section);
			case 11:
				// Recurses through ApplySection, which reads the nested children into the same
				// parent until its own end element.
				ApplySection(reader, WelriTec.BookmarkStart.b("", 18), parent);
				return true;
			case 12:
				SectionContentReader.ReadContent(reader, section);
				return true;
			case 13:
				StyleApplier.ApplyStyle(reader, parent, (WelriTec.Formatting.CharacterFormat)null, (WelriTec.Documents.Style)null);
				return true;
			case 14:
				// Only records the request; the break is applied the next time PrepareSection
				// starts a required new section.
				pageBreakPending = true;
				return true;
			default:
				return false;
		}
	}

	internal static WelriTec.DocumentObject PrepareSection(OdtDocumentReader reader, SectionInfo section, WelriTec.DocumentObject parent) {
		// A non-section element, or a parent that is not a Body, keeps its parent. Only paragraphs
		// that have no owner yet are attached to it. When the parent is null, the buffered
		// paragraphs stay unattached.
		if (!IsSectionElement(reader) || (parent != null && !(parent is WelriTec.Body))) {
			if (parent == null) {
				return parent;
			}
			foreach (WelriTec.Documents.Paragraph paragraph in reader.GetParagraphs()) {
				if (paragraph.Owner == null) {
					parent.AddChild(paragraph);
				}
			}
			return parent;
		}

		// Content inside table cells, text boxes and headers or footers stays in that container
		// and never opens a document section.
		if (parent is WelriTec.TableCell || parent is WelriTec.Fields.TextBox || parent is WelriTec.HeaderFooter) {
			return parent;
		}

		WelriTec.Section target = reader.GetDocument().LastSection;
		bool required = IsNewSectionRequired(reader, section);
		// A document with no sections always starts one, so Sections is non-empty after this block
		// and the [0] lookup below cannot run past the end.
		bool startNew = reader.GetIsInTextBox() || reader.GetIsInHeader() || required || reader.GetDocument().Sections.Count == 0;

		// With a null parent, an empty nesting stack and no reason to start a new section, target
		// stays the document's last section.
		if (startNew || (parent == null && reader.GetNestingStack().Count == 0)) {
			if (reader.GetNestingStack().Count != 0) {
				WelriTec.Section outer = (WelriTec.Section)reader.GetNestingStack().Peek();
				target = outer.Clone();
				// The outer clone takes the inner section's properties, and then the outer column
				// settings are written back over them. Nested content therefore keeps the outer
				// section's columns.
				section.GetSection().SectPr.CopyTo(target.SectPr);
				CopyColumnSettings((SectionProperties)outer.SectPr.Clone(), target.SectPr);
				reader.GetDocument().Sections.Add(target);
			} else if (startNew) {
				target = section.GetSection();
				reader.GetDocument().Sections.Add(target);
			}

			WelriTec.Section first = (WelriTec.Section)reader.GetDocument().GetChildElements(WelriTec.Documents.DocumentObjectType.Section, true)[0];
			// The pending break is skipped only when an import context exists, is not appending
			// and the first section's body is still empty. This avoids a page break before any
			// content in a fresh import.
			if (required
				&& (reader.GetImportContext() == null || reader.GetImportContext().IsAppending() || first.Body.ChildObjects.Count != 0)
				&& pageBreakPending) {
				target.SectPr.SetBreakType(WelriTec.Documents.SectionBreakType.NewPage);
			}

			ContentElement element = reader.GetStyleRegistry().FindStyle(reader.GetCurrentStyleName(), (string)null, reader.GetIsInSection(), true);
			if (!(element is PageLayoutStyle)) {
				// The cast throws if the style found is a ContentElement that is neither a
				// PageLayoutStyle nor a SectionMarker.
				SectionMarker marker = (SectionMarker)element;
				reader.SetPendingAlignment((marker != null) ? marker.GetMasterPageName() : WelriTec.BookmarkStart.b("", 0));
				// Text-box mode turns on only for a named style whose marker is a FormatBase with
				// a non-empty master page name.
				reader.SetIsInTextBox(reader.GetCurrentStyleName() != WelriTec.BookmarkStart.b("", 0)
					&& marker != null
					&& marker is FormatBase
					&& StringHelper.HasText(marker.GetMasterPageName()));
			}
		}

		InheritPageSetup(reader.GetDocument());
		reader.SetIsInParagraph(false);
		reader.SetIsInHeader(false);
		foreach (WelriTec.Documents.Paragraph paragraph in reader.GetParagraphs()) {
			// Paragraphs already in the target body are not added again; the buffer is then
			// cleared so the next call starts empty.
			if (paragraph.ParentObject != target.Body) {
				target.Body.AddChild(paragraph);
			}
		}
		reader.GetParagraphs().Clear();
		return target.Body;
	}

	private static void CopyColumnSettings(SectionProperties source, SectionProperties target) {
		// A column count of zero means the source defines no columns, so the target's column
		// settings are left as they are.
		if (source.GetColumnCount() == 0) {
			return;
		}
		target.SetColumnCount(source.GetColumnCount());
		target.SetColumnSpacing(source.GetColumnSpacing());
		target.SetEqualWidth(source.GetEqualWidth());
		target.SetLineBetween(source.GetLineBetween());
		target.SetColumns(source.GetColumns());
	}

	/// <summary>
	/// Page size and the four margins are copied from the previous section only when the last
	/// section has NoBreak and a previous section exists. Other page-setup values are not copied.
	/// </summary>
	private static void InheritPageSetup(WelriTec.Document document) {
		WelriTec.PageSetup pageSetup = document.LastSection.PageSetup;
		if (document.LastSection.BreakCode != WelriTec.Documents.SectionBreakType.NoBreak) {
			return;
		}
		if (document.Sections.Count <= 1) {
			return;
		}
		WelriTec.PageSetup previous = ((WelriTec.Section)document.LastSection.PreviousSibling).PageSetup;
		pageSetup.PageSize = previous.PageSize;
		pageSetup.Margins.Top = previous.Margins.Top;
		pageSetup.Margins.Bottom = previous.Margins.Bottom;
		pageSetup.Margins.Left = previous.Margins.Left;
		pageSetup.Margins.Right = previous.Margins.Right;
	}

	/// <summary>
	/// Checks run in this order: no master page name gives false; a changed pending name, footer
	/// mode or no matching section gives true; different section properties give true; otherwise
	/// the FormatBase page-break flag decides. For example, with pending name "A" and section name
	/// "B", nameChanged makes the result true.
	/// </summary>
	private static bool IsNewSectionRequired(OdtDocumentReader reader, SectionInfo section) {
		SectionInfo found = null;
		ContentElement element = reader.GetStyleRegistry().FindStyle(reader.GetCurrentStyleName(), (string)null, reader.GetIsInSection(), true);
		if (!(element is PageLayoutStyle)) {
			// For a PageLayoutStyle, found stays null, but hasMasterPage is then false, so the
			// null never decides the result.
			found = FindSection(reader, reader.GetBookmarkList(), reader.GetPendingAlignment());
		}

		bool hasMasterPage = element != null
			&& !(element is PageLayoutStyle)
			&& StringHelper.HasText(((SectionMarker)element).GetMasterPageName());
		bool nameChanged = section.GetName() != reader.GetPendingAlignment() && reader.GetPendingAlignment() != null;

		if (!hasMasterPage) {
			return false;
		}
		if (nameChanged || reader.GetIsInFooter() || found == null) {
			return true;
		}
		if (!section.GetSection().SectPr.Equals(found.GetSection().SectPr)) {
			return true;
		}
		if (!(element is FormatBase)) {
			return false;
		}
		return ((FormatBase)element).HasPageBreak();
	}

	private static bool IsSectionElement(OdtDocumentReader reader) {
		BookmarkCursor cursor = reader.GetCurrentCursor();
		string localName = cursor.GetLocalName();
		string namespaceUri = cursor.GetNamespaceUri();
		if (ValueConverter.IsSectionBoundary(cursor)) {
			return true;
		}
		if (namespaceUri == WelriTec.BookmarkStart.b("", 18) && localName == WelriTec.BookmarkStart.b("", 18)) {
			return true;
		}
		// These names are compared without checking the namespace, unlike the name and namespace
		// pair above.
		return localName == WelriTec.BookmarkStart.b("", 18)
			|| localName == WelriTec.BookmarkStart.b("", 18)
			|| localName == WelriTec.BookmarkStart.b("", 18)
			|| localName == WelriTec.BookmarkStart.b("", 18)
			|| localName == WelriTec.BookmarkStart.b("", 18)
			|| localName == WelriTec.BookmarkStart.b("", 18)
			|| localName == WelriTec.BookmarkStart.b("", 18)
			|| localName == WelriTec.BookmarkStart.b("", 18)
			|| localName == WelriTec.BookmarkStart.b("", 18)
			|| localName == WelriTec.BookmarkStart.b("", 18)
			|| localName == WelriTec.BookmarkStart.b("", 18)
			|| localName == WelriTec.BookmarkStart.b("", 18)
			|| localName == WelriTec.BookmarkStart.b("", 18)
			|| localName == WelriTec.BookmarkStart.b("", 18)
			|| localName == WelriTec.BookmarkStart.b("", 18)
			|| localName == WelriTec.BookmarkStart.b("", 18)
			|| localName == WelriTec.BookmarkStart.b("", 18)
			|| localName == WelriTec.BookmarkStart.b("", 18)
			|| localName == WelriTec.BookmarkStart.b("", 18)
			|| localName == WelriTec.BookmarkStart.b("", 18);
	}

	private static void ApplyHeaderFooterMargins(OdtDocumentReader reader, SectionInfo section, WelriTec.Section target) {
		PageLayoutStyle layout = reader.GetStyleRegistry().FindStyle(section.GetPageLayoutName(), (string)null, reader.GetIsInSection(), true) as PageLayoutStyle;
		if (layout == null) {
			return;
		}
		if (layout.GetHeaderStyle() != null) {
			// The header height is added to the top margin and the footer height to the bottom, so
			// a top margin of 72 with a header height of 36 becomes 108.
			target.SectPr.GetMargins().Top = target.SectPr.GetMargins().Top + layout.GetHeaderStyle().GetHeight();
		}
		if (layout.GetFooterStyle() != null) {
			target.SectPr.GetMargins().Bottom = target.SectPr.GetMargins().Bottom + layout.GetFooterStyle().GetHeight();
		}
	}

	internal static SectionInfo GetCurrentSection(OdtDocumentReader reader) {
		ContentElement element = reader.GetStyleRegistry().FindStyle(reader.GetCurrentStyleName(), (string)null, reader.GetIsInSection(), true);
		if (element is PageLayoutStyle) {
			// A page layout style always resolves to one fixed key in the bookmark list.
			return reader.GetBookmarkList().Find(WelriTec.BookmarkStart.b("", 13));
		}
		SectionMarker marker = (SectionMarker)element;
		// Without a marker, the pending name from an earlier PrepareSection is used as the key.
		string key = (marker != null) ? marker.GetMasterPageName() : reader.GetPendingAlignment();
		return FindSection(reader, reader.GetBookmarkList(), key);
	}

	internal static SectionInfo FindSection(OdtDocumentReader reader, RunSectionCollection sections, string name) {
		SectionInfo section = sections.Find(name);
		if (section != null) {
			return section;
		}
		// An unmatched name falls back to a fixed default key; the result is null if that key is
		// also missing.
		return sections.Find(WelriTec.BookmarkStart.b("", 10));
	}
}
