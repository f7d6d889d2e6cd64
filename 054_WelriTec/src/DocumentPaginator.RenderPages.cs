/*
 * Registers private and document-embedded fonts under lowercase style keys, then draws laid-out
 * pages through a FontResolver onto Graphics surfaces. EmbedFonts fills the style table that the
 * renderers later hand to each resolver. Every page render reads the paginator's bookmark scopes,
 * levels and current level, gives them to the resolver, and writes the resolver's values back
 * after drawing. That carries bookmark state from page to page, so pages must be drawn in index
 * order. Finished pages go either to Context.Pages or, as PageDescriptor objects, to the Document.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Text;
using WelriTec;
using WelriTec.Documents;

internal partial class DocumentPaginator : IDisposable
{
	/// <summary>
	/// Fonts from the PDF parameters' private paths are registered first, then fonts embedded in
	/// the Document; on an equal key the later registration replaces the earlier one.
	/// </summary>
	internal void EmbedFonts()
	{
		// The global embedding flag is raised before any font is loaded and is never cleared here.
		EmbeddingState.IsActive = true;
		foreach (PrivateFontPath privateFontPath in GetPdfParameters().PrivateFontPaths)
		{
			if (File.Exists(privateFontPath.FontPath))
			{
				PrivateFontCollection privateFontCollection = new PrivateFontCollection();
				privateFontCollection.AddFontFile(privateFontPath.FontPath);
				if (privateFontCollection.Families.Length > 0)
				{
					if (!string.IsNullOrEmpty(privateFontPath.FontName))
					{
						FontResource resource = default(FontResource);
						resource.ResourcePath = privateFontPath.FontPath;
						resource.FontCollection = privateFontCollection;
						AddFontResource(privateFontPath.FontName.ToLower() + FontStyleSuffix(privateFontPath.FontStyle), resource);
						WriteText(privateFontPath.FontPath);
					}
				}
			}
		}
		// For any other document type only the private-path fonts are registered.
		if (!(document is Document))
		{
			return;
		}
		foreach (FontInfo current in ((Document)document).FontInfoList)
		{
			FontLoaderLoop(current);
		}
	}

	/// <summary>
	/// Loads each non-null embedded font into its own collection; fonts that yield no family are
	/// skipped without error.
	/// </summary>
	private void FontLoaderLoop(FontInfo fontInfo)
	{
		EmbeddedFontLoader[] array = fontInfo.GetAllEmbeddedFonts();
		if (array == null)
		{
			return;
		}
		foreach (EmbeddedFontLoader spec in array)
		{
			if (spec != null)
			{
				PrivateFontCollection privateFontCollection2 = new PrivateFontCollection();
				spec.RegisterFont(privateFontCollection2);
				if (privateFontCollection2.Families.Length > 0)
				{
					string baseName = fontInfo.FontName.ToLower();
					// A zero option value means the plain style and adds no suffix; otherwise a
					// separator string and the lowercased style name are appended to the
					// lowercased font name.
					string suffix = ((int)spec.GetOptions() == 0) ? string.Empty : (BookmarkStart.b("", 13) + FontNameHelper.GetStyleName(spec.GetOptions()).ToLower());
					string fontKey = baseName + suffix;
					FontResource value = default(FontResource);
					value.FontCollection = privateFontCollection2;
					// The stream is built from a fresh GetFontBytes call, and the same font data
					// is then passed to WriteBytes as well.
					value.ResourceStream = new MemoryStream(spec.GetFontBytes());
					AddFontResource(fontKey, value);
					WriteBytes(spec.GetFontBytes());
				}
			}
		}
	}

	/// <summary>
	/// Acts as an upsert. Empty or null keys are ignored, and an existing key is overwritten rather
	/// than rejected.
	/// </summary>
	private void AddFontResource(string key, FontResource resource)
	{
		if (string.IsNullOrEmpty(key))
		{
			return;
		}
		if (GetStyleTable().ContainsKey(key))
		{
			GetStyleTable()[key] = resource;
		}
		else
		{
			GetStyleTable().Add(key, resource);
		}
	}

	/// <summary>
	/// Hands the font file path to the object returned by CreateLayoutDefaults; a null or empty
	/// path is skipped.
	/// </summary>
	private void WriteText(string fontPath)
	{
		if (string.IsNullOrEmpty(fontPath))
		{
			return;
		}
		CreateLayoutDefaults().AddFontFile(fontPath);
	}

	private void WriteBytes(byte[] fontData)
	{
		if (fontData == null)
		{
			return;
		}
		CreateLayoutDefaults().AddFontData(fontData);
	}

	/// <summary>
	/// Bold is tested first, so Bold|Italic takes the bold branch and then its inner italic check;
	/// a style with neither flag gives an empty suffix.
	/// </summary>
	private string FontStyleSuffix(FontStyle style)
	{
		if ((style & FontStyle.Bold) == FontStyle.Bold)
		{
			if ((style & FontStyle.Italic) == FontStyle.Italic)
			{
				return BookmarkStart.b("", 3);
			}
			return BookmarkStart.b("", 3);
		}
		if ((style & FontStyle.Italic) == FontStyle.Italic)
		{
			return BookmarkStart.b("", 3);
		}
		return string.Empty;
	}

	/// <summary>
	/// Public entry that always clears caches afterwards, because keepState is passed as false.
	/// </summary>
	public Image[] RenderPages(int startIndex, int pageCount, ImageType imageType, MemoryStream stream, bool option)
	{
		return RenderPageImages(startIndex, pageCount, imageType, stream, option, true, false);
	}

	/// <summary>
	/// Only Metafile output is drawn and stored. For any other type the loop still applies depth
	/// and line numbering to each page but skips drawing and AddPageToDocument.
	/// </summary>
	internal void RenderPagesToImages(ImageType imageType)
	{
		int count = Pages.Count;
		SizeF[] sizes = GetPageSizes();
		for (int i = 0; i < count; i++)
		{
			List<Dictionary<string, RectangleF>> floatingBounds = new List<Dictionary<string, RectangleF>>();
			List<Dictionary<string, BookmarkEntry2>> bookmarkEntries = new List<Dictionary<string, BookmarkEntry2>>();
			SetDepth(i + 1);
			Pages[i].ApplyLineNumbering();
			float width = Pages[i].GetPageSetup().PageSize.Width;
			float height = Pages[i].GetPageSetup().PageSize.Height;
			if (imageType != ImageType.Metafile)
			{
				continue;
			}
			MemoryStream memoryStream = new MemoryStream();
			Image result = CreatePageImage(Pages[i].GetPageSetup(), imageType, memoryStream, ImageDpi);
			using (Graphics graphics = Graphics.FromImage(result))
			{
				graphics.PageUnit = GraphicsUnit.Point;
				graphics.TextRenderingHint = TextRenderingHint.AntiAliasGridFit;
				// The page is first painted white in points, with its size truncated to whole
				// units, so transparent areas render as a white page.
				graphics.FillRectangle(Brushes.White, new Rectangle(0, 0, (int)width, (int)height));
				using (FontResolver resolver = new FontResolver(graphics, GraphicsUnit.Point, new SizeF(width, height)))
				{
					resolver.EnableDrawing(true);
					resolver.SetPageNumber(i + 1);
					resolver.SetBookmarkScopes(GetBookmarkScopes());
					resolver.SetBookmarkLevels(GetBookmarkLevels());
					resolver.SetCurrentBookmarkLevel(GetCurrentBookmarkLevel());
					resolver.SetPdfParameters(GetPdfParameters());
					resolver.SetStyleTable(GetStyleTable());
					Pages[i].DrawPage(resolver);
					if (IsPaused)
					{
						resolver.Pause();
					}
					floatingBounds = resolver.GetFloatingBounds();
					bookmarkEntries = resolver.GetBookmarkEntries();
					// The scopes are replaced with the entries the resolver reports, which seeds
					// the next page's resolver.
					SetBookmarkLevels(resolver.GetBookmarkLevels());
					SetBookmarkScopes(resolver.GetBookmarkEntries());
					SetCurrentBookmarkLevel(resolver.GetCurrentBookmarkLevel());
				}
			}
			// Receives this page's image together with all page sizes and the full page list.
			AddPageToDocument(i, sizes, result, floatingBounds, bookmarkEntries, count, Pages);
		}
		// Runs once after every page, whether or not any page was drawn.
		ClearCaches();
	}

	/// <summary>
	/// Tears down per-render data: shape textboxes, temporary IF fields, open pages and
	/// header/footer caches.
	/// </summary>
	internal void ClearCaches()
	{
		DetachShapeTextboxes();
		RemoveTemporaryIfFields();
		ClosePages();
		ClearHeaderFooters();
	}

	/// <summary>
	/// Registers a descriptor for every page with no image, floating bounds or bookmark entries,
	/// which is a layout-only pass.
	/// </summary>
	internal void LayoutPages()
	{
		int count = Pages.Count;
		SizeF[] sizes = GetPageSizes();
		for (int i = 0; i < count; i++)
		{
			SetDepth(i + 1);
			AddPageToDocument(i, sizes, null, null, null, count, Pages);
		}
	}

	/// <summary>
	/// Draws a single page in standalone mode on a caller-supplied Graphics without setting its
	/// unit or style table, so the caller's PageUnit governs the white fill.
	/// </summary>
	internal void RenderPage(PageLayoutCalculator page, Graphics graphics, int pageNumber)
	{
		float width = page.GetPageSetup().PageSize.Width;
		float height = page.GetPageSetup().PageSize.Height;
		graphics.TextRenderingHint = TextRenderingHint.AntiAliasGridFit;
		graphics.FillRectangle(Brushes.White, new Rectangle(0, 0, (int)width, (int)height));
		using (FontResolver resolver = new FontResolver(graphics, GraphicsUnit.Point, new SizeF(width, height)))
		{
			resolver.EnableDrawing(true);
			resolver.SetStandalone(true);
			resolver.SetPageNumber(pageNumber);
			resolver.SetBookmarkScopes(GetBookmarkScopes());
			resolver.SetBookmarkLevels(GetBookmarkLevels());
			resolver.SetCurrentBookmarkLevel(GetCurrentBookmarkLevel());
			resolver.SetPdfParameters(GetPdfParameters());
			page.DrawPage(resolver);
			if (IsPaused)
			{
				resolver.Pause();
			}
			// Floating bounds and entries are fetched but discarded; only bookmark state is
			// carried back.
			resolver.GetFloatingBounds();
			resolver.GetBookmarkEntries();
			SetBookmarkLevels(resolver.GetBookmarkLevels());
			SetBookmarkScopes(resolver.GetBookmarkEntries());
			SetCurrentBookmarkLevel(resolver.GetCurrentBookmarkLevel());
		}
	}

	internal void ResetState()
	{
		ClearCaches();
	}

	/// <summary>
	/// Builds a snapshot with one size per page; an empty page list gives an empty array.
	/// </summary>
	private SizeF[] GetPageSizes()
	{
		int count = Pages.Count;
		SizeF[] sizes = new SizeF[count];
		for (int i = 0; i < count; i++)
		{
			sizes[i] = Pages[i].GetPageSetup().PageSize;
		}
		return sizes;
	}

	private void AddPageToDocument(int pageIndex, SizeF[] pageSizes, Image image, List<Dictionary<string, RectangleF>> floatingBounds, List<Dictionary<string, BookmarkEntry2>> bookmarkEntries, int pageCount, List<PageLayoutCalculator> pages)
	{
		// Does nothing unless the paginated document is a Document.
		if (!(document is Document))
		{
			return;
		}
		Document doc = (object)document as Document;
		PageDescriptor descriptor = new PageDescriptor();
		descriptor.SetPageIndex(pageIndex);
		descriptor.SetPageSizes(pageSizes);
		descriptor.SetImage(image);
		descriptor.SetBookmarkEntries(bookmarkEntries);
		descriptor.SetFloatingBounds(floatingBounds);
		descriptor.SetPageCount(pageCount);
		descriptor.SetPages(pages);
		doc.AddPageDescriptor(descriptor);
	}

	/// <summary>
	/// Returns null when startIndex is negative or beyond the page count, and clamps an oversized
	/// pageCount to the pages that remain.
	/// </summary>
	internal Image[] RenderPageImages(int startIndex, int pageCount, ImageType imageType, MemoryStream stream, bool option, bool reserved, bool keepState)
	{
		if (Pages.Count < startIndex)
		{
			return null;
		}
		if (startIndex < 0)
		{
			return null;
		}
		// Example: with 5 pages, start 3 and count 10, pageCount becomes 2 and end becomes 5.
		if (Pages.Count < startIndex + pageCount)
		{
			pageCount = Pages.Count - startIndex;
		}
		// A count of -1 means render through the last page.
		int end = (pageCount == -1) ? Pages.Count : (startIndex + pageCount);
		// The array is sized to end rather than to the number rendered, so slots below startIndex
		// stay null and results are indexed by page position.
		Image[] images = new Image[end];
		for (int i = startIndex; i < end; i++)
		{
			Pages[i].ApplyLineNumbering();
			Image image = CreatePageImage(Pages[i].GetPageSetup(), imageType, stream, ImageDpi);
			SetDepth(i + 1);
			using (Graphics graphics = Graphics.FromImage(image))
			{
				graphics.PageUnit = GraphicsUnit.Point;
				graphics.TextRenderingHint = TextRenderingHint.AntiAliasGridFit;
				graphics.SmoothingMode = SmoothingMode.HighQuality;
				graphics.FillRectangle(Brushes.White, new Rectangle(0, 0, (int)Pages[i].GetPageSetup().PageSize.Width, (int)Pages[i].GetPageSetup().PageSize.Height));
				using (FontResolver resolver = new FontResolver(graphics, GraphicsUnit.Point, Pages[i].GetPageSetup().PageSize))
				{
					if (option)
					{
						resolver.SetImageMode(true);
					}
					resolver.SetBookmarkScopes(GetBookmarkScopes());
					resolver.SetBookmarkLevels(GetBookmarkLevels());
					resolver.SetCurrentBookmarkLevel(GetCurrentBookmarkLevel());
					resolver.SetPageNumber(i + 1);
					resolver.SetPdfParameters(GetPdfParameters());
					resolver.SetStyleTable(GetStyleTable());
					resolver.SetHasHeader(GetHasHeader());
					resolver.SetIsFirstLine(GetIsFirstLine());
					Pages[i].DrawPage(resolver);
					if (IsPaused)
					{
						resolver.Pause();
					}
					// Every rendered page is also stored in Context with its image, floating
					// bounds and bookmark entries.
					Context.Pages.Add(new PageLayout(image, resolver.GetFloatingBounds(), resolver.GetBookmarkEntries()));
					SetBookmarkScopes(resolver.GetBookmarkEntries());
					SetBookmarkLevels(resolver.GetBookmarkLevels());
					SetCurrentBookmarkLevel(resolver.GetCurrentBookmarkLevel());
				}
			}
			images[i] = image;
		}
		// When keepState is true the caches survive, so a later call can keep using the current
		// page state.
		if (!keepState)
		{
			ClearCaches();
		}
		return images;
	}

	/// <summary>
	/// Returns a new blank bitmap of the source's size carrying three red text lines at fixed
	/// offsets; the source pixels are not copied onto it.
	/// </summary>
	private Image DrawWatermark(Image source)
	{
		Bitmap bitmap = new Bitmap(source.Width, source.Height);
		using (Graphics graphics = Graphics.FromImage(bitmap))
		{
			graphics.DrawString(BookmarkStart.b("", 11), new Font(BookmarkStart.b("", 11), 16f, FontStyle.Bold), Brushes.Red, new PointF(10f, 10f));
			graphics.DrawString(BookmarkStart.b("", 11), new Font(BookmarkStart.b("", 11), 10f), Brushes.Red, new PointF(10f, 35f));
			graphics.DrawString(BookmarkStart.b("", 11), new Font(BookmarkStart.b("", 11), 10f), Brushes.Red, new PointF(10f, 48f));
		}
		return bitmap;
	}
}
