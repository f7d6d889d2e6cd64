/*
 * Walks the children of the current reader element and, for each one, picks or creates the section
 * body its content should go into, then dispatches the element by local name to a list, content,
 * TOC, section, style or page-break handler. InsertSectionContent drives the loop.
 * GetCurrentSection finds the matching SectionContainer among the writer's pending objects.
 * ResolveParent uses IsLayoutElement and HasNewSection to decide whether a section is added to the
 * target document, and it moves the writer's pending paragraphs into the chosen body.
 * HandleElement then does the dispatch, and the static newPageRequested flag links the two halves.
 */
using System.Collections.Generic;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Fields;
using WelriTec.Formatting;

internal class SectionLayoutHelper
{
	/// <summary>
	/// Set by element code 14 in HandleElement and read by ResolveParent when a section is started.
	/// It is static, so every writer shares it, and nothing in this class sets it back to false.
	/// </summary>
	private static bool newPageRequested;

	/// <summary>
	/// All members are static; the private constructor stops instances from being made.
	/// </summary>
	private SectionLayoutHelper()
	{
	}

	///<param name="styleName">The element name.</param>
	///<param name="docObject">The doc object.</param>
	internal static void InsertBookmarkedSection(DocumentWriter rtfExport, string styleName, WelriTec.DocumentObject docObject)
	{InsertSectionContent(rtfExport, styleName, docObject, null);
	}

	///<param name="styleName">The element name.</param>
	///<param name="docObject">The doc object.</param>
	internal static void InsertSectionContent(DocumentWriter rtfExport, string styleName, WelriTec.DocumentObject docObject, BookmarkRange2 characterFormat)
	{
		StreamContentReader reader = rtfExport.CurrentTokenizer;
		// Each matched child is handled in this order: read its text run, find the section
		// container for the upcoming element, resolve the parent (which may add a section and
		// flush pending paragraphs), then dispatch.
		while(reader.MoveToNextChild(styleName))
		{
			rtfExport.ReadTextRun(reader.GetChildReader(BookmarkStart.b("", 15), BookmarkStart.b("", 15)));
			SectionContainer topLeftDocObject = GetCurrentSection(rtfExport);
			// The resolved parent replaces docObject for this and later children, so following
			// siblings go into the same body unless ResolveParent picks another.
			docObject = ResolveParent(rtfExport, topLeftDocObject, docObject);
			if(!HandleElement(rtfExport, docObject, characterFormat, topLeftDocObject))
			{
				// When no handler claims an element, the reader skips it and the loop moves on to
				// the next sibling.
				reader.SkipElement();
			}
		}
	}

	/// <summary>
	/// Same dispatch as the loop body, for callers that have already positioned the reader and
	/// resolved the parent; no character format is passed.
	/// </summary>
	internal static bool ProcessNode(DocumentWriter rtfExport, WelriTec.DocumentObject docObject, SectionContainer borderPosition)
	{
		return HandleElement(rtfExport, docObject, null, borderPosition);
	}

	private static bool HandleElement(DocumentWriter rtfExport, WelriTec.DocumentObject docObject, BookmarkRange2 characterFormat, SectionContainer borderPosition)
	{
		StreamContentReader reader = rtfExport.CurrentTokenizer;
		// A generic object format takes priority; when it handles the element, the name table is
		// not consulted.
		if(DocumentWriter.ApplyObjectFormat(rtfExport, docObject, null, null))
		{
			return true;
		}
		string elementName = reader.GetLocalName();
		if(elementName == null)
		{
			return false;
		}
		// The name-to-code table is built on first use and kept in a shared static; its fifteen
		// entries map to the codes 0 to 14 used by the switch below.
		if(LookupTables.ElementHandlerMap == null)
		{
			Dictionary<string, int> map = new Dictionary<string, int>(15);
			map.Add(BookmarkStart.b("", 7), 0);
			map.Add(BookmarkStart.b("", 7), 1);
			map.Add(BookmarkStart.b("", 7), 2);
			map.Add(BookmarkStart.b("", 7), 3);
			map.Add(BookmarkStart.b("", 7), 4);
			map.Add(BookmarkStart.b("", 7), 5);
			map.Add(BookmarkStart.b("", 7), 6);
			map.Add(BookmarkStart.b("", 7), 7);
			map.Add(BookmarkStart.b("", 7), 8);
			map.Add(BookmarkStart.b("", 7), 9);
			map.Add(BookmarkStart.b("", 7), 10);
			map.Add(BookmarkStart.b("", 7), 11);
			map.Add(BookmarkStart.b("", 7), 12);
			map.Add(BookmarkStart.b("", 7), 13);
			map.Add(BookmarkStart.b("", 7), 14);
			LookupTables.ElementHandlerMap = map;
		}
		int value;
		// Names not in the table are reported as unhandled, which makes InsertSectionContent skip
		// the element.
		if(!LookupTables.ElementHandlerMap.TryGetValue(elementName, out value))
		{
			return false;
		}
		switch(value)
		{
			case 0:
			case 1:
				ParagraphFormatter.ApplyListNumbering(rtfExport, reader.GetLocalName(), docObject);
				return true;
			case 2:
				ListNumberingHelper.EnsureListStyle(rtfExport, docObject, null);
				return true;
			case 3:
				DocumentBuilder2.WriteContentWithState(rtfExport, docObject, characterFormat);
				return true;
			case 4:
			case 5:
			case 6:
			case 7:
			case 8:
			case 9:
			case 10:
				// Codes 4 to 10 all go to the TOC builder, and only these cases pass that
				// builder's result back instead of returning true.
				return TocFieldBuilder.InsertToc(rtfExport, docObject, borderPosition);
			case 11:
				// Code 11 recurses into InsertSectionContent for children of a fixed name, keeping
				// the current parent and passing no character format.
				InsertBookmarkedSection(rtfExport, BookmarkStart.b("", 7), docObject);
				return true;
			case 12:
				SectionCloner.WriteSections(rtfExport, borderPosition);
				return true;
			case 13:
				StyleApplier2.ApplyCharacterStyle(rtfExport, docObject, null, null);
				return true;
			case 14:
				// Code 14 writes nothing; it only marks that a section detected later by
				// ResolveParent should start on a new page.
				newPageRequested = true;
				return true;
			default:
				return false;
		}
	}

	///<param name="doc">The doc.</param>
	///<param name="parentObject">The parent.</param>
	internal static WelriTec.DocumentObject ResolveParent(DocumentWriter rtfExport, SectionContainer doc, WelriTec.DocumentObject parentObject)
	{
		// Only layout elements met at body level (no parent, or a Body) can start or switch
		// sections; other content keeps its parent and just receives the pending paragraphs that
		// have no owner.
		if(IsLayoutElement(rtfExport) && (parentObject == null || parentObject is WelriTec.Body))
		{
			if (parentObject is WelriTec.TableCell || parentObject is WelriTec.Fields.TextBox || parentObject is WelriTec.HeaderFooter)
			{
				return parentObject;
			}
			// Starts as the document's current last section, which is reused when no section is
			// added.
			WelriTec.Section lastSection = rtfExport.TargetDocument.LastSection;
			bool hasParagraphToExport = HasNewSection(rtfExport, doc);
			// A section is needed when a header or footer is open, HasNewSection detects a change,
			// or the document has none yet. With no parent and an empty state stack the branch is
			// also entered, but nothing is added unless needsSection holds.
			bool needsSection = rtfExport.IsFooterOpen || rtfExport.IsHeaderOpen || hasParagraphToExport || rtfExport.TargetDocument.Sections.Count == 0;
			if(needsSection || (parentObject == null && rtfExport.StateStack.Count == 0))
			{
				if(0<rtfExport.StateStack.Count)
				{
					// The added section is a clone of the stacked one. doc.Section's properties
					// are copied over it, then column settings are taken back from the stacked
					// one. Example: stacked section has 2 columns, doc.Section has 1, so the
					// result has doc's other properties, 2 columns and the stacked break type.
					WelriTec.Section prevSection=(WelriTec.Section)rtfExport.StateStack.Peek();
					lastSection=prevSection.Clone();
					doc.Section.SectPr.CopyTo(lastSection.SectPr);
					CopyColumnSettings((SectionProperties)prevSection.SectPr.Clone(), lastSection.SectPr);
					rtfExport.TargetDocument.Sections.Add(lastSection);
				}
				else if(needsSection)
				{
					lastSection = doc.Section;
					rtfExport.TargetDocument.Sections.Add(lastSection);
				}
				WelriTec.Section firstSection=(WelriTec.Section)rtfExport.TargetDocument.GetChildElements(WelriTec.Documents.DocumentObjectType.Section, true)[0];
				// A page break is set only when HasNewSection reported a change, newPageRequested
				// is set, and either there is no open output context or the first section already
				// has content.
				if(hasParagraphToExport
					&& (rtfExport.OutputContext == null || rtfExport.OutputContext.IsClosed() || firstSection.Body.ChildObjects.Count != 0)
					&& newPageRequested)
				{
					lastSection.SectPr.SetBreakType(WelriTec.Documents.SectionBreakType.NewPage);
				}
				// The upcoming element's name, or a fixed fallback name, is recorded. A
				// ContinuousBreak with a name marks a continuous break as pending, unless the text
				// value equals that fallback name.
				BodyElement2 formattingTag = rtfExport.Factory.CreateElement(rtfExport.TextValue, null, rtfExport.IsSkipping, true);
				if(!(formattingTag is ReaderState))
				{
					BaseNode node = (BaseNode)formattingTag;
					rtfExport.SetNextElementName(node != null ? node.GetName() : BookmarkStart.b("", 17));
					rtfExport.SetContinuousPending(rtfExport.TextValue != BookmarkStart.b("", 17) && node != null && node is ContinuousBreak && StringHelper.HasText(node.GetName()));
				}
			}
			// These steps run whether or not a section was added.
			UpdatePageSetup(rtfExport.TargetDocument);
			rtfExport.SetBreakPending(false);
			rtfExport.IsEmbedded = false;
			// Pending paragraphs go into the chosen body, skipping any already parented there, and
			// the list is then emptied so none is added twice.
			foreach(WelriTec.Documents.Paragraph paragraph in rtfExport.PendingParagraphs)
			{
				if(paragraph.ParentObject != lastSection.Body)
				{
					lastSection.Body.AddChildObject(paragraph);
				}
			}
			rtfExport.PendingParagraphs.Clear();
			// Returning the body, not the section, makes it the parent for the content that
			// follows.
			return lastSection.Body;
		}
		if(parentObject != null)
		{
			// Here only paragraphs without an owner are attached, and the pending list is left as
			// it is.
			foreach(WelriTec.Documents.Paragraph paragraph in rtfExport.PendingParagraphs)
			{
				if(paragraph.Owner == null)
				{
					parentObject.AddChildObject(paragraph);
				}
			}
		}
		return parentObject;
	}

	///<param name="fromPageSetup">FromPageSetup</param>
	///<param name="toPageSetup">ToPageSetup</param>
	private static void CopyColumnSettings(SectionProperties fromPageSetup, SectionProperties toPageSetup)
	{
		// A source with zero columns leaves the target unchanged, including its break type.
		if(fromPageSetup.GetColumnCount() == 0)
		{
			return;
		}
		toPageSetup.SetColumnCount(fromPageSetup.GetColumnCount());
		toPageSetup.SetBreakType(fromPageSetup.GetBreakType());
		toPageSetup.SetColumnSpacing(fromPageSetup.GetColumnSpacing());
		toPageSetup.SetEqualWidth(fromPageSetup.GetEqualWidth());
		toPageSetup.SetLineBetween(fromPageSetup.GetLineBetween());
	}

	///<param name="doc">The doc.</param>
	private static void UpdatePageSetup(WelriTec.Document doc)
	{
		WelriTec.PageSetup pageSetup = doc.LastSection.PageSetup;
		// Only a section that continues with no break takes page size and all four margins from
		// the section before it; a sole section, or one with any other break type, keeps its own.
		if(doc.LastSection.BreakCode != WelriTec.Documents.SectionBreakType.NoBreak)
		{
			return;
		}
		if(1 < doc.Sections.Count)
		{
			WelriTec.PageSetup prevSectPageSetup = ((WelriTec.Section)doc.LastSection.PreviousSibling).PageSetup;
			pageSetup.PageSize = prevSectPageSetup.PageSize;
			pageSetup.Margins.Top = prevSectPageSetup.Margins.Top;
			pageSetup.Margins.Bottom = prevSectPageSetup.Margins.Bottom;
			pageSetup.Margins.Left = prevSectPageSetup.Margins.Left;
			pageSetup.Margins.Right = prevSectPageSetup.Margins.Right;
		}
	}

	///<param name="doc">The document object.</param>
	private static bool HasNewSection(DocumentWriter rtfExport, SectionContainer doc)
	{
		SectionContainer prevDoc = null;
		// prevDoc is the container found under the writer's current style name; it stays null when
		// the next element is a ReaderState.
		BodyElement2 nextDoc = rtfExport.Factory.CreateElement(rtfExport.TextValue, null, rtfExport.IsSkipping, true);
		if(!(nextDoc is ReaderState))
		{
			prevDoc = FindSection(rtfExport, rtfExport.PendingObjects, rtfExport.CurrentStyleName);
		}
		bool hasParagraphToExport = nextDoc != null && !(nextDoc is ReaderState) && StringHelper.HasText(((BaseNode)nextDoc).GetName());
		bool isHFParentChanged = doc.GetStyleName() != rtfExport.CurrentStyleName && rtfExport.CurrentStyleName != null;
		// Without a named upcoming element there is no new section.
		if(!hasParagraphToExport)
		{
			return false;
		}
		// A change of style name from doc's, an open field, or no earlier container each count as
		// a new section. Otherwise there is one only when section properties differ or the next
		// element is a ContinuousBreak that is set.
		if(isHFParentChanged || rtfExport.IsFieldOpen || prevDoc == null)
		{
			return true;
		}
		if(!doc.Section.SectPr.Equals(prevDoc.Section.SectPr))
		{
			return true;
		}
		return nextDoc is ContinuousBreak && ((ContinuousBreak)nextDoc).IsSet();
	}

	private static bool IsLayoutElement(DocumentWriter rtfExport)
	{
		StreamContentReader nextVisibleFomatting = rtfExport.CurrentTokenizer;
		string styleId = nextVisibleFomatting.GetLocalName();
		string paragraphID = nextVisibleFomatting.GetNamespace();
		// A token is a layout element if the converter accepts it, if it matches one fixed
		// namespace and name pair, or if its local name is in a fixed list.
		if(UnitConverter3.IsLayoutToken(nextVisibleFomatting))
		{
			return true;
		}
		if(paragraphID == BookmarkStart.b("", 2) && styleId == BookmarkStart.b("", 2))
		{
			return true;
		}
		return styleId == BookmarkStart.b("", 2)
			|| styleId == BookmarkStart.b("", 2)
			|| styleId == BookmarkStart.b("", 2)
			|| styleId == BookmarkStart.b("", 2)
			|| styleId == BookmarkStart.b("", 2)
			|| styleId == BookmarkStart.b("", 2)
			|| styleId == BookmarkStart.b("", 2)
			|| styleId == BookmarkStart.b("", 2)
			|| styleId == BookmarkStart.b("", 2)
			|| styleId == BookmarkStart.b("", 2)
			|| styleId == BookmarkStart.b("", 2)
			|| styleId == BookmarkStart.b("", 2)
			|| styleId == BookmarkStart.b("", 2)
			|| styleId == BookmarkStart.b("", 2)
			|| styleId == BookmarkStart.b("", 2)
			|| styleId == BookmarkStart.b("", 2)
			|| styleId == BookmarkStart.b("", 2)
			|| styleId == BookmarkStart.b("", 2)
			|| styleId == BookmarkStart.b("", 2)
			|| styleId == BookmarkStart.b("", 2);
	}

	internal static SectionContainer GetCurrentSection(DocumentWriter rtfExport)
	{
		string htmlBookmarkName;
		// A ReaderState uses a fixed-named container. Otherwise the element's name selects it, or
		// the current style name when the factory returns null.
		BodyElement2 sectionbreakChar = rtfExport.Factory.CreateElement(rtfExport.TextValue, null, rtfExport.IsSkipping, true);
		if(sectionbreakChar is ReaderState)
		{
			return rtfExport.PendingObjects.Find(BookmarkStart.b("", 10));
		}
		BaseNode node = (BaseNode)sectionbreakChar;
		if(node != null)
		{
			htmlBookmarkName = node.GetName();
		}
		else
		{
			htmlBookmarkName = rtfExport.CurrentStyleName;
		}
		return FindSection(rtfExport, rtfExport.PendingObjects, htmlBookmarkName);
	}

	internal static SectionContainer FindSection(DocumentWriter rtfExport, NamedElements sections, string htmlBookmarkName)
	{
		SectionContainer positionDoc;
		int text_offset_4 = 13;
		// Lookup by the given name falls back to a fixed default entry; the result is null when
		// neither is found.
		positionDoc = sections.Find(htmlBookmarkName);
		if(positionDoc!=null)
		{
			return positionDoc;
		}
		return sections.Find(BookmarkStart.b("", text_offset_4));
	}
}
