/*
 * Holds the option flags, alignment values and bookkeeping collections for exporting a
 * WelriTec.Document to PDF. ApplyLayoutOptionsWithParameters and ApplyPdfOptions copy settings
 * from the document's layout options and a ToPdfParameterList into this state. Whenever a setting
 * that affects an existing layout is turned on, they go through ResetLayout, which calls
 * document.method_265 if a layout document exists. During layout, RegisterBookmark and
 * RegisterTocEntry fill two name-keyed hashtables, and BuildOutlineGroups later turns those
 * entries into page groups with bounds. Collections are created lazily on first read and dropped
 * by ClearBookmarkMaps or ResetCollections, while an optional LayoutTracker records events between
 * StartTracking and StopTracking.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Runtime.CompilerServices;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Documents.Rendering;
using LanvoDex;

internal class PdfExportState
{
    public PdfExportState()
    {
    }

    internal PdfExportState Clone()
    {
        // MemberwiseClone makes a shallow copy, so the clone shares reference fields with this
        // instance: the readonly pageLayout, the hashtables, the lists, the collector, the tracker
        // and the parameter list. Only value fields such as the flags and alignments are
        // independent afterwards.
        return (PdfExportState) MemberwiseClone();
    }

    /// <summary>
    /// Sets the four flags for embedded images, document page size, document margins and hyperlinks
    /// to the same value; the other flags are left unchanged.
    /// </summary>
    internal void ResetFlags(bool value)
    {
        SetEmbedImages(value);
        SetApplyDocumentPageSize(value);
        SetApplyDocumentMargins(value);
        SetPreserveHyperlinks(value);
    }

    /// <summary>
    /// Maps the layout mode onto the pagination enum member for member: ᜁ gives ᜁ and ᜂ gives ᜂ. ᜀ
    /// breaks out of the switch to the final return and any other value takes the default, so both
    /// of those yield ᜀ.
    /// </summary>
    private static spr䕎 ToPaginationMode(spr䕏 mode)
    {
        switch (mode)
        {
            case spr䕏.ᜀ:
                break;
            case spr䕏.ᜁ:
                return spr䕎.ᜁ;
            case spr䕏.ᜂ:
                return spr䕎.ᜂ;
            default:
                return spr䕎.ᜀ;
        }
        return spr䕎.ᜀ;
    }

    internal void ApplyLayoutOptions(WelriTec.Document document)
    {
        // Same as the overload below with null parameters, which clears the stored parameter list;
        // PdfParameters later rebuilds a default list on its next read.
        ApplyLayoutOptionsWithParameters(document, null);
    }

    internal void ApplyLayoutOptionsWithParameters(WelriTec.Document document, ToPdfParameterList parameters)
    {
        // Replaces the stored list even when parameters is null.
        SetPdfParameters(parameters);
        // The document-level flags are copied only when method_2(true) reports true; otherwise the
        // current hyperlink and margin flags stay as they are.
        if (document.LayoutOptions.method_2(true))
        {
            SetPreserveHyperlinks(document.DocLayoutParamsInternal.PreserveHyperlinks());
            SetApplyDocumentMargins(document.DocLayoutParamsInternal.ApplyDocumentMargins());
        }
        if (document.LayoutOptions.method_0().method_45(true))
        {
            var options = document.LayoutOptions.method_0();
            // The first and third values are stored negated, so options.method_0 returning true
            // stores false into method_1, and likewise for method_2 into method_3.
            PageLayout().method_1(!options.method_0());
            PageLayout().method_5(options.method_4());
            PageLayout().method_3(!options.method_2());
            PageLayout().method_7(options.method_32());
            // Five margin values are passed as one array in a fixed order; the receiving method_21
            // relies on that position order.
            PageLayout().method_21(new MarginInfo[]
            {
                options.method_34(),
                options.method_36(),
                options.method_38(),
                options.method_40(),
                options.method_42()
            });
            spr䎛 evenAlignment = PageLayoutInfo.smethod_1(options.method_26());
            // ផ and ប both fall back to the alignment converted from DefaultMode.const_11, so
            // neither value ever reaches method_9.
            if (evenAlignment == spr䎛.ផ || evenAlignment == spr䎛.ប)
            {
                evenAlignment = PageLayoutInfo.smethod_1(DefaultMode.const_11);
            }
            PageLayout().method_9(evenAlignment);
            spr䎛 topAlignmentValue = PageLayoutInfo.smethod_1(options.method_30());
            // Unlike the even-page check, this one tests ផ and null rather than ផ and ប, so a ប
            // value is passed through to method_12 unchanged.
            if (topAlignmentValue == spr䎛.ផ || topAlignmentValue == null)
            {
                topAlignmentValue = PageLayoutInfo.smethod_1(DefaultMode.const_11);
            }
            PageLayout().method_12(topAlignmentValue);
            PageLayout().method_14(options.method_28());
        }
    }

    internal void ApplyPdfOptions(WelriTec.Document document, ToPdfParameterList parameters)
    {
        SetPdfParameters(parameters);
        // Runs first, so any existing layout document is reset on every call before the remaining
        // options are applied.
        ResetLayout(true, document);
        // PdfParameters is read after the assignment above; with null parameters it creates a new
        // default ToPdfParameterList, and UsePSCoversion is taken from that list.
        SetIsCollecting(PdfParameters().UsePSCoversion);
        // Order matters: ApplyConformance may clear ExportComments before RequiresRelayout or
        // later steps read it, and it can throw, which stops the remaining steps.
        ApplyConformance(parameters, document);
        ApplyPendingFlag(parameters, document);
        ApplyOutlineSettings(parameters, document);
        // The document layout options are asked again with false as the argument, and a true
        // answer triggers another reset.
        ResetLayout(document.LayoutOptions.method_2(false), document);
        ResetLayout(document.LayoutOptions.method_0().method_45(false), document);
    }

    /// <summary>
    /// Neither parameter is used for a decision; the layout is reset only when UseOutlines is true.
    /// UseOutlines itself is not changed here.
    /// </summary>
    private void ApplyOutlineSettings(ToPdfParameterList parameters, WelriTec.Document document)
    {
        ResetLayout(UseOutlines(), document);
    }

    private void ApplyConformance(ToPdfParameterList parameters, WelriTec.Document document)
    {
        ToPdfParameterList toPdfParameterList = parameters;
        // With null parameters no conformance rule applies and nothing changes.
        bool flag = toPdfParameterList != null;
        if (flag)
        {
            switch (toPdfParameterList.PdfConformanceLevel)
            {
                case PdfConformanceLevel.Pdf_X1A2001:
                    // Pdf_X1A2001 is accepted as is and leaves ExportComments alone.
                    break;
                case PdfConformanceLevel.Pdf_A1B:
                case PdfConformanceLevel.Pdf_A1A:
                    // For the two PDF/A levels the layout is reset only if comments were being
                    // exported, and comment export is then switched off. The order matters,
                    // because the reset decision must see the old value.
                    ResetLayout(ExportComments(), document);
                    SetExportComments(false);
                    return;
                default:
                    // Any conformance level not listed here is rejected, so a new enum value has
                    // to be added to this switch before it can be used.
                    throw new InvalidOperationException("Unexpected compliance option.");
            }
        }
    }

    private void ApplyPendingFlag(ToPdfParameterList parameters, WelriTec.Document document)
    {
        // Does nothing when no parameter list was passed in.
        bool flag = parameters == null;
        if (!flag)
        {
            // Resets the layout when the pending flag holds anything other than Value0, then
            // stores Value0. As a result, a second call finds Value0 and does not reset again.
            ResetLayout(!(PendingFlag() == Choice349.Value0), document);
            SetPendingFlag(Choice349.Value0);
        }
    }

    /// <summary>
    /// Acts only when both value is true and the document already has a layout document; in all
    /// other cases the call does nothing.
    /// </summary>
    private void ResetLayout(bool value, WelriTec.Document document)
    {
        bool flag = !value;
        if (!flag)
        {
            bool flag2 = document.HasLayoutDocument;
            if (flag2)
            {
                document.method_265();
            }
        }
    }

    [SpecialName]
    internal Hashtable BookmarkTargets()
    {
        // Lazily creates the table on first read, so callers never see null. After
        // ClearBookmarkMaps, the next read starts from an empty table.
        bool flag = bookmarkTargets == null;
        if (flag)
        {
            bookmarkTargets = new Hashtable();
        }
        return bookmarkTargets;
    }

    [SpecialName]
    internal Hashtable BookmarkEntries()
    {
        bool flag = bookmarkEntries == null;
        if (flag)
        {
            bookmarkEntries = new Hashtable();
        }
        return bookmarkEntries;
    }

    [SpecialName]
    internal List<Dictionary<string, PageGroupEntry>> PageGroups()
    {
        bool flag = pageGroups == null;
        if (flag)
        {
            pageGroups = new List<Dictionary<string, PageGroupEntry>>();
        }
        return pageGroups;
    }

    [SpecialName]
    internal List<BookmarkLevel> BookmarkLevels()
    {
        bool flag = bookmarkLevels == null;
        if (flag)
        {
            bookmarkLevels = new List<BookmarkLevel>();
        }
        return bookmarkLevels;
    }

    [SpecialName]
    internal List<Dictionary<string, RectangleF>> PageRects()
    {
        // Not lazy: this returns null until SetPageRects is called, and again after ClearPageRects
        // or ResetCollections.
        return pageRects;
    }

    [SpecialName]
    internal void SetPageRects(List<Dictionary<string, RectangleF>> value)
    {
        pageRects = value;
    }

    [SpecialName]
    internal PageLayoutCollector Collector()
    {
        return collector;
    }

    [SpecialName]
    internal void SetCollector(PageLayoutCollector value)
    {
        collector = value;
    }

    [SpecialName]
    internal BookmarkLevel CurrentBookmarkLevel()
    {
        return currentBookmarkLevel;
    }

    [SpecialName]
    internal void SetCurrentBookmarkLevel(BookmarkLevel value)
    {
        currentBookmarkLevel = value;
    }

    internal void RegisterBookmark(BookmarkItem bookmark, spr䟋 box)
    {
        // The page index comes from method_60 on the layout position; a missing position is
        // treated as -1, and any index at or below -1 makes the method do nothing.
        LayoutPosition position = bookmark.method_28().method_8();
        bool flag = position != null;
        int i = (!flag) ? (-1) : position.method_60();
        bool flag2 = i <= -1;
        if (!flag2)
        {
            // The as-cast and the BookmarkStart cast below require method_28 to be a BookmarkHost
            // whose method_125 returns a BookmarkStart; any other type fails here.
            DocumentObject documentObject = (bookmark.method_28() as BookmarkHost).method_125();
            BookmarkEntryInfo entry = new BookmarkEntryInfo();
            entry.method_7(box.ᜁ());
            entry.method_5(i);
            entry.method_3((BookmarkStart) documentObject);
            entry.method_8(box);
            // Keyed by the box name, so a second bookmark box with the same name replaces the
            // earlier entry.
            BookmarkTargets()[box.ᜁ()] = entry;
            // A new level is created only when box.ᜃ() is false, and that level becomes the
            // current one that CompleteBookmark later checks against.
            bool flag3 = !box.ᜃ();
            if (flag3)
            {
                WelriTec.Document document = documentObject.Document;
                BookmarkLevel item = new BookmarkLevel
                {
                    Name = box.ᜁ(),
                    IsPair = false,
                    TargetPageNumber = i
                };
                BookmarkLevels().Add(item);
                SetCurrentBookmarkLevel(item);
                bool flag4 = document != null;
                if (flag4)
                {
                    // The event and the outline registration below need the owning document; when
                    // it is null, the level is still added but nothing else happens.
                    document.method_46(new BookmarkLevelEventArgs
                    {
                        BookmarkLevel = item,
                        BookmarkStart = (BookmarkStart) documentObject
                    });
                    string text = spr䟋.ᜀ(box.ᜁ());
                    // The outline options key is derived from the box name through spr䟋.ᜀ. Because
                    // a key is added only if it is absent, the first style, color and level
                    // registered for a key are kept and later ones are ignored.
                    bool flag5 = !PdfParameters().BookmarkOutlineOptions.method_9().ContainsKey(text);
                    if (flag5)
                    {
                        spr䒴 value = new spr䒴(StyleHelper.smethod_0(item.Style), StyleHelper.smethod_1(item.Color), item.Level);
                        PdfParameters().BookmarkOutlineOptions.method_9().Add(text, value);
                    }
                }
            }
        }
    }

    internal void CompleteBookmark(BookmarkItem bookmark, spr䟋 box)
    {
        // Finishes the current level only when its Name matches this box's name; a bookmark end
        // for any other name leaves the current level as it is.
        bool flag = CurrentBookmarkLevel() != null && CurrentBookmarkLevel().Name.Equals(box.ᜁ());
        if (flag)
        {
            CurrentBookmarkLevel().IsDrawComplete = true;
            // Moves the current level up to its Owner, so nested bookmarks unwind one level per
            // matching completion.
            SetCurrentBookmarkLevel(CurrentBookmarkLevel().Owner);
        }
    }

    internal void RegisterTocEntry(LayoutItem item, spr䟙 box)
    {
        // A null box is ignored.
        bool flag = box != null;
        if (flag)
        {
            // Boxes for which ᜁ() is false go only to the collector's method_7 list, and are
            // dropped when no collector is set.
            bool flag2 = !box.ᜁ();
            if (flag2)
            {
                bool flag3 = collector != null;
                if (flag3)
                {
                    collector.method_7().Add(box);
                }
            }
            else
            {
                LayoutPosition position = item.method_28().method_8();
                bool flag4 = position != null;
                // Uses the same page index rule as RegisterBookmark: a missing position or an
                // index at or below -1 skips the box.
                int i = (!flag4) ? (-1) : position.method_60();
                bool flag5 = i <= -1;
                if (!flag5)
                {
                    // Entries are keyed by box.ᜂ(); the first box with a given key creates the
                    // entry and fixes its page index and bookmark start.
                    BookmarkEntryInfo entry = BookmarkEntries()[box.ᜂ()] as BookmarkEntryInfo;
                    bool flag6 = entry == null;
                    if (flag6)
                    {
                        // The bookmark start is read from method_136 only when method_68 exists
                        // and its method_23 is a SectionRef; otherwise the entry is created
                        // without one.
                        BookmarkStart bookmarkStart = (item.method_28().method_68() != null && item.method_28().method_68().method_23() is SectionRef) ? ((SectionRef) item.method_28().method_68().method_23()).method_136() : null;
                        entry = new BookmarkEntryInfo();
                        entry.method_7(box.ᜂ());
                        entry.method_5(i);
                        entry.method_3(bookmarkStart);
                        BookmarkEntries()[box.ᜂ()] = entry;
                    }
                    // Runs for both new and existing entries, so every qualifying box with the
                    // same key is passed to that entry's method_8.
                    entry.method_8(box);
                }
            }
        }
    }

    internal void BuildOutlineGroups()
    {
        // Hashtable enumeration order is unspecified, so groups are appended to PageGroups in no
        // guaranteed order.
        foreach (object obj in BookmarkEntries())
        {
            DictionaryEntry dictionaryEntry = (DictionaryEntry) obj;
            string text = (string) dictionaryEntry.Key;
            PageGroupEntry group = null;
            // A group is created only for names that no earlier dictionary in PageGroups already
            // holds, so names already present are reused rather than added again.
            bool flag = !TryFindGroup(text, out group);
            if (flag)
            {
                BookmarkEntryInfo entry = (BookmarkEntryInfo) dictionaryEntry.Value;
                Dictionary<string, PageGroupEntry> dictionary = new Dictionary<string, PageGroupEntry>();
                group = new PageGroupEntry();
                group.method_9(text);
                group.method_7(entry.method_4());
                group.method_1(GetBounds(entry.method_1()));
                // The check ignores case: names starting with _toc, _TOC or _Toc all set method_17
                // to true.
                bool flag2 = text.ToLower().StartsWith("_toc");
                if (flag2)
                {
                    group.method_17(true);
                }
                // Each new group is placed in its own one-entry dictionary, keyed by method_8, and
                // that dictionary is appended to the list.
                dictionary.Add(group.method_8(), group);
                PageGroups().Add(dictionary);
            }
            bool flag3 = group != null;
            if (flag3)
            {
                RectangleF bounds = group.method_2();
                bool isEmpty = bounds.IsEmpty;
                // When the group's rectangle is empty, bounds are taken from the bookmark target
                // with the same name, if one was registered.
                if (isEmpty)
                {
                    BookmarkEntryInfo target = BookmarkTargets()[text] as BookmarkEntryInfo;
                    bool flag4 = target != null;
                    if (flag4)
                    {
                        group.method_5(target.method_4());
                        // The fallback bounds are a fixed 12 by 12 square placed at the point
                        // smethod_5 computes for the target box.
                        group.method_3(new RectangleF(PageLayoutCollector.smethod_5(target.method_0() as spr䟋), new SizeF(12f, 12f)));
                    }
                }
            }
        }
    }

    private RectangleF GetBounds(List<spr䟛> boxes)
    {
        // A null list yields default(RectangleF), which is the same as RectangleF.Empty.
        bool flag = boxes == null;
        RectangleF result;
        if (flag)
        {
            result = default(RectangleF);
        }
        else
        {
            RectangleF empty = RectangleF.Empty;
            int i = 0;
            int count = boxes.Count;
            while (i < count)
            {
                RectangleF bounds = PageLayoutCollector.smethod_4(boxes[i] as spr䟙);
                bool isEmpty = empty.IsEmpty;
                // The first box sets the accumulated rectangle, and so does any box read while the
                // accumulated rectangle is still empty.
                if (isEmpty)
                {
                    empty = bounds;
                }
                else
                {
                    // A box is merged only when smethod_8, given 12.0 as its third argument,
                    // returns 0 for both Left and Width against the accumulated rectangle. Boxes
                    // that fail this test are skipped and do not split the result.
                    bool flag2 = FloatComparer.smethod_8((double) empty.Left, (double) bounds.Left, 12.0) == 0 && FloatComparer.smethod_8((double) empty.Width, (double) bounds.Width, 12.0) == 0;
                    if (flag2)
                    {
                        // The merged rectangle keeps the accumulated location and the wider width,
                        // and runs down to the new box's bottom. For example, (10,100,200,20)
                        // merged with (10,130,200,15) gives a height of 145-100=45, so
                        // (10,100,200,45).
                        empty = new RectangleF(empty.Location, new SizeF(Math.Max(empty.Width, bounds.Width), bounds.Bottom - empty.Top));
                    }
                }
                i++;
            }
            result = empty;
        }
        return result;
    }

    private bool TryFindGroup(string name, out PageGroupEntry group)
    {
        group = null;
        // A linear scan over all group dictionaries; the first dictionary that contains the name
        // supplies the result.
        foreach (Dictionary<string, PageGroupEntry> dictionary in PageGroups())
        {
            bool flag = dictionary.ContainsKey(name);
            if (flag)
            {
                group = dictionary[name];
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Only the two bookmark tables are dropped; their getters create fresh empty tables on the
    /// next read.
    /// </summary>
    internal void ClearBookmarkMaps()
    {
        bookmarkTargets = null;
        bookmarkEntries = null;
    }

    internal void ClearPageRects()
    {
        pageRects = null;
    }

    /// <summary>
    /// Drops the groups, rectangles, levels, current level and collector. The bookmark tables, the
    /// tracker and every flag are left as they are.
    /// </summary>
    internal void ResetCollections()
    {
        pageGroups = null;
        pageRects = null;
        bookmarkLevels = null;
        currentBookmarkLevel = null;
        collector = null;
    }

    /// <summary>
    /// The event argument is not used; method_2 runs only while a tracker exists.
    /// </summary>
    internal void EndTracking(LayoutEventArgs args)
    {
        bool flag = tracker != null;
        if (flag)
        {
            tracker.method_2();
        }
    }

    /// <summary>
    /// Without an active tracker the event is discarded. Otherwise a new LayoutEvent is built from
    /// the item, box and name and passed to method_9 of the tracker's method_1.
    /// </summary>
    internal void TrackLayoutEvent(LayoutItem item, spr䟛 box, string name)
    {
        bool flag = tracker != null;
        if (flag)
        {
            tracker.method_1().method_9(new LayoutEvent(item, box, name));
        }
    }

    internal void StartTracking()
    {
        // Replaces any existing tracker, so events recorded before this call are no longer
        // reachable through Tracker.
        tracker = new LayoutTracker();
    }

    internal void StopTracking()
    {
        tracker = null;
    }

    [SpecialName]
    internal LayoutTracker Tracker()
    {
        return tracker;
    }

    [SpecialName]
    public PdfSettings Settings()
    {
        return settings;
    }

    [SpecialName]
    public void SetSettings(PdfSettings value)
    {
        settings = value;
    }

    [SpecialName]
    internal spr䎛 OddPageAlignment()
    {
        return oddPageAlignment;
    }

    [SpecialName]
    internal void SetOddPageAlignment(spr䎛 value)
    {
        oddPageAlignment = value;
    }

    [SpecialName]
    internal spr䎛 FirstPageAlignment()
    {
        return firstPageAlignment;
    }

    [SpecialName]
    internal void SetFirstPageAlignment(spr䎛 value)
    {
        firstPageAlignment = value;
    }

    [SpecialName]
    internal spr䎛 BottomAlignment()
    {
        return bottomAlignment;
    }

    [SpecialName]
    internal void SetBottomAlignment(spr䎛 value)
    {
        bottomAlignment = value;
    }

    [SpecialName]
    internal spr䎛 EvenPageAlignment()
    {
        return evenPageAlignment;
    }

    [SpecialName]
    internal void SetEvenPageAlignment(spr䎛 value)
    {
        evenPageAlignment = value;
    }

    [SpecialName]
    public spr䎛 LeftAlignment()
    {
        return leftAlignment;
    }

    [SpecialName]
    public void SetLeftAlignment(spr䎛 value)
    {
        leftAlignment = value;
    }

    [SpecialName]
    public spr䎛 TopAlignment()
    {
        return topAlignment;
    }

    [SpecialName]
    public void SetTopAlignment(spr䎛 value)
    {
        topAlignment = value;
    }

    [SpecialName]
    public spr䎛 RightAlignment()
    {
        return rightAlignment;
    }

    [SpecialName]
    public void SetRightAlignment(spr䎛 value)
    {
        rightAlignment = value;
    }

    [SpecialName]
    internal spr䎛 InnerAlignment()
    {
        return innerAlignment;
    }

    [SpecialName]
    internal void SetInnerAlignment(spr䎛 value)
    {
        innerAlignment = value;
    }

    [SpecialName]
    internal spr䎛 OuterAlignment()
    {
        return outerAlignment;
    }

    [SpecialName]
    internal void SetOuterAlignment(spr䎛 value)
    {
        outerAlignment = value;
    }

    /// <summary>
    /// Returns the value stored by SetHeaderAlignment, ផ by default.
    /// </summary>
    [SpecialName]
    internal spr䎛 HeaderAlignment()
    {
        return headerAlignment;
    }

    [SpecialName]
    internal void SetHeaderAlignment(spr䎛 value)
    {
        headerAlignment = value;
    }

    [SpecialName]
    internal spr䎛 FooterAlignment()
    {
        return footerAlignment;
    }

    [SpecialName]
    internal void SetFooterAlignment(spr䎛 value)
    {
        footerAlignment = value;
    }

    [SpecialName]
    internal ToPdfParameterList PdfParameters()
    {
        bool flag = pdfParameters == null;
        if (flag)
        {
            pdfParameters = new ToPdfParameterList();
        }
        return pdfParameters;
    }

    [SpecialName]
    internal void SetPdfParameters(ToPdfParameterList value)
    {
        pdfParameters = value;
    }

    [SpecialName]
    internal bool EmbedFonts()
    {
        return embedFonts;
    }

    [SpecialName]
    internal void SetEmbedFonts(bool value)
    {
        embedFonts = value;
    }

    [SpecialName]
    internal bool EmbedImages()
    {
        return embedImages;
    }

    [SpecialName]
    internal void SetEmbedImages(bool value)
    {
        embedImages = value;
    }

    [SpecialName]
    internal bool ApplyDocumentMargins()
    {
        return applyDocumentMargins;
    }

    [SpecialName]
    internal void SetApplyDocumentMargins(bool value)
    {
        applyDocumentMargins = value;
    }

    [SpecialName]
    internal bool ApplyDocumentPageSize()
    {
        return applyDocumentPageSize;
    }

    [SpecialName]
    internal void SetApplyDocumentPageSize(bool value)
    {
        applyDocumentPageSize = value;
    }

    [SpecialName]
    internal bool PreserveHyperlinks()
    {
        return preserveHyperlinks;
    }

    [SpecialName]
    internal void SetPreserveHyperlinks(bool value)
    {
        preserveHyperlinks = value;
    }

    [SpecialName]
    internal bool GenerateBookmarks()
    {
        return generateBookmarks;
    }

    [SpecialName]
    internal void SetGenerateBookmarks(bool value)
    {
        generateBookmarks = value;
    }

    [SpecialName]
    internal bool ShowFormFields()
    {
        return showFormFields;
    }

    [SpecialName]
    internal void SetShowFormFields(bool value)
    {
        showFormFields = value;
    }

    [SpecialName]
    internal bool ExportComments()
    {
        return exportComments;
    }

    [SpecialName]
    internal void SetExportComments(bool value)
    {
        exportComments = value;
    }

    /// <summary>
    /// Returns the value given to SetPaginationSkipped.
    /// </summary>
    [SpecialName]
    internal bool PaginationSkipped()
    {
        return paginationSkipped;
    }

    [SpecialName]
    internal void SetPaginationSkipped(bool value)
    {
        paginationSkipped = value;
    }

    [SpecialName]
    internal bool RequiresRelayout()
    {
        // Also true whenever comment export is on, so turning ExportComments on forces this result
        // even if SetRequiresRelayout(false) was called.
        return requiresRelayout || ExportComments();
    }

    [SpecialName]
    internal void SetRequiresRelayout(bool value)
    {
        requiresRelayout = value;
    }

    [SpecialName]
    internal bool UseOutlines()
    {
        return useOutlines;
    }

    [SpecialName]
    internal void SetUseOutlines(bool value)
    {
        useOutlines = value;
    }

    [SpecialName]
    internal bool FlattenTransparency()
    {
        return flattenTransparency;
    }

    [SpecialName]
    internal void SetFlattenTransparency(bool value)
    {
        flattenTransparency = value;
    }

    [SpecialName]
    internal bool IsUnsupported()
    {
        // Returns a constant; no state affects the result.
        return false;
    }

    [SpecialName]
    internal bool SkipHiddenText()
    {
        return skipHiddenText;
    }

    [SpecialName]
    internal void SetSkipHiddenText(bool value)
    {
        skipHiddenText = value;
    }

    [SpecialName]
    internal PageLayoutInfo PageLayout()
    {
        // The same PageLayoutInfo instance for the whole lifetime of this object;
        // ApplyLayoutOptionsWithParameters changes it in place rather than replacing it.
        return pageLayout;
    }

    [SpecialName]
    internal bool ExportTags()
    {
        return exportTags;
    }

    [SpecialName]
    internal void SetExportTags(bool value)
    {
        exportTags = value;
    }

    [SpecialName]
    internal bool CompressStreams()
    {
        return compressStreams;
    }

    [SpecialName]
    internal void SetCompressStreams(bool value)
    {
        compressStreams = value;
    }

    [SpecialName]
    internal Choice349 PendingFlag()
    {
        return pendingFlag;
    }

    [SpecialName]
    internal void SetPendingFlag(Choice349 value)
    {
        pendingFlag = value;
    }

    [SpecialName]
    internal OutlineTree Outline()
    {
        return outline;
    }

    [SpecialName]
    internal void SetOutline(OutlineTree value)
    {
        outline = value;
    }

    [SpecialName]
    internal spr䕏 LayoutMode()
    {
        return layoutMode;
    }

    [SpecialName]
    internal void SetLayoutMode(spr䕏 value)
    {
        layoutMode = value;
    }

    [SpecialName]
    internal bool IsCollecting()
    {
        return isCollecting;
    }

    [SpecialName]
    internal void SetIsCollecting(bool value)
    {
        isCollecting = value;
    }

    [SpecialName]
    internal spr䕎 CurrentPaginationMode()
    {
        // Derived on every call from the stored layout mode through ToPaginationMode; it has no
        // field of its own.
        return ToPaginationMode(LayoutMode());
    }

    [SpecialName]
    internal bool IsComplete()
    {
        return isComplete;
    }

    [SpecialName]
    internal void SetIsComplete(bool value)
    {
        isComplete = value;
    }

    [SpecialName]
    internal ColorModeKind ColorMode()
    {
        return colorMode;
    }

    [SpecialName]
    internal void SetColorMode(ColorModeKind value)
    {
        colorMode = value;
    }

    private spr䕏 layoutMode;

    private WelriTec.ToPdfParameterList pdfParameters;

    private bool requiresRelayout;

    private bool paginationSkipped;

    private bool embedFonts;

    private PdfSettings settings;

    private Choice349 pendingFlag;

    private bool embedImages;

    private bool applyDocumentMargins;

    private bool applyDocumentPageSize;

    private bool preserveHyperlinks;

    private bool generateBookmarks;

    private bool showFormFields;

    private bool exportComments;

    private bool useOutlines;

    private bool flattenTransparency;

    private bool skipHiddenText;

    private bool exportTags;

    private bool compressStreams;

    private OutlineTree outline;

    private bool isCollecting;

    private bool isComplete;

    /// <summary>
    /// Export starts in color mode const_8 unless SetColorMode changes it.
    /// </summary>
    private ColorModeKind colorMode = ColorModeKind.const_8;

    /// <summary>
    /// All eleven alignment fields start at ផ, the same value that ApplyLayoutOptionsWithParameters
    /// treats as needing a fallback.
    /// </summary>
    private spr䎛 headerAlignment = spr䎛.ផ;

    private spr䎛 footerAlignment = spr䎛.ផ;

    private spr䎛 leftAlignment = spr䎛.ផ;

    private spr䎛 rightAlignment = spr䎛.ផ;

    private spr䎛 topAlignment = spr䎛.ផ;

    private spr䎛 oddPageAlignment = spr䎛.ផ;

    private spr䎛 evenPageAlignment = spr䎛.ផ;

    private spr䎛 firstPageAlignment = spr䎛.ផ;

    private spr䎛 bottomAlignment = spr䎛.ផ;

    private spr䎛 innerAlignment = spr䎛.ផ;

    private spr䎛 outerAlignment = spr䎛.ផ;

    /// <summary>
    /// Created together with this object and never reassigned; Clone shares this instance between
    /// copies.
    /// </summary>
    private readonly PageLayoutInfo pageLayout = new PageLayoutInfo();

    private List<Dictionary<string, PageGroupEntry>> pageGroups;

    private List<Dictionary<string, RectangleF>> pageRects;

    private List<BookmarkLevel> bookmarkLevels;

    private BookmarkLevel currentBookmarkLevel;

    private PageLayoutCollector collector;

    /// <summary>
    /// Bookmark entries filled by RegisterBookmark, keyed by box name; BuildOutlineGroups uses them
    /// as the fallback source of bounds.
    /// </summary>
    private Hashtable bookmarkTargets;

    /// <summary>
    /// TOC entries filled by RegisterTocEntry, keyed by box.ᜂ(); BuildOutlineGroups creates one
    /// page group per key.
    /// </summary>
    private Hashtable bookmarkEntries;

    /// <summary>
    /// Null unless tracking is active; every tracking method checks it before use.
    /// </summary>
    private LayoutTracker tracker;
}
