/*
 * Lays out a document page by page: it resolves linked headers and footers, picks the next column
 * rectangle, starts new pages and renumbers them. During layout it also records which page each
 * paragraph and field lands on. CollectTocPages runs a first pass that records the page of each
 * outline paragraph, and RunSecondPass lays out again so page fields can be filled with real
 * numbers. UpdateFieldResult is an item handler that shares ParagraphIndexes, TabStops and
 * RootBlock state with ShouldIndexParagraph. CreatePageImage and IsOversizedPage prepare page
 * surfaces.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Fields;
using WelriTec.Interface;

internal partial class PageLayouter : LayoutBase, IDisposable
{
    /// <summary>
    /// Walks back through earlier sections while each header or footer of the same type is linked,
    /// and stops at the first one that is not linked. For example, if section 3 and section 2 are
    /// linked but section 1 is not, the result is section 1's body. If every earlier section is
    /// linked, the result is the first section's body.
    /// </summary>
    private Body ResolveHeaderFooterBody(ISection section, HeaderFooter headerFooter)
    {
        Body body = headerFooter;
        if (headerFooter.LinkToPrevious && section != null && section.PreviousSibling is Section)
        {
            int index = section.Document.Sections.IndexOf(section);
            while (index > 0)
            {
                Section previous = section.Document.Sections[index - 1];
                body = previous.HeadersFooters[headerFooter.Type];
                if (!previous.HeadersFooters[headerFooter.Type].LinkToPrevious)
                {
                    break;
                }
                index--;
            }
        }
        return body;
    }

    /// <summary>
    /// Puts the per-section column and height counters back to their start values and zeroes the
    /// current section's page count.
    /// </summary>
    private void ResetState()
    {
        firstPageLinked = true;
        isPaginated = false;
        columnsBalanced = false;
        columnIndex = 0;
        accumulatedHeight = 0f;
        accumulatedHeight2 = 0f;
        (currentSection as LayoutItem2).GetMetrics().SetPageCount(0);
    }

    /// <summary>
    /// Runs a layout pass in first-pass mode so that ShouldIndexParagraph fills ParagraphIndexes.
    /// It then returns the recorded 1-based page numbers, one for each indexed paragraph.
    /// </summary>
    internal List<int> CollectTocPages(Document document)
    {
        this.document = document;
        document.DocLayoter = this;
        document.UsePSConversion = PdfParameters().UsePSCoversion;
        currentSection = document.Sections[0];
        (currentSection as LayoutItem2).GetMetrics().SetPageCount(0);
        IsFirstPass = true;
        imageType = ImageType.Bitmap;
        TryLayoutDocument();
        // The layouter is detached from the document after each pass, so the document does not
        // keep pointing at a finished layout.
        document.DocLayoter = null;
        ClearRenderState();
        List<int> pages = new List<int>();
        foreach (KeyValuePair<Paragraph, int> entry in ParagraphIndexes())
        {
            pages.Add(entry.Value);
        }
        return pages;
    }

    /// <summary>
    /// Lays the document out again with IsSecondPass set, so that PAGE fields receive the page
    /// numbers found during this pass.
    /// </summary>
    internal void RunSecondPass(Document document)
    {
        this.document = document;
        document.DocLayoter = this;
        document.UsePSConversion = PdfParameters().UsePSCoversion;
        currentSection = document.Sections[0];
        (currentSection as LayoutItem2).GetMetrics().SetPageCount(0);
        IsSecondPass = true;
        imageType = ImageType.Bitmap;
        TryLayoutDocument();
        document.DocLayoter = null;
        ClearRenderState();
    }

    /// <summary>
    /// For GraphicsUnit.Point, the page size is converted to pixels before the image is sized. For
    /// any other unit, the raw page size is truncated to int and used as is.
    /// </summary>
    private Image CreatePageImage(PageSetup pageSetup, ImageType type, MemoryStream stream, int dpi, GraphicsUnit unit)
    {
        int width = (int)pageSetup.PageSize.Width;
        int height = (int)pageSetup.PageSize.Height;
        if (unit == GraphicsUnit.Point)
        {
            width = (int)UnitConverter.GetInstance().Convert(pageSetup.PageSize.Width, MeasureUnit3.Pixel);
            height = (int)UnitConverter.GetInstance().Convert(pageSetup.PageSize.Height, MeasureUnit3.Pixel);
        }

        Image image = null;
        switch (type)
        {
            case ImageType.Bitmap:
                image = new Bitmap(width, height, PixelFormat.Format32bppPArgb);
                break;
            case ImageType.Metafile:
                if (stream == null)
                {
                    stream = new MemoryStream();
                }
                // This bitmap exists only to supply a device context and resolution for the
                // metafile. It is disposed once the metafile has been created on that context.
                using (Bitmap bitmap = new Bitmap(width, height, PixelFormat.Format32bppPArgb))
                {
                    bitmap.SetResolution((float)dpi, (float)dpi);
                    using (Graphics graphics = Graphics.FromImage(bitmap))
                    {
                        IntPtr hdc = graphics.GetHdc();
                        RectangleF bounds = new RectangleF(0f, 0f, (float)width, (float)height);
                        image = new Metafile(stream, hdc, bounds, MetafileFrameUnit.Pixel, EmfType.EmfPlusDual);
                    }
                }
                break;
            default:
                throw new ArgumentOutOfRangeException("");
        }
        return image;
    }

    private Image CreatePageImage(PageSetup pageSetup, ImageType type, MemoryStream stream, int dpi)
    {
        return CreatePageImage(pageSetup, type, stream, dpi, GraphicsUnit.Point);
    }

    /// <summary>
    /// The product is taken in long so that large dimensions cannot overflow int. For example,
    /// 4000×4000 gives 16,000,000, which exceeds the limit and returns true, while 3000×3000 gives
    /// 9,000,000 and returns false.
    /// </summary>
    internal bool IsOversizedPage(int width, int height)
    {
        long pixels = (long)width * (long)height;
        return pixels > 10485760L;
    }

    /// <summary>
    /// Accepts either a paragraph or a layout node that wraps one. A paragraph is indexed only if
    /// it has text, its outline level is not Body and it is not already in the TOC. Its 1-based
    /// page number is stored in ParagraphIndexes, and any earlier entry is overwritten.
    /// </summary>
    private bool ShouldIndexParagraph(LayoutItem2 item)
    {
        bool indexed = false;
        Paragraph paragraph;
        if (item is Paragraph)
        {
            paragraph = item as Paragraph;
        }
        else if (item is LayoutNode && (item as LayoutNode).GetEntity() is Paragraph)
        {
            paragraph = (item as LayoutNode).GetEntity() as Paragraph;
        }
        else
        {
            paragraph = null;
        }

        if (paragraph != null)
        {
            Document ownerDocument = paragraph.Document;
            if (!string.IsNullOrEmpty(paragraph.Text)
                && paragraph.Format.OutlineLevel != OutlineLevel.Body
                && !ownerDocument.TOC.Contains(paragraph))
            {
                indexed = true;
                if (ParagraphIndexes().ContainsKey(paragraph))
                {
                    ParagraphIndexes()[paragraph] = RootBlock().GetPageIndex() + 1;
                }
                else
                {
                    ParagraphIndexes().Add(paragraph, RootBlock().GetPageIndex() + 1);
                }
            }
            // When the same paragraph arrives again, its previously added tab-stop page is
            // dropped, so only the latest position is kept.
            if (paragraph == currentParagraph)
            {
                TabStops().RemoveAt(TabStops().Count - 1);
            }
        }

        currentParagraph = paragraph;
        return indexed;
    }

    /// <summary>
    /// Non-field items go to paragraph indexing instead. Hyperlink fields return before
    /// hasPendingBreak is set. Every other field type reaches the end and sets it.
    /// </summary>
    private void UpdateFieldResult(object sender, LayoutItem item)
    {
        IField field;
        if (item.GetEntity() is IField)
        {
            field = item.GetEntity() as IField;
        }
        else if (item.GetEntity() is TextFragment && (item.GetEntity() as TextFragment).GetOwner() is IField)
        {
            field = (item.GetEntity() as TextFragment).GetOwner() as IField;
        }
        else
        {
            field = null;
        }

        if (field == null)
        {
            // Only the first pass records pages here. The page is pushed to TabStops only when the
            // paragraph was actually indexed.
            if (IsFirstPass && ShouldIndexParagraph(item.GetEntity()))
            {
                TabStops().Add(RootBlock().GetPageIndex() + 1);
            }
            return;
        }

        if (field.Type == FieldType.FieldHyperlink)
        {
            return;
        }

        if (field.Type == FieldType.FieldPage)
        {
            // The field's current text is shown first. In the second pass the field result is
            // replaced with the page it lands on, for example "5" on page index 4.
            item.SetText((field as TextRange).Text);
            if (IsSecondPass)
            {
                Field pageField = field as Field;
                int pageNumber = RootBlock().GetPageIndex() + 1;
                pageField.SetResultText(pageNumber.ToString());
            }
        }
        else if (field.Type == FieldType.FieldNumPages)
        {
            // The total page count is unknown at this point, so the field and its item are
            // registered with the root block and the item is marked dynamic so its text can be
            // filled in later.
            RootBlock().AddNumPagesField(field);
            RootBlock().AddPageField(item);
            item.SetDynamic(true);
        }
        else if (field.Type == FieldType.FieldSectionPages)
        {
            RootBlock().AddPageField(field);
            RootBlock().AddPageField(item);
            item.SetDynamic(true);
        }
        else if (field.Type == FieldType.FieldPageRef)
        {
            string code = (field as Field).GetCode().Trim();
            string bookmarkName = code.Split(new char[] { ' ' })[1];
            if (!bookmarkName.ToLower().StartsWith(""))
            {
                if (Document().DocLayoter.BookmarkPages.ContainsKey(bookmarkName))
                {
                    int bookmarkPage = Document().DocLayoter.BookmarkPages[bookmarkName];
                    item.SetText(bookmarkPage.ToString());
                }
                else
                {
                    RootBlock().GetPageRefFields().Add(field);
                    RootBlock().AddPageField(item);
                    item.SetDynamic(true);
                }
            }
        }
        else if (field.Type == FieldType.FieldTOCEntry)
        {
            // TOC entry fields record their page during the first pass only, and only while
            // processing is active.
            if (IsFirstPass && IsProcessing())
            {
                TabStops().Add(RootBlock().GetPageIndex() + 1);
            }
        }

        hasPendingBreak = true;
    }

    /// <summary>
    /// Concatenates the text of the TextRange items in the field's range, in order, and skips every
    /// other item type. If the range has no text ranges, the result is empty.
    /// </summary>
    private string GetFieldText(Field field)
    {
        string text = string.Empty;
        foreach (ParagraphBase item in field.Range.GetItems())
        {
            if (item is TextRange)
            {
                text += (item as TextRange).Text;
            }
        }
        return text;
    }

    /// <summary>
    /// A call that is not the first restarts the column counter and the accumulated height. Each
    /// successful call returns the current column number and advances the counter.
    /// </summary>
    bool LayoutBase.TryGetNextColumn(out RectangleF pageBounds, out RectangleF columnBounds, ref int columnNumber, ref bool isNewSection, bool isFirst)
    {
        int columnCount = CurrentSection().Columns.Count;
        if (!isFirst)
        {
            columnIndex = 0;
            accumulatedHeight = 0f;
        }

        bool sectionBreak = false;
        // With no column definitions, any column index above 0 counts as exhausted. With two
        // columns, index 2 is the first exhausted one.
        bool columnsExhausted = columnCount == 0 ? columnIndex > 0 : columnIndex > columnCount - 1;
        bool sectionEnded = LayoutSection(ref sectionBreak);
        bool needsNewPage = columnsExhausted || sectionEnded;
        TrimTrailingParagraphs();

        // A new page is started when the columns or the section are used up and either the content
        // has reached the bottom or this is not a new section without a section break. Column-flow
        // mode always forces a new page.
        if ((needsNewPage && (currentBottom == availableHeight || (!isNewSection && !sectionBreak))) || isColumnFlow)
        {
            StartNewPage();
            BuildHeaderFooters();
            ResetState2();
        }

        pageBounds = RootBlock().GetClientBounds();
        columnBounds = GetPageBounds(isFirst);
        isNewSection = UpdateSectionBreaks(isNewSection);

        // On the first column of a new multi-column section whose column widths differ, the column
        // rectangle is widened to the sum of all column widths. For example, 200 + 150 gives 350.
        if (isNewSection
            && !columnsBalanced
            && CurrentSection().Columns.Count > 1
            && columnIndex == 0
            && isFirst
            && !CurrentSection().PageSetup.EqualColumnWidth
            && !AreColumnsEqual())
        {
            float totalWidth = 0f;
            for (int i = 0; i < CurrentSection().Columns.Count; i++)
            {
                totalWidth += CurrentSection().Columns[i].Width;
            }
            columnBounds.Width = totalWidth;
            columnWidth = totalWidth;
        }

        // In balanced mode the target height is computed once at the first column and then caps
        // every later column. isNewSection is cleared so the section start is handled only once.
        if (columnsBalanced)
        {
            if (columnIndex == 0)
            {
                balancedHeight = ComputeBalancedHeight();
            }
            isNewSection = false;
            if (columnBounds.Height > balancedHeight)
            {
                columnBounds.Height = balancedHeight;
            }
        }

        lastLocation = columnBounds.Location;
        columnNumber = columnIndex;
        columnIndex++;
        // An empty rectangle signals that no column could be produced.
        return !columnBounds.Equals(RectangleF.Empty);
    }

    private RectangleF GetPageBounds(bool isFirst)
    {
        RectangleF bounds = GetColumnRect(isFirst);
        float firstItemHeight = MeasureFirstItemHeight();
        // For a continuous section, if the first item is taller than the remaining space, a fresh
        // page is started and the rectangle is taken again from that page.
        if (bounds.Height < firstItemHeight && CurrentSection().BreakCode == SectionBreakType.NoBreak)
        {
            StartNewPage();
            BuildHeaderFooters();
            ResetState2();
            bounds = GetColumnRect(isFirst);
            return bounds;
        }

        // For a continuous section that follows a break, the section's page count grows by one.
        // Page numbering restarts when the section asks for a restart, has a previous section and
        // the first page is linked. It also restarts on the very first page, or the section's
        // first page, when a positive starting number is set.
        if (hasPriorBreak && CurrentSection().BreakCode == SectionBreakType.NoBreak)
        {
            CellBoxMetrics metrics = (CurrentSection() as LayoutItem2).GetMetrics();
            metrics.SetPageCount(metrics.GetPageCount() + 1);

            bool restartNumbering = currentSection.PageSetup.RestartPageNumbering
                && currentSection.PreviousSibling != null
                && firstPageLinked;
            bool startsNumbering = (pageIndex == 0 || (CurrentSection() as LayoutItem2).GetMetrics().GetPageCount() == 1)
                && currentSection.PageSetup.PageStartingNumber > 0;

            if (restartNumbering || startsNumbering)
            {
                // The stored page index is 0-based, so a starting number of 5 becomes index 4, and
                // pageIndex then advances to 5.
                currentPage.SetPageIndex(currentSection.PageSetup.PageStartingNumber - 1);
                pageIndex = currentPage.GetPageIndex();
                pageIndex++;
            }
        }
        return bounds;
    }
}
