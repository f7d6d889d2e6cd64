/*
 * Renders one PDF page into a cached image and paints that image onto a caller's Graphics.
 * LoadPage parses the page content into an operation list and a resource index. It also sizes
 * pageBounds in pixels from the page box, swapping width and height for 90 and 270 degree
 * rotation. ComputeScaleFactor, RenderToImage and RenderImage each fill RenderedImage (a metafile
 * or a DPI-scaled bitmap), loading the page first when Resources is null, and they return early
 * while an image is cached. RenderPage and RenderWithOverlay draw that cached image under the
 * invariant culture, and ReleaseResources frees images, fonts and operations.
 */
using LanvoDex;
using LanvoDex.Actions;
using LanvoDex.General.Find;
using LanvoDex.Graphics;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Globalization;
using System.IO;
using System.Threading;

internal class PdfPageRenderer : IDisposable
{
	/// <summary>
	/// Holds the stack trace of the last caught exception; once it is set, each later RenderPage or
	/// RenderWithOverlay call ends by resetting the transform to a 1-pixel offset.
	/// </summary>
	private string lastError;

	private PdfPageBase page;

	internal OperationList Resources;

	internal ResourceIndex ResourceIndex;

	private PdfPageRotateAngle rotation;

	private float renderScale;

	private bool caseSensitive;

	private Color highlightColor;

	private Graphics pageGraphics;

	private static Pen borderPen;

	/// <summary>
	/// RectangleF.Empty marks the page box as not yet computed; GetContentBounds and LoadPage fill
	/// it on demand.
	/// </summary>
	private RectangleF contentBounds;

	private float pageHeight;

	private float pageWidth;

	private Rectangle pageBounds;

	private Bitmap pageBitmap;

	/// <summary>
	/// Cached render output; while non-null, every render method returns without drawing again, so
	/// a new size or DPI needs this cleared first.
	/// </summary>
	internal Image RenderedImage;

	/// <summary>
	/// When set, LoadPage takes the rotation from the rotation field instead of page.Rotation.
	/// </summary>
	private bool needsLayout;

	private bool disposed;

	private Semaphore semaphore = new Semaphore(1, 1);

	private double zoom = 1.0;

	private string searchText = string.Empty;

	internal void SetCaseSensitive(bool value)
	{
		caseSensitive = value;
	}

	internal bool GetCaseSensitive()
	{
		return caseSensitive;
	}

	internal void SetSearchText(string value)
	{
		searchText = value;
	}

	internal string GetSearchText()
	{
		return searchText;
	}

	internal void SetHighlightColor(Color value)
	{
		highlightColor = value;
	}

	internal Color GetHighlightColor()
	{
		return highlightColor;
	}

	/// <summary>
	/// Finds every match on the page, converts its position and size from points to pixels, and
	/// fills one rectangle per match shifted by the offsets plus 3 pixels down; saving and
	/// restoring the state around each fill keeps the translations from piling up across matches.
	/// </summary>
	private void HighlightText(Graphics graphics, string text, float offsetX, float offsetY)
	{
		PdfTextFindCollection pdfTextFindCollection = GetPage().FindText(text, false, GetCaseSensitive());
		PdfTextFind pdfTextFind = null;
		PdfUnitConvertor pdfUnitConvertor = new PdfUnitConvertor();
		SolidBrush brush = new SolidBrush(GetHighlightColor());
		float num = 0f;
		for (int i = 0; i < pdfTextFindCollection.Finds.Length; i++)
		{
			pdfTextFind = pdfTextFindCollection.Finds[i];
			GraphicsState gstate = graphics.Save();
			float x = pdfUnitConvertor.ConvertToPixels(pdfTextFind.Position.X, PdfGraphicsUnit.Point);
			float y = pdfUnitConvertor.ConvertToPixels(pdfTextFind.Position.Y, PdfGraphicsUnit.Point);
			float width = pdfUnitConvertor.ConvertToPixels(pdfTextFind.Size.Width, PdfGraphicsUnit.Point);
			num = pdfUnitConvertor.ConvertToPixels(pdfTextFind.Size.Height, PdfGraphicsUnit.Point);
			graphics.TranslateTransform(offsetX, offsetY + 3f);
			graphics.FillRectangles(brush, new RectangleF[1]
			{
				new RectangleF(x, y, width, num)
			});
			graphics.Restore(gstate);
		}
	}

	public bool GetNeedsLayout()
	{
		return needsLayout;
	}

	public void SetNeedsLayout(bool value)
	{
		needsLayout = value;
	}

	public float GetPageHeight()
	{
		return pageHeight;
	}

	public float GetPageWidth()
	{
		return pageWidth;
	}

	public Rectangle GetPageBounds()
	{
		return pageBounds;
	}

	/// <summary>
	/// Normalizes a negative height so the same area is kept: for example Y=100, Height=-40 becomes
	/// Y=60, Height=40.
	/// </summary>
	public void SetPageBounds(Rectangle value)
	{
		if (value.Height < 0)
		{
			pageBounds = new Rectangle(value.X, value.Y + value.Height, value.Width, -value.Height);
			return;
		}
		pageBounds = value;
	}

	public int GetBoundsWidth()
	{
		return pageBounds.Width;
	}

	public void SetBoundsWidth(int value)
	{
		pageBounds.Width = value;
	}

	/// <summary>
	/// The bitmap takes its size from pageBounds, so LoadPage must run first; a zero width or
	/// height makes the Bitmap constructor throw.
	/// </summary>
	public Graphics CreateGraphics()
	{
		pageBitmap = new Bitmap(GetRenderWidth(), GetRenderHeight());
		pageGraphics = Graphics.FromImage(pageBitmap);
		return pageGraphics;
	}

	internal OperationList GetResources()
	{
		return Resources;
	}

	internal ResourceIndex GetResourceIndex()
	{
		return ResourceIndex;
	}

	/// <summary>
	/// Render width and height share storage with pageBounds, the same fields GetBoundsWidth and
	/// SetBoundsWidth use.
	/// </summary>
	public int GetRenderWidth()
	{
		return pageBounds.Width;
	}

	public void SetRenderWidth(int value)
	{
		pageBounds.Width = value;
	}

	public int GetRenderHeight()
	{
		return pageBounds.Height;
	}

	public void SetRenderHeight(int value)
	{
		pageBounds.Height = value;
	}

	internal PdfPageBase GetPage()
	{
		return page;
	}

	internal RectangleF GetContentBounds()
	{
		if (contentBounds == RectangleF.Empty)
		{
			contentBounds = CalculatePageBounds(GetPage());
		}
		return contentBounds;
	}

	public PdfPageRotateAngle GetRotation()
	{
		return rotation;
	}

	public void SetRotation(PdfPageRotateAngle value)
	{
		rotation = value;
	}

	/// <summary>
	/// The page rotation is copied here so that LoadPage can use it when needsLayout is set.
	/// </summary>
	public PdfPageRenderer(PdfPageBase page)
	{
		this.page = page;
		SetRotation(page.Rotation);
	}

	/// <summary>
	/// Builds the cached image if needed, then draws it scaled and shifted by the bounds' left
	/// edge, with a horizontal centering offset added when the page is narrower than
	/// availableWidth.
	/// </summary>
	public void RenderPage(Graphics graphics, float scale, bool offsetBorder, int availableWidth)
	{
		CultureInfo culture = Thread.CurrentThread.CurrentCulture;
		// The invariant culture stays in effect for the whole drawing path and the caller's
		// culture is put back afterwards, including after a caught exception.
		Thread.CurrentThread.CurrentCulture = CultureInfo.InvariantCulture;
		try
		{
			if (offsetBorder)
			{
				graphics.TranslateTransform(1f, 1f);
			}
			ComputeScaleFactor(false, scale, false);
			GraphicsState gstate = graphics.Save();
			graphics.ScaleTransform(scale, scale);
			graphics.TranslateTransform(GetPageBounds().Left, 0f);
			// Half the leftover width at this scale: availableWidth 800, render width 600 and
			// scale 1.5 give (800-600)*1.5/2 = 150; a page wider than availableWidth gives a
			// negative value and no shift.
			float num = (float)(availableWidth - GetRenderWidth()) * scale / 2f;
			if (num > 0f)
			{
				graphics.TranslateTransform(num, 0f);
			}
			graphics.DrawImage(RenderedImage, borderPen.Width, (float)GetPageBounds().Y);
			graphics.Restore(gstate);
		}
		catch (Exception ex)
		{
			lastError = ex.StackTrace;
		}
		Thread.CurrentThread.CurrentCulture = culture;
		if (lastError != null)
		{
			graphics.ResetTransform();
			graphics.TranslateTransform(1f, 1f);
		}
	}

	/// <summary>
	/// Unlike RenderPage, it applies no scale transform or centering; the image is stretched to the
	/// bounds' width and height, and search hits are painted over it from the same origin.
	/// </summary>
	public void RenderWithOverlay(Graphics graphics, float zoomFactor, float scale, bool offsetBorder, int availableWidth, bool option)
	{
		CultureInfo culture = Thread.CurrentThread.CurrentCulture;
		Thread.CurrentThread.CurrentCulture = CultureInfo.InvariantCulture;
		try
		{
			if (offsetBorder)
			{
				graphics.TranslateTransform(1f, 1f);
			}
			ComputeScaleFactor(false, scale, option);
			GraphicsState gstate = graphics.Save();
			graphics.TranslateTransform(GetPageBounds().Left, 0f);
			graphics.DrawImage(RenderedImage, borderPen.Width, GetPageBounds().Y, GetPageBounds().Width, GetPageBounds().Height);
			if (!string.IsNullOrEmpty(GetSearchText()))
			{
				HighlightText(graphics, GetSearchText(), borderPen.Width, GetPageBounds().Y);
			}
			graphics.Restore(gstate);
		}
		catch (Exception ex)
		{
			lastError = ex.StackTrace;
		}
		Thread.CurrentThread.CurrentCulture = culture;
		if (lastError != null)
		{
			graphics.ResetTransform();
			graphics.TranslateTransform(1f, 1f);
		}
	}

	/// <summary>
	/// Renders at the full bounds size into a metafile with no downscaling; the return value is 0
	/// whether or not drawing happens.
	/// </summary>
	internal int RenderToImage()
	{
		int num = 0;
		if (RenderedImage != null)
		{
			return num;
		}
		int height = GetPageBounds().Height;
		int width = GetPageBounds().Width;
		RectangleF rectangleF = new RectangleF(0f, 0f, width, height);
		Image image = CreateMetafile(new MemoryStream(), (int)rectangleF.Width, (int)rectangleF.Height);
		Graphics graphics = Graphics.FromImage(image);
		try
		{
			graphics.SmoothingMode = SmoothingMode.AntiAlias;
			FillBackground(graphics, rectangleF);
			graphics.SetClip(rectangleF, CombineMode.Replace);
			if (Resources == null)
			{
				LoadPage(page, true);
			}
			using (ImageDrawingContext context = new ImageDrawingContext(Resources, ResourceIndex, graphics, this, true))
			{
				context.xxl();
			}
		}
		finally
		{
			if (graphics != null)
			{
				graphics.Dispose();
			}
		}
		RenderedImage = image;
		return num;
	}

	/// <summary>
	/// Caps oversized pages: if either side exceeds 10000, factor is the larger of width/5000 and
	/// height/5000 by integer division, so 12000x8000 gives factor 2 and a 6000x4000 metafile. The
	/// 1/factor scale transform lets content drawn in full-size coordinates fit that smaller
	/// metafile. Factor 0 means no scaling.
	/// </summary>
	internal int ComputeScaleFactor(bool drawWatermark, float scale, bool option)
	{
		int factor = 0;
		if (RenderedImage != null)
		{
			return factor;
		}
		int height = GetPageBounds().Height;
		int width = GetPageBounds().Width;
		if (width > 10000 || height > 10000)
		{
			factor = Math.Max(width / 5000, height / 5000);
		}
		if (factor > 0)
		{
			width /= factor;
			height /= factor;
		}
		RectangleF rectangleF = new RectangleF(0f, 0f, width, height);
		Image image = CreateMetafile(new MemoryStream(), (int)rectangleF.Width, (int)rectangleF.Height);
		Graphics graphics = Graphics.FromImage(image);
		try
		{
			graphics.SmoothingMode = SmoothingMode.AntiAlias;
			FillBackground(graphics, rectangleF);
			graphics.SetClip(rectangleF, CombineMode.Replace);
			if (factor > 0)
			{
				graphics.ScaleTransform(1f / (float)factor, 1f / (float)factor);
			}
			if (Resources == null)
			{
				LoadPage(page, true);
			}
			using (ImageDrawingContext context = new ImageDrawingContext(Resources, ResourceIndex, graphics, this, true))
			{
				// xvv receives the caller's option before xxl runs, on the same context.
				context.xvv(option);
				context.xxl();
			}
			if (drawWatermark)
			{
				DrawWatermark(graphics);
			}
		}
		finally
		{
			if (graphics != null)
			{
				graphics.Dispose();
			}
		}
		// renderScale is recorded only when a new image is actually built.
		renderScale = scale;
		RenderedImage = image;
		return factor;
	}

	internal void RenderImage(bool drawWatermark, float scale, int dpiX, int dpiY)
	{
		if (RenderedImage != null)
		{
			return;
		}
		float x = 0f;
		float y = 0f;
		// Sizes scale by DPI relative to 96: bounds width 600 at dpiX 192 gives a 1200-pixel
		// bitmap, while the filled and clipped area subtracts twice the pen width first, giving
		// (600-2)*2 = 1196.
		float width = (int)((GetPageBounds().Width - (int)borderPen.Width * 2) * dpiX / 96.0);
		RectangleF rectangleF = new RectangleF(x, y, width, (int)(GetPageBounds().Height * dpiY / 96.0));
		int bitmapWidth = (int)(GetPageBounds().Width * dpiX / 96.0);
		Bitmap bitmap = CreateBitmap(bitmapWidth, (int)(GetPageBounds().Height * dpiY / 96.0), dpiX, dpiY);
		Graphics graphics = Graphics.FromImage(bitmap);
		try
		{
			graphics.SmoothingMode = SmoothingMode.AntiAlias;
			FillBackground(graphics, rectangleF);
			graphics.SetClip(rectangleF, CombineMode.Replace);
			if (Resources == null)
			{
				LoadPage(page, true);
			}
			using (ImageDrawingContext context = new ImageDrawingContext(Resources, ResourceIndex, graphics, this, true))
			{
				context.xxl();
			}
			if (drawWatermark)
			{
				DrawWatermark(graphics);
			}
		}
		finally
		{
			if (graphics != null)
			{
				graphics.Dispose();
			}
		}
		renderScale = scale;
		RenderedImage = bitmap;
	}

	/// <summary>
	/// A throwaway 96-DPI bitmap supplies the reference device context for the metafile, which
	/// records into dataStream with a pixel frame of the given size as EMF+ dual; the HDC is
	/// released before that bitmap and its Graphics are disposed, and only the metafile is
	/// returned.
	/// </summary>
	public static Image CreateMetafile(Stream dataStream, int renderWidth, int renderHeight)
	{
		Image result = null;
		Bitmap bitmap = new Bitmap(renderWidth, renderHeight, PixelFormat.Format32bppPArgb);
		try
		{
			bitmap.SetResolution(96f, 96f);
			Graphics graphics = Graphics.FromImage(bitmap);
			try
			{
				IntPtr hdc = graphics.GetHdc();
				result = new Metafile(dataStream, hdc, new RectangleF(0f, 0f, (float)renderWidth, (float)renderHeight), MetafileFrameUnit.Pixel, EmfType.EmfPlusDual);
				graphics.ReleaseHdc(hdc);
			}
			finally
			{
				((IDisposable)graphics)?.Dispose();
			}
		}
		finally
		{
			((IDisposable)bitmap)?.Dispose();
		}
		return result;
	}

	/// <summary>
	/// The bitmap is 32-bit premultiplied ARGB with the requested resolution stamped on it.
	/// </summary>
	public static Bitmap CreateBitmap(int width, int height, int dpiX, int dpiY)
	{
		Bitmap bitmap = new Bitmap(width, height, PixelFormat.Format32bppPArgb);
		bitmap.SetResolution((float)dpiX, (float)dpiY);
		return bitmap;
	}

	/// <summary>
	/// Works like CreateMetafile, except that the reference bitmap carries the given DPI instead of
	/// 96.
	/// </summary>
	public static Image CreateMetafileWithResolution(Stream dataStream, int renderWidth, int renderHeight, int dpiX, int dpiY)
	{
		Image result = null;
		Bitmap bitmap = new Bitmap(renderWidth, renderHeight, PixelFormat.Format32bppPArgb);
		try
		{
			bitmap.SetResolution((float)dpiX, (float)dpiY);
			Graphics graphics = Graphics.FromImage(bitmap);
			try
			{
				IntPtr hdc = graphics.GetHdc();
				result = new Metafile(dataStream, hdc, new RectangleF(0f, 0f, (float)renderWidth, (float)renderHeight), MetafileFrameUnit.Pixel, EmfType.EmfPlusDual);
				graphics.ReleaseHdc(hdc);
			}
			finally
			{
				((IDisposable)graphics)?.Dispose();
			}
		}
		finally
		{
			((IDisposable)bitmap)?.Dispose();
		}
		return result;
	}

	/// <summary>
	/// Resetting to an identity matrix puts the text at device position (10,0) whatever scaling was
	/// applied earlier, such as the 1/factor scale in ComputeScaleFactor; both the text and the
	/// font family name come from PdfNamedAction.b with key 7.
	/// </summary>
	private void DrawWatermark(Graphics graphics)
	{
		int num = 7;
		graphics.Transform = new Matrix();
		float x = 10f;
		float y = 0f;
		PointF point = new PointF(x, y);
		graphics.DrawString(PdfNamedAction.b("President", num), new Font(PdfNamedAction.b("President", num), 10f), Brushes.Red, point);
	}

	/// <summary>
	/// The bounds shrink by the pen width so that the outline's right and bottom edges stay inside
	/// the area, and translating by -Left cancels the horizontal offset of the bounds.
	/// </summary>
	private void DrawPageBorder(Graphics graphics)
	{
		Rectangle bounds = GetPageBounds();
		bounds.Width -= (int)borderPen.Width;
		bounds.Height -= (int)borderPen.Width;
		GraphicsState gstate = graphics.Save();
		graphics.TranslateTransform(-GetPageBounds().Left, 0f);
		graphics.FillRectangle(Brushes.White, bounds);
		graphics.DrawRectangle(borderPen, bounds);
		graphics.Restore(gstate);
	}

	/// <summary>
	/// Paints two 4-pixel black strips, one down the right edge starting 4 below the top and one
	/// along the bottom starting 4 in from the left.
	/// </summary>
	private void DrawShadow(Graphics graphics, RectangleF area)
	{
		GraphicsState gstate = graphics.Save();
		graphics.InterpolationMode = InterpolationMode.Low;
		graphics.SmoothingMode = SmoothingMode.None;
		graphics.CompositingQuality = CompositingQuality.HighSpeed;
		graphics.TranslateTransform(-GetPageBounds().Left, 0f);
		RectangleF rect = new RectangleF(area.Right, area.Top + 4f, 4f, area.Height - 4f);
		graphics.FillRectangle(Brushes.Black, rect);
		graphics.FillRectangle(Brushes.Black, new RectangleF(area.Left + 4f, area.Bottom, area.Width, 4f));
		graphics.Restore(gstate);
	}

	/// <summary>
	/// RectangleF is passed by value, so these reductions affect only the fill: with pen width 1,
	/// an area of 0,0,600,800 fills 599x799.
	/// </summary>
	private void FillBackground(Graphics graphics, RectangleF area)
	{
		area.Width -= (int)borderPen.Width + area.Left;
		area.Height -= (int)borderPen.Width;
		graphics.FillRectangle(Brushes.White, area);
	}

	private void RenderToGraphics()
	{
		DrawPageBorder(CreateGraphics());
		new ImageDrawingContext(Resources, ResourceIndex, CreateGraphics(), this, true).xxl();
	}

	/// <summary>
	/// Reads two box arrays from the page dictionary through kkp, with keys produced by
	/// PdfNamedAction.b; a failure on the preferred key is swallowed, leaving the other box as the
	/// fallback. Entries are [x1, y1, x2, y2] in the PDF way, so [10, 20, 600, 800] becomes origin
	/// (10,20) with size 590x780.
	/// </summary>
	internal RectangleF CalculatePageBounds(PdfPageBase pdfPage)
	{
		int num = 11;
		PdfArray preferred = null;
		PdfArray fallback = pdfPage.Dictionary.kkp(pdfPage.CrossTable, PdfNamedAction.b("奏鴨↭䍯䴱搳氵", num), PdfNamedAction.b("奏鴨↭䍯䴱搳氵", num)) as PdfArray;
		try
		{
			preferred = pdfPage.Dictionary.kkp(pdfPage.CrossTable, PdfNamedAction.b("普鴨↭䍯䴱搳氵", num), PdfNamedAction.b("普鴨↭䍯䴱搳氵", num)) as PdfArray;
		}
		catch
		{
		}
		PdfArray boxArray = preferred ?? fallback;
		float x = (float)TextHelper.ResolveInteger(boxArray.GetAt(0)).aeey();
		float y = (float)TextHelper.ResolveInteger(boxArray.GetAt(1)).aeey();
		float width = (float)TextHelper.ResolveInteger(boxArray.GetAt(2)).aeey() - x;
		float height = (float)TextHelper.ResolveInteger(boxArray.GetAt(3)).aeey() - y;
		return new RectangleF(x, y, width, height);
	}

	internal void LoadPage(PdfPageBase pdfPage, bool parseContent)
	{
		try
		{
			// Parsing happens only when it is requested and no operations exist yet or ybd()
			// returns 0, so repeated calls keep the parsed list.
			if (parseContent && (Resources == null || Resources.ybd() == 0))
			{
				if (pdfPage is PdfNewPage && pdfPage.Document is PdfNewDocument)
				{
					(pdfPage as PdfNewPage).bzp(pdfPage.Document as PdfNewDocument);
				}
				ResourceIndex = PageResourceFactory.aifa().aifa(pdfPage);
				MemoryStream memoryStream = new MemoryStream();
				try
				{
					pdfPage.PageLayers.bxo(memoryStream);
					memoryStream.Position = 0L;
					ContentStreamParser parser = new ContentStreamParser(memoryStream.ToArray());
					Resources = parser.ParseOperations();
				}
				finally
				{
					if (memoryStream != null)
					{
						memoryStream.Dispose();
					}
				}
			}
			if (contentBounds == RectangleF.Empty)
			{
				contentBounds = CalculatePageBounds(pdfPage);
			}
			PdfUnitConvertor pdfUnitConvertor = new PdfUnitConvertor();
			// Page sizes in points become pixels rounded up, so a fractional pixel of width or
			// height is never dropped.
			Size size = new Size((int)Math.Ceiling(pdfUnitConvertor.ConvertToPixels((float)contentBounds.Width, PdfGraphicsUnit.Point)), (int)Math.Ceiling(pdfUnitConvertor.ConvertToPixels((float)contentBounds.Height, PdfGraphicsUnit.Point)));
			PdfPageRotateAngle rotateAngle = PdfPageRotateAngle.RotateAngle0;
			if (needsLayout)
			{
				rotateAngle = GetRotation();
			}
			else
			{
				rotateAngle = page.Rotation;
			}
			// A quarter-turn swaps render width and height and page width and height, because the
			// rotated page is drawn on its side.
			switch (rotateAngle)
			{
			case PdfPageRotateAngle.RotateAngle0:
			case PdfPageRotateAngle.RotateAngle180:
				SetRenderWidth(size.Width);
				SetRenderHeight(Math.Abs(size.Height));
				pageWidth = contentBounds.Width;
				pageHeight = Math.Abs(contentBounds.Height);
				break;
			case PdfPageRotateAngle.RotateAngle90:
			case PdfPageRotateAngle.RotateAngle270:
				SetRenderWidth(size.Height);
				SetRenderHeight(size.Width);
				pageWidth = contentBounds.Height;
				pageHeight = contentBounds.Width;
				break;
			}
		}
		catch (Exception ex)
		{
			lastError = ex.StackTrace;
		}
	}

	/// <summary>
	/// Calls RenderAllPages with the first flag set to false.
	/// </summary>
	public Image[] RenderPages(bool imageFlag, ref List<RectangleF> bounds)
	{
		return RenderAllPages(false, imageFlag, ref bounds);
	}

	public Image[] RenderAllPages(bool flag, bool imageFlag, ref List<RectangleF> bounds)
	{
		// The 1x1 bitmap only provides a Graphics to build the drawing context on; xvz on that
		// context returns the image list and fills bounds.
		Image image = new Bitmap(1, 1);
		Graphics graphics = Graphics.FromImage(image);
		ImageDrawingContext context = new ImageDrawingContext(Resources, ResourceIndex, graphics, this, true);
		List<Image> list = context.xvz(flag, imageFlag, ref bounds);
		graphics.Dispose();
		if (page != null)
		{
			PdfResources resources = page.Canvas.awxd();
			Dictionary<PdfObject2, PdfName> dictionary = resources.BuildResourceMap();
			Image image2 = null;
			using (Dictionary<PdfObject2, PdfName>.KeyCollection.Enumerator enumerator = dictionary.Keys.GetEnumerator())
			{
				while (enumerator.MoveNext())
				{
					PdfObject2 current = enumerator.Current;
					if (!(current is PdfStream))
					{
						continue;
					}
					// Each stream object in the page's resource map is painted by ImagePainter and
					// paired with an empty rectangle appended to bounds at the same position.
					ImagePainter painter = new ImagePainter(context, current);
					painter.asgm = imageFlag;
					image2 = painter.ashf();
					list.Add(image2);
					bounds.Add(default(RectangleF));
				}
			}
		}
		if (list == null || list.Count <= 0)
		{
			return null;
		}
		return list.ToArray();
	}

	/// <summary>
	/// Loads the page if no operations are present, then reports true only when ybd() is at most 2;
	/// it stays false if loading left Resources null.
	/// </summary>
	public bool CanRenderPage()
	{
		bool result = false;
		if (GetResources() == null || GetResources().ybd() == 0)
		{
			LoadPage(page, true);
		}
		if (Resources != null)
		{
			result = Resources.ybd() <= 2;
		}
		return result;
	}

	public void Dispose()
	{
		ReleaseResources(true);
		GC.SuppressFinalize(this);
	}

	/// <summary>
	/// Standard dispose pattern: with disposing true it frees the cached images, the semaphore,
	/// fonts held by the resource index and each parsed operation, while from the finalizer it only
	/// sets the flag. Any call after the first returns at once.
	/// </summary>
	public void ReleaseResources(bool disposing)
	{
		if (disposed)
		{
			return;
		}
		if (disposing)
		{
			if (pageBitmap != null)
			{
				pageBitmap.Dispose();
				pageBitmap = null;
			}
			if (semaphore != null)
			{
				semaphore.Close();
				semaphore = null;
			}
			if (page != null)
			{
				page = null;
			}
			if (ResourceIndex != null)
			{
				foreach (object value in ResourceIndex.anym().Values)
				{
					Font2 font = value as Font2;
					if (font != null && font.tqk != null)
					{
						font.tqk.Dispose();
					}
				}
				ResourceIndex.anym().Clear();
				ResourceIndex = null;
			}
			if (Resources != null)
			{
				foreach (DisposableItem item in Resources)
				{
					item.Dispose();
				}
				Resources.ybc();
				Resources = null;
			}
			if (RenderedImage != null)
			{
				RenderedImage.Dispose();
				RenderedImage = null;
			}
			if (pageGraphics != null)
			{
				pageGraphics.Dispose();
			}
		}
		disposed = true;
	}

	~PdfPageRenderer()
	{
		ReleaseResources(false);
	}

	/// <summary>
	/// One shared black pen for every instance; its width, which defaults to 1, serves as the
	/// border offset in drawing and sizing.
	/// </summary>
	static PdfPageRenderer()
	{
		borderPen = new Pen(Color.Black);
	}
}
