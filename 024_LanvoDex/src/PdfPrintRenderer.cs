/*
 * Drives printing of a loaded PDF document through the PrintDocument held by the settings, whose
 * BeginPrint, QueryPageSettings, PrintPage and EndPrint events are hooked in the constructor. Each
 * handler branches on the settings' page layout mode to a single-page, split-page or multi-page
 * routine, then forwards the event to the settings. State carried between events is pageIndex, a
 * position in printPages (1-based page numbers), plus the split mode's current metafile, its
 * bounds, regions and region index. BeginPrint must run before the other events because it builds
 * printPages and resets pageIndex.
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

internal class PdfPrintRenderer : IDisposable
{
	private PdfPrintSettings printSettings;

	private PdfDocumentBase document;

	private int pageIndex;

	/// <summary>
	/// 1-based document page numbers in print order; pageIndex counts positions in this array, not
	/// page numbers.
	/// </summary>
	private int[] printPages;

	private Metafile currentMetafile;

	private RectangleF metafileBounds;

	/// <summary>
	/// Null until the first split sheet; when splitIndex equals its Count, the next sheet renders a
	/// fresh page.
	/// </summary>
	private List<RectangleF> splitRegions;

	private int splitIndex;

	/// <summary>
	/// Print area for the split page now being printed, in hundredths of an inch, kept so every
	/// region of that page lands at the same origin.
	/// </summary>
	private RectangleF printArea;

	private bool disposed;

	internal PdfPrintRenderer(PdfPrintSettings settings, PdfDocumentBase document)
	{
		this.printSettings = settings;
		this.document = document;
		this.printSettings.PrintDocument.BeginPrint += OnBeginPrint;
		this.printSettings.PrintDocument.QueryPageSettings += OnQueryPageSettings;
		this.printSettings.PrintDocument.PrintPage += OnPrintPage;
		this.printSettings.PrintDocument.EndPrint += OnEndPrint;
	}

	internal void ShowPreview(PrintPreviewControl previewControl)
	{
		previewControl.Document = this.printSettings.PrintDocument;
	}

	internal void Print()
	{
		PrintDocument printDocument = this.printSettings.PrintDocument;
		printDocument.Print();
	}

	internal virtual void OnBeginPrint(object sender, PrintEventArgs e)
	{
		if (this.printSettings.PageLayoutMode == PdfPageLayoutMode.SinglePage)
		{
			this.PrepareSinglePage();
		}
		if (this.printSettings.PageLayoutMode == PdfPageLayoutMode.SplitPage)
		{
			this.PrepareSplitPage();
		}
		if (this.printSettings.PageLayoutMode == PdfPageLayoutMode.MultiPage)
		{
			this.PrepareMultiPage();
		}
		this.printSettings.OnBeginPrint(sender, e);
	}

	internal void OnQueryPageSettings(object sender, QueryPageSettingsEventArgs e)
	{
		if (this.printSettings.PageLayoutMode == PdfPageLayoutMode.SinglePage)
		{
			this.QuerySinglePageSettings(e);
		}
		if (this.printSettings.PageLayoutMode == PdfPageLayoutMode.SplitPage)
		{
			this.QuerySplitPageSettings(e);
		}
		if (this.printSettings.PageLayoutMode == PdfPageLayoutMode.MultiPage)
		{
			this.QueryMultiPageSettings(e);
		}
		// Reports the 1-based position in the print sequence rather than the page number: printing
		// pages {3, 5}, the first sheet reports 1.
		int num = this.pageIndex + 1;
		PaperSourceCollection paperSources = this.printSettings.PrintDocument.PrinterSettings.PaperSources;
		PaperSource currentPaperSource = e.PageSettings.PaperSource;
		PdfPaperSettingsEventArgs pdfPaperSettingsEventArgs = new PdfPaperSettingsEventArgs(num, paperSources, currentPaperSource);
		this.printSettings.OnPaperSettings(this.document, pdfPaperSettingsEventArgs);
		// The settings' paper handler may replace the paper source, so its choice is written back
		// before the page is laid out.
		e.PageSettings.PaperSource = pdfPaperSettingsEventArgs.CurrentPaperSource;
		this.printSettings.OnQueryPageSettings(sender, e);
	}

	internal virtual void OnPrintPage(object sender, PrintPageEventArgs e)
	{
		// Unlike the other handlers, the settings see this event before any drawing happens.
		this.printSettings.OnPrintPage(sender, e);
		if (this.printSettings.PageLayoutMode == PdfPageLayoutMode.SinglePage)
		{
			this.PrintSinglePage(e);
		}
		if (this.printSettings.PageLayoutMode == PdfPageLayoutMode.SplitPage)
		{
			this.PrintSplitPage(e);
		}
		if (this.printSettings.PageLayoutMode == PdfPageLayoutMode.MultiPage)
		{
			this.PrintMultiPage(e);
		}
	}

	internal virtual void OnEndPrint(object sender, PrintEventArgs e)
	{
		this.printSettings.OnEndPrint(sender, e);
	}

	private void PrepareSinglePage()
	{
		this.InitializePrintPages();
	}

	private void QuerySinglePageSettings(QueryPageSettingsEventArgs e)
	{
		if (this.printSettings.SinglePageLayout.IsAutoPortraitOrLandscape())
		{
			int index = this.printPages[this.pageIndex] - 1;
			RectangleF rectangleF = this.GetPageBounds(this.document.Pages[index].RenderPage);
			// Picks orientation per page: a 842 x 595 point page is wider than tall and prints
			// landscape.
			e.PageSettings.Landscape = rectangleF.Width > rectangleF.Height;
		}
	}

	private void PrintSinglePage(PrintPageEventArgs e)
	{
		int index = this.printPages[this.pageIndex] - 1;
		// b is the margin box clipped to the printer's printable area, a the margin box alone; the
		// layout chooses between them.
		RectangleF b = this.GetPrintArea(e.PageSettings, true);
		RectangleF a = this.GetPrintArea(e.PageSettings, false);
		RectangleF region = this.GetPageBounds(this.document.Pages[index].RenderPage);
		RectangleF rectangleF = this.printSettings.SinglePageLayout.GetPageRegion(b, a, region);
		this.DrawPage(e, this.document.Pages[index], rectangleF);
		this.pageIndex++;
		e.HasMorePages = (this.pageIndex < this.printPages.Length);
	}

	private void PrepareMultiPage()
	{
		this.InitializePrintPages();
	}

	private void QueryMultiPageSettings(QueryPageSettingsEventArgs e)
	{
		e.PageSettings.Landscape = this.printSettings.Landscape;
	}

	private void PrintMultiPage(PrintPageEventArgs e)
	{
		RectangleF a = this.GetPrintArea(e.PageSettings, true);
		// Each region on the sheet receives the next page in sequence; with 4 regions and 6 pages
		// the first sheet draws pages 1 to 4 and the second draws 2 pages, leaving two regions
		// blank.
		List<RectangleF> list = this.printSettings.MultiPageLayout.GetPageRegions(a);
		foreach (RectangleF current in list)
		{
			if (this.pageIndex >= this.printPages.Length)
			{
				break;
			}
			int index = this.printPages[this.pageIndex] - 1;
			this.DrawPage(e, this.document.Pages[index], current);
			this.DrawPageWarning(e.Graphics, this.pageIndex);
			this.pageIndex++;
		}
		e.HasMorePages = (this.pageIndex < this.printPages.Length);
	}

	private void PrepareSplitPage()
	{
		this.InitializePrintPages();
	}

	private void QuerySplitPageSettings(QueryPageSettingsEventArgs e)
	{
		e.PageSettings.Landscape = this.printSettings.Landscape;
	}

	private void PrintSplitPage(PrintPageEventArgs e)
	{
		int index = this.printPages[this.pageIndex] - 1;
		// A new source page is rendered only on the first split sheet or once every region of the
		// previous page has been printed.
		if (this.splitRegions == null || this.splitIndex == this.splitRegions.Count)
		{
			this.splitIndex = 0;
			this.printArea = this.GetPrintArea(e.PageSettings, true);
			if (this.currentMetafile != null)
			{
				// The previous page's metafile is released here because only one is kept at a
				// time.
				this.currentMetafile.Dispose();
			}
			this.currentMetafile = this.RenderMetafile(index);
			this.metafileBounds = this.GetPageBounds(this.document.Pages[index].RenderPage);
			this.splitRegions = this.printSettings.SplitPageLayout.GetSplitRegions(this.metafileBounds, this.printArea);
		}
		this.DrawSplitRegion(e, this.currentMetafile, this.metafileBounds, this.splitRegions[this.splitIndex], this.printArea);
		this.splitIndex++;
		// pageIndex advances only after the last region: a page cut into 3 regions takes three
		// sheets, and the third decides HasMorePages from the remaining pages.
		if (this.splitIndex == this.splitRegions.Count)
		{
			this.pageIndex++;
		}
		bool hasMorePages;
		if (this.splitIndex < this.splitRegions.Count)
		{
			hasMorePages = true;
		}
		else
		{
			hasMorePages = (this.pageIndex < this.printPages.Length);
		}
		e.HasMorePages = hasMorePages;
	}

	/// <summary>
	/// Draws the document's warning only at sequence position 0, with an identity transform so it
	/// ignores the page scaling, then restores the caller's state.
	/// </summary>
	private void DrawPageWarning(Graphics graphics, int index)
	{
		if (this.document != null && index == 0)
		{
			GraphicsState state = graphics.Save();
			graphics.Transform = new Matrix();
			this.document.DrawWarning(graphics, default(Rectangle));
			graphics.Restore(state);
		}
	}

	/// <summary>
	/// Keeps in-range page numbers in their given order, duplicates included, and falls back to all
	/// pages when none remain: with 5 pages, {0, 2, 9} becomes {2} and {9} becomes {1..5}.
	/// </summary>
	private void InitializePrintPages()
	{
		this.printPages = this.printSettings.PrintPages;
		if (this.printPages != null)
		{
			List<int> list = new List<int>();
			for (int i = 0; i < this.printPages.Length; i++)
			{
				if (this.printPages[i] >= 1 && this.printPages[i] <= this.document.Pages.Count)
				{
					list.Add(this.printPages[i]);
				}
			}
			this.printPages = list.ToArray();
		}
		if (this.printPages == null || this.printPages.Length == 0)
		{
			this.printPages = new int[this.document.Pages.Count];
			for (int j = 0; j < this.printPages.Length; j++)
			{
				this.printPages[j] = j + 1;
			}
		}
		this.pageIndex = 0;
	}

	/// <summary>
	/// Yields null when the rendered image is not a Metafile.
	/// </summary>
	private Metafile RenderMetafile(int index)
	{
		bool writeTips = this.document.WriteWarning;
		object obj = this.document.RenderPageImage(writeTips, index);
		return obj as Metafile;
	}

	/// <summary>
	/// Bounds and margins come in hundredths of an inch; the result is the margin box in the same
	/// unit, since multiplying by 10 and converting thousandths to Display cancel out.
	/// </summary>
	private RectangleF GetPrintArea(PageSettings pageSettings, bool usePrintableArea)
	{
		RectangleF rectangleF = new RectangleF((float)pageSettings.Bounds.X + pageSettings.Margins.Left, (float)pageSettings.Bounds.Y + pageSettings.Margins.Top, (float)pageSettings.Bounds.Width - pageSettings.Margins.Left - pageSettings.Margins.Right, (float)pageSettings.Bounds.Height - pageSettings.Margins.Top - pageSettings.Margins.Bottom);
		if (usePrintableArea)
		{
			RectangleF rectangleF2;
			if (pageSettings.Landscape)
			{
				// PrintableArea is reported in portrait orientation, so width and height are
				// swapped before intersecting in landscape.
				rectangleF2 = new RectangleF(pageSettings.PrintableArea.X, pageSettings.PrintableArea.Y, pageSettings.PrintableArea.Height, pageSettings.PrintableArea.Width);
			}
			else
			{
				rectangleF2 = pageSettings.PrintableArea;
			}
			rectangleF = RectangleF.Intersect(rectangleF, rectangleF2);
		}
		return new RectangleF((float)PrinterUnitConvert.Convert((double)(rectangleF.X * 10f), PrinterUnit.ThousandthsOfAnInch, PrinterUnit.Display), (float)PrinterUnitConvert.Convert((double)(rectangleF.Y * 10f), PrinterUnit.ThousandthsOfAnInch, PrinterUnit.Display), (float)PrinterUnitConvert.Convert((double)(rectangleF.Width * 10f), PrinterUnit.ThousandthsOfAnInch, PrinterUnit.Display), (float)PrinterUnitConvert.Convert((double)(rectangleF.Height * 10f), PrinterUnit.ThousandthsOfAnInch, PrinterUnit.Display));
	}

	/// <summary>
	/// Treats the page size as points: a 612 point width is 8500 thousandths, which becomes 850
	/// hundredths of an inch.
	/// </summary>
	private RectangleF GetPageBounds(DocumentContext page)
	{
		float num = (float)PrinterUnitConvert.Convert((double)(page.GetWidth() * 1000f / 72f), PrinterUnit.ThousandthsOfAnInch, PrinterUnit.Display);
		float num2 = (float)PrinterUnitConvert.Convert((double)(page.GetHeight() * 1000f / 72f), PrinterUnit.ThousandthsOfAnInch, PrinterUnit.Display);
		return new RectangleF(0f, 0f, num, num2);
	}

	private void DrawPage(PrintPageEventArgs e, PdfPageBase page, RectangleF region)
	{
		Graphics graphics = e.Graphics;
		RectangleF rectangleF = this.GetPageBounds(page.RenderPage);
		// Fits the page inside the region with one scale, the smaller of the two ratios: region
		// 400 x 600 and page 850 x 1100 give 0.47, a 518 high image centred with a 41 offset.
		float num = region.Width / rectangleF.Width;
		float num2 = region.Height / rectangleF.Height;
		float num3;
		if (num <= num2)
		{
			num3 = num;
		}
		else
		{
			num3 = num2;
		}
		RectangleF rectangleF2;
		if (num <= num2)
		{
			rectangleF2 = new RectangleF(0f, (region.Height - rectangleF.Height * num3) / 2f, region.Width, rectangleF.Height * num3);
		}
		else
		{
			rectangleF2 = new RectangleF((region.Width - rectangleF.Width * num3) / 2f, 0f, rectangleF.Width * num3, region.Height);
		}
		GraphicsState gstate = graphics.Save();
		// From here on coordinates are points, so region, offset and hard margins (hundredths of
		// an inch) are converted by 72/100.
		graphics.PageUnit = GraphicsUnit.Point;
		RectangleF destRect = new RectangleF((float)PrinterUnitConvert.Convert((double)region.X, PrinterUnit.Display, PrinterUnit.ThousandthsOfAnInch) / 1000f * 72f, (float)PrinterUnitConvert.Convert((double)region.Y, PrinterUnit.Display, PrinterUnit.ThousandthsOfAnInch) / 1000f * 72f, (float)PrinterUnitConvert.Convert((double)region.Width, PrinterUnit.Display, PrinterUnit.ThousandthsOfAnInch) / 1000f * 72f, (float)PrinterUnitConvert.Convert((double)region.Height, PrinterUnit.Display, PrinterUnit.ThousandthsOfAnInch) / 1000f * 72f);
		RectangleF rectangleF3 = new RectangleF((float)PrinterUnitConvert.Convert((double)rectangleF2.X, PrinterUnit.Display, PrinterUnit.ThousandthsOfAnInch) / 1000f * 72f, (float)PrinterUnitConvert.Convert((double)rectangleF2.Y, PrinterUnit.Display, PrinterUnit.ThousandthsOfAnInch) / 1000f * 72f, (float)PrinterUnitConvert.Convert((double)rectangleF2.Width, PrinterUnit.Display, PrinterUnit.ThousandthsOfAnInch) / 1000f * 72f, (float)PrinterUnitConvert.Convert((double)rectangleF2.Height, PrinterUnit.Display, PrinterUnit.ThousandthsOfAnInch) / 1000f * 72f);
		// Shifts back by the hard margins, because the printer graphics origin sits at the
		// printable corner rather than the paper corner.
		float dy = -e.PageSettings.HardMarginX / 100f * 72f;
		float num5 = -e.PageSettings.HardMarginY / 100f * 72f;
		graphics.TranslateTransform(dy, num5);
		graphics.TranslateTransform(destRect.X, destRect.Y);
		graphics.TranslateTransform(rectangleF3.X, rectangleF3.Y);
		// The clip is set before scaling, so it covers the fitted size in points and stops content
		// spilling outside the page image.
		graphics.SetClip(new RectangleF(0f, 0f, rectangleF3.Width, rectangleF3.Height));
		graphics.ScaleTransform(num3, num3);
		// Measured after scaling; any gap between clip and visible clip bottoms is applied as a
		// vertical shift before rendering.
		float num6 = graphics.ClipBounds.Bottom - graphics.VisibleClipBounds.Bottom;
		// Page content is loaded on demand when missing or empty, so rendering always has
		// operators to draw.
		if (page.RenderPage.GetContents() == null || page.RenderPage.GetContents().GetCount() == 0)
		{
			page.RenderPage.LoadContent(page, true);
		}
		using (GraphicsRenderer renderer = new GraphicsRenderer(page.RenderPage.GetContents(), page.RenderPage.GetResources(), graphics, page.RenderPage, true))
		{
			if (num6 != 0f)
			{
				graphics.TranslateTransform(0f, num6);
			}
			renderer.RenderContent();
		}
		graphics.Restore(gstate);
		GraphicsState gstate2 = graphics.Save();
		// After the restore the unit is the printer default again, so hard margins and the region
		// are used unconverted for the border.
		if (this.printSettings.MultiPageLayout.HasPageBorder())
		{
			graphics.TranslateTransform(-e.PageSettings.HardMarginX, -e.PageSettings.HardMarginY);
			graphics.TranslateTransform(region.X, region.Y);
			graphics.DrawRectangle(Pens.Black, rectangleF2.X, rectangleF2.Y, rectangleF2.Width, rectangleF2.Height);
		}
		graphics.Restore(gstate2);
		this.DrawPageWarning(graphics, this.pageIndex);
	}

	/// <summary>
	/// Draws one slice of the pre-rendered metafile at its source size rather than fitting it to
	/// the target area.
	/// </summary>
	private void DrawSplitRegion(PrintPageEventArgs e, Metafile metafile, RectangleF pageBounds, RectangleF sourceRegion, RectangleF targetArea)
	{
		Graphics graphics = e.Graphics;
		// Ratio of the page size at 96 dpi to the metafile's pixel size, used both to map source
		// regions into metafile pixels and to scale the drawing back.
		float num = (float)PrinterUnitConvert.Convert((double)pageBounds.Width, PrinterUnit.Display, PrinterUnit.ThousandthsOfAnInch) / 1000f * 96f / (float)metafile.Width;
		float num2 = (float)PrinterUnitConvert.Convert((double)pageBounds.Height, PrinterUnit.Display, PrinterUnit.ThousandthsOfAnInch) / 1000f * 96f / (float)metafile.Height;
		// Source region converted from hundredths of an inch to 96 dpi pixels, then divided by the
		// ratio to give metafile pixel coordinates.
		float x = (float)PrinterUnitConvert.Convert((double)sourceRegion.X, PrinterUnit.Display, PrinterUnit.ThousandthsOfAnInch) / 1000f * 96f / num;
		float y = (float)PrinterUnitConvert.Convert((double)sourceRegion.Y, PrinterUnit.Display, PrinterUnit.ThousandthsOfAnInch) / 1000f * 96f / num2;
		float width = (float)PrinterUnitConvert.Convert((double)sourceRegion.Width, PrinterUnit.Display, PrinterUnit.ThousandthsOfAnInch) / 1000f * 96f / num;
		float height = (float)PrinterUnitConvert.Convert((double)sourceRegion.Height, PrinterUnit.Display, PrinterUnit.ThousandthsOfAnInch) / 1000f * 96f / num2;
		GraphicsState gstate = graphics.Save();
		float dy = -e.PageSettings.HardMarginX;
		float num3 = -e.PageSettings.HardMarginY;
		graphics.TranslateTransform(dy, num3);
		graphics.TranslateTransform(targetArea.X, targetArea.Y);
		graphics.ScaleTransform(num, num2);
		// Compensates for the metafile's own resolution so its pixels map back onto 96 dpi units.
		graphics.ScaleTransform((float)metafile.HorizontalResolution / 96f, (float)metafile.VerticalResolution / 96f);
		graphics.DrawImage(metafile, 0f, 0f, new RectangleF(x, y, width, height), GraphicsUnit.Pixel);
		graphics.Restore(gstate);
	}

	~PdfPrintRenderer()
	{
		this.Dispose(false);
	}

	public void Dispose()
	{
		this.Dispose(true);
		GC.SuppressFinalize(this);
	}

	/// <summary>
	/// Only an explicit Dispose releases the metafile; the finalizer path touches no managed
	/// objects.
	/// </summary>
	protected virtual void Dispose(bool disposing)
	{
		if (!this.disposed)
		{
			if (disposing)
			{
				if (this.currentMetafile != null)
				{
					this.currentMetafile.Dispose();
				}
			}
		}
		this.disposed = true;
	}
}
