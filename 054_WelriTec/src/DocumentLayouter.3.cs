/*
 * Lays out the pages of a document: it opens each new page frame, places the note frames, handles
 * section breaks and draws the lines between columns. BeginPage works in three steps. It first
 * finishes the page still held in PageSource (note placement, vertical alignment, column
 * separators). It then raises the document's page layout event and resets the section's pending
 * layout flags. Last, it creates and registers the new DocumentLayout. LayoutSectionBreak decides
 * from the section's break code whether a new page is needed, and for even and odd page breaks it
 * may start one itself. The other methods undo or clear per-layout state once a layout pass is
 * over.
 */
using System;
using System.Collections.Generic;

/// <summary>
/// controls the layout of doc document
/// </summary>
internal partial class DocumentLayouter : LayoutBase, IDisposable
{
    /// <summary>
    /// 移除开始加入的文本内容
    /// </summary>
    internal void RemoveAddedIfFieldParagraphs()
    {
        // Does nothing unless the document is a WelriTec.Document that has recorded at least one
        // if-field paragraph.
        if (this.document != null && this.document is WelriTec.Document
            && (this.document as WelriTec.Document).LayoutVariables.GetIfFieldParagraphs().Count > 0)
        {
            foreach (WelriTec.DocumentObject item in (this.document as WelriTec.Document).LayoutVariables.GetIfFieldParagraphs())
            {
                // Only paragraphs are handled; any other recorded object is left where it is.
                if (item is WelriTec.Documents.Paragraph)
                {
                    List<WelriTec.DocumentObject> list = new List<WelriTec.DocumentObject>();
                    // A paragraph that was itself added for an if field is removed whole.
                    // Otherwise only its direct child items that carry the flag are removed, and
                    // their flag is cleared first.
                    if ((item as WelriTec.Documents.Paragraph).IsAddForIfField)
                    {
                        list.Add(item);
                    }
                    else
                    {
                        for (int i = 0; i < (item as WelriTec.Documents.Paragraph).Items.Count; i++)
                        {
                            WelriTec.DocumentObject docObj = (item as WelriTec.Documents.Paragraph).Items[i];
                            if (docObj is WelriTec.Fields.ParagraphBase && (docObj as WelriTec.Fields.ParagraphBase).IsAddForIfField)
                            {
                                (docObj as WelriTec.Fields.ParagraphBase).IsAddForIfField = false;
                                list.Add(docObj);
                            }
                        }
                    }
                    // Walks the queued objects from the end. An object is removed only if it still
                    // has an owner and that owner still lists it, so an object that is already
                    // detached is skipped.
                    for (int i = list.Count - 1; i >= 0; i--)
                    {
                        WelriTec.DocumentObject temp = list[i];
                        if (temp.Owner != null)
                        {
                            if (temp.Owner.ChildObjects.IndexOf(temp) > -1)
                            {
                                // An object inside a paragraph is taken out of the paragraph's
                                // Items. An object owned by anything else is taken out of
                                // ChildObjects, and a paragraph's layout is reset before it is
                                // removed.
                                if (temp.Owner is WelriTec.Documents.Paragraph)
                                {
                                    (temp.Owner as WelriTec.Documents.Paragraph).Items.Remove(temp);
                                }
                                else
                                {
                                    if (temp is WelriTec.Documents.Paragraph)
                                        (temp as WelriTec.Documents.Paragraph).ResetLayout(0, true);
                                    temp.Owner.ChildObjects.Remove(temp);
                                }
                            }
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Calls ClearPendingItems on every non-null page in Pages. Null pages are skipped and an empty
    /// or null list does nothing.
    /// </summary>
    internal void CompleteLayoutPages()
    {
        if (this.Pages != null && this.Pages.Count > 0)
        {
            foreach (DocumentLayout current in this.Pages)
            {
                if (current != null)
                {
                    current.ClearPendingItems();
                }
            }
        }
    }

    /// <summary>
    /// Empties the child objects of each collected header and footer but keeps the header and
    /// footer objects themselves.
    /// </summary>
    internal void ClearHeaderFooters()
    {
        if (this.collectedHeaderFooters != null)
        {
            foreach (WelriTec.HeaderFooter current in this.collectedHeaderFooters)
            {
                current.ChildObjects.Clear();
            }
        }
    }

    /// <summary>
    /// 开始页框架
    /// </summary>
    private void BeginPage()
    {
        // These three calls run while PageSource still refers to the previous page, so they finish
        // that page before a new one replaces it.
        this.PositionFootnotes();
        this.AlignPageVertically();
        this.LayoutPreviousSectionColumns();

        if (this.document is WelriTec.Document)
        {
            // The page setup comes from the current section's properties. Handlers of OnPageLayout
            // receive it together with the page index, and the same object is then stored as the
            // section's LayoutPageSetup.
            WelriTec.PageSetup pageSetup = new WelriTec.PageSetup(this.GetSection().GetSectionProperties());
            WelriTec.Document doc = this.document as WelriTec.Document;
            WelriTec.Documents.Rendering.PageLayoutEventArgs pageLayoutEventArgs = new WelriTec.Documents.Rendering.PageLayoutEventArgs();
            pageLayoutEventArgs.PageIndex = this.PageIndex;
            pageLayoutEventArgs.PageSetup = pageSetup;
            doc.OnPageLayout(pageLayoutEventArgs);
            this.GetSection().LayoutPageSetup = pageSetup;
        }

        CellFormat2 format = ((DocumentElement2)this.GetSection()).GetLayoutFormat();
        // Counts layout passes over this section. After this increment a count of 1 means this is
        // the first page laid out for the section, and the numbering check below depends on that.
        format.SetLayoutPassCount(format.GetLayoutPassCount() + 1);
        ((DocumentElement2)this.GetSection()).GetLayoutFormat().SetPendingBreak(false);
        ((DocumentElement2)this.GetSection()).GetLayoutFormat().SetPendingColumn(false);
        ((DocumentElement2)this.GetSection()).GetLayoutFormat().SetPendingWrap(false);
        ((DocumentElement2)this.GetSection()).GetLayoutFormat().SetVerticalOffset(0f);

        // The line count of the page being closed is passed to ApplyNoteOptions. It is 0 when no
        // page exists yet.
        int startNumber = 0;
        if (this.PageSource != null)
        {
            startNumber = this.PageSource.LineCount();
        }
        this.PageSource = new DocumentLayout(this.GetSection(), this.PageIndex);

        if (this.currentSection.PageSetup.RestartPageNumbering)
        {
            // Restarts numbering when the section has a restart setting, and either there are
            // several sections, or this is the first page or the section's first pass and the
            // starting number is positive.
            if (this.hasMultipleSections
                || ((this.PageIndex == 0 || ((DocumentElement2)this.GetSection()).GetLayoutFormat().GetLayoutPassCount() == 1)
                    && this.currentSection.PageSetup.PageStartingNumber > 0))
            {
                // The section index is set to the starting number minus one, and PageIndex takes
                // the value read back from SectionIndex(). If that value is 4 for a starting
                // number of 5, PageIndex becomes 5 after the increment below.
                this.PageSource.SectionIndex(this.currentSection.PageSetup.PageStartingNumber - 1);
                this.PageIndex = this.PageSource.SectionIndex();
            }
        }

        this.ApplyNoteOptions(true, startNumber);
        // New wrap lists are created so that floating objects from earlier pages do not wrap text
        // on this page.
        FloatingObjectLayouter.WrapBounds = new List<System.Drawing.RectangleF>();
        FloatingObjectLayouter.WrapStyles = new List<WelriTec.Documents.TextWrappingStyle>();
        this.Pages.AddItem(this.PageSource);
        this.PageIndex++;
        this.bodyBottom = 0f;
        this.bodyRowIndex = 0;

        // The renderer is pointed at the new page and at the full page list.
        if (this.PageRenderer != null)
        {
            this.PageRenderer.CurrentPage = this.PageSource;
            this.PageRenderer.Pages = this.Pages;
        }
    }

    /// <summary>
    /// 计算出footnote和endnote总共所占的高度
    /// </summary>
    private void PositionFootnotes()
    {
        // Returns when there is no page yet or when it has no default frames.
        if (this.PageSource == null || this.PageSource.DefaultFrames().Count <= 0)
        {
            return;
        }
        WelriTec.FootEndnoteOptions footnoteOptions = null;
        WelriTec.Section sec = (this.PageSource.DefaultFrames().GetItem(0).Owner() as WelriTec.Body).Owner.FindOwnerSection();
        footnoteOptions = sec.FootnoteOptions;
        // Document-level footnote options are applied to the section's options as a base before
        // the position is read.
        footnoteOptions.ApplyBase(sec.Document.FootnoteOptions);
        // With notes printed at the bottom of the page, the frames stay where they were laid out.
        if (footnoteOptions.Position == WelriTec.FootnotePosition.PrintAtBottomOfPage)
        {
            return;
        }
        // FirstFrames must hold at least three items here. The default frames are moved so that
        // the first one starts 12 units below the bottom of that third frame. For example, a
        // bottom of 300 and a top of 500 give 488 - 300 = 188, so the frames shift up by 188 and
        // the first one now starts at 312.
        System.Drawing.RectangleF rectangleF2 = this.PageSource.FirstFrames().GetItem(2).Box();
        float num = rectangleF2.Bottom;
        System.Drawing.RectangleF rectangleF3 = this.PageSource.DefaultFrames().GetItem(0).Box();
        float num2 = rectangleF3.Top - 12;
        float num3 = num2 - num;
        if (num3 != 0f)
        {
            foreach (LayoutItem current in this.PageSource.DefaultFrames())
            {
                current.Shift((double)0, (double)(-num3), true);
            }
        }
        if (this.PageSource.EvenFrames().Count <= 0)
        {
            return;
        }
        // The space taken by the default frames, from the top of the first to the bottom of the
        // last plus 12, becomes the downward shift for the even frames. Frames spanning 312 to 400
        // move them down by 100.
        System.Drawing.RectangleF rectangleF = this.PageSource.DefaultFrames().GetLast().Box();
        float y = rectangleF.Bottom;
        System.Drawing.RectangleF recF = this.PageSource.DefaultFrames().GetItem(0).Box();
        float totalFootnoteHeight = y - recF.Top + 12;
        foreach (LayoutItem endnote in this.PageSource.EvenFrames())
        {
            endnote.Shift((double)0, (double)totalFootnoteHeight, true);
        }
    }

    /// <summary>
    /// Clears the body row index, the body bottom and the per-block lists, but leaves pages and
    /// sections untouched.
    /// </summary>
    private void ResetLayoutState2()
    {
        this.bodyRowIndex = 0;
        this.bodyBottom = 0f;
        this.blockHeights.Clear();
        this.pageBreakFlags.Clear();
        this.breakOffsets.Clear();
    }

    /// <summary>
    /// 处理section break
    /// </summary>
    private bool LayoutSectionBreak(ref bool startedNewPage)
    {
        bool flag = false;
        // With a single section there is nothing to handle, and the method returns false.
        if (!this.hasMultipleSections)
        {
            return flag;
        }
        // Adds the spacing carried over from the previous break. The cases that start a page set
        // extraSpacing to 0, so the next call adds nothing.
        this.columnSpacing += this.extraSpacing;
        WelriTec.Documents.SectionBreakType breakCode = this.GetSection().BreakCode;
        switch (breakCode)
        {
            case WelriTec.Documents.SectionBreakType.NoBreak:
                {
                    // A continuous break compares against the section just before this one, so the
                    // current section must not be the first.
                    WelriTec.Section section = this.GetSection().Document.Sections[this.GetSection().Document.Sections.IndexOf(this.GetSection()) - 1];
                    System.Drawing.SizeF size = section.PageSetup.PageSize;
                    System.Drawing.SizeF size2 = this.GetSection().PageSetup.PageSize;
                    // A change of page size always needs a new page.
                    if (size.Width != size2.Width || size.Height != size2.Height)
                    {
                        flag = true;
                    }
                    else
                    {
                        // A multi-column previous section gets its spacing from the bottoms of its
                        // column frames. A single-column one uses the bottom of the last first
                        // frame minus separatorGap.
                        if (section.Columns.Count != 1)
                        {
                            this.DrawColumnSeparators(section, true);
                        }
                        else
                        {
                            int count = this.GetLayout().FirstFrames().Count;
                            System.Drawing.RectangleF rectangleF = this.GetLayout().FirstFrames().GetItem(count - 1).Box();
                            this.columnSpacing = rectangleF.Bottom - this.separatorGap;
                            this.extraSpacing = this.columnSpacing;
                        }
                        if (this.isLayoutDone)
                        {
                            flag = true;
                        }
                        else
                        {
                            // While layout is not finished, the state is reset and
                            // hasMultipleSections is cleared, so later calls return false at once.
                            this.ResetLayoutState2();
                            this.hasMultipleSections = false;
                            this.isLayoutDone = false;
                            flag = false;
                        }
                    }
                    // A break recorded on the previous section forces a new page whatever the
                    // checks above decided.
                    if ((section.BreakInfo as BreakStyleInfo).HasBreak())
                    {
                        flag = true;
                    }
                    break;
                }
            case WelriTec.Documents.SectionBreakType.NewColumn:
                // A column break needs a new page only when the section has one column. Otherwise
                // it returns false and layout stays on the page.
                if (this.GetSection().SectPr.GetColumnCount() == 1)
                {
                    flag = true;
                    this.extraSpacing = 0f;
                }
                break;
            case WelriTec.Documents.SectionBreakType.NewPage:
                flag = true;
                this.extraSpacing = 0f;
                break;
            case WelriTec.Documents.SectionBreakType.EvenPage:
                // When IsEvenPage() is true, an extra page is started here, with header/footer
                // building and a state reset, before the break page. The caller learns of this
                // through startedNewPage.
                if (this.IsEvenPage())
                {
                    startedNewPage = true;
                    this.BeginPage();
                    this.BuildHeaderFooters();
                    this.ResetLayoutState();
                }
                flag = true;
                this.extraSpacing = 0f;
                break;
            case WelriTec.Documents.SectionBreakType.Oddpage:
                if (!this.IsEvenPage())
                {
                    startedNewPage = true;
                    this.BeginPage();
                    this.BuildHeaderFooters();
                    this.ResetLayoutState();
                }
                flag = true;
                this.extraSpacing = 0f;
                break;
        }
        // Break codes not listed above return false.
        return flag;
    }

    private void LayoutPreviousSectionColumns()
    {
        // Looks up the section at the current section's own index. The index is negative only when
        // the section is not in the document's list.
        int index = this.GetSection().Document.Sections.IndexOf(this.GetSection());
        if (index >= 0)
        {
            WelriTec.Section section = this.GetSection().Document.Sections[index];
            if (section != null && section.Columns.Count > 1)
            {
                // Separators are drawn only for a multi-column section whose layout has more than
                // two first frames, and the spacing fields stay unchanged.
                if (this.GetLayout() != null && this.GetLayout().FirstFrames().Count > 2)
                {
                    this.DrawColumnSeparators(section, false);
                }
            }
        }
    }

    /// <summary>
    /// 处理有colums section的y值
    /// </summary>
    private void DrawColumnSeparators(WelriTec.Section section, bool updateSpacing)
    {
        int count = this.GetLayout().FirstFrames().Count;
        int num = 0;
        // Fewer than three first frames means there are no columns to separate.
        if (count < 3)
        {
            return;
        }
        float num2 = 0f;
        // Walks back from the last frame and stops before index 0. Each frame's owner is resolved
        // to a section through up to two wrapper levels, or through a document frame's first
        // child. The walk stops at the first frame that does not belong to the given section, so
        // num counts only the trailing frames of that section.
        for (int i = count; i > 1; i--)
        {
            LayoutItem frame = this.GetLayout().FirstFrames().GetItem(i - 1);
            object owner = frame.Owner();
            if (owner is ElementWrapper && (owner as ElementWrapper).GetOwner() is ElementWrapper
                && ((owner as ElementWrapper).GetOwner() as ElementWrapper).GetParent() is WelriTec.Section)
            {
                owner = ((owner as ElementWrapper).GetOwner() as ElementWrapper).GetParent();
            }
            else if (owner is ElementWrapper && (owner as ElementWrapper).GetOwner() is WelriTec.Section)
            {
                owner = (owner as ElementWrapper).GetOwner();
            }
            else if (owner is WelriTec.Document && frame.Children().Count > 0
                && frame.Children().GetItem(0).Owner() is WelriTec.Section)
            {
                owner = frame.Children().GetItem(0).Owner();
            }
            if (!(owner is WelriTec.Section) || owner != section)
            {
                break;
            }
            System.Drawing.RectangleF rectangleF = frame.Box();
            num2 = Math.Max(num2, rectangleF.Bottom);
            num++;
        }
        // With updateSpacing set, the spacing fields take the lowest frame bottom minus
        // separatorGap.
        if (updateSpacing)
        {
            this.columnSpacing = num2 - this.separatorGap;
            this.extraSpacing = this.columnSpacing;
        }
        if (!section.PageSetup.ColumnsLineBetween || num <= 0)
        {
            return;
        }
        // The earliest of the section's trailing frames gives the starting position. The line
        // height reaches from its top to the lowest bottom among those frames.
        System.Drawing.RectangleF rectangleF2 = this.GetLayout().FirstFrames().GetItem(this.GetLayout().FirstFrames().Count - num).Box();
        float num3;
        if (rectangleF2.Bottom == num2)
        {
            num3 = rectangleF2.Height;
        }
        else
        {
            num3 = num2 - rectangleF2.Top;
        }
        // All separator lines are added as children of the last first frame.
        ElementCollection lastChildren = this.GetLayout().FirstFrames().GetItem(this.GetLayout().FirstFrames().Count - 1).Children();
        for (int j = 0; j < section.Columns.Count; j++)
        {
            // One line goes after each counted column except the last column of the section, so
            // three columns give at most two lines.
            if (j < num && j + 1 < section.Columns.Count)
            {
                float num5 = section.Columns[j].Space;
                float num6 = section.Columns[j].Width;
                LayoutItem layoutLine = new LayoutItem((DocumentElement2)section);
                // Each line is 1 unit wide and sits in the middle of the gap after its column.
                // With X = 72, a width of 200 and a space of 36, it sits at 290, and the next
                // column then starts at 308.
                layoutLine.Box(new System.Drawing.RectangleF(rectangleF2.X + num6 + num5 / 2f, rectangleF2.Y, 1f, num3));
                layoutLine.Label(WelriTec.BookmarkStart.GetString("", 0));
                lastChildren.AddItem(layoutLine);
                rectangleF2 = new System.Drawing.RectangleF(rectangleF2.X + num6 + num5, rectangleF2.Y, 1f, num3);
            }
        }
    }
}
