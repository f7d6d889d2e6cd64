/*
 * Lays out the document's pages and renders them three ways: to images, to a returned stream, or
 * as collected page elements. All three share one check on the start index and count. Each walks
 * the pages in order, sets the current level to the one-based page number, draws the page through
 * a FontResolver and adds an entry to the image registry. RenderPageImages and CollectPageElements
 * also copy the resolver's style dictionaries and bookmark levels back, so each page continues
 * from the previous one. TryLayoutDocument resets the layout state, runs RunLayoutPass with a
 * resolver stored in carryover, and then places footnotes, balances columns and lays out adjacent
 * sections.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Drawing;
using System.Drawing.Imaging;
using WelriTec;
using WelriTec.Documents;

internal partial class PageLayouter : LayoutBase, IDisposable
{
    /// <summary>
    /// Builds an EMF+ dual metafile of the given pixel size, recorded into an in-memory stream,
    /// with a light gray background and three lines of red text.
    /// </summary>
    private Image CreatePlaceholderImage(int width, int height)
	{
        MemoryStream memStream = new MemoryStream();

        Image image = null;

        // The bitmap and its Graphics only supply a reference device context for the metafile, and
        // both are disposed once the metafile exists.
        using (Bitmap bmp = new Bitmap(width, height, PixelFormat.Format32bppPArgb))
        using (Graphics imageGraphic = Graphics.FromImage(bmp))
        {
            IntPtr hdc
                = imageGraphic.GetHdc();
            RectangleF rect = new RectangleF(0, 0, width, height);
            image = new Metafile(memStream, hdc,
            rect, MetafileFrameUnit.Pixel,
            EmfType.EmfPlusDual);
        }

        // Drawing on the metafile records commands into it, and disposing this Graphics ends the
        // recording before the image is returned.
        using (Graphics metafileGraphic = Graphics.FromImage(image))
        {
            metafileGraphic.Clear(Color.WhiteSmoke);
            metafileGraphic.DrawString("", new Font("", 16, FontStyle.Bold), Brushes.Red, new PointF(10, 10));
            metafileGraphic.DrawString("", new Font("", 10), Brushes.Red, new PointF(10, 35));
            metafileGraphic.DrawString("", new Font("", 10), Brushes.Red, new PointF(10, 48));
        }
        return image;
	}

    /// <summary>
    /// Returns null when startIndex is negative or beyond the page count, and clamps count so
    /// rendering stops at the last page. For example, with 5 pages, start 3 and count 4, count
    /// becomes 2 and end 5. A count of -1 renders to the end. The array has length end and is
    /// indexed by page number, so slots before startIndex stay null.
    /// </summary>
    internal Image[] RenderPageImages(int startIndex, int count, ImageType type, MemoryStream stream, bool captureImages, bool reserved, GraphicsUnit unit)
    {
        if (pages.Count < startIndex)
            return null;
        if (startIndex < 0)
            return null;
        if (pages.Count < startIndex + count)
            count = pages.Count - startIndex;
        int end = count == -1 ? pages.Count : startIndex + count;
        Image[] result = new Image[end];
        for (int i = startIndex; i < end; i++)
        {
            Image image = CreatePageImage(pages[i].GetPageSetup(), type, stream, dpi, unit);
            // The current level is set to the one-based page number before the page is drawn.
            CurrentLevel(i + 1);
            using (Graphics graph = Graphics.FromImage(image))
            {
                graph.PageUnit = unit;
                graph.TextRenderingHint = System.Drawing.Text.TextRenderingHint.AntiAliasGridFit;
                // The white background is sized from the page setup's PageSize, cast to int, in
                // the chosen unit.
                graph.FillRectangle(Brushes.White, new Rectangle(0, 0,
                    (int)(pages[i].GetPageSetup()).PageSize.Width, (int)(pages[i].GetPageSetup()).PageSize.Height));
                using (FontResolver e = new FontResolver(graph, unit, (pages[i].GetPageSetup()).PageSize))
                {
                    if (captureImages)
                        e.SetImageCapture(true);
                    // The resolver is seeded with state carried from the previous page, and the
                    // same state is read back after drawing so that bookmarks and styles continue
                    // across pages.
                    e.SetStyleDictionaries(StyleDictionaries());
                    e.SetBookmarkLevels(BookmarkLevels());
                    e.SetBookmarkLevel(BookmarkLevel());
                    e.SetPageNumber(i + 1);
                    e.SetPdfParameters(PdfParameters());
                    e.SetWrapped(IsWrapped());
                    e.SetKeepWithNext(IsKeepWithNext());
                    pages[i].Draw(e);
                    // On cancellation the resolver is flushed after the page is drawn, but the
                    // loop still goes on to the next page.
                    if (IsCancelled)
                        e.Flush();
                    imageRegistry.GetEntries().Add(new PageImageEntry(image, e.GetBookmarkEntries(), e.GetStyleDictionaries()));
                    StyleDictionaries(e.GetStyleDictionaries());
                    BookmarkLevels(e.GetBookmarkLevels());
                    BookmarkLevel(e.GetBookmarkLevel());
                }
            }
            result[i] = image;
        }
        return result;
    }

	/// <summary>
	/// Uses the same range rules as RenderPageImages but always draws in points, with no image
	/// capture or carried state. Each page gets a new MemoryStream passed to CreatePageImage. The
	/// method returns the last page's stream, or the passed-in stream if no page is rendered.
	/// </summary>
	internal Stream RenderPagesToStream(int startIndex, int count, ImageType type, MemoryStream stream)
	{
		if (pages.Count < startIndex)
			return null;
		if (startIndex < 0)
			return null;
		if (pages.Count < startIndex + count)
			count = pages.Count - startIndex;
		int end = count == -1 ? pages.Count : startIndex + count;
		Image[] result = new Image[end];
		for (int i = startIndex; i < end; i++)
		{
			stream = new MemoryStream();
			Image image = CreatePageImage((pages[i].GetPageSetup()), type, stream, dpi);
			CurrentLevel(i + 1);
			using (Graphics graph = Graphics.FromImage(image))
			{
				graph.PageUnit = GraphicsUnit.Point;
				graph.TextRenderingHint = System.Drawing.Text.TextRenderingHint.AntiAliasGridFit;
				graph.FillRectangle(Brushes.White, new Rectangle(0, 0,
					(int)(pages[i].GetPageSetup()).PageSize.Width,
					(int)(pages[i].GetPageSetup()).PageSize.Height));
				using (FontResolver e = new FontResolver(graph, GraphicsUnit.Point, (pages[i].GetPageSetup()).PageSize))
				{
					pages[i].Draw(e);
					if (IsCancelled)
						e.Flush();
					// This entry stores GetStyleEntries, where the other methods store the style
					// dictionaries.
					imageRegistry.GetEntries().Add(new PageImageEntry(image, e.GetBookmarkEntries(), e.GetStyleEntries()));
				}
			}
			result[i] = image;
		}
		return stream;
	}

	/// <summary>
	/// Decides whether section borders are drawn on a page. AllPages always applies. FirstPage
	/// applies on page 0 or where the page's OwnerBase differs from the previous page's.
	/// AllExceptFirstPage applies where both share one OwnerBase. With pages 0 and 1 under one
	/// owner and page 2 under another, FirstPage hits pages 0 and 2, and AllExceptFirstPage hits
	/// only page 1.
	/// </summary>
	private void ApplyPageBorders(int pageNumber, FontResolver renderer)
	{
		bool apply = false;
        PageBordersApplyType applyType = (pages[pageNumber].GetPageSetup()).PageBordersApplyType;
			switch (applyType)
			{
                    case PageBordersApplyType.AllPages:
					apply = true;
					break;
                    case PageBordersApplyType.FirstPage:
					if (pageNumber == 0)
					{
						apply = true;
					}
					else if (pageNumber > 0 && (pages[pageNumber].GetPageSetup()).OwnerBase != (pages[pageNumber - 1].GetPageSetup()).OwnerBase)
					{
						apply = true;
					}
					break;
                    case PageBordersApplyType.AllExceptFirstPage:
					if (pageNumber > 0 && (pages[pageNumber].GetPageSetup()).OwnerBase == (pages[pageNumber - 1].GetPageSetup()).OwnerBase)
					{
						apply = true;
					}
                        break;
			}
			if (apply)
			{
				// Borders are bounded by the first body item's bounds and drawn for
				// CurrentSection(), so pages without body items get none.
				if (pages[pageNumber].GetBodyItems().Count != 0)
					renderer.DrawSectionBorders(CurrentSection() as Section, pages[pageNumber].GetBodyItems().GetItem(0).GetBounds());
			}
	}

	/// <summary>
	/// Draws each page onto a PageCanvas instead of a bitmap and takes the first item of the canvas
	/// surface's content collection as that page's PageImage. It uses the same index and count
	/// rules as the image methods.
	/// </summary>
	internal PageImage[] CollectPageElements(int startIndex, int count)
	{
		PageItem items;
		if (pages.Count < startIndex)
			return null;
		if (startIndex < 0)
			return null;
		if (pages.Count < startIndex + count)
			count = pages.Count - startIndex;
		int end = count == -1 ? pages.Count : startIndex + count;
		PageImage[] result = new PageImage[end];
		for (int i = startIndex; i < end; i++)
		{
			items = pages[i];
			CurrentLevel(i + 1);
            using (PageCanvas canvas = (new PageCanvas(items, true)))
			{
                using (FontResolver b = (new FontResolver(canvas, (pages[i].GetPageSetup()).PageSize)))
				{
					b.SetStyleDictionaries(StyleDictionaries());
					b.SetBookmarkLevels(BookmarkLevels());
					b.SetBookmarkLevel(BookmarkLevel());
					b.SetPageNumber(i + 1);
					b.SetPdfParameters(PdfParameters());
					pages[i].Draw(b);
					if (IsCancelled)
						b.Flush();
					imageRegistry.GetEntries().Add(new PageImageEntry(b.GetBookmarkEntries(), b.GetStyleDictionaries()));
					StyleDictionaries(b.GetStyleDictionaries());
					BookmarkLevels(b.GetBookmarkLevels());
					BookmarkLevel(b.GetBookmarkLevel());
				}
				result[i] = (PageImage)(((DrawingSurface)canvas.GetSurface()).GetContents() as ContentCollection).Items()[0];
			}
		}
		return result;
	}

	/// <summary>
	/// Clears pages, deferred entries, the page index and the layout variables before the pass. It
	/// returns false when hasPendingBreak was set during the pass.
	/// </summary>
	private bool TryLayoutDocument()
	{
        hasPendingBreak = false;
		pages.Clear();
		deferredEntries.Clear();
		pageIndex = 0;
		((Document)(document)).LayoutVariables.Reset();
		PageLayoutItem.Refresh();
		((Document)(document)).PrepareLayout();
		StartNewPage();

		// One path draws through a point-unit bitmap Graphics and passes the wrap, floating and
		// keep-with-next flags. The other path uses a PageCanvas and sets only the PDF parameters,
		// the current page and the pages.
		if (!UsePsCoversion())
		{
			Image img = CreatePageImage(currentPage.GetPageSetup(), imageType, null, dpi);
			using (Graphics g = Graphics.FromImage(img))
			{
				{
					g.PageUnit = GraphicsUnit.Point;
					g.TextRenderingHint = System.Drawing.Text.TextRenderingHint.AntiAliasGridFit;
					g.FillRectangle(Brushes.White, new Rectangle(0, 0, (int)(currentPage.GetPageSetup()).PageSize.Width, (int)(currentPage.GetPageSetup()).PageSize.Height));
					FontResolver wrap = new FontResolver(g, GraphicsUnit.Point, currentPage.GetPageSetup().PageSize);
					wrap.SetPdfParameters(PdfParameters());
					wrap.CurrentPage = currentPage;
					wrap.Pages = pages;
					wrap.SetWrapped(IsWrapped());
					wrap.SetFloating(IsFloating());
					wrap.SetKeepWithNext(IsKeepWithNext());
					// carryover is the resolver that RunLayoutPass hands to LayoutBody.
					carryover = wrap;
					RunLayoutPass();
					g.Dispose(); 
				}
			}
		}
		else
		{
			PageCanvas metafile = new PageCanvas((currentPage.GetPageSetup()).PageSize, true);
            FontResolver wrap = (new FontResolver(metafile, (currentPage.GetPageSetup()).PageSize));
			wrap.SetPdfParameters(PdfParameters());
			wrap.CurrentPage = currentPage;
			wrap.Pages = pages;
        
			carryover = wrap;
			RunLayoutPass();
		}
		// When the current section is the document's last child, pages are refreshed from where
		// that section begins. For example, 12 pages with a 4-page last section refresh from page
		// 8.
		if (currentSection == currentSection.Document.ChildObjects.LastItem)
			RefreshPages(pages.Count - (currentSection as LayoutItem2).GetLayoutInfo().GetPageCount());
		PositionFootnotes();
		BalanceColumns();
		LayoutAdjacentSections();

        return !hasPendingBreak;
	}

	/// <summary>
	/// Note options and header/footers are prepared first, and the field-change handler is attached
	/// only while LayoutBody runs, so UpdateFieldResult sees just this pass's changes.
	/// </summary>
	private void RunLayoutPass()
	{
		ApplyNoteOptions(false, 0);
		BuildHeaderFooters();
		firstPageLinked = false;
		PageLayoutItem layoutItem = (new PageLayoutItem());
		layoutItem.AddChangedHandler(UpdateFieldResult);
		layoutItem.LayoutBody(document, this, carryover);
		layoutItem.RemoveChangedHandler(UpdateFieldResult);
	}

	/// <summary>
	/// For each paragraph queued for relayout, this clears HasRelayout, marks each in-shape textbox
	/// as not fully extracted, and then removes those textboxes from the paragraph's items.
	/// </summary>
	internal void ExtractTextboxesFromParagraphs()
	{
		if ((document is Document) == false)
			return ;
        if ((document as Document).LayoutVariables.GetRelayoutItems().Count <= 0)
			return ;
		foreach (DocumentObject paragraph in (document as Document).LayoutVariables.GetRelayoutItems())
		{
			if ((paragraph is Paragraph) == false)
				continue ;
            if ((paragraph as Paragraph).HasRelayout)
                (paragraph as Paragraph).HasRelayout = false;
			// Matches are collected first and removed after the index loop, because removing
			// during that loop would shift later items and skip some.
			List<DocumentObject> textboxes = new List<DocumentObject>();
            for (int i = 0; i < (paragraph as Paragraph).Items.Count; i++)
			{
                DocumentObject obj_0 = (paragraph as Paragraph).Items[i];
				if ((obj_0 is  WelriTec.Fields.TextBox) == false)
					continue ;
                if ((obj_0 as WelriTec.Fields.TextBox).Format.IsInShape == false)
					continue ;
                (obj_0 as WelriTec.Fields.TextBox).ShapeInfo.CompleteExtractionOfEmbeddedTextbox = false;
				textboxes.Add(obj_0);
			}
            foreach (DocumentObject obj_0 in textboxes)
				(paragraph as Paragraph).Items.Remove(obj_0);
		}
	}
}
