/*
 * Prints a PDF document through a System.Drawing PrintDocument, placing the selected pages on
 * printer sheets in one of three layout modes. The constructor hooks the BeginPrint,
 * QueryPageSettings, PrintPage and EndPrint events, and each handler branches on
 * settings.PageLayoutMode. BeginPrint builds the list of 1-based page numbers and resets the
 * cursor. QueryPageSettings sets orientation and paper source for the next sheet, and PrintPage
 * draws one sheet and reports whether more follow. Single and multi-page modes render page content
 * through ContentRenderer, scaled into a box. Split mode renders a page once to a Metafile and
 * prints it tile by tile over several sheets, keeping the metafile and a tile cursor in fields
 * between PrintPage calls.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Drawing.Printing;
using System.Windows.Forms;
using LanvoDex.Print;

namespace LanvoDex
{
	internal class PdfPrintHandler : IDisposable
	{
		private LanvoDex.Print.PdfPrintSettings settings;

		private PdfDocumentBase document;

		/// <summary>
		/// Position in pageNumbers of the next PDF page to print. InitPages resets it and the print
		/// methods advance it. In split mode it stays put until every tile of the page is printed.
		/// </summary>
		private int currentPageIndex;

		/// <summary>
		/// 1-based page numbers in print order, so the index into document.Pages is each value
		/// minus 1.
		/// </summary>
		private int[] pageNumbers;

		/// <summary>
		/// Split mode only: the rendering of the page being tiled, reused across sheets until its
		/// tiles run out. It is disposed when replaced or in Dispose.
		/// </summary>
		private Metafile currentMetafile;

		private RectangleF currentPageBounds;

		/// <summary>
		/// Tile rectangles of the current split page. It is null until the first split page is
		/// prepared.
		/// </summary>
		private List<RectangleF> splitTiles;

		/// <summary>
		/// Next tile to print. A value equal to splitTiles.Count means the current page is finished
		/// and the next call loads a new one.
		/// </summary>
		private int tileIndex;

		/// <summary>
		/// Area captured on the first sheet of a split page and used for all of that page's tiles.
		/// </summary>
		private RectangleF printArea;

		private bool disposed;

		/// <summary>
		/// Handlers are attached once here, so every Print or preview run of settings.PrintDocument
		/// passes through this instance and shares its cursor fields.
		/// </summary>
		internal PdfPrintHandler(LanvoDex.Print.PdfPrintSettings printSettings, PdfDocumentBase pdfDocument)
		{
			settings = printSettings;
			document = pdfDocument;
			settings.PrintDocument.BeginPrint += new PrintEventHandler(OnBeginPrint);
			settings.PrintDocument.QueryPageSettings += new QueryPageSettingsEventHandler(OnQueryPageSettings);
			settings.PrintDocument.PrintPage += new PrintPageEventHandler(OnPrintPage);
			settings.PrintDocument.EndPrint += new PrintEventHandler(OnEndPrint);
		}

		~PdfPrintHandler()
		{
			// Passes false so the finalizer leaves currentMetafile alone and only marks the
			// instance disposed.
			Dispose(false);
		}

		internal void SetPreviewDocument(PrintPreviewControl previewControl)
		{
			// The preview control raises the same PrintDocument events, so preview and print use
			// the same layout code.
			previewControl.Document = settings.PrintDocument;
		}

		internal void Print()
		{
			PrintDocument printDocument = settings.PrintDocument;
			// PrintDocument.Print raises BeginPrint, then QueryPageSettings and PrintPage for each
			// sheet, then EndPrint.
			printDocument.Print();
		}

		internal virtual void OnBeginPrint(object sender, PrintEventArgs e)
		{
			// Layout preparation runs before settings.dmu sees the event, and every mode's
			// preparation resets the page list and cursor.
			if (settings.PageLayoutMode == LanvoDex.Print.PdfPageLayoutMode.SinglePage)
			{
				PrepareSinglePageLayout();
			}
			if (settings.PageLayoutMode == LanvoDex.Print.PdfPageLayoutMode.SplitPage)
			{
				PrepareSplitPageLayout();
			}
			if (settings.PageLayoutMode == LanvoDex.Print.PdfPageLayoutMode.MultiPage)
			{
				PrepareMultiPageLayout();
			}
			settings.dmu(sender, e);
		}

		internal void OnQueryPageSettings(object sender, QueryPageSettingsEventArgs e)
		{
			if (settings.PageLayoutMode == LanvoDex.Print.PdfPageLayoutMode.SinglePage)
			{
				QuerySinglePageSettings(e);
			}
			if (settings.PageLayoutMode == LanvoDex.Print.PdfPageLayoutMode.SplitPage)
			{
				QuerySplitPageSettings(e);
			}
			if (settings.PageLayoutMode == LanvoDex.Print.PdfPageLayoutMode.MultiPage)
			{
				QueryMultiPageSettings(e);
			}
			// The page number is currentPageIndex + 1, so all sheets of one split page report the
			// same number. Whatever CurrentPaperSource holds after settings.dmu returns is applied
			// to the sheet.
			PdfPaperSettingsEventArgs pdfPaperSettingsEventArgs = new PdfPaperSettingsEventArgs(currentPageIndex + 1, settings.PrintDocument.PrinterSettings.PaperSources, e.PageSettings.PaperSource);
			settings.dmu(document, pdfPaperSettingsEventArgs);
			e.PageSettings.PaperSource = pdfPaperSettingsEventArgs.CurrentPaperSource;
			settings.dmu(sender, e);
		}

		internal virtual void OnPrintPage(object sender, PrintPageEventArgs e)
		{
			// settings.dmu is called before drawing, unlike the query handler, which calls it
			// after orientation and paper source are set.
			settings.dmu(sender, e);
			if (settings.PageLayoutMode == LanvoDex.Print.PdfPageLayoutMode.SinglePage)
			{
				PrintSinglePage(e);
			}
			if (settings.PageLayoutMode == LanvoDex.Print.PdfPageLayoutMode.SplitPage)
			{
				PrintSplitPage(e);
			}
			if (settings.PageLayoutMode == LanvoDex.Print.PdfPageLayoutMode.MultiPage)
			{
				PrintMultiPage(e);
			}
		}

		internal virtual void OnEndPrint(object sender, PrintEventArgs e)
		{
			settings.dmv(sender, e);
		}

		private void PrepareSinglePageLayout()
		{
			InitPages();
		}

		private void QuerySinglePageSettings(QueryPageSettingsEventArgs e)
		{
			// Orientation is chosen per page only when yuy returns true. Otherwise the sheet's
			// settings are left unchanged.
			if (!settings.SinglePageLayout.yuy())
			{
				return;
			}
			int index = pageNumbers[currentPageIndex] - 1;
			RectangleF rectangleF = GetPageSize(document.Pages[index].RenderPage);
			// Wider than tall gives landscape, and square pages stay portrait. For example, a
			// 1169×827 display-unit page gives landscape.
			if (rectangleF.Width > rectangleF.Height)
			{
				e.PageSettings.Landscape = true;
			}
			else
			{
				e.PageSettings.Landscape = false;
			}
		}

		private void PrintSinglePage(PrintPageEventArgs e)
		{
			int index = pageNumbers[currentPageIndex] - 1;
			// The first area is clipped to the printable region and the second is not. yux
			// receives both plus the page size and returns the box the page is fitted into.
			RectangleF rectangleF = GetPrintArea(e.PageSettings, true);
			RectangleF rectangleF2 = GetPrintArea(e.PageSettings, false);
			RectangleF rectangleF3 = GetPageSize(document.Pages[index].RenderPage);
			RectangleF pdfBounds = settings.SinglePageLayout.yux(rectangleF, rectangleF2, rectangleF3);
			DrawPage(e, document.Pages[index], pdfBounds);
			currentPageIndex++;
			e.HasMorePages = currentPageIndex < pageNumbers.Length;
		}

		private void PrepareMultiPageLayout()
		{
			InitPages();
		}

		private void QueryMultiPageSettings(QueryPageSettingsEventArgs e)
		{
			e.PageSettings.Landscape = settings.Landscape;
		}

		private void PrintMultiPage(PrintPageEventArgs e)
		{
			RectangleF image = GetPrintArea(e.PageSettings, true);
			// alhw splits the printable area into slots, which are filled in order with one page
			// each. With 4 slots and 6 pages, sheet 1 gets pages 1–4 and sheet 2 gets pages 5–6,
			// leaving two slots empty.
			List<RectangleF> bounds = settings.MultiPageLayout.alhw(image);
			foreach (RectangleF pdfBounds in bounds)
			{
				if (currentPageIndex >= pageNumbers.Length)
				{
					break;
				}
				int index = pageNumbers[currentPageIndex] - 1;
				DrawPage(e, document.Pages[index], pdfBounds);
				DrawDocumentOverlay(e.Graphics, currentPageIndex);
				currentPageIndex++;
			}
			e.HasMorePages = currentPageIndex < pageNumbers.Length;
		}

		private void PrepareSplitPageLayout()
		{
			InitPages();
		}

		private void QuerySplitPageSettings(QueryPageSettingsEventArgs e)
		{
			e.PageSettings.Landscape = settings.Landscape;
		}

		private void PrintSplitPage(PrintPageEventArgs e)
		{
			int index = pageNumbers[currentPageIndex] - 1;
			// A new page is loaded on the first split call or once all tiles are printed. pbl must
			// return at least one tile, because splitTiles[tileIndex] is read without a check.
			if (splitTiles == null || tileIndex == splitTiles.Count)
			{
				tileIndex = 0;
				printArea = GetPrintArea(e.PageSettings, true);
				if (currentMetafile != null)
				{
					currentMetafile.Dispose();
				}
				currentMetafile = GetPageMetafile(index);
				currentPageBounds = GetPageSize(document.Pages[index].RenderPage);
				splitTiles = settings.SplitPageLayout.pbl(currentPageBounds, printArea);
			}
			DrawTile(e, currentMetafile, currentPageBounds, splitTiles[tileIndex], printArea);
			tileIndex++;
			// The cursor moves to the next page only after its last tile. With 4 tiles, sheets 1–4
			// print tiles 0–3 of one page, then the next call reloads.
			if (tileIndex == splitTiles.Count)
			{
				currentPageIndex++;
			}
			// This is false only when the last tile of the last page has printed.
			e.HasMorePages = tileIndex < splitTiles.Count || currentPageIndex < pageNumbers.Length;
		}

		private void DrawDocumentOverlay(Graphics graphics, int pageIndex)
		{
			// The overlay is drawn only for the first entry of the page list. The world transform
			// is cleared so the caller's translation and scaling do not affect ctq, then restored.
			if (document != null && pageIndex == 0)
			{
				GraphicsState state = graphics.Save();
				graphics.Transform = new Matrix();
				document.ctq(graphics, default(Rectangle));
				graphics.Restore(state);
			}
		}

		private void InitPages()
		{
			// Requested numbers outside 1..Pages.Count are dropped, while order and duplicates are
			// kept. For example, {0,2,2,9} on a 5-page document gives {2,2}. If the list is null
			// or nothing survives, every page 1..Count is used.
			pageNumbers = settings.PrintPages;
			if (pageNumbers != null)
			{
				List<int> list = new List<int>();
				for (int index = 0; index < pageNumbers.Length; index++)
				{
					if (pageNumbers[index] <= document.Pages.Count && pageNumbers[index] >= 1)
					{
						list.Add(pageNumbers[index]);
					}
				}
				pageNumbers = list.ToArray();
			}
			if (pageNumbers == null || pageNumbers.Length == 0)
			{
				pageNumbers = new int[document.Pages.Count];
				for (int i = 0; i < pageNumbers.Length; i++)
				{
					pageNumbers[i] = i + 1;
				}
			}
			currentPageIndex = 0;
		}

		private Metafile GetPageMetafile(int pageIndex)
		{
			// The result is null when ctq returns something other than a Metafile.
			return document.ctq(document.WriteWarning, pageIndex) as Metafile;
		}

		private RectangleF GetPrintArea(PageSettings pageSettings, bool clipToPrintableArea)
		{
			// Bounds and Margins are in hundredths of an inch, and the area is the paper bounds
			// minus the margins. Letter paper (850×1100) with 100 margins gives (100,100,650,900).
			Rectangle bounds = pageSettings.Bounds;
			float x = bounds.X + pageSettings.Margins.Left;
			Rectangle bounds2 = pageSettings.Bounds;
			float y = bounds2.Y + pageSettings.Margins.Top;
			Rectangle bounds3 = pageSettings.Bounds;
			float width = bounds3.Width - pageSettings.Margins.Left - pageSettings.Margins.Right;
			Rectangle bounds4 = pageSettings.Bounds;
			RectangleF rectangleF = new RectangleF(x, y, width, (float)(bounds4.Height - pageSettings.Margins.Top - pageSettings.Margins.Bottom));
			if (clipToPrintableArea)
			{
				RectangleF printable;
				// In landscape, the width and height of PrintableArea are swapped before
				// intersecting, and X and Y are kept.
				if (pageSettings.Landscape)
				{
					RectangleF printableArea = pageSettings.PrintableArea;
					printable = new RectangleF(printableArea.X, pageSettings.PrintableArea.Y, pageSettings.PrintableArea.Height, pageSettings.PrintableArea.Width);
				}
				else
				{
					printable = pageSettings.PrintableArea;
				}
				rectangleF = RectangleF.Intersect(rectangleF, printable);
			}
			// Multiplying by 10 turns hundredths into thousandths of an inch, then the values are
			// converted to Display units.
			return new RectangleF((float)PrinterUnitConvert.Convert((double)(rectangleF.X * 10f), PrinterUnit.ThousandthsOfAnInch, PrinterUnit.Display), (float)PrinterUnitConvert.Convert((double)(rectangleF.Y * 10f), PrinterUnit.ThousandthsOfAnInch, PrinterUnit.Display), (float)PrinterUnitConvert.Convert((double)(rectangleF.Width * 10f), PrinterUnit.ThousandthsOfAnInch, PrinterUnit.Display), (float)PrinterUnitConvert.Convert((double)(rectangleF.Height * 10f), PrinterUnit.ThousandthsOfAnInch, PrinterUnit.Display));
		}

		private RectangleF GetPageSize(PageImageRenderer renderer)
		{
			// The renderer sizes are treated as 1/72 inch. A 612×792 page becomes 8500×11000
			// thousandths, which is 850×1100 display units.
			float width = (float)PrinterUnitConvert.Convert((double)(renderer.ScaledWidth() * 1000f / 72f), PrinterUnit.ThousandthsOfAnInch, PrinterUnit.Display);
			float height = (float)PrinterUnitConvert.Convert((double)(renderer.ScaledHeight() * 1000f / 72f), PrinterUnit.ThousandthsOfAnInch, PrinterUnit.Display);
			return new RectangleF(0f, 0f, width, height);
		}

		private void DrawPage(PrintPageEventArgs e, PdfPageBase page, RectangleF pdfBounds)
		{
			Graphics graphics = e.Graphics;
			RectangleF rectangleF = GetPageSize(page.RenderPage);
			float scaleX = pdfBounds.Width / rectangleF.Width;
			float scaleY = pdfBounds.Height / rectangleF.Height;
			// A uniform scale keeps the aspect ratio, and the page is centred along the slack
			// axis. For a 850×1100 page in a 400×400 box, scale is 0.364, so arrangeBounds is
			// (45.5, 0, 309, 400).
			float scale;
			if (scaleX < scaleY)
			{
				scale = scaleX;
			}
			else
			{
				scale = scaleY;
			}
			RectangleF arrangeBounds;
			if (scaleX <= scaleY)
			{
				arrangeBounds = new RectangleF(0f, (pdfBounds.Height - rectangleF.Height * scale) / 2f, pdfBounds.Width, rectangleF.Height * scale);
			}
			else
			{
				arrangeBounds = new RectangleF((pdfBounds.Width - rectangleF.Width * scale) / 2f, 0f, rectangleF.Width * scale, pdfBounds.Height);
			}
			GraphicsState gstate = graphics.Save();
			// Drawing switches to points, so the box and arranged rectangles are converted from
			// display units to points.
			graphics.PageUnit = GraphicsUnit.Point;
			RectangleF rectangleF2 = new RectangleF((float)PrinterUnitConvert.Convert((double)pdfBounds.X, PrinterUnit.Display, PrinterUnit.ThousandthsOfAnInch) / 1000f * 72f, (float)PrinterUnitConvert.Convert((double)pdfBounds.Y, PrinterUnit.Display, PrinterUnit.ThousandthsOfAnInch) / 1000f * 72f, (float)PrinterUnitConvert.Convert((double)pdfBounds.Width, PrinterUnit.Display, PrinterUnit.ThousandthsOfAnInch) / 1000f * 72f, (float)PrinterUnitConvert.Convert((double)pdfBounds.Height, PrinterUnit.Display, PrinterUnit.ThousandthsOfAnInch) / 1000f * 72f);
			RectangleF rectangleF3 = new RectangleF((float)PrinterUnitConvert.Convert((double)arrangeBounds.X, PrinterUnit.Display, PrinterUnit.ThousandthsOfAnInch) / 1000f * 72f, (float)PrinterUnitConvert.Convert((double)arrangeBounds.Y, PrinterUnit.Display, PrinterUnit.ThousandthsOfAnInch) / 1000f * 72f, (float)PrinterUnitConvert.Convert((double)arrangeBounds.Width, PrinterUnit.Display, PrinterUnit.ThousandthsOfAnInch) / 1000f * 72f, (float)PrinterUnitConvert.Convert((double)arrangeBounds.Height, PrinterUnit.Display, PrinterUnit.ThousandthsOfAnInch) / 1000f * 72f);
			// HardMargin is in hundredths of an inch and is converted to points. Subtracting it
			// moves from the printer's graphics origin back to the paper edge that the bounds were
			// measured from.
			float dx = (0f - e.PageSettings.HardMarginX) / 100f * 72f;
			float dy = (0f - e.PageSettings.HardMarginY) / 100f * 72f;
			graphics.TranslateTransform(dx, dy);
			graphics.TranslateTransform(rectangleF2.X, rectangleF2.Y);
			graphics.TranslateTransform(rectangleF3.X, rectangleF3.Y);
			// The clip is set before scaling, so it covers the arranged box in unscaled points.
			graphics.SetClip(new RectangleF(0f, 0f, rectangleF3.Width, rectangleF3.Height));
			graphics.ScaleTransform(scale, scale);
			RectangleF clipBounds = graphics.ClipBounds;
			float bottom = clipBounds.Bottom;
			RectangleF visibleClipBounds = graphics.VisibleClipBounds;
			// This measures how far the clip's bottom extends past the visible clip. Page content
			// is shifted down by that amount before rendering.
			float num3 = bottom - visibleClipBounds.Bottom;
			// Page content is loaded on demand when Layers is null or xgx returns zero.
			if (page.RenderPage.Layers() == null || page.RenderPage.Layers().xgx() == 0)
			{
				page.RenderPage.LoadPage(page, true);
			}
			using (ContentRenderer renderer = new ContentRenderer(page.RenderPage.Layers(), page.RenderPage.Resources(), graphics, page.RenderPage, true))
			{
				if (num3 != 0f)
				{
					graphics.TranslateTransform(0f, num3);
				}
				renderer.EndRender();
			}
			graphics.Restore(gstate);
			// The frame is drawn in the restored page units, offset by the hard margin and
			// pdfBounds. The flag comes from MultiPageLayout in every mode.
			GraphicsState frameState = graphics.Save();
			if (settings.MultiPageLayout.alht())
			{
				graphics.TranslateTransform(0f - e.PageSettings.HardMarginX, 0f - e.PageSettings.HardMarginY);
				graphics.TranslateTransform(pdfBounds.X, pdfBounds.Y);
				graphics.DrawRectangle(Pens.Black, arrangeBounds.X, arrangeBounds.Y, arrangeBounds.Width, arrangeBounds.Height);
			}
			graphics.Restore(frameState);
			DrawDocumentOverlay(graphics, currentPageIndex);
		}

		private void DrawTile(PrintPageEventArgs e, Metafile metafile, RectangleF pageBounds, RectangleF tileBounds, RectangleF area)
		{
			Graphics graphics = e.Graphics;
			// num and num2 are the ratio of the page size at 96 pixels per inch to the metafile's
			// pixel size. For example, 850 display units is 816 px, and with a 1632-px-wide
			// metafile num is 0.5.
			float num = (float)PrinterUnitConvert.Convert((double)pageBounds.Width, PrinterUnit.Display, PrinterUnit.ThousandthsOfAnInch) / 1000f * 96f / metafile.Width;
			float num2 = (float)PrinterUnitConvert.Convert((double)pageBounds.Height, PrinterUnit.Display, PrinterUnit.ThousandthsOfAnInch) / 1000f * 96f / metafile.Height;
			// The tile is converted to metafile pixels to form the source rectangle. A tile X of
			// 425 gives 408 px / 0.5 = 816.
			float x = (float)PrinterUnitConvert.Convert((double)tileBounds.X, PrinterUnit.Display, PrinterUnit.ThousandthsOfAnInch) / 1000f * 96f / num;
			float y = (float)PrinterUnitConvert.Convert((double)tileBounds.Y, PrinterUnit.Display, PrinterUnit.ThousandthsOfAnInch) / 1000f * 96f / num2;
			float width = (float)PrinterUnitConvert.Convert((double)tileBounds.Width, PrinterUnit.Display, PrinterUnit.ThousandthsOfAnInch) / 1000f * 96f / num;
			float height = (float)PrinterUnitConvert.Convert((double)tileBounds.Height, PrinterUnit.Display, PrinterUnit.ThousandthsOfAnInch) / 1000f * 96f / num2;
			GraphicsState gstate = graphics.Save();
			float dx = 0f - e.PageSettings.HardMarginX;
			float dy = 0f - e.PageSettings.HardMarginY;
			graphics.TranslateTransform(dx, dy);
			graphics.TranslateTransform(area.X, area.Y);
			graphics.ScaleTransform(num, num2);
			// Scaling by resolution/96 is combined with num and num2, and DrawImage copies only
			// the source rectangle, placed at the print area origin.
			graphics.ScaleTransform(metafile.HorizontalResolution / 96f, metafile.VerticalResolution / 96f);
			RectangleF destRect = new RectangleF(x, y, width, height);
			graphics.DrawImage(metafile, 0f, 0f, destRect, GraphicsUnit.Pixel);
			graphics.Restore(gstate);
		}

		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}

		protected virtual void Dispose(bool disposing)
		{
			// The disposed flag makes repeated calls harmless.
			if (disposed)
			{
				return;
			}
			// The metafile is released only on an explicit Dispose, not from the finalizer.
			if (disposing && currentMetafile != null)
			{
				currentMetafile.Dispose();
			}
			disposed = true;
		}
	}
}
