/*
 * Drives printing and print preview of a PDF-style document through a WinForms PrintDocument in
 * one of three layouts: single pages, several pages per sheet, or one page split across several
 * sheets. The constructor hooks the four PrintDocument events, so every Print() call or preview
 * render runs BeginPrint, then QueryPageSettings and PrintPage once per sheet, then EndPrint.
 * BeginPrint resets the shared cursor into the normalized page list, and each PrintPage advances
 * it and sets HasMorePages. Split mode also keeps the current page's metafile and tile list across
 * sheets until every tile has been printed.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Drawing.Printing;
using System.Windows.Forms;
using LanvoDex;
using LanvoDex.Print;

internal class PdfPrintHandler : IDisposable
{
	#region Fields

	private PdfPrintSettings pdfPrintSettings;
	private PdfDocumentBase document;
	/// <summary>
	/// Position within printPages, not a page number; it advances per printed page, so each sheet's
	/// QueryPageSettings sees the page about to be printed.
	/// </summary>
	private int currentIndex;
	/// <summary>
	/// One-based document page numbers to print, in order; duplicates are kept.
	/// </summary>
	private int[] printPages;
	private Metafile metafile;
	private RectangleF pageRect;
	/// <summary>
	/// Tile rectangles of the current page in split mode; rectIndex points to the next tile to
	/// print.
	/// </summary>
	private List<RectangleF> rectangles;
	private int rectIndex;
	private RectangleF printableRect;
	private bool disposed;

	#endregion

	#region Constructors

	internal PdfPrintHandler(PdfPrintSettings pdfPrintSettings, PdfDocumentBase document)
	{
		this.pdfPrintSettings = pdfPrintSettings;
		this.document = document;

		// Each handler reads pdfPrintSettings.PageLayoutMode itself, so a mode change between jobs
		// takes effect at the next BeginPrint.
		this.pdfPrintSettings.PrintDocument.BeginPrint +=
			new PrintEventHandler(HandleBeginPrint);
		this.pdfPrintSettings.PrintDocument.QueryPageSettings +=
			new QueryPageSettingsEventHandler(HandleQueryPageSettings);
		this.pdfPrintSettings.PrintDocument.PrintPage +=
			new PrintPageEventHandler(HandlePrintPage);
		this.pdfPrintSettings.PrintDocument.EndPrint +=
			new PrintEventHandler(HandleEndPrint);
	}

	#endregion

	#region Methods (Public)

	internal void SetPreviewDocument(PrintPreviewControl previewControl)
	{
		previewControl.Document = this.pdfPrintSettings.PrintDocument;
	}

	internal void PrintNow()
	{
		this.pdfPrintSettings.PrintDocument.Print();
	}

	#endregion

	#region Methods (Event Handlers)

	internal virtual void HandleBeginPrint(
		object sender, PrintEventArgs e)
	{
		switch (this.pdfPrintSettings.PageLayoutMode)
		{
			case PdfPageLayoutMode.MultiPage:
				this.BeginPrintMultiMode();
				break;

			case PdfPageLayoutMode.SplitPage:
				this.BeginPrintSplitMode();
				break;

			case PdfPageLayoutMode.SinglePage:
				this.BeginPrintSingleMode();
				break;
		}

		this.pdfPrintSettings.OnBeginPrint(sender, e);
	}

	internal void HandleQueryPageSettings(
		object sender, QueryPageSettingsEventArgs e)
	{
		switch (this.pdfPrintSettings.PageLayoutMode)
		{
			case PdfPageLayoutMode.MultiPage:
				this.QueryPageSettingsMulti(e);
				break;

			case PdfPageLayoutMode.SplitPage:
				this.QueryPageSettingsSplit(e);
				break;

			case PdfPageLayoutMode.SinglePage:
				this.QueryPageSettingsSingle(e);
				break;
		}

		// The sheet number passed is the one-based position in printPages, so in split mode every
		// tile of one page reports the same number.
		PdfPaperSettingsEventArgs ptrses =
			new PdfPaperSettingsEventArgs(
				this.currentIndex + 1,
				this.pdfPrintSettings.PrintDocument.PrinterSettings.PaperSources,
				e.PageSettings.PaperSource);

		this.pdfPrintSettings.OnQueryPaperSource(this.document, ptrses);

		// Whatever paper source the OnQueryPaperSource handlers leave in ptrses is applied to this
		// sheet.
		e.PageSettings.PaperSource = ptrses.CurrentPaperSource;
		
		this.pdfPrintSettings.OnQueryPageSettings(sender, e);
	}

	internal virtual void HandlePrintPage(
		object sender, PrintPageEventArgs e)
	{
		// Listeners are notified before this handler draws, so anything they draw lies underneath
		// the page content.
		this.pdfPrintSettings.OnPrintPage(sender, e);

		switch (this.pdfPrintSettings.PageLayoutMode)
		{
			case PdfPageLayoutMode.MultiPage:
				this.PrintPageMulti(e);
				break;

			case PdfPageLayoutMode.SplitPage:
				this.PrintPageSplit(e);
				break;

			case PdfPageLayoutMode.SinglePage:
				this.PrintPageSingle(e);
				break;
		}
	}

	internal virtual void HandleEndPrint(
		object sender, PrintEventArgs e)
	{
		this.pdfPrintSettings.OnEndPrint(sender, e);
	}

	#endregion

	#region Methods (Print Help - Single)

	private void BeginPrintSingleMode()
	{
		this.NormalizePrintPages();
	}

	private void QueryPageSettingsSingle(
		QueryPageSettingsEventArgs e)
	{
		if (!this.pdfPrintSettings.SinglePageLayout.IsAutoOrientation())
			return;

		// Uses the page about to print, so with auto orientation a wider-than-tall page (for
		// example 792 by 612 points) gets a landscape sheet.
		int pageIndex = this.printPages[this.currentIndex] - 1;
		RectangleF pageBounds = this.GetPageBounds(
			this.document.Pages[pageIndex].RenderPage);

		e.PageSettings.Landscape =
			pageBounds.Width > pageBounds.Height;
	}

	private void PrintPageSingle(PrintPageEventArgs e)
	{
		int renderPageIndex =
			this.printPages[this.currentIndex] - 1;

		RectangleF printableBounds = this.GetPageBounds(e.PageSettings, true);
		RectangleF paperBounds = this.GetPageBounds(e.PageSettings, false);
		RectangleF contentBounds = this.GetPageBounds(
			this.document.Pages[renderPageIndex].RenderPage);
		// Both the printable area and the full paper area are handed to the layout, which picks
		// the target rectangle from them.
		RectangleF rect = this.pdfPrintSettings.SinglePageLayout.GetPageRect(
			printableBounds, paperBounds, contentBounds);

		this.DrawPage(e, this.document.Pages[renderPageIndex], rect);

		this.currentIndex++;
		// currentIndex has already moved past the drawn page, so with three pages the third call
		// sets HasMorePages to false.
		e.HasMorePages =
			this.currentIndex < this.printPages.Length;
	}

	#endregion

	#region Methods (Print Help - MultiPage)

	private void BeginPrintMultiMode()
	{
		this.NormalizePrintPages();
	}

	private void QueryPageSettingsMulti(
		QueryPageSettingsEventArgs e)
	{
		e.PageSettings.Landscape =
			this.pdfPrintSettings.Landscape;
	}

	private void PrintPageMulti(PrintPageEventArgs e)
	{
		// Each box is one slot on the sheet; the loop fills slots in order and stops early once
		// the page list runs out, leaving later slots empty.
		RectangleF[] boxes = this.pdfPrintSettings.MultiPageLayout.
			GetRelatedPages(
			this.GetPageBounds(e.PageSettings, true)
			).ToArray();

		foreach (RectangleF pageBounds in boxes)
		{
			if (this.currentIndex >= this.printPages.Length)
				break;

			int printPageIndex = this.printPages[this.currentIndex] - 1;

			this.DrawPage(
			    e, this.document.Pages[printPageIndex], pageBounds);

			this.DrawPageBackground(e.Graphics, this.currentIndex);

			this.currentIndex++;
		}

		e.HasMorePages =
			this.currentIndex < this.printPages.Length;
	}

	#endregion

	#region Methods (Print Help - SplitPage)

	private void BeginPrintSplitMode()
	{
		this.NormalizePrintPages();
	}

	private void QueryPageSettingsSplit(
		QueryPageSettingsEventArgs e)
	{
		e.PageSettings.Landscape =
			this.pdfPrintSettings.Landscape;
	}

	private void PrintPageSplit(PrintPageEventArgs e)
	{
		int printPageIndex = this.printPages[this.currentIndex] - 1;

		// A new page is set up on the first call of a job or once every tile of the previous page
		// is printed; a completed job leaves rectIndex equal to Count, so the next job also starts
		// here.
		if (this.rectangles == null
			|| this.rectIndex == this.rectangles.Count)
		{
			this.rectIndex = 0;
			this.printableRect = this.GetPageBounds(
				e.PageSettings, true);

			// Only one page's metafile is held at a time; the previous one is released before the
			// next page is rendered.
			if (this.metafile != null)
			{
				this.metafile.Dispose();
			}

			this.metafile =
				this.GetMetafile(printPageIndex);

			this.pageRect = this.GetPageBounds(
				this.document.Pages[printPageIndex].RenderPage);

			this.rectangles =
				this.pdfPrintSettings.SplitPageLayout.Split(
					this.pageRect,
					this.printableRect);
		}

		this.DrawMetafile(e, this.metafile,
			this.pageRect, this.rectangles[this.rectIndex],
			this.printableRect);

		this.rectIndex++;

		// currentIndex moves on only after the last tile, so a page split into four tiles prints
		// on four sheets before the next page starts.
		if (this.rectIndex == this.rectangles.Count)
		{
			this.currentIndex++;
		}

		e.HasMorePages =
			this.rectIndex < this.rectangles.Count
			|| this.currentIndex < this.printPages.Length;
	}

	#endregion

	#region Methods (Draw)

	private void DrawPageBackground(Graphics g, int pageIndex)
	{
		// Only the background for the first entry of printPages is drawn, with the transform reset
		// to identity so it is placed in device coordinates.
		if (this.document != null && pageIndex == 0)
		{
			GraphicsState viewMatrixState = g.Save();
			g.Transform = new Matrix();
			this.document.DrawBackground(g,
			    new Rectangle(0,0,0,0));
			g.Restore(viewMatrixState);
		}
	}

	private void DrawPage(
		PrintPageEventArgs e, PdfPageBase page, RectangleF rect)
	{
		Graphics g = e.Graphics;

		RectangleF pageBounds = this.GetPageBounds(page.RenderPage);
		// Fits the page into rect while keeping its aspect ratio: for rect 800 by 1000 and page
		// 850 by 1100, unit1 is 0.94 and unit2 is 0.91, so 0.91 is used. The page becomes 773 wide
		// and is centered with an x offset of about 14.
		float unit1 = rect.Width / pageBounds.Width;
		float unit2 = rect.Height / pageBounds.Height;
		float unit = (unit1 <= unit2) ? unit1 : unit2;

		RectangleF fitRect;
		if (unit1 <= unit2)
		{
			// Center the page vertically
			fitRect = new RectangleF(0, (rect.Height - pageBounds.Height * unit)
				/ 2F, rect.Width, pageBounds.Height * unit);
		}
		else
		{
			// Center the page horizontally
			fitRect = new RectangleF((rect.Width - pageBounds.Width * unit)
				/ 2F, 0, pageBounds.Width * unit, rect.Height);
		}

		GraphicsState prevState = g.Save();

		// From here on, drawing uses points, so every hundredth-of-an-inch value below is
		// converted to thousandths and then scaled by 72/1000; for example, 100 display units
		// become 72 points.
		g.PageUnit = GraphicsUnit.Point;
		RectangleF dpiRect = new RectangleF(
		    (float)PrinterUnitConvert.Convert(rect.X, PrinterUnit.Display, PrinterUnit.ThousandthsOfAnInch) / 1000F * 72F,
			(float)PrinterUnitConvert.Convert(rect.Y, PrinterUnit.Display, PrinterUnit.ThousandthsOfAnInch) / 1000F * 72F,
			(float)PrinterUnitConvert.Convert(rect.Width, PrinterUnit.Display, PrinterUnit.ThousandthsOfAnInch) / 1000F * 72F,
			(float)PrinterUnitConvert.Convert(rect.Height, PrinterUnit.Display, PrinterUnit.ThousandthsOfAnInch) / 1000F * 72F);

		RectangleF fitDpiRect = new RectangleF(
		    (float)PrinterUnitConvert.Convert(fitRect.X, PrinterUnit.Display, PrinterUnit.ThousandthsOfAnInch) / 1000F * 72F,
			(float)PrinterUnitConvert.Convert(fitRect.Y, PrinterUnit.Display, PrinterUnit.ThousandthsOfAnInch) / 1000F * 72F,
			(float)PrinterUnitConvert.Convert(fitRect.Width, PrinterUnit.Display, PrinterUnit.ThousandthsOfAnInch) / 1000F * 72F,
			(float)PrinterUnitConvert.Convert(fitRect.Height, PrinterUnit.Display, PrinterUnit.ThousandthsOfAnInch) / 1000F * 72F);

		//relative to the page bound
		float marginLeft = -e.PageSettings.HardMarginX / 100F * 72F;
		// HardMarginX and HardMarginY are in hundredths of an inch. Translating by their negative
		// moves the origin from the printable corner to the paper corner, so rect positions are
		// measured from the paper edge.
		float marginTop = -e.PageSettings.HardMarginY / 100F * 72F;

		//Prepare translation.
		g.TranslateTransform(marginLeft, marginTop);
		g.TranslateTransform(dpiRect.X, dpiRect.Y);
		g.TranslateTransform(fitDpiRect.X, fitDpiRect.Y);
		// The clip is set before the zoom, so it limits drawing to the fitted rectangle in
		// unscaled points.
		g.SetClip(new RectangleF(0, 0, fitDpiRect.Width, fitDpiRect.Height));

		// Apply the zoom
		g.ScaleTransform(unit, unit);

		// A nonzero gap between the clip bottom and the visible clip bottom is applied as a
		// downward shift just before the layers are drawn.
		float hashHeight = g.ClipBounds.Bottom - g.VisibleClipBounds.Bottom;

		// Layers are loaded on demand, so a page not yet rendered is loaded here before painting.
		if (page.RenderPage.PageLayers() == null
			|| page.RenderPage.PageLayers().GetCount() == 0)
		{
			page.RenderPage.LoadPage(page, true);
		}

		using (PageLayerPainter renderer = new PageLayerPainter(
			page.RenderPage.PageLayers(), page.RenderPage.Resources(),
			g, page.RenderPage, true))
		{
			if (hashHeight != 0F)
			{
				g.TranslateTransform(0F, hashHeight);
			}

			renderer.Draw();
		}

		g.Restore(prevState);

		GraphicsState viewMatrixState = g.Save();

		// After the restore, the transform and unit are back to what the handler received, so the
		// border offsets stay in hundredths of an inch, unlike the point-based transforms above.
		// The border is drawn in every mode whenever the multi-page layout enables it.
		if (this.pdfPrintSettings.MultiPageLayout.HasPageBorder())
		{
			g.TranslateTransform(-e.PageSettings.HardMarginX,
				-e.PageSettings.HardMarginY);
			g.TranslateTransform(rect.X, rect.Y);
			g.DrawRectangle(Pens.Black,
				fitRect.X, fitRect.Y, fitRect.Width, fitRect.Height);
		}

		g.Restore(viewMatrixState);

		this.DrawPageBackground(g, this.currentIndex);
	}

	private void DrawMetafile(
		PrintPageEventArgs e, Metafile metafile,
		RectangleF pageRect, RectangleF destRect, RectangleF printableRect)
	{
		Graphics g = e.Graphics;

		// ratioX and ratioY give 96-dpi pixels per metafile unit for the page; dividing destRect,
		// also taken to 96-dpi pixels, by them yields the source rectangle in metafile units,
		// which selects the tile.
		float ratioX = (float)PrinterUnitConvert.Convert(
		    pageRect.Width, PrinterUnit.Display, PrinterUnit.ThousandthsOfAnInch) / 1000F * 96F / metafile.Width;
		float ratioY = (float)PrinterUnitConvert.Convert(
		    pageRect.Height, PrinterUnit.Display, PrinterUnit.ThousandthsOfAnInch) / 1000F * 96F / metafile.Height;
		float x1 = (float)PrinterUnitConvert.Convert(
		    destRect.X, PrinterUnit.Display, PrinterUnit.ThousandthsOfAnInch) / 1000F * 96F / ratioX;
		float y1 = (float)PrinterUnitConvert.Convert(
		    destRect.Y, PrinterUnit.Display, PrinterUnit.ThousandthsOfAnInch) / 1000F * 96F / ratioY;
		float x2 = (float)PrinterUnitConvert.Convert(
		    destRect.Width, PrinterUnit.Display, PrinterUnit.ThousandthsOfAnInch) / 1000F * 96F / ratioX;
		float y2 = (float)PrinterUnitConvert.Convert(
		    destRect.Height, PrinterUnit.Display, PrinterUnit.ThousandthsOfAnInch) / 1000F * 96F / ratioY;

		GraphicsState state =
			g.Save();

		// Set Origin
		float x1offset = -e.PageSettings.HardMarginX;
		float y1offset = -e.PageSettings.HardMarginY;
		g.TranslateTransform(
			x1offset,
			y1offset);
		// Each tile is drawn at the printable area's origin, so every sheet shows its piece at the
		// same place.
		g.TranslateTransform(printableRect.X, printableRect.Y);

		// Scale to the length of one page
		g.ScaleTransform(ratioX, ratioY);

		// Scaling by the metafile resolution over 96 offsets the DPI scaling that DrawImage
		// applies to the metafile, so its size follows the ratio scales above.
		g.ScaleTransform(metafile.HorizontalResolution / 96,
			metafile.VerticalResolution / 96);

		// Draw the metafile in the right part, and perform right clipping
		g.DrawImage(metafile, 0, 0, new RectangleF(
			x1, y1, x2, y2),
			GraphicsUnit.Pixel);

		// Reset Origin
		g.Restore(state);
	}

	#endregion

	#region Methods (Others)

	private void NormalizePrintPages()
	{
		// Rules: numbers outside 1 to the page count are dropped. A null list, or one that is
		// empty after filtering, means print all pages. With 5 pages, {0, 2, 9} becomes {2}, while
		// {9} becomes {1, 2, 3, 4, 5}.
		this.printPages = this.pdfPrintSettings.PrintPages;

		if (this.printPages != null)
		{
			List<int> printPages =
				new List<int>();

			foreach (int printPage in
				this.printPages)
			{
				if (printPage > this.document.Pages.Count)
					continue;

				if (printPage < 1)
					continue;

				printPages.Add(printPage);
			}

			this.printPages = printPages.ToArray();
		}

		if (this.printPages == null)
		{
			this.printPages = new int[this.document.Pages.Count];
			for (int i = 0; i < this.printPages.Length; i++)
			{
				this.printPages[i] = i + 1;
			}
		}

		if (this.printPages.Length == 0)
		{
			this.printPages =
				new int[this.document.Pages.Count];
			for (int i = 0; i < this.printPages.Length; i++)
			{
				this.printPages[i] = i + 1;
			}
		}

		this.currentIndex = 0;
	}

	private Metafile GetMetafile(int index)
	{
		// The cast yields null when the saved image is not a Metafile.
		return this.document.SaveAsImage(
		    this.document.WriteWarning, index) as Metafile;
	}

	private RectangleF GetPageBounds(PageSettings pageSettings, bool printing)
	{
		// Bounds and margins are in hundredths of an inch; the paper rectangle minus the user
		// margins is built first.
		RectangleF pageRect = new RectangleF(
			pageSettings.Bounds.X + pageSettings.Margins.Left,
			pageSettings.Bounds.Y + pageSettings.Margins.Top,
			pageSettings.Bounds.Width - pageSettings.Margins.Left - pageSettings.Margins.Right,
			pageSettings.Bounds.Height - pageSettings.Margins.Top - pageSettings.Margins.Bottom);

		if (printing)
		{
			RectangleF pageDims;
			// PrintableArea keeps portrait dimensions, so in landscape its width and height are
			// swapped before intersecting; X and Y are kept unchanged.
			if (!pageSettings.Landscape)
			{
				pageDims = pageSettings.PrintableArea;
			}
			else
			{
				float x = pageSettings.PrintableArea.X;
				RectangleF dims = pageSettings.PrintableArea;
				pageDims = new RectangleF(x, dims.Y, dims.Height, dims.Width);
			}

			pageRect = RectangleF.Intersect(pageRect, pageDims);
		}

		// Multiplying by 10 gives thousandths of an inch, and converting to Display (hundredths)
		// undoes it, so the values keep their hundredths-of-an-inch scale.
		return new RectangleF(
			(float)PrinterUnitConvert.Convert(pageRect.X * 10F, PrinterUnit.ThousandthsOfAnInch, PrinterUnit.Display),
			(float)PrinterUnitConvert.Convert(pageRect.Y * 10F, PrinterUnit.ThousandthsOfAnInch, PrinterUnit.Display),
			(float)PrinterUnitConvert.Convert(pageRect.Width * 10F, PrinterUnit.ThousandthsOfAnInch, PrinterUnit.Display),
			(float)PrinterUnitConvert.Convert(pageRect.Height * 10F, PrinterUnit.ThousandthsOfAnInch, PrinterUnit.Display));
	}

	private RectangleF GetPageBounds(PageRenderer page)
	{
		// Page sizes are in points; for example, 612 points become 8500 thousandths and then 850
		// display units.
		return new RectangleF(
			0, 0,
			(float)PrinterUnitConvert.Convert(page.PageWidth() * 1000F / 72F, PrinterUnit.ThousandthsOfAnInch, PrinterUnit.Display),
			(float)PrinterUnitConvert.Convert(page.PageHeight() * 1000F / 72F, PrinterUnit.ThousandthsOfAnInch, PrinterUnit.Display));
	}

	#endregion

	#region IDisposable Members and IDisposable Custom Implementation

	~PdfPrintHandler()
	{
		this.ReleaseResources(false);
	}

	public void Dispose()
	{
		this.ReleaseResources(true);
		GC.SuppressFinalize(this);
	}
	
	/// <summary>
	/// The disposed flag makes repeated calls do nothing. The metafile is released only on the
	/// Dispose path, not from the finalizer.
	/// </summary>
	protected virtual void ReleaseResources(bool disposing)
	{
		if (this.disposed)
			return;

		if (disposing)
		{
			//dispose managed resources
			if (this.metafile != null)
			{
				this.metafile.Dispose();
			}
		}

		this.disposed = true;
	}
	
	#endregion
}
