/*
 * Helpers for the layout pass: they resolve linked header/footer bodies, run a full layout either
 * to gather page numbers of outline and TOC paragraphs or to fill in page fields, create page
 * images, and choose the rectangle for the next column or page. CollectPageNumbers and
 * LayoutDocument both point the document's DocLayoter at this instance, set a mode flag, run
 * TryLayoutDocument, then clear the reference and call ResetState2. UpdateField has an
 * event-handler signature and handles layout items: it records page numbers or writes PAGE values,
 * and registers page-count and page-reference items. TryGetNextColumn and ComputePageBounds share
 * the column counters bodyRowIndex and bodyBottom, and start new pages by calling BeginPage,
 * BuildHeaderFooters and ResetLayoutState in that order.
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

internal partial class DocumentLayouter : LayoutBase, IDisposable
{
    #region help function
    /// <summary>
    /// if the header is linked to previous, get the header from the previous sections
    /// </summary>
    private Body ResolveHeaderFooterBody(ISection omSec, HeaderFooter header)
    {
        // The given header is returned unchanged when it is not linked or when the section has no
        // preceding Section sibling.
        Body curBody = header;
        int curPos;
        if (!header.LinkToPrevious)
            return curBody;
        IDocumentObject doc = omSec;
        if (doc == null || !(doc.PreviousSibling is Section))
            return curBody;
        // Walks backward: with sections 0, 1 and 2 and section 2 linked, section 1's header of the
        // same type is taken; if that is linked too, section 0's is taken. The loop stops at index
        // 0, so section 0's header is returned even if it is flagged as linked.
        curPos = omSec.Document.Sections.IndexOf(omSec);
        while (curPos > 0)
        {
            Section prvSec = omSec.Document.Sections[curPos - 1];
            curBody = prvSec.HeadersFooters[header.Type];
            if (!prvSec.HeadersFooters[header.Type].LinkToPrevious)
                break;
            curPos--;
        }
        return curBody;
    }

    /// <summary>
    /// restart page layout env
    /// </summary>
    private void ResetState()
    {
        // Restores the flags and counters read by TryGetNextColumn and ComputePageBounds; zeroing
        // the layout count lets ComputePageBounds' "count is 1" test match again on the next pass.
        hasMultipleSections = true;
        isFirstColumn = false;
        isContinuous = false;
        bodyRowIndex = 0;
        bodyBottom = 0f;
        accumulatedHeight = 0f;
        (currentSection as DocumentElement2).GetCellFormat().SetLayoutCount(0);
    }

    /// <summary>
    /// lays out the document and collects the page numbers of the toc paragraphs
    /// </summary>
    /// <param name="doc"></param>
    internal List<int> CollectPageNumbers(Document doc)
    {
        document = doc;

        Document curDoc = doc as Document;
        // UpdateField reads bookmarkPages through the root document's DocLayoter, so the
        // back-reference must be set for the whole layout run and is cleared afterwards.
        curDoc.DocLayoter = this;
        curDoc.UsePSCoversion = GetDocumentDefault().UsePSCoversion;
        currentSection = curDoc.Sections[0];

        (currentSection as DocumentElement2).GetCellFormat().SetLayoutCount(0);

        // In this mode UpdateField records page numbers of outline paragraphs and TOC entries
        // instead of writing PAGE values.
        isCollectingPages = true;
        OutputImageType = ImageType.Bitmap;

        TryLayoutDocument();
        curDoc.DocLayoter = null;
        ResetState2();

        // Values come out in the dictionary's enumeration order; each is SectionIndex + 1 from the
        // last time that paragraph was registered.
        List<int> lstPopularNo = new List<int>();
        foreach (KeyValuePair<Paragraph, int> pair in GetDictTocPara())
        {
            lstPopularNo.Add(pair.Value);
        }
        return lstPopularNo;
    }

    /// <summary>
    /// lays out the document and updates the page fields
    /// </summary>
    /// <param name="doc"></param>
    internal void LayoutDocument(Document doc)
    {
        document = doc;
        doc.DocLayoter = this;
        doc.UsePSCoversion = GetDocumentDefault().UsePSCoversion;
        currentSection = doc.Sections[0];
        (currentSection as DocumentElement2).GetCellFormat().SetLayoutCount(0);
        // In this mode UpdateField writes the current page number into each PAGE field it meets.
        isCollectingFields = true;
        OutputImageType = ImageType.Bitmap;
        TryLayoutDocument();
        doc.DocLayoter = null;
        ResetState2();
    }

    /// <summary>
    /// image for a page
    /// </summary>
    /// <param name="pageSetup"></param>
    /// <param name="pageunit"></param>
    /// <param name="stream"></param>
    /// <param name="dpi"></param>
    /// <param name="units"></param>
    /// <returns></returns>
    private Image CreatePageImage(PageSetup pageSetup, ImageType pageunit, MemoryStream stream,
        int dpi, GraphicsUnit units)
    {
        Image image = null;
        int widthInPx = 0, heightInPx = 0;

        // For units other than Point the page size is used directly as pixels, truncated, so 612.5
        // becomes 612; for Point it is converted through UnitConverter first.
        if (units != GraphicsUnit.Point)
        {
            widthInPx = (int)pageSetup.PageSize.Width;
            heightInPx = (int)pageSetup.PageSize.Height;
        }
        else
        {
            widthInPx = (int)UnitConverter.Instance.ConvertToPixels(pageSetup.PageSize.Width, MeasureUnit2.Point);
            heightInPx = (int)UnitConverter.Instance.ConvertToPixels(pageSetup.PageSize.Height, MeasureUnit2.Point);
        }


        switch (pageunit)
        {
            case ImageType.Metafile:
                {
                    // A stream is created when none is given so the metafile always has somewhere
                    // to record; the bitmap only supplies a reference device context and is
                    // disposed once the metafile exists.
                    if (stream == null)
                        stream = new MemoryStream();
                    using (Bitmap nativeImage = new Bitmap(widthInPx, heightInPx, PixelFormat.Format32bppPArgb))
                    {
                        nativeImage.SetResolution(dpi, dpi);
                        using (Graphics g = Graphics.FromImage(nativeImage))
                        {
                            IntPtr ip = g.GetHdc();
                            RectangleF rc = new RectangleF(0, 0, widthInPx, heightInPx);
                            image = new Metafile(stream, ip, rc, MetafileFrameUnit.Pixel, EmfType.EmfPlusDual);
                        }
                    }
                }
                break;

            case ImageType.Bitmap:
                // The bitmap case ignores both dpi and stream and sets no resolution.
                image = new Bitmap(widthInPx, heightInPx, PixelFormat.Format32bppPArgb);
                break;

            default:
                // Any ImageType other than Metafile or Bitmap throws.
                throw new ArgumentOutOfRangeException("Unknown image type");

        }

        return image;
    }
    private Image CreatePageImageDefaultUnit(PageSetup pageSetup, ImageType pageunit, MemoryStream stream,
        int dpi)
    {
        // Always passes Point, so the page size goes through the pixel conversion.
        return CreatePageImage(pageSetup, pageunit, stream, dpi, GraphicsUnit.Point);
    }
    /// <summary>
    /// determine large image by its pixel count
    /// </summary>
    /// <param name="dwidth"></param>
    /// <param name="dheight"></param>
    /// <returns></returns>
    internal bool IsExceedingSizeLimit(int dwidth, int dheight)
    {
        // Multiplying as long keeps large sizes from overflowing int; 3000 x 3000 = 9,000,000 is
        // within the limit, while 4000 x 3000 = 12,000,000 exceeds it.
        long size = (long)dwidth * dheight;
        return size > 10485760L;
    }

    /// <summary>
    /// add the outline paragraph with its page number to the toc dictionary
    /// </summary>
    /// <param name="block"></param>
    /// <returns></returns>
    private bool RegisterParagraph(DocumentElement2 block)
    {
        Paragraph curPara;

        // A paragraph is accepted either directly or inside an ElementWrapper; any other block
        // leaves curPara null.
        if (block is Paragraph)
            curPara = block as Paragraph;
        else if (block is ElementWrapper && (block as ElementWrapper).GetWrappedElement() is Paragraph)
            curPara = (block as ElementWrapper).GetWrappedElement() as Paragraph;
        else
            curPara = null;

        bool TobeContinue = false;
        if (curPara != null)
        {
            Document curDoc = curPara.Document;
            // Only non-empty paragraphs with an outline level other than Body that are not already
            // in the TOC are registered; a repeat registration overwrites the page, so the last
            // page seen wins.
            if (!string.IsNullOrEmpty(curPara.Text)
                && curPara.Format.OutlineLevel != OutlineLevel.Body
                && !curDoc.TOC.ContainsParagraph(curPara))
            {
                TobeContinue = true;
                if (GetDictTocPara().ContainsKey(curPara))
                    GetDictTocPara()[curPara] = GetCurrentLayout().SectionIndex + 1;
                else
                    GetDictTocPara().Add(curPara, GetCurrentLayout().SectionIndex + 1);
            }
            // When the same paragraph arrives again, for example split over several items, the
            // page number just appended for it is removed, so it is listed once.
            if (curPara == lastParagraph)
                GetTocPageNumbers().RemoveAt(GetTocPageNumbers().Count - 1);
        }
        // Updated even to null, so any non-paragraph item breaks the same-paragraph sequence.
        lastParagraph = curPara;
        return TobeContinue;
    }

    /// <summary>
    ///PAGE field, set page number of the current page,
    ///page count and page reference fields are registered to be updated after layout
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="item"></param>
    private void UpdateField(object sender, LayoutItem item)
    {
        IField field;
        if (item.Owner is IField)
            field = item.Owner as IField;
        else if (item.Owner is FieldResult && (item.Owner as FieldResult).GetOwnerField() is IField)
            field = (item.Owner as FieldResult).GetOwnerField() as IField;
        else
            field = null;

        if (field == null)
        {
            // Non-field items only matter when collecting pages; they return before
            // layoutIncomplete is set.
            if (isCollectingPages && RegisterParagraph(item.Owner))
                GetTocPageNumbers().Add(GetCurrentLayout().SectionIndex + 1);
            return;
        }
        // Hyperlink fields return early and leave layoutIncomplete unchanged.
        if (field.Type == FieldType.FieldHyperlink)
            return;

        if (field.Type == FieldType.FieldPage)
        {
            // The label is taken from the field text before the new value is set; the value is
            // only written in field-collection mode.
            item.Label = (field as TextRange).Text;
            if (isCollectingFields)
            {
                int nPageNumber = GetCurrentLayout().SectionIndex + 1;
                (field as Field).SetFieldValue(nPageNumber.ToString());
            }
        }
        else if (field.Type == FieldType.FieldNumPages)
        {
            // NUMPAGES and SECTIONPAGES items are handed to the current layout and registered, per
            // the summary, to be filled after layout.
            GetCurrentLayout().Items(field);
            GetCurrentLayout().RegisterEntry(item);
            item.IsVisible = true;
        }
        else if (field.Type == FieldType.FieldSectionPages)
        {
            GetCurrentLayout().ExtraItems(field);
            GetCurrentLayout().RegisterEntry(item);
            item.IsVisible = true;
        }
        else if (field.Type == FieldType.FieldPageRef)
        {
            // The bookmark name is the second space-separated token of the trimmed code, so
            // "PAGEREF Intro \h" yields "Intro"; names starting with "_Toc", in any case, are
            // skipped.
            string strbookmarkname = (field as Field).GetFieldCode().Trim().Split(' ')[1];
            if (!strbookmarkname.ToLower().StartsWith("_Toc".ToLower()))
            {
                // A page already known for the bookmark is used at once; otherwise the field is
                // queued in FooterFields and its item registered.
                if (GetRootDocument().DocLayoter.bookmarkPages.ContainsKey(strbookmarkname))
                {
                    int serival = GetRootDocument().DocLayoter.bookmarkPages[strbookmarkname];
                    item.Label = serival.ToString();
                }
                else
                {
                    GetCurrentLayout().FooterFields.Add(field);
                    GetCurrentLayout().RegisterEntry(item);
                    item.IsVisible = true;
                }
            }
        }
        else if (field.Type == FieldType.FieldTOCEntry)//for regular ToC page number
        {
            // TOC entry fields add a page number only while collecting pages and when
            // ShouldRecordTocEntry agrees.
            if (isCollectingPages && ShouldRecordTocEntry())
                GetTocPageNumbers().Add(GetCurrentLayout().SectionIndex + 1);
        }
        // Every field type except hyperlinks reaches here and marks the layout as incomplete.
        layoutIncomplete = true;
    }

    /// <summary>
    /// convert field result to string
    /// </summary>
    /// <param name="field"></param>
    /// <returns></returns>
    private string GetFieldText(Field field)
    {
        string strField = string.Empty;
        // Only TextRange items contribute; a result with none yields an empty string.
        foreach (ParagraphBase el in field.Range.Items)
        {
            if (el is TextRange)
                strField += (el as TextRange).Text;
        }
        return strField;
    }

    bool LayoutBase.TryGetNextColumn(out RectangleF headerFooterRect, out RectangleF bodyRect,
        ref int columnIndex, ref bool isNewSection, bool isSectionStart)
    {
        int columnCount = GetCurrentSection().Columns.Count;
        // Outside a section start the counters restart at zero, so the page-full test then depends
        // on the section break.
        if (!isSectionStart)
        {
            bodyRowIndex = 0;
            bodyBottom = 0f;
        }

        bool pageBreakFound = false;
        // Full when there are no columns and one row is used, or the row index has passed the last
        // column: with 2 columns, bodyRowIndex 2 is full. A section break also counts as full.
        bool isPageFull = columnCount == 0 && bodyRowIndex > 0;
        if (!isPageFull)
            isPageFull = columnCount > 0 && bodyRowIndex > columnCount - 1;
        bool sectionBreak = LayoutSectionBreak(ref pageBreakFound);
        if (!isPageFull)
            isPageFull = sectionBreak;
        RemoveTrailingEmptyParagraphs();

        // A new page is forced when layout is done, or when the page is full and either
        // columnSpacing equals pageBodyHeight or there is neither a new section nor a page break.
        bool needNewPage = isLayoutDone;
        if (isPageFull && (columnSpacing == pageBodyHeight || (!isNewSection && !pageBreakFound)))
            needNewPage = true;
        if (needNewPage)
        {
            BeginPage();
            BuildHeaderFooters();
            ResetLayoutState();
        }

        headerFooterRect = GetCurrentLayout().GetFooterRect();
        bodyRect = ComputePageBounds(isSectionStart);
        isNewSection = ShouldStartNewSection(isNewSection);

        // At the first column of a new, non-continuous, multi-column section with unequal widths,
        // the body spans the sum of the widths, such as 200 + 150 = 350, which is also kept in
        // lastWidth.
        if (isNewSection && !isContinuous && GetCurrentSection().Columns.Count > 1
            && bodyRowIndex == 0 && isSectionStart
            && !GetCurrentSection().PageSetup.EqualColumnWidth && !AreColumnWidthsEqual())
        {
            float totalWidth = 0f;
            for (int i = 0; i < GetCurrentSection().Columns.Count; i++)
                totalWidth += GetCurrentSection().Columns[i].Width;
            bodyRect.Width = totalWidth;
            lastWidth = totalWidth;
        }

        // For continuous sections the balanced height is computed at the first column and reused
        // for later ones, clipping each body rectangle to it.
        if (isContinuous)
        {
            if (bodyRowIndex == 0)
                extraSpacing = GetBalancedColumnHeight();
            isNewSection = false;
            if (bodyRect.Height > extraSpacing)
                bodyRect.Height = extraSpacing;
        }

        // columnIndex receives the index before the increment; the method returns false only for
        // an empty rectangle.
        lastLocation = bodyRect.Location;
        columnIndex = bodyRowIndex;
        bodyRowIndex++;
        return !bodyRect.Equals(RectangleF.Empty);
    }

    private RectangleF ComputePageBounds(bool isSectionStart)
    {
        RectangleF bounds = GetColumnBounds(isSectionStart);
        float firstItemHeight = GetFirstItemHeight();
        // When the first item does not fit in a NoBreak section, a fresh page is started and the
        // bounds are recomputed, skipping the numbering logic.
        if (bounds.Height < firstItemHeight && GetCurrentSection().BreakCode == SectionBreakType.NoBreak)
        {
            BeginPage();
            BuildHeaderFooters();
            ResetLayoutState();
            bounds = GetColumnBounds(isSectionStart);
            return bounds;
        }

        // Numbering is adjusted only when restartNumbering is set and the section break is
        // NoBreak.
        if (!restartNumbering || GetCurrentSection().BreakCode != SectionBreakType.NoBreak)
            return bounds;

        CellFormat2 state = (GetCurrentSection() as DocumentElement2).GetCellFormat();
        // The per-section layout count grows on each call; the resets elsewhere return it to zero.
        state.SetLayoutCount(state.GetLayoutCount() + 1);

        // A restart happens when the section asks for it, has a previous sibling and
        // hasMultipleSections is set; otherwise a positive starting number applies on the first
        // page or the section's first layout.
        bool restart = currentSection.PageSetup.RestartPageNumbering
            && currentSection.PreviousSibling != null && hasMultipleSections;
        if (!restart && (PageIndex == 0 || state.GetLayoutCount() == 1))
            restart = currentSection.PageSetup.PageStartingNumber > 0;

        if (restart)
        {
            // With PageStartingNumber 5, SectionIndex becomes 4 and PageIndex ends at 5, so
            // UpdateField's SectionIndex + 1 reports page 5.
            PageSource.SectionIndex = currentSection.PageSetup.PageStartingNumber - 1;
            PageIndex = PageSource.SectionIndex;
            PageIndex++;
        }
        return bounds;
    }

    #endregion
}
