internal partial class PageLayouter : LayoutBase, System.IDisposable {
    /// <summary>
    /// Walks the paragraphs in the document's LayoutVariables.loq() list and removes the objects
    /// flagged IsAddForIfField. A flagged paragraph is removed whole; otherwise only its flagged
    /// ParagraphBase items are removed. Removal is done separately for each paragraph, while that
    /// paragraph's entry in the loop is still current.
    /// </summary>
    internal void RemoveIfFieldParagraphs() {
        if (document == null) {
            return;
        }
        if (!(document is WelriTec.Document)) {
            return;
        }
        if ((document as WelriTec.Document).LayoutVariables.loq().Count <= 0) {
            return;
        }
        foreach (WelriTec.DocumentObject obj in (document as WelriTec.Document).LayoutVariables.loq()) {
            if (!(obj is WelriTec.Documents.Paragraph)) {
                continue;
            }
            // The list is created anew for each paragraph, so each paragraph's collected objects
            // are removed before the loop moves on to the next one.
            System.Collections.Generic.List<WelriTec.DocumentObject> toRemove = new System.Collections.Generic.List<WelriTec.DocumentObject>();
            WelriTec.Documents.Paragraph paragraph = obj as WelriTec.Documents.Paragraph;
            // A flagged paragraph is queued as a whole, and its items are not inspected.
            if (paragraph.IsAddForIfField) {
                toRemove.Add(obj);
            }
            else {
                // The count is read once; nothing is removed inside this loop, so every index
                // stays valid.
                int count = paragraph.Items.Count;
                for (int i = 0; i < count; i++) {
                    WelriTec.DocumentObject item = paragraph.Items[i];
                    if (!(item is WelriTec.Fields.ParagraphBase)) {
                        continue;
                    }
                    // The flag is cleared on each item as it is queued, so the item no longer
                    // reads as flagged afterwards.
                    if (!(item as WelriTec.Fields.ParagraphBase).IsAddForIfField) {
                        continue;
                    }
                    (item as WelriTec.Fields.ParagraphBase).IsAddForIfField = false;
                    toRemove.Add(item);
                }
            }
            // Removal runs from the end of the list. For items of one paragraph, this removes the
            // later items first, so earlier items keep their positions.
            for (int index = toRemove.Count - 1; index >= 0; index--) {
                WelriTec.DocumentObject target = toRemove[index];
                if (target.Owner == null) {
                    continue;
                }
                // Skips targets that are no longer among their owner's children, so nothing is
                // removed twice.
                if (target.Owner.ChildObjects.IndexOf(target) <= -1) {
                    continue;
                }
                // Items owned by a paragraph are removed through its Items collection. For any
                // other owner, a paragraph target first gets adly(0, true), then leaves the
                // owner's ChildObjects.
                if (target.Owner is WelriTec.Documents.Paragraph) {
                    (target.Owner as WelriTec.Documents.Paragraph).Items.Remove(target);
                    continue;
                }
                if (target is WelriTec.Documents.Paragraph) {
                    (target as WelriTec.Documents.Paragraph).adly(0, true);
                }
                target.Owner.ChildObjects.Remove(target);
            }
        }
    }
    /// <summary>
    /// Calls lif on every non-null page in the list; does nothing when the list is null or empty.
    /// </summary>
    internal void FinishPages() {
        if (pages == null) {
            return;
        }
        if (pages.Count <= 0) {
            return;
        }
        foreach (PageItem page in pages) {
            if (page != null) {
                page.lif();
            }
        }
    }
    /// <summary>
    /// Empties the children of each header/footer, but the header/footer objects stay in
    /// headerFooterObjects.
    /// </summary>
    internal void ClearHeaderFooters() {
        if (headerFooterObjects == null) {
            return;
        }
        foreach (WelriTec.HeaderFooter headerFooter in headerFooterObjects) {
            headerFooter.ChildObjects.Clear();
        }
    }
    /// <summary>
    /// The first three calls work on the outgoing currentPage and RootBlock, so they must run
    /// before currentPage is replaced. For a WelriTec.Document, a PageSetup built from the
    /// section's cbh() is passed to doc.bjb together with the page index, then stored as the
    /// section's LayoutPageSetup.
    /// </summary>
    private void StartNewPage() {
        PositionFootnotes();
        BalanceColumns();
        LayoutAdjacentSections();
        if (document is WelriTec.Document) {
            WelriTec.PageSetup pageSetup = new WelriTec.PageSetup((CurrentSection() as WelriTec.Section).cbh());
            WelriTec.Document doc = document as WelriTec.Document;
            WelriTec.Documents.Rendering.PageLayoutEventArgs args = new WelriTec.Documents.Rendering.PageLayoutEventArgs();
            args.PageIndex = pageIndex;
            args.PageSetup = pageSetup;
            doc.bjb(args);
            (CurrentSection() as WelriTec.Section).LayoutPageSetup = pageSetup;
        }
        CellBoxMetrics metrics = (CurrentSection() as LayoutItem2).__n6b86b273ff34fce19d6b804e();
        // Adds one to the counter that the numbering-restart test below compares with 1.
        metrics.__n5feceb66ffc86f38d952786c(metrics.__n35135aaa6cc23891b40cb3f3() + 1);
        (CurrentSection() as LayoutItem2).__n6b86b273ff34fce19d6b804e().__n535fa30d7e25dd8a49f15367(false);
        (CurrentSection() as LayoutItem2).__n6b86b273ff34fce19d6b804e().__n6f4b6612125fb3a0daecd279(false);
        (CurrentSection() as LayoutItem2).__n6b86b273ff34fce19d6b804e().__n785f3ec7eb32f30b90cd0fcf(false);
        (CurrentSection() as LayoutItem2).__n6b86b273ff34fce19d6b804e().__n6b86b273ff34fce19d6b804e(0f);
        // Read before currentPage is replaced, and 0 when there is no page yet; ApplyNoteOptions
        // receives it.
        int previousPageNumber = currentPage != null ? currentPage.lgw() : 0;
        currentPage = new PageItem(CurrentSection(), pageIndex);
        if (currentSection.PageSetup.RestartPageNumbering
            && (firstPageLinked
                || ((pageIndex == 0 || (CurrentSection() as LayoutItem2).__n6b86b273ff34fce19d6b804e().__n35135aaa6cc23891b40cb3f3() == 1)
                    && currentSection.PageSetup.PageStartingNumber > 0))) {
            currentPage.lgw(currentSection.PageSetup.PageStartingNumber - 1);
            pageIndex = currentPage.lho();
        }
        ApplyNoteOptions(true, previousPageNumber);
        // The ColumnBalancer lists are replaced with empty ones for every new page.
        ColumnBalancer.oxd = new System.Collections.Generic.List<System.Drawing.RectangleF>();
        ColumnBalancer.oxe = new System.Collections.Generic.List<WelriTec.Documents.TextWrappingStyle>();
        pages.Add(currentPage);
        pageIndex++;
        accumulatedHeight = 0f;
        columnIndex = 0;
        // The carryover object is pointed at the new page and the shared pages list.
        if (carryover != null) {
            carryover.ees = currentPage;
            carryover.eer = pages;
        }
    }
    /// <summary>
    /// Footnote items in lgu() are handled only when the effective footnote options, merged from
    /// the section and the document, are not PrintAtBottomOfPage. Then the items are shifted so the
    /// first one's top ends 12 units below the bottom of lgt().iue(2), and the lgv() items are
    /// pushed down by the footnote block's height.
    /// </summary>
    private void PositionFootnotes() {
        if (currentPage == null) {
            return;
        }
        if (currentPage.lgu().Count <= 0) {
            return;
        }
        WelriTec.Section section = (currentPage.lgu().iue(0).itk() as WelriTec.Body).Owner.aom();
        WelriTec.FootEndnoteOptions options = section.FootnoteOptions;
        options.ApplyBase(section.Document.FootnoteOptions);
        if (options.Position == WelriTec.FootnotePosition.PrintAtBottomOfPage) {
            return;
        }
        // Example: body bottom 400 and first footnote top 612 give footnotesTop 600 and offset
        // 200. Each item gets -200, which puts the top at 412, 12 below the body.
        float bodyBottom = currentPage.lgt().iue(2).itg().Bottom;
        float footnotesTop = currentPage.lgu().iue(0).itg().Top - 12f;
        float offset = footnotesTop - bodyBottom;
        if (offset != 0f) {
            foreach (LayoutItem item in currentPage.lgu()) {
                item.irv(0d, -offset, true);
            }
        }
        if (currentPage.lgv().Count <= 0) {
            return;
        }
        // These bounds are read after the shift above. With top 412 and last bottom 512, lgv()
        // items get 512 - 412 + 12 = 112.
        float footnotesBottom = currentPage.lgu().iua().itg().Bottom;
        float footnotesHeight = footnotesBottom - currentPage.lgu().iue(0).itg().Top + 12f;
        foreach (LayoutItem item in currentPage.lgv()) {
            item.irv(0d, footnotesHeight, true);
        }
    }
    /// <summary>
    /// Resets the column position, the accumulated height and all three break lists together.
    /// </summary>
    private void ResetPageState() {
        columnIndex = 0;
        accumulatedHeight = 0f;
        breakHeights.Clear();
        breakFlags.Clear();
        breakBottoms.Clear();
    }
    /// <summary>
    /// Handles the current section's break when firstPageLinked is set, and returns false untouched
    /// otherwise. The return value tells the caller whether the section needs a fresh page or
    /// column. EvenPage and Oddpage may add a page themselves, which is reported through pageAdded.
    /// </summary>
    private bool LayoutSection(ref bool pageAdded) {
        bool result = false;
        if (!firstPageLinked) {
            return result;
        }
        currentBottom += balancedHeight;
        WelriTec.Documents.SectionBreakType breakType = CurrentSection().BreakCode;
        switch (breakType) {
            case WelriTec.Documents.SectionBreakType.NoBreak: {
                // Reads the section at index minus one, so this case expects the current section
                // not to be the first.
                WelriTec.Section previous = CurrentSection().Document.Sections[CurrentSection().Document.Sections.IndexOf(CurrentSection()) - 1];
                System.Drawing.SizeF previousSize = previous.PageSetup.PageSize;
                // A page size change between sections always ends in true. With equal sizes,
                // currentBottom and balancedHeight are taken from the previous section's blocks.
                if (previousSize.Width != CurrentSection().PageSetup.PageSize.Width
                    || previous.PageSetup.PageSize.Height != CurrentSection().PageSetup.PageSize.Height) {
                    result = true;
                }
                else {
                    if (previous.Columns.Count != 1) {
                        AddColumnSeparators(previous, true);
                    }
                    else {
                        int count = RootBlock().lgt().Count;
                        currentBottom = RootBlock().lgt().iue(count - 1).itg().Bottom - bottomMargin;
                        balancedHeight = currentBottom;
                    }
                    // Without column flow, the page state and both flags are reset, so the section
                    // continues on the same page.
                    if (isColumnFlow) {
                        result = true;
                    }
                    else {
                        ResetPageState();
                        firstPageLinked = false;
                        isColumnFlow = false;
                        result = false;
                    }
                }
                // This test runs after the size and column handling and can turn a false result
                // into true.
                if ((previous.hj as CellRunList).eup()) {
                    return true;
                }
                return result;
            }
            case WelriTec.Documents.SectionBreakType.NewColumn:
                // A column break returns true only when SectPr.agvj() equals 1.
                if ((CurrentSection() as WelriTec.Section).SectPr.agvj() != 1) {
                    return result;
                }
                result = true;
                balancedHeight = 0f;
                return result;
            case WelriTec.Documents.SectionBreakType.NewPage:
                result = true;
                balancedHeight = 0f;
                return result;
            case WelriTec.Documents.SectionBreakType.EvenPage:
                // Here a page is added when the current page is even; the Oddpage case below adds
                // one when it is not even.
                if (IsEvenPage()) {
                    pageAdded = true;
                    StartNewPage();
                    BuildHeaderFooters();
                    ResetState2();
                }
                result = true;
                balancedHeight = 0f;
                return result;
            case WelriTec.Documents.SectionBreakType.Oddpage:
                if (!IsEvenPage()) {
                    pageAdded = true;
                    StartNewPage();
                    BuildHeaderFooters();
                    ResetState2();
                }
                result = true;
                balancedHeight = 0f;
                return result;
            default:
                return result;
        }
    }
    /// <summary>
    /// Adds column separators for the current section only when it has more than one column and the
    /// root block has more than two entries. currentBottom is left unchanged.
    /// </summary>
    private void LayoutAdjacentSections() {
        int index = CurrentSection().Document.Sections.IndexOf(CurrentSection());
        if (index < 0) {
            return;
        }
        WelriTec.Section section = CurrentSection().Document.Sections[index];
        if (section == null) {
            return;
        }
        if (section.Columns.Count <= 1) {
            return;
        }
        if (RootBlock() == null) {
            return;
        }
        if (RootBlock().lgt().Count <= 2) {
            return;
        }
        AddColumnSeparators(section, false);
    }
    /// <summary>
    /// Counts the trailing root blocks whose resolved owner is this section, scanning backward and
    /// stopping at the first foreign one; index 0 is never examined. With updateBottom it sets
    /// currentBottom from the tallest bottom. Lines are drawn only when ColumnsLineBetween is set.
    /// </summary>
    private void AddColumnSeparators(WelriTec.Section section, bool updateBottom) {
        int blockCount = RootBlock().lgt().Count;
        int sectionBlocks = 0;
        if (blockCount < 3) {
            return;
        }
        float maxBottom = 0f;
        for (int index = blockCount; index > 1; index--) {
            // The section is resolved through the block owner's cqc() and cqd(), or, for a
            // Document owner, through the first child's itk().
            object owner = RootBlock().lgt().iue(index - 1).itk();
            object parent = owner is LayoutNode ? (owner as LayoutNode).cqc() : null;
            if (parent is LayoutNode && (parent as LayoutNode).cqd() is WelriTec.Section) {
                owner = (parent as LayoutNode).cqd();
            }
            else if (parent is WelriTec.Section) {
                owner = parent;
            }
            else if (owner is WelriTec.Document
                && RootBlock().lgt().iue(index - 1).itl().Count > 0
                && RootBlock().lgt().iue(index - 1).itl().iue(0).itk() is WelriTec.Section) {
                owner = RootBlock().lgt().iue(index - 1).itl().iue(0).itk();
            }
            if (!(owner is WelriTec.Section) || !object.ReferenceEquals(owner, section)) {
                break;
            }
            maxBottom = System.Math.Max(maxBottom, RootBlock().lgt().iue(index - 1).itg().Bottom);
            sectionBlocks++;
        }
        if (updateBottom) {
            currentBottom = maxBottom - bottomMargin;
            balancedHeight = currentBottom;
        }
        if (!section.PageSetup.ColumnsLineBetween) {
            return;
        }
        if (sectionBlocks <= 0) {
            return;
        }
        // These are the bounds of the first block in the trailing run. If it ends at maxBottom,
        // its own height is used; otherwise the height runs from its top to maxBottom, for example
        // top 100 and maxBottom 350 give 250.
        System.Drawing.RectangleF bounds = RootBlock().lgt().iue(RootBlock().lgt().Count - sectionBlocks).itg();
        float lineHeight = bounds.Bottom == maxBottom ? bounds.Height : maxBottom - bounds.Top;
        LayoutItemList items = RootBlock().lgt().iue(RootBlock().lgt().Count - 1).itl();
        for (int column = 0; column < section.Columns.Count; column++) {
            // No line follows the last column, nor any column past the number of blocks found.
            if (column >= sectionBlocks || column + 1 >= section.Columns.Count) {
                continue;
            }
            float space = section.Columns[column].Space;
            float width = section.Columns[column].Width;
            LayoutItem line = new LayoutItem((LayoutItem2)section);
            // The line sits at the middle of the gap. For example, X 72, width 200 and space 36
            // place it at 290; the next column then starts at 308.
            line.irv(new System.Drawing.RectangleF(bounds.X + width + space / 2f, bounds.Y, 1f, lineHeight));
            line.irt(WelriTec.BookmarkStart.b("", 0));
            // Each line is added to the last root block's itl() list.
            items.iuc(line);
            bounds = new System.Drawing.RectangleF(bounds.X + width + space, bounds.Y, 1f, lineHeight);
        }
    }
}
