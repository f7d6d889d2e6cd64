/*
 * Reads the child elements of a named element from a stream reader and places the content each one
 * produces into the document being built. For each child, WriteContent records the flow name and
 * resolves the SectionInfo for the current layout master. GetTargetContainer then decides where
 * block-level content goes, possibly adding a section and moving pending paragraphs into its body.
 * WriteElement passes the element to a handler chosen through a name-to-index table, and the
 * reader skips any child that no handler takes. The static forceNewPage flag is set by one element
 * kind and read when a new section is created.
 */
using System;
using System.Collections.Generic;
using WelriTec;
using WelriTec.Collections;
using WelriTec.Documents;
using WelriTec.Fields;
using WelriTec.Formatting;
using WelriTec.Reporting;
using WelriTec.Interface;

internal class BodyWriter
{
	/// <summary>
	/// Static, so it is shared by every call; it is set only by the element at table index 14 and
	/// lets GetTargetContainer give a required new section a new-page break.
	/// </summary>
	private static bool forceNewPage;

	/// <summary>
	/// All members are static, so the constructor is private and the class is never instantiated.
	/// </summary>
	private BodyWriter()
	{
	}

	internal static void WriteContent(DocumentContext8 context, string elementName, DocumentObject parent)
	{
		WriteContent(context, elementName, parent, null);
	}

	/// <summary>
	/// The parent passed to each child is the container chosen for the previous child, so once
	/// content moves into a section body, later siblings start from that body.
	/// </summary>
	internal static void WriteContent(DocumentContext8 context, string elementName, DocumentObject parent, FormatOptions options)
	{
		StreamDocumentReader reader = context.GetReader();
		int num = 13;
		while (reader.ReadNextChild(elementName))
		{
			// The flow name must be set first because GetCurrentSection falls back to it when no
			// layout master is found, and IsNewSectionRequired compares it with the section title.
			context.SetFlowName(reader.GetAttribute(BookmarkStart.Decode("{TnyL~~", num), BookmarkStart.Decode("-6##b", num)));
			SectionInfo section = GetCurrentSection(context);
			parent = GetTargetContainer(context, section, parent);
			// A false result means no handler consumed the element, so it is skipped to keep the
			// reader positioned on the next sibling.
			if (!WriteElement(context, parent, options, section))
			{
				reader.SkipCurrent();
			}
		}
	}

	internal static bool WriteElement(DocumentContext8 context, DocumentObject parent, SectionInfo section)
	{
		return WriteElement(context, parent, null, section);
	}

	/// <summary>
	/// The shared handler in DocumentContext8 gets the first try, and the name table is consulted
	/// only if it declines; a null or unknown local name returns false.
	/// </summary>
	private static bool WriteElement(DocumentContext8 context, DocumentObject parent, FormatOptions options, SectionInfo section)
	{
		StreamDocumentReader reader = context.GetReader();
		int num = 4;
		if (DocumentContext8.TryReadCommonElement(context, parent, null, null))
		{
			return true;
		}
		string text;
		if ((text = reader.GetLocalName()) == null)
		{
			return false;
		}
		// The table is built on first use and cached in LookupTables, so later calls only do the
		// lookup.
		if (LookupTables.BodyElementIndex == null)
		{
			Dictionary<string, int> dictionary = new Dictionary<string, int>(15);
			dictionary.Add(BookmarkStart.Decode("sKt3nk", num), 0);
			dictionary.Add(BookmarkStart.Decode("4^lhl\u000b", num), 1);
			dictionary.Add(BookmarkStart.Decode("Ao{p", num), 2);
			dictionary.Add(BookmarkStart.Decode(" TcGrP\u007f[m", num), 3);
			dictionary.Add(BookmarkStart.Decode("Nex", num), 4);
			dictionary.Add(BookmarkStart.Decode("'V832", num), 5);
			dictionary.Add(BookmarkStart.Decode("nem", num), 6);
			dictionary.Add(BookmarkStart.Decode("sSk&Arg", num), 7);
			dictionary.Add(BookmarkStart.Decode("Itz\u007f", num), 8);
			dictionary.Add(BookmarkStart.Decode("BisHStn", num), 9);
			dictionary.Add(BookmarkStart.Decode("K?3=I:", num), 10);
			dictionary.Add(BookmarkStart.Decode("5=6(<", num), 11);
			dictionary.Add(BookmarkStart.Decode("nCOS@I\"AD", num), 12);
			dictionary.Add(BookmarkStart.Decode("\u001c_a_K\\", num), 13);
			dictionary.Add(BookmarkStart.Decode("Y`{K~k", num), 14);
			LookupTables.BodyElementIndex = dictionary;
		}
		int value;
		if (!LookupTables.BodyElementIndex.TryGetValue(text, out value))
		{
			return false;
		}
		switch (value)
		{
		case 0:
		case 1:
			// Indices 0 and 1 share one populator, which receives the local name so it can tell
			// the two apart.
			HeaderFooterPopulator.Populate(context, reader.GetLocalName(), parent);
			return true;
		case 2:
			ContentInserter.Insert(context, parent, null);
			return true;
		case 3:
			ContentBuilder.CopyContentWith(context, parent, options);
			return true;
		case 4:
		case 5:
		case 6:
		case 7:
		case 8:
		case 9:
		case 10:
			// Indices 4 to 10 share the table-of-contents builder, and its result is returned as
			// is, so that builder can decline an element.
			return TocFieldBuilder.BuildTocSection(context, parent, section);
		case 11:
			// Index 11 recurses into WriteContent for a nested child element, with the same parent
			// and no format options.
			WriteContent(context, BookmarkStart.Decode("$)?9Y(5<: i", num), parent);
			return true;
		case 12:
			SectionBorderWriter.WriteSections(context, section);
			return true;
		case 13:
			StyleBookmarkHelper.ApplyCharacterStyle(context, parent, null, null);
			return true;
		case 14:
			// Index 14 writes no content; it only arms the new-page behaviour for later sections.
			forceNewPage = true;
			return true;
		default:
			return false;
		}
	}

	/// <summary>
	/// Only a block-level element with a null or Body parent can be redirected. Otherwise the
	/// parent is kept, and pending paragraphs that have no owner are attached to it.
	/// </summary>
	internal static DocumentObject GetTargetContainer(DocumentContext8 context, SectionInfo sectionInfo, DocumentObject parent)
	{
		int num = 12;
		if (IsBlockLevelElement(context) && (parent == null || parent is Body))
		{
			if (parent is TableCell || parent is TextBox || parent is HeaderFooter)
			{
				return parent;
			}
			// Defaults to the last section, which receives the content when no new section is
			// added.
			Section section = context.GetDocument().LastSection;
			bool newSectionRequired = IsNewSectionRequired(context, sectionInfo);
			bool createSection = context.IsSectionBreakRequested() || context.IsPageBreakRequested() || newSectionRequired || context.GetDocument().Sections.Count == 0;
			if (createSection || (parent == null && context.GetSectionStack().Count == 0))
			{
				// With a section on the stack, the new section is a clone of the stacked one. The
				// SectionInfo properties are applied to it, then the stacked page size,
				// orientation and direction are copied back over them.
				if (context.GetSectionStack().Count != 0)
				{
					Section stackedSection = (Section)context.GetSectionStack().Peek();
					section = stackedSection.Clone();
					sectionInfo.Section().SectPr.ApplyTo(section.SectPr);
					CopyPageLayout((SectionProperties)stackedSection.SectPr.Clone(), section.SectPr);
					context.GetDocument().Sections.Add(section);
				}
				else if (createSection)
				{
					section = sectionInfo.Section();
					context.GetDocument().Sections.Add(section);
				}
				Section firstSection = (Section)context.GetDocument().GetChildElements(DocumentObjectType.Section, true)[0];
				// A new-page break needs forceNewPage and a required new section, plus either no
				// tracker, an empty tracker, or a first section that already holds content.
				if (newSectionRequired && (context.GetPageTracker() == null || context.GetPageTracker().IsEmpty() || firstSection.Body.ChildObjects.Count != 0) && forceNewPage)
				{
					section.SectPr.SetBreakCode(SectionBreakType.NewPage);
				}
				CaptionInfo layout = context.GetLayoutMasters().FindMaster(context.GetMasterReference(), null, context.GetPageState(), true);
				if (!(layout is HeaderFooterRef))
				{
					ContentElement element = (ContentElement)(object)layout;
					// When no master is found, a fixed fallback name is recorded. Content is
					// marked sealed only when the master is a named FormattedTextRun and the
					// master reference differs from a fixed name.
					context.SetCurrentMaster(element != null ? element.GetName() : BookmarkStart.Decode("e?Ypk|", num));
					context.SetSealedContent(context.GetMasterReference() != BookmarkStart.Decode(":gS29", num) && element != null && (object)element is FormattedTextRun && Utilities.IsNonEmptyString(element.GetName()));
				}
			}
			// Break requests are cleared after every block-level placement, so each request
			// affects only one section decision.
			CopyPreviousPageSetup(context.GetDocument());
			context.SetSectionBreakRequested(false);
			context.SetPageBreakRequested(false);
			// Pending paragraphs move into the chosen body, except those already there, and the
			// list is then emptied.
			foreach (Paragraph paragraph in context.GetPendingParagraphs())
			{
				if (paragraph.ParentObject != section.Body)
				{
					section.Body.AddChildObject(paragraph);
				}
			}
			context.GetPendingParagraphs().Clear();
			return section.Body;
		}
		if (parent == null)
		{
			// A non-block element with no parent gets null, and its pending paragraphs stay
			// pending.
			return parent;
		}
		foreach (Paragraph paragraph in context.GetPendingParagraphs())
		{
			if (paragraph.Owner == null)
			{
				parent.AddChildObject(paragraph);
			}
		}
		return parent;
	}

	/// <summary>
	/// A zero source page width is treated as unset, so none of the five layout properties are
	/// copied.
	/// </summary>
	private static void CopyPageLayout(SectionProperties source, SectionProperties target)
	{
		if (source.GetPageWidth() == 0)
		{
			return;
		}
		target.SetPageWidth(source.GetPageWidth());
		target.SetBreakCode(source.GetBreakCode());
		target.SetPageHeight(source.GetPageHeight());
		target.SetOrientation(source.GetOrientation());
		target.SetTextDirection(source.GetTextDirection());
	}

	/// <summary>
	/// Only a last section with a NoBreak break code that has a previous section is changed. For
	/// example, if the second of two sections has NoBreak, it takes the first section's page size
	/// and all four margins.
	/// </summary>
	private static void CopyPreviousPageSetup(WelriTec.Document document)
	{
		PageSetup pageSetup = document.LastSection.PageSetup;
		if (document.LastSection.BreakCode != SectionBreakType.NoBreak)
		{
			return;
		}
		if (document.Sections.Count <= 1)
		{
			return;
		}
		PageSetup pageSetup2 = ((Section)document.LastSection.PreviousSibling).PageSetup;
		pageSetup.PageSize = pageSetup2.PageSize;
		pageSetup.Margins.Top = pageSetup2.Margins.Top;
		pageSetup.Margins.Bottom = pageSetup2.Margins.Bottom;
		pageSetup.Margins.Left = pageSetup2.Margins.Left;
		pageSetup.Margins.Right = pageSetup2.Margins.Right;
	}

	/// <summary>
	/// Returns false unless a master other than a HeaderFooterRef with a non-empty name is found.
	/// After that, a changed non-null flow name, a forced break, a missing section or differing
	/// section properties each give true. If none of these apply, only a sealed FormattedTextRun
	/// master gives true.
	/// </summary>
	private static bool IsNewSectionRequired(DocumentContext8 context, SectionInfo sectionInfo)
	{
		SectionInfo current = null;
		CaptionInfo layout = context.GetLayoutMasters().FindMaster(context.GetMasterReference(), null, context.GetPageState(), true);
		if (!(layout is HeaderFooterRef))
		{
			current = FindSection(context, context.GetSectionInfos(), context.GetFlowName());
		}
		// The cast is reached only after the null and HeaderFooterRef checks have passed.
		bool named = layout != null && !(layout is HeaderFooterRef) && Utilities.IsNonEmptyString(((ContentElement)(object)layout).GetName());
		bool flowChanged = sectionInfo.Title != context.GetFlowName() && context.GetFlowName() != null;
		if (!named)
		{
			return false;
		}
		if (flowChanged)
		{
			return true;
		}
		if (context.IsNewSectionForced())
		{
			return true;
		}
		if (current == null)
		{
			return true;
		}
		if (!sectionInfo.Section().SectPr.Equals(current.Section().SectPr))
		{
			return true;
		}
		return layout is FormattedTextRun && ((FormattedTextRun)(object)layout).IsSealed;
	}

	/// <summary>
	/// Skippable elements and one prefix-and-name pair count as block-level. The rest of the list
	/// compares only the local name, whatever the prefix.
	/// </summary>
	private static bool IsBlockLevelElement(DocumentContext8 context)
	{
		StreamDocumentReader reader = context.GetReader();
		string text = reader.GetLocalName();
		string text2 = reader.GetPrefix();
		int num = 11;
		if (UnitConverter3.IsSkippable(reader))
		{
			return true;
		}
		if (text2 == BookmarkStart.Decode("$}", num) && text == BookmarkStart.Decode("\u007fsVl[\u007f~", num))
		{
			return true;
		}
		return text == BookmarkStart.Decode("Mgwt.\u001c+.%", num)
			|| text == BookmarkStart.Decode("\u000bO3e+ 2", num)
			|| text == BookmarkStart.Decode("\u007fse0F+", num)
			|| text == BookmarkStart.Decode("I#`4[!v7\r", num)
			|| text == BookmarkStart.Decode("k]|G\u001f{:x", num)
			|| text == BookmarkStart.Decode("\u001f.=", num)
			|| text == BookmarkStart.Decode("si|u0", num)
			|| text == BookmarkStart.Decode("}OGPW", num)
			|| text == BookmarkStart.Decode("r7zw,&662ac%42", num)
			|| text == BookmarkStart.Decode("~vCPY", num)
			|| text == BookmarkStart.Decode("\u007fKVRY", num)
			|| text == BookmarkStart.Decode("Uilirr{_fr~|cn\u007fom/osz<", num)
			|| text == BookmarkStart.Decode("~sWy.f", num)
			|| text == BookmarkStart.Decode("\u007f_VRY", num)
			|| text == BookmarkStart.Decode("I;Q-\"3", num)
			|| text == BookmarkStart.Decode("Ds\u007f}.", num)
			|| text == BookmarkStart.Decode(";JRY", num)
			|| text == BookmarkStart.Decode("~il.4", num)
			|| text == BookmarkStart.Decode("\u007f#$:\"1\u00167*>", num);
	}

	internal static SectionInfo GetCurrentSection(DocumentContext8 context)
	{
		int num = 14;
		// A HeaderFooterRef master maps to a section with a fixed name. Otherwise the master's
		// name is used, or the flow name when no master exists.
		CaptionInfo layout = context.GetLayoutMasters().FindMaster(context.GetMasterReference(), null, context.GetPageState(), true);
		if (layout is HeaderFooterRef)
		{
			return context.GetSectionInfos().FindByName(BookmarkStart.Decode("<= /<-3.;)", num));
		}
		ContentElement element = (ContentElement)(object)layout;
		string name = element != null ? element.GetName() : context.GetFlowName();
		return FindSection(context, context.GetSectionInfos(), name);
	}

	/// <summary>
	/// An exact name match wins; otherwise a fixed fallback entry is returned, or null when that is
	/// absent too.
	/// </summary>
	internal static SectionInfo FindSection(DocumentContext8 context, NamedItemList2 sections, string name)
	{
		SectionInfo result = sections.FindByName(name);
		if (result != null)
		{
			return result;
		}
		return sections.FindByName(BookmarkStart.Decode("B$=\" \u0011}8#", 19));
	}
}
