/*
 * Fixes up the end of the laid-out block list after column and page breaks, lays out header and
 * footer bodies into their slots, picks the header or footer body that applies by following
 * LinkToPrevious back through earlier sections, and creates the image a page is drawn into.
 * LayoutDocument, StartPagination and PrepareLayout each store the document, make its first
 * section current, zero that section's page count and call RenderToImage; LayoutDocument also
 * attaches itself as DocLayoter for that run and returns GetColumnCounts. ShouldKeepElement is
 * registered as the layout handler while headers and footers are laid out, and it also trims the
 * last entry of the GetColumnCounts list.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using Spire.CompoundFile.Doc;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Interface;
using Spire.Layouting;

internal partial class DocumentLayouter : LayoutBase2, IDisposable
{
    /// <summary>
    /// Looks at the deepest last leaf of the last entry in vkc() and adjusts either heights or
    /// hasPendingColumns depending on what owns that leaf.
    /// </summary>
    private void ResolveColumnBreaks()
    {
        // With two or fewer entries nothing is changed.
        if (GetLayoutContext().vkc().Count <= 2)
        {
            return;
        }

        int num = GetLayoutContext().vkc().Count;
        LayoutBlock elem = GetLayoutContext().vkc()[num - 1];
        // Follows the last child at each level down to a block that has no children.
        while (elem.Children().Count != 0)
        {
            elem = elem.Children()[elem.Children().Count - 1];
        }

        if (elem.Owner() is Break)
        {
            BreakType breakType = ((Break)elem.Owner()).BreakType;
            if (breakType == BreakType.PageBreak)
            {
                // A trailing page break changes no heights and only sets hasPendingColumns.
                hasPendingColumns = true;
                return;
            }

            if (breakType != BreakType.ColumnBreak)
            {
                return;
            }

            // The leaf's height is subtracted from every block on the last-child path except the
            // leaf itself, e.g. a leaf of 12 under a block 100 high leaves that block 88 high.
            float num2 = elem.Bounds().Height;
            LayoutBlock block = GetLayoutContext().vkc()[num - 1];
            while (block.Children().Count != 0)
            {
                block.Bounds(new RectangleF(block.Bounds().Location, new SizeF(block.Bounds().Width, block.Bounds().Height - num2)));
                block = block.Children()[block.Children().Count - 1];
            }

            return;
        }

        // Maps the leaf's owner to the paragraph that contains it, so the paragraph's layout info
        // can be read below.
        DocumentObject documentObject = null;
        if (elem.Owner() is Paragraph)
        {
            documentObject = elem.Owner() as Paragraph;
        }
        else if (elem.Owner() is TextSegment)
        {
            // For a text segment, the paragraph is taken as the Owner of the object that hrx()
            // returns.
            documentObject = ((elem.Owner() as TextSegment).hrx() as DocumentObject).Owner;
        }
        else if (elem.Owner() is ChildWindow)
        {
            if ((elem.Owner() as ChildWindow).Parent is Paragraph)
            {
                documentObject = (elem.Owner() as ChildWindow).Parent as DocumentObject;
            }
            else
            {
                documentObject = ((elem.Owner() as ChildWindow).Parent as DocumentObject).Owner;
            }
        }
        else if (elem.Owner() is DocumentObject)
        {
            documentObject = (elem.Owner() as DocumentObject).Owner;
        }

        // Leaves that do not lead to a Paragraph end the method here.
        if (!(documentObject is Paragraph))
        {
            return;
        }

        ParagraphLayoutInfo paragraphWrapWord = (documentObject as LayoutItem).GetLayoutInfo() as ParagraphLayoutInfo;
        // Work continues only when cdr(), a non-zero cdt() and cct() all hold, or when cdr() is
        // false while cct() and cdw() are both true.
        bool resolve = paragraphWrapWord.cdr() && paragraphWrapWord.cdt() != 0 && paragraphWrapWord.cct();
        if (!resolve && (paragraphWrapWord.cdr() || !paragraphWrapWord.cct() || !paragraphWrapWord.cdw()))
        {
            return;
        }

        hasPendingColumns = paragraphWrapWord.cct();
        if (paragraphWrapWord.cdw())
        {
            // Clears the flag through cdx(false) after it has been read above.
            paragraphWrapWord.cdx(false);
        }
    }

    /// <summary>
    /// Lays out the header body into headerSlot and then the footer body into footerSlot, with
    /// ShouldKeepElement attached as the layout handler only for the duration of each LayoutContent
    /// call, and then sets renderer.IsRunning to false.
    /// </summary>
    private void RenderHeadersFooters()
    {
        WelriTec.Body headerBody = ResolveHeaderBody();
        WelriTec.Body footerBody = ResolveFooterBody();
        renderer.hxd.vkt();
        SectionLayouter headerLayouter = new SectionLayouter();
        headerLayouter.AddLayoutHandler(new SectionLayouter.LayoutEventHandler(ShouldKeepElement));
        headerLayouter.LayoutContent(headerBody, (LayoutBase2)headerSlot, renderer);
        headerLayouter.RemoveLayoutHandler(new SectionLayouter.LayoutEventHandler(ShouldKeepElement));
        SectionLayouter footerLayouter = new SectionLayouter();
        footerLayouter.AddLayoutHandler(new SectionLayouter.LayoutEventHandler(ShouldKeepElement));
        footerLayouter.LayoutContent(footerBody, (LayoutBase2)footerSlot, renderer);
        footerLayouter.RemoveLayoutHandler(new SectionLayouter.LayoutEventHandler(ShouldKeepElement));
        renderer.IsRunning = false;
    }

    /// <summary>
    /// Begins with the section's Header, resolved through FindLinkedBody; when the section links to
    /// the previous one, walks back taking each earlier section's OddHeader until a section that is
    /// not linked, or the first section, is reached.
    /// </summary>
    private WelriTec.Body ResolveHeaderBody()
    {
        HeadersFooters headersFooters = GetSection().HeadersFooters;
        Section section = null;
        WelriTec.Body body = FindLinkedBody(GetSection(), headersFooters.Header);
        if (headersFooters.LinkToPrevious)
        {
            IDocumentObject documentObject = GetSection();
            if (documentObject != null && documentObject.PreviousSibling is Section)
            {
                int num3 = GetSection().Document.Sections.IndexOf(GetSection());
                while (num3 > 0)
                {
                    section = GetSection().Document.Sections[num3 - 1];
                    body = FindLinkedBody(section, section.HeadersFooters.OddHeader);
                    if (!section.HeadersFooters.LinkToPrevious)
                    {
                        break;
                    }

                    num3--;
                }

                // Passes to bjq the LinkToPrevious value of the section at the index where the
                // backward walk ended.
                headersFooters.bjq(GetSection().Document.Sections[num3].HeadersFooters.LinkToPrevious);
            }

            if (GetSection().PageSetup.DifferentOddAndEvenPagesHeaderFooter && IsEvenPage())
            {
                body = FindLinkedBody(section, section.HeadersFooters.EvenHeader);
            }

            // The first-page check runs after the even-page check, so on a first pass the
            // first-page header replaces an even-page choice.
            if (GetSection().PageSetup.DifferentFirstPageHeaderFooter && isFirstPass)
            {
                body = FindLinkedBody(section, section.HeadersFooters.FirstPageHeader);
            }
        }
        else
        {
            if (GetSection().PageSetup.DifferentOddAndEvenPagesHeaderFooter && IsEvenPage())
            {
                body = FindLinkedBody(GetSection(), headersFooters.EvenHeader);
            }

            if (GetSection().PageSetup.DifferentFirstPageHeaderFooter && isFirstPass)
            {
                body = FindLinkedBody(GetSection(), headersFooters.FirstPageHeader);
            }
        }

        return body;
    }

    /// <summary>
    /// Works the same way as ResolveHeaderBody but starts from OddFooter and never calls bjq.
    /// </summary>
    private WelriTec.Body ResolveFooterBody()
    {
        HeadersFooters headersFooters = GetSection().HeadersFooters;
        Section section = null;
        WelriTec.Body body = FindLinkedBody(GetSection(), headersFooters.OddFooter);
        if (headersFooters.LinkToPrevious)
        {
            IDocumentObject documentObject = GetSection();
            if (documentObject != null && documentObject.PreviousSibling is Section)
            {
                int num3 = GetSection().Document.Sections.IndexOf(GetSection());
                while (num3 > 0)
                {
                    section = GetSection().Document.Sections[num3 - 1];
                    body = FindLinkedBody(section, section.HeadersFooters.OddFooter);
                    if (!section.HeadersFooters.LinkToPrevious)
                    {
                        break;
                    }

                    num3--;
                }
            }

            if (GetSection().PageSetup.DifferentOddAndEvenPagesHeaderFooter && IsEvenPage())
            {
                body = FindLinkedBody(section, section.HeadersFooters.EvenFooter);
            }

            if (GetSection().PageSetup.DifferentFirstPageHeaderFooter && isFirstPass)
            {
                body = FindLinkedBody(section, section.HeadersFooters.FirstPageFooter);
            }
        }
        else
        {
            if (GetSection().PageSetup.DifferentOddAndEvenPagesHeaderFooter && IsEvenPage())
            {
                body = FindLinkedBody(GetSection(), headersFooters.EvenFooter);
            }

            if (GetSection().PageSetup.DifferentFirstPageHeaderFooter && isFirstPass)
            {
                body = FindLinkedBody(GetSection(), headersFooters.FirstPageFooter);
            }
        }

        return body;
    }

    /// <summary>
    /// Returns headerFooter unchanged unless it is linked to the previous section; if it is, walks
    /// back from startSection taking the header or footer of the same Type from each earlier
    /// section until one that is not linked. Example: starting in section 2 with section 1 linked
    /// and section 0 not, the result is section 0's header or footer.
    /// </summary>
    private WelriTec.Body FindLinkedBody(ISection startSection, HeaderFooter headerFooter)
    {
        Section section = null;
        WelriTec.Body result = headerFooter;
        if (headerFooter.LinkToPrevious)
        {
            IDocumentObject documentObject = startSection;
            if (documentObject != null && documentObject.PreviousSibling is Section)
            {
                int num = startSection.Document.Sections.IndexOf(startSection);
                while (num > 0)
                {
                    section = startSection.Document.Sections[num - 1];
                    result = section.HeadersFooters[headerFooter.Type];
                    // Stops at the first earlier header or footer that is not linked; if every one
                    // is linked, the walk ends on the first section.
                    if (!section.HeadersFooters[headerFooter.Type].LinkToPrevious)
                    {
                        break;
                    }

                    num--;
                }
            }
        }

        return result;
    }

    /// <summary>
    /// Returns the pass, break, column and offset state to its starting values and zeroes the
    /// current section's page count.
    /// </summary>
    private void ResetLayoutState()
    {
        isFirstPass = true;
        hasPendingBreak = false;
        balanceColumns = false;
        columnIndex = 0;
        columnOffset = 0f;
        accumulatedHeight2 = 0f;
        (currentSection as Section).SectionCountPages = 0;
    }

    /// <summary>
    /// DocLayoter points at this layouter only while RenderToImage runs and is set back to null
    /// afterwards.
    /// </summary>
    internal List<int> LayoutDocument(WelriTec.Document document)
    {
        this.document = document;
        document.DocLayoter = this;
        currentSection = document.Sections[0];
        (currentSection as Section).SectionCountPages = 0;
        // Sets IsRelayoutPending before rendering, which the other two entry points do not do.
        IsRelayoutPending = true;
        RenderToImage();
        document.DocLayoter = null;
        return GetColumnCounts();
    }

    internal void StartPagination(WelriTec.Document document)
    {
        this.document = document;
        currentSection = document.Sections[0];
        (currentSection as Section).SectionCountPages = 0;
        // Sets IsFieldUpdatePending before rendering.
        IsFieldUpdatePending = true;
        RenderToImage();
    }

    internal void PrepareLayout(WelriTec.Document document)
    {
        this.document = document;
        currentSection = document.Sections[0];
        (currentSection as Section).SectionCountPages = 0;
        RenderToImage();
    }

    /// <summary>
    /// Builds an empty page image whose size comes from PageSize, truncated to int; with
    /// GraphicsUnit.Point both sides are first passed through UnitConverter3.iqx().iqy with
    /// PrintUnits.Point.
    /// </summary>
    private Image CreatePageImage(PageSetup pageSetup, ImageType imageType, MemoryStream stream, int resolution, GraphicsUnit unit)
    {
        Image result = null;
        int num = (int)pageSetup.PageSize.Width;
        int num2 = (int)pageSetup.PageSize.Height;
        if (unit == GraphicsUnit.Point)
        {
            num = (int)UnitConverter3.iqx().iqy(pageSetup.PageSize.Width, PrintUnits.Point);
            num2 = (int)UnitConverter3.iqx().iqy(pageSetup.PageSize.Height, PrintUnits.Point);
        }

        switch (imageType)
        {
            case ImageType.Metafile:
                if (stream == null)
                {
                    // When the caller passes no stream, a new MemoryStream receives the metafile
                    // data.
                    stream = new MemoryStream();
                }

                // The bitmap only supplies a reference device context; the metafile records
                // EmfPlusDual content in pixel units over a num by num2 rectangle.
                using (Bitmap bitmap = new Bitmap(num, num2, PixelFormat.Format32bppPArgb))
                {
                    bitmap.SetResolution(resolution, resolution);
                    using (Graphics graphics = Graphics.FromImage(bitmap))
                    {
                        IntPtr hdc = graphics.GetHdc();
                        RectangleF destinationRectangle = new RectangleF(0f, 0f, num, num2);
                        result = new Metafile((Stream)stream, hdc, destinationRectangle, MetafileFrameUnit.Pixel, EmfType.EmfPlusDual);
                    }
                }

                break;
            case ImageType.Bitmap:
                result = new Bitmap(num, num2, PixelFormat.Format32bppPArgb);
                break;
            default:
                // Any image type other than Metafile or Bitmap throws.
                throw new ArgumentOutOfRangeException(ClipboardData.b("", 15));
        }

        return result;
    }

    /// <summary>
    /// Uses GraphicsUnit.Point as the default unit.
    /// </summary>
    private Image CreatePageImage(PageSetup pageSetup, ImageType imageType, MemoryStream stream, int resolution)
    {
        return CreatePageImage(pageSetup, imageType, stream, resolution, GraphicsUnit.Point);
    }

    internal bool ExceedsPixelLimit(int width, int height)
    {
        // Compares the product of the two sides with 10485760; for example, 4000 by 3000 gives
        // 12000000 and returns true, while 3000 by 3000 gives 9000000 and returns false.
        return width * height > 10485760;
    }

    /// <summary>
    /// Returns true for a paragraph with non-empty text, or for a ChildWindow whose parent
    /// paragraph has non-empty text. A paragraph with empty text leaves paragraph null, but a
    /// ChildWindow under an empty paragraph still records that paragraph.
    /// </summary>
    private bool ShouldKeepElement(LayoutItem item)
    {
        bool result = false;
        Paragraph paragraph = null;
        if (item is Paragraph && !string.IsNullOrEmpty((item as Paragraph).Text))
        {
            paragraph = item as Paragraph;
            result = true;
        }
        else if (item is ChildWindow && (item as ChildWindow).Parent is Paragraph)
        {
            paragraph = (item as ChildWindow).Parent as Paragraph;
            if (!string.IsNullOrEmpty(paragraph.Text))
            {
                result = true;
            }
        }

        // When two calls in a row resolve to the same paragraph, the last entry of the
        // GetColumnCounts list is removed.
        if (paragraph != null && paragraph == currentParagraph)
        {
            GetColumnCounts().RemoveAt(GetColumnCounts().Count - 1);
        }

        // currentParagraph is overwritten on every call, including with null for items that match
        // neither case.
        currentParagraph = paragraph;
        return result;
    }
}
