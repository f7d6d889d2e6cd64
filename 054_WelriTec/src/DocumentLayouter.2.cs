/*
 * Renders laid-out pages to raster or metafile images, or to vector canvas slices, and runs the
 * layout pass that fills the page list. The layout methods clear the page and shape state, pick a
 * raster or a vector measuring surface for a shared page renderer, and then lay out the body. The
 * render methods walk a clamped page range. For each page they draw through a freshly configured
 * renderer, record the drawn items in the render list and merge its bookmarks and links into the
 * layouter. The page list must already be filled by layout before any of the render methods are
 * called.
 */
using System;
using System.IO;
using System.Collections.Generic;
using WelriTec;
using WelriTec.Collections;
using WelriTec.Documents;
using WelriTec.Fields;
using System.Drawing;
using System.Drawing.Imaging;
using System.Drawing.Text;
using WelriTec.Fields.Shapes;
using WelriTec.Interface;
using WelriTec.Fields.OMath;

#pragma warning disable 0168
#pragma warning disable 0219
#pragma warning disable 0162
#pragma warning disable 0168
internal partial class DocumentLayouter : LayoutBase, IDisposable
{
	/// <summary>
	/// Builds a metafile whose size is set in pixels, then paints a light background and three red
	/// text lines onto it.
	/// </summary>
	private Image CreatePlaceholderImage(int width, int height)
	{
		MemoryStream memoryStream = new MemoryStream();
		Image image;
		// The bitmap and its graphics exist only to supply a reference device context for the
		// metafile. Both are disposed once the metafile is created, while the metafile itself
		// keeps recording into the memory stream.
		using (Bitmap bitmap = new Bitmap(width, height, PixelFormat.Format32bppPArgb))
		{
			using (Graphics graphics = Graphics.FromImage(bitmap))
			{
				IntPtr hdc = graphics.GetHdc();
				RectangleF frameRect = new RectangleF(0f, 0f, (float)width, (float)height);
				// EmfPlusDual records both EMF and EMF+ records, so the image can be played back
				// either way.
				image = new Metafile(memoryStream, hdc, frameRect, MetafileFrameUnit.Pixel, EmfType.EmfPlusDual);
			}
		}
		Graphics imageGraphics = Graphics.FromImage(image);
		imageGraphics.Clear(Color.WhiteSmoke);
		imageGraphics.DrawString("WordToPdf", new Font("WordToPdf", 16f, FontStyle.Bold), Brushes.Red, new PointF(10f, 10f));
		imageGraphics.DrawString("WordToPdf", new Font("WordToPdf", 10f), Brushes.Red, new PointF(10f, 35f));
		imageGraphics.DrawString("WordToPdf", new Font("WordToPdf", 10f), Brushes.Red, new PointF(10f, 48f));
		imageGraphics.Dispose();
		return image;
	}

	/// <summary>
	/// Returns null when startIndex is negative or beyond the page count.
	/// </summary>
	internal Image[] RenderPageImages(int startIndex, int pageCount, ImageType imageType, MemoryStream stream, bool printMode, bool flag, GraphicsUnit unit)
	{
		if (this.Pages.Count < startIndex || startIndex < 0)
		{
			return null;
		}
		// Clamps the range to the pages that exist. For example, with 10 pages, startIndex 8 and
		// pageCount 5, pageCount becomes 2.
		if (this.Pages.Count < startIndex + pageCount)
		{
			pageCount = this.Pages.Count - startIndex;
		}
		// A pageCount of -1 means every page from startIndex onward. With 10 pages and startIndex
		// 3, the loop runs from 3 to 10.
		int endIndex = (pageCount == -1) ? this.Pages.Count : startIndex + pageCount;
		// The array is indexed by absolute page index, so results are stored at position i rather
		// than at i minus startIndex.
		Image[] array = new Image[endIndex];
		for (int i = startIndex; i < endIndex; i++)
		{
			this.Pages[i].ApplyLineNumbering();
			Image image = this.CreatePageImage(this.Pages[i].PageSetup(), imageType, stream, this.Dpi, unit);
			// The current page is 1-based, matching the page number handed to the renderer.
			this.SetCurrentPage(i + 1);
			using (Graphics graphics = Graphics.FromImage(image))
			{
				graphics.PageUnit = unit;
				graphics.TextRenderingHint = TextRenderingHint.AntiAliasGridFit;
				// Clears the page area to white before anything is drawn, using the page size cast
				// to whole units.
				graphics.FillRectangle(Brushes.White, 0, 0, (int)this.Pages[i].PageSetup().PageSize.Width, (int)this.Pages[i].PageSetup().PageSize.Height);
				using (FontResolver renderer = new FontResolver(graphics, unit, this.Pages[i].PageSetup().PageSize))
				{
					// Every renderer setting and cache is applied before DrawPage, because drawing
					// reads them.
					if (printMode)
					{
						renderer.SetPrintMode(true);
					}
					renderer.Configure(this.GetRenderSettings());
					renderer.Configure(this.GetFontSettings());
					renderer.Configure(this.GetDrawOptions());
					renderer.SetPageNumber(i + 1);
					renderer.UseCache(this.GetFontCache());
					renderer.UseCache(this.GetImageCache());
					renderer.SetFooterInfo(this.GetFooterInfo());
					renderer.SetHeaderInfo(this.GetHeaderInfo());
					this.Pages[i].DrawPage(renderer);
					// Cancellation is only checked after the whole page has been drawn, so a page
					// is never interrupted partway.
					if (this.IsCancelled)
					{
						renderer.Cancel();
					}
					// Each rendered page is recorded together with its image, its drawn items and
					// its bookmarks, and then its bookmarks and link data are merged into the
					// layouter.
					this.quariRiaput.GetItems().Add(new RenderItem(image, renderer.GetDrawnItems(), renderer.GetBookmarks()));
					this.MergeBookmarks(renderer.GetBookmarks());
					this.MergeLinks(renderer.GetHyperlinks());
					this.MergeLinks(renderer.GetLinkTargets());
				}
			}
			array[i] = image;
		}
		return array;
	}

	/// <summary>
	/// Uses the same range rules as RenderPageImages, but always draws in points and uses only the
	/// renderer's default configuration.
	/// </summary>
	internal Stream RenderPageStream(int startIndex, int pageCount, ImageType imageType, MemoryStream stream)
	{
		if (this.Pages.Count < startIndex || startIndex < 0)
		{
			return null;
		}
		if (this.Pages.Count < startIndex + pageCount)
		{
			pageCount = this.Pages.Count - startIndex;
		}
		int endIndex = (pageCount == -1) ? this.Pages.Count : startIndex + pageCount;
		for (int i = startIndex; i < endIndex; i++)
		{
			// A new memory stream is created for each page, and the method returns the one from
			// the final iteration.
			stream = new MemoryStream();
			Image image = this.CreatePageImageDefaultUnit(this.Pages[i].PageSetup(), imageType, stream, this.Dpi);
			this.SetCurrentPage(i + 1);
			using (Graphics graphics = Graphics.FromImage(image))
			{
				graphics.PageUnit = GraphicsUnit.Point;
				graphics.TextRenderingHint = TextRenderingHint.AntiAliasGridFit;
				graphics.FillRectangle(Brushes.White, 0, 0, (int)this.Pages[i].PageSetup().PageSize.Width, (int)this.Pages[i].PageSetup().PageSize.Height);
				using (FontResolver renderer = new FontResolver(graphics, GraphicsUnit.Point, this.Pages[i].PageSetup().PageSize))
				{
					this.Pages[i].DrawPage(renderer);
					if (this.IsCancelled)
					{
						renderer.Cancel();
					}
					this.quariRiaput.GetItems().Add(new RenderItem(image, renderer.GetDrawnItems(), renderer.GetPageLinks()));
				}
			}
		}
		return stream;
	}

	/// <summary>
	/// Draws the section borders on a page when the page's border-apply type selects it. AllPages
	/// always draws. FirstPage draws on page 0 or on a page whose owning section differs from the
	/// previous page's. AllExceptFirstPage draws only when the previous page has the same owner.
	/// Any other value draws nothing.
	/// </summary>
	private void ApplyPageBorders(int pageIndex, FontResolver renderer)
	{
		bool flag = false;
		PageBordersApplyType pageBordersApplyType = this.Pages[pageIndex].PageSetup().PageBordersApplyType;
		if (pageBordersApplyType != PageBordersApplyType.AllPages)
		{
			if (pageBordersApplyType != PageBordersApplyType.FirstPage)
			{
				if (pageBordersApplyType == PageBordersApplyType.AllExceptFirstPage)
				{
					if (pageIndex > 0 && this.Pages[pageIndex].PageSetup().OwnerBase == this.Pages[pageIndex - 1].PageSetup().OwnerBase)
					{
						flag = true;
					}
				}
			}
			else if (pageIndex == 0 || (pageIndex > 0 && this.Pages[pageIndex].PageSetup().OwnerBase != this.Pages[pageIndex - 1].PageSetup().OwnerBase))
			{
				flag = true;
			}
		}
		else
		{
			flag = true;
		}
		// Borders need a frame to measure against, so the first frame's bounds are used, and a
		// page without frames gets no borders.
		if (flag && this.Pages[pageIndex].FirstFrames().Count > 0)
		{
			renderer.DrawSectionBorders(this.GetBodyLayoutEntity() as Section, this.Pages[pageIndex].FirstFrames().GetItem(0).GetBounds());
		}
	}

	/// <summary>
	/// Draws each page onto a vector canvas instead of a bitmap and returns the first item of the
	/// canvas content as the page image.
	/// </summary>
	internal PageImage[] CollectPageSlices(int startIndex, int pageCount)
	{
		if (this.Pages.Count < startIndex || startIndex < 0)
		{
			return null;
		}
		if (this.Pages.Count < startIndex + pageCount)
		{
			pageCount = this.Pages.Count - startIndex;
		}
		int endIndex = (pageCount == -1) ? this.Pages.Count : startIndex + pageCount;
		PageImage[] array = new PageImage[endIndex];
		for (int i = startIndex; i < endIndex; i++)
		{
			DocumentLayout page = this.Pages[i];
			page.ApplyLineNumbering();
			this.SetCurrentPage(i + 1);
			using (Canvas canvas = new Canvas(page, true))
			{
				using (FontResolver renderer = new FontResolver(canvas, this.Pages[i].PageSetup().PageSize))
				{
					renderer.Configure(this.GetRenderSettings());
					renderer.Configure(this.GetFontSettings());
					renderer.Configure(this.GetDrawOptions());
					renderer.SetPageNumber(i + 1);
					renderer.UseCache(this.GetFontCache());
					renderer.UseCache(this.GetImageCache());
					this.Pages[i].DrawPage(renderer);
					if (this.IsCancelled)
					{
						renderer.Cancel();
					}
					this.quariRiaput.GetItems().Add(new RenderItem(renderer.GetDrawnItems(), renderer.GetBookmarks()));
					this.MergeBookmarks(renderer.GetBookmarks());
					this.MergeLinks(renderer.GetHyperlinks());
					this.MergeLinks(renderer.GetLinkTargets());
				}
				// The canvas content is cast to an item container, and its first item is taken as
				// the page's image.
				array[i] = (PageImage)(((GraphicsHolder)canvas.GetHolder()).GetContent() as ItemContainer).GetItems()[0];
			}
		}
		return array;
	}

	/// <summary>
	/// Returns false when the layout pass left the layout incomplete.
	/// </summary>
	private bool TryLayoutDocument()
	{
		// All per-layout state is reset first so that a repeated call starts from an empty page
		// list.
		this.layoutIncomplete = false;
		this.Pages.Clear();
		this.ShapeRegistries.Clear();
		this.PageIndex = 0;
		(this.document as Document).LayoutVariables.Reset();
		LayoutPage.Flush();
		(this.document as Document).PrepareLayout();
		this.BeginPage();
		if (!this.UseVectorCanvas())
		{
			// On the raster path, text is measured on a bitmap drawn in points. The graphics
			// object is disposed when this block ends, so the renderer can be used only during
			// RunLayoutPass.
			Image image = this.CreatePageImageDefaultUnit(this.PageSource.PageSetup(), this.OutputImageType, null, this.Dpi);
			using (Graphics graphics = Graphics.FromImage(image))
			{
				graphics.PageUnit = GraphicsUnit.Point;
				graphics.TextRenderingHint = TextRenderingHint.AntiAliasGridFit;
				graphics.FillRectangle(Brushes.White, 0, 0, (int)this.PageSource.PageSetup().PageSize.Width, (int)this.PageSource.PageSetup().PageSize.Height);
				FontResolver renderer = new FontResolver(graphics, GraphicsUnit.Point, this.PageSource.PageSetup().PageSize);
				renderer.UseCache(this.GetFontCache());
				renderer.UseCache(this.GetImageCache());
				this.PageRenderer = renderer;
				this.PageRenderer.PageSource = this.PageSource;
				this.PageRenderer.Pages = this.Pages;
				this.PageRenderer.SetFooterInfo(this.GetFooterInfo());
				this.PageRenderer.SetSectionInfo(this.GetSectionInfo());
				this.PageRenderer.SetHeaderInfo(this.GetHeaderInfo());
				this.RunLayoutPass();
			}
		}
		else
		{
			// On the vector path, only the font cache is attached, and no header, footer or
			// section information is passed to the renderer.
			Canvas canvas = new Canvas(this.PageSource.PageSetup().PageSize, true);
			FontResolver renderer = new FontResolver(canvas, this.PageSource.PageSetup().PageSize);
			renderer.UseCache(this.GetFontCache());
			this.PageRenderer = renderer;
			this.PageRenderer.PageSource = this.PageSource;
			this.PageRenderer.Pages = this.Pages;
			this.RunLayoutPass();
		}
		// Reference comparison tests whether the current section is the document's last child. If
		// so, layout items are updated from the first page of that section, found as the total
		// page count minus the section's own page count.
		if ((object)this.currentSection == (object)this.currentSection.Document.ChildObjects.LastItem)
		{
			this.UpdateLayoutItems(this.Pages.Count - (this.currentSection as DocumentElement2).GetLayoutInfo().GetPageCount());
		}
		// Footnote placement, vertical alignment and the previous section's columns run only after
		// the whole body has been laid out.
		this.PositionFootnotes();
		this.AlignPageVertically();
		this.LayoutPreviousSectionColumns();
		return !this.layoutIncomplete;
	}

	private void RunLayoutPass()
	{
		this.ApplyNoteOptions(false, 0);
		this.BuildHeaderFooters();
		this.hasMultipleSections = false;
		LayoutPage layoutPage = new LayoutPage();
		// The field-update handler is attached only for the duration of this pass. Removing it
		// with a new delegate instance still works, because delegate equality compares the target
		// and the method.
		layoutPage.AddChangedHandler(new LayoutPage.ChangeHandler(this.UpdateField));
		layoutPage.LayoutBody(this.document, this, this.PageRenderer);
		layoutPage.RemoveChangedHandler(new LayoutPage.ChangeHandler(this.UpdateField));
	}

	/// <summary>
	/// Removes text boxes flagged as being inside a shape from each pending paragraph, and marks
	/// their extraction as not complete.
	/// </summary>
	internal void ExtractEmbeddedTextboxes()
	{
		if (this.document is Document && ((Document)this.document).LayoutVariables.GetPendingParagraphs().Count > 0)
		{
			foreach (DocumentObject documentObject in ((Document)this.document).LayoutVariables.GetPendingParagraphs())
			{
				if (documentObject is Paragraph)
				{
					if ((documentObject as Paragraph).HasRelayout)
					{
						(documentObject as Paragraph).HasRelayout = false;
					}
					// Matching children are collected first and removed afterwards, so the item
					// list is never changed while it is being indexed.
					List<DocumentObject> list = new List<DocumentObject>();
					for (int i = 0; i < (documentObject as Paragraph).Items.Count; i++)
					{
						DocumentObject child = (documentObject as Paragraph).Items[i];
						if (child is TextBox && (child as TextBox).Format.IsInShape)
						{
							(child as TextBox).ShapeInfo.CompleteExtractionOfEmbeddedTextbox = false;
							list.Add(child);
						}
					}
					foreach (DocumentObject item in list)
					{
						(documentObject as Paragraph).Items.Remove(item);
					}
				}
			}
		}
	}
}
