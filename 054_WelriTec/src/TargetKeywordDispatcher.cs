/*
 * Finds each occurrence of a named keyword in the context's bookmark range and runs the matching
 * handler on a document container. ApplyBookmarkWithOptions drives the loop: for each match it
 * sets the scope, picks the current target, lets PrepareTargetContainer choose or create the
 * section body to write into, and then calls DispatchKeyword, which looks the keyword up in a
 * lazily built index map and calls one handler. Section creation depends on RequiresNewSection and
 * IsSectionKeyword. Pending paragraphs in the context are attached to the chosen container. A
 * static flag set by one keyword later forces a new-page break on newly created sections.
 */
using WelriTec;
using WelriTec.Documents;
using WelriTec.Fields;
using WelriTec.Formatting;
using System.Collections.Generic;

internal class TargetKeywordDispatcher
{
    /// <summary>
    /// Set only by keyword index 14 and read in PrepareTargetContainer. Once set, every later
    /// section created because RequiresNewSection returned true gets a NewPage break, provided the
    /// nesting-state check passes.
    /// </summary>
    private static bool newPageBreakPending;

    /// <summary>
    /// The class has only static members, so the private constructor prevents instances.
    /// </summary>
    private TargetKeywordDispatcher()
    {
    }

    internal static void ApplyBookmark(DocumentContext context, string name, DocumentObject container)
    {
        TargetKeywordDispatcher.ApplyBookmarkWithOptions(context, name, container, (FormatOptions) null);
    }

    /// <summary>
    /// The container is reassigned on each match, so later matches in the same loop write into the
    /// body returned for earlier ones. A match that DispatchKeyword does not handle is passed to
    /// range.Skip() before the loop moves on.
    /// </summary>
    internal static void ApplyBookmarkWithOptions(DocumentContext context, string name, DocumentObject container, FormatOptions options)
    {
        BookmarkRange range = context.GetRange();
        while (range.MoveNext(name))
        {
            // The scope must be set before GetCurrentTarget and PrepareTargetContainer run,
            // because both look up the current item by context.GetScope().
            context.SetScope(range.CreateScope(BookmarkStart.b("", 9), BookmarkStart.b("", 9)));
            ContentTarget target = TargetKeywordDispatcher.GetCurrentTarget(context);
            container = TargetKeywordDispatcher.PrepareTargetContainer(context, target, container);
            if (!TargetKeywordDispatcher.DispatchKeyword(context, container, options, target))
            {
                range.Skip();
            }
        }
    }

    internal static bool TryProcessTarget(DocumentContext context, DocumentObject container, ContentTarget target)
    {
        return TargetKeywordDispatcher.DispatchKeyword(context, container, (FormatOptions) null, target);
    }

    /// <summary>
    /// Returns true when the keyword was handled. Formatting applied by TryApplyFormatting takes
    /// priority and ends the call before the keyword is read. A null keyword, or one not in the
    /// map, returns false so the caller skips it.
    /// </summary>
    private static bool DispatchKeyword(DocumentContext context, DocumentObject container, FormatOptions options, ContentTarget target)
    {
        BookmarkRange range = context.GetRange();
        if (DocumentContext.TryApplyFormatting(context, container, (CharacterFormat) null, (Style) null))
        {
            return true;
        }
        string keyword = range.GetKeyword();
        if (keyword == null)
        {
            return false;
        }
        // The map is built once and cached on BookmarkIndexMap.Keywords, so later calls only do
        // the lookup. The keys must be distinct, because the collection initializer calls Add,
        // which throws on a duplicate key.
        if (BookmarkIndexMap.Keywords == null)
        {
            Dictionary<string, int> keywords = new Dictionary<string, int>(15)
            {
                { BookmarkStart.b("", 15), 0 },
                { BookmarkStart.b("", 15), 1 },
                { BookmarkStart.b("", 15), 2 },
                { BookmarkStart.b("", 15), 3 },
                { BookmarkStart.b("", 15), 4 },
                { BookmarkStart.b("", 15), 5 },
                { BookmarkStart.b("", 15), 6 },
                { BookmarkStart.b("", 15), 7 },
                { BookmarkStart.b("", 15), 8 },
                { BookmarkStart.b("", 15), 9 },
                { BookmarkStart.b("", 15), 10 },
                { BookmarkStart.b("", 15), 11 },
                { BookmarkStart.b("", 15), 12 },
                { BookmarkStart.b("", 15), 13 },
                { BookmarkStart.b("", 15), 14 }
            };
            BookmarkIndexMap.Keywords = keywords;
        }
        int index;
        if (!BookmarkIndexMap.Keywords.TryGetValue(keyword, out index))
        {
            return false;
        }
        switch (index)
        {
            // Indices 0 and 1 share one handler and differ only in the keyword text. That text is
            // read again from the range and passed to TextRemover.
            case 0:
            case 1:
            {
                TextRemover.Remove(context, range.GetKeyword(), container);
                return true;
            }
            case 2:
            {
                FieldKeywordHandler.Handle(context, container, null);
                return true;
            }
            case 3:
            {
                FormatKeywordHandler.Handle(context, container, options);
                return true;
            }
            // Indices 4 through 10 all go to ParagraphFormatter2. Unlike the other cases, its own
            // result is returned, so a false result makes the caller skip the match.
            case 4:
            case 5:
            case 6:
            case 7:
            case 8:
            case 9:
            case 10:
            {
                return ParagraphFormatter2.Apply(context, container, target);
            }
            case 11:
            {
                // Recurses into ApplyBookmark with a fixed keyword name and the same container.
                // The result of the recursion does not affect the return value.
                TargetKeywordDispatcher.ApplyBookmark(context, BookmarkStart.b("", 15), container);
                return true;
            }
            case 12:
            {
                TargetSwitcher.Switch(context, target);
                return true;
            }
            case 13:
            {
                StyleApplier.Apply(context, container, (CharacterFormat) null, (Style) null);
                return true;
            }
            case 14:
            {
                // Only records the request here; the break type is applied later, in
                // PrepareTargetContainer.
                TargetKeywordDispatcher.newPageBreakPending = true;
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Returns the container to write into. If the keyword is not a section keyword, or the
    /// container is something other than a Body, the container is returned unchanged after
    /// ownerless pending paragraphs are added to it; the pending list is not cleared in that case.
    /// Otherwise the section body is returned, possibly from a new section, after all pending
    /// paragraphs are moved into it and the list is cleared.
    /// </summary>
    internal static DocumentObject PrepareTargetContainer(DocumentContext context, ContentTarget target, DocumentObject container)
    {
        if (!TargetKeywordDispatcher.IsSectionKeyword(context) || container != null && !(container is Body))
        {
            if (container != null)
            {
                foreach (Paragraph paragraph in context.GetPendingParagraphs())
                {
                    if (paragraph.Owner != null)
                    {
                        continue;
                    }
                    container.AddChild(paragraph);
                }
            }
            return container;
        }
        if (container is TableCell || container is TextBox || container is HeaderFooter)
        {
            return container;
        }
        Section section = context.GetDocument().LastSection;
        bool needsNewSection = TargetKeywordDispatcher.RequiresNewSection(context, target);
        // A new section is needed if the context has a new section or section break pending, if
        // RequiresNewSection says so, or if the document has no sections yet.
        bool createSection = context.IsNewSectionPending() || context.IsSectionBreakPending() || needsNewSection || context.GetDocument().Sections.Count == 0;
        if (createSection || container == null && context.GetSectionStack().Count == 0)
        {
            // With a section on the stack, the new section is a clone of the stack top. It takes
            // the target's section properties, and then the previous section's column settings are
            // copied back over them.
            if (context.GetSectionStack().Count != 0)
            {
                Section previous = (Section) context.GetSectionStack().Peek();
                section = previous.Clone();
                target.GetSection().SectPr.CopyTo(section.SectPr);
                TargetKeywordDispatcher.CopyColumnSettings((SectionPropertiesAccessor) previous.SectPr.Clone(), section.SectPr);
                context.GetDocument().Sections.Add(section);
            }
            else if (createSection)
            {
                section = target.GetSection();
                context.GetDocument().Sections.Add(section);
            }
            Section firstSection = (Section) context.GetDocument().GetChildElements(DocumentObjectType.Section, true)[0];
            // The NewPage break is set only when a new section was needed and the static flag is
            // set. It also requires either no nesting state, an open one, or a first section whose
            // body already has content.
            if (needsNewSection && (context.GetNestingState() == null || context.GetNestingState().IsOpen() || firstSection.Body.ChildObjects.Count != 0))
            {
                if (TargetKeywordDispatcher.newPageBreakPending)
                {
                    section.SectPr.SetBreakType(SectionBreakType.NewPage);
                }
            }
            ContentItem item = context.GetItemRegistry().Find(context.GetCurrentName(), null, context.GetScope(), true);
            if (!(item is MarginItem))
            {
                NamedItem namedItem = (NamedItem) item;
                // Refreshes the current name from the registry item, falling back to a fixed name.
                // Linked is true only for a LayoutItem whose name is not that fallback and is
                // chained.
                context.SetCurrentName(namedItem != null ? namedItem.GetName() : BookmarkStart.b("", 4));
                context.SetLinked(context.GetCurrentName() != BookmarkStart.b("", 4) && namedItem != null && namedItem is LayoutItem && ChainReader.IsChained(namedItem.GetName()));
            }
        }
        TargetKeywordDispatcher.CopyPageSetupFromPrevious(context.GetDocument());
        context.SetSectionStarted(false);
        context.SetParagraphPending(false);
        foreach (Paragraph paragraph1 in context.GetPendingParagraphs())
        {
            if (paragraph1.ParentObject != section.Body)
            {
                ((DocumentObject) section.Body).AddChild(paragraph1);
            }
        }
        context.GetPendingParagraphs().Clear();
        return section.Body;
    }

    /// <summary>
    /// Copies nothing when the source has zero columns, so the destination keeps the column layout
    /// it got from the target.
    /// </summary>
    private static void CopyColumnSettings(SectionPropertiesAccessor source, SectionPropertiesAccessor destination)
    {
        if (source.GetColumnCount() != 0)
        {
            destination.SetColumnCount(source.GetColumnCount());
            destination.SetColumnSpacing(source.GetColumnSpacing());
            destination.SetEqualWidth(source.GetEqualWidth());
            destination.SetLineBetween(source.GetLineBetween());
            destination.SetColumns(source.GetColumns());
        }
    }

    /// <summary>
    /// Only a last section with BreakCode 0 in a document with at least two sections inherits the
    /// previous section's page size and four margins. For example, with a single section nothing is
    /// copied. Both sides of the single &amp; are always evaluated.
    /// </summary>
    private static void CopyPageSetupFromPrevious(Document document)
    {
        PageSetup _PageSetup = document.LastSection.PageSetup;
        if (document.LastSection.BreakCode == 0 & document.Sections.Count > 1)
        {
            PageSetup _PageSetup1 = ((Section) document.LastSection.PreviousSibling).PageSetup;
            _PageSetup.PageSize = _PageSetup1.PageSize;
            _PageSetup.Margins.Top = _PageSetup1.Margins.Top;
            _PageSetup.Margins.Bottom = _PageSetup1.Margins.Bottom;
            _PageSetup.Margins.Left = _PageSetup1.Margins.Left;
            _PageSetup.Margins.Right = _PageSetup1.Margins.Right;
        }
    }

    /// <summary>
    /// The checks run in a fixed order. A non-chained item (or a margin item, or none) returns
    /// false. Otherwise it returns true on a target name change, an explicit section, a missing
    /// resolved target, or section properties that differ from the resolved target's. Failing all
    /// of those, it returns true only for a LayoutItem whose IsBreak is true.
    /// </summary>
    private static bool RequiresNewSection(DocumentContext context, ContentTarget target)
    {
        ContentTarget resolved = null;
        ContentItem item = context.GetItemRegistry().Find(context.GetCurrentName(), null, context.GetScope(), true);
        if (!(item is MarginItem))
        {
            resolved = TargetKeywordDispatcher.ResolveTarget(context, context.GetTargets(), context.GetTargetName());
        }
        bool isChained = item != null && !(item is MarginItem) && ChainReader.IsChained(((NamedItem) item).GetName());
        // A null context target name never counts as a change. For example, if the target's name
        // differs but the context name is null, this check does not make a new section.
        bool targetChanged = target.GetName() != context.GetTargetName() && context.GetTargetName() != null;
        if (!isChained)
        {
            return false;
        }
        if (targetChanged)
        {
            return true;
        }
        if (context.HasExplicitSection())
        {
            return true;
        }
        if (resolved == null)
        {
            return true;
        }
        if (!target.GetSection().SectPr.Equals(resolved.GetSection().SectPr))
        {
            return true;
        }
        LayoutItem layoutItem = item as LayoutItem;
        return layoutItem != null && layoutItem.IsBreak();
    }

    /// <summary>
    /// True when BookmarkChecker accepts the range, or when both the value and the keyword match
    /// one fixed pair, or when the keyword equals any string in a fixed list.
    /// </summary>
    private static bool IsSectionKeyword(DocumentContext context)
    {
        BookmarkRange range = context.GetRange();
        string text = range.GetKeyword();
        string _String = range.GetValue();
        return BookmarkChecker.Check(range)
               || _String == BookmarkStart.b("", 10) && text == BookmarkStart.b("", 10)
               || text == BookmarkStart.b("", 10) || text == BookmarkStart.b("", 10) || text == BookmarkStart.b("", 10) || text == BookmarkStart.b("", 10)
               || text == BookmarkStart.b("", 10) || text == BookmarkStart.b("", 10) || text == BookmarkStart.b("", 10) || text == BookmarkStart.b("", 10)
               || text == BookmarkStart.b("", 10) || text == BookmarkStart.b("", 10) || text == BookmarkStart.b("", 10) || text == BookmarkStart.b("", 10)
               || text == BookmarkStart.b("", 10) || text == BookmarkStart.b("", 10) || text == BookmarkStart.b("", 10) || text == BookmarkStart.b("", 10)
               || text == BookmarkStart.b("", 10) || text == BookmarkStart.b("", 10) || text == BookmarkStart.b("", 10) || text == BookmarkStart.b("", 10);
    }

    /// <summary>
    /// A margin item always maps to a fixed target name. Otherwise the item's own name is used,
    /// falling back to the context's target name when no item is found, and the result goes through
    /// ResolveTarget.
    /// </summary>
    internal static ContentTarget GetCurrentTarget(DocumentContext context)
    {
        ContentItem item = context.GetItemRegistry().Find(context.GetCurrentName(), null, context.GetScope(), true);
        if (item is MarginItem)
        {
            return context.GetTargets().Find(BookmarkStart.b("", 11));
        }
        NamedItem namedItem = (NamedItem) item;
        string _String = context.GetTargetName();
        if (namedItem != null)
        {
            _String = namedItem.GetName();
        }
        return TargetKeywordDispatcher.ResolveTarget(context, context.GetTargets(), _String);
    }

    /// <summary>
    /// A name not found in the collection falls back to a fixed default target name.
    /// </summary>
    internal static ContentTarget ResolveTarget(DocumentContext context, TargetCollection targets, string name)
    {
        ContentTarget target = targets.Find(name);
        if (target != null)
        {
            return target;
        }
        return targets.Find(BookmarkStart.b("", 18));
    }
}
