/*
 * Turns one PDF page into drawable output: the page's content stream is parsed into layers, the
 * page box is measured, and its pixel size (rotation included) is stored in PageRect. Rendering
 * draws the layers through GraphicsRenderer into a metafile or bitmap, caches it in renderedImage,
 * and returns early on later calls while that cache is set. LoadLayers must run before PageRect
 * has a size. The render methods call it when layers is null. The draw methods run under the
 * invariant culture and record any exception in errorStackTrace instead of rethrowing. Dispose
 * releases the cached image, layers and font viewers.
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

internal partial class DocumentContext : IDisposable
{
	/// <summary>
	/// Set by the catch blocks and never cleared here; once it is non-null, every later draw resets
	/// the transform when it finishes.
	/// </summary>
	private string errorStackTrace;

	private PdfPageBase page;

	/// <summary>
	/// Parsed content of the page; filled by LoadLayers and shared with every GraphicsRenderer this
	/// class creates.
	/// </summary>
	internal IContentElementList layers;

	/// <summary>
	/// Resources collected from the page in LoadLayers and handed to each renderer; Dispose5 walks
	/// its values to release font viewers.
	/// </summary>
	internal ResourceDictionary2 imageCache;

	private Semaphore semaphore = new Semaphore(1, 1);

	private PdfPageRotateAngle rotateAngle;

	private double scale = 1.0;

	/// <summary>
	/// Zoom passed to the last RenderScaled or RenderBitmap call that actually rendered.
	/// </summary>
	private float renderScale;

	private bool visible;

	private string searchText = string.Empty;

	private Color highlightColor;

	private Graphics canvasGraphics;

	private static Pen borderPen;

	private RectangleF bounds;

	private float pageWidth;

	private float pageHeight;

	private Rectangle pageRect;

	private Bitmap canvasBitmap;

	internal Image renderedImage;

	/// <summary>
	/// Chooses the rotation source in LoadLayers: the RotateAngle field when true, otherwise the
	/// page's own rotation.
	/// </summary>
	private bool needsRedraw;

	private bool disposed;

	internal bool Visible
	{
		get
		{
			return visible;
		}
		set
		{
			visible = value;
		}
	}

	internal string SearchText
	{
		get
		{
			return searchText;
		}
		set
		{
			searchText = value;
		}
	}

	internal Color HighlightColor
	{
		get
		{
			return highlightColor;
		}
		set
		{
			highlightColor = value;
		}
	}

	/// <summary>
	/// Fills one rectangle per match of text on the page, converting each match's position and size
	/// from points to pixels. The graphics state is saved and restored around each fill, so the
	/// translation (the offsets plus 3 pixels down) applies once per match and does not build up.
	/// </summary>
	private void HighlightText(Graphics graphics, string text, float offsetX, float offsetY)
	{
		PdfTextFindCollection finds = Page.FindText(text, false, Visible);
		PdfTextFind find = null;
		PdfUnitConvertor convertor = new PdfUnitConvertor();
		SolidBrush brush = new SolidBrush(HighlightColor);
		float height = 0f;
		for (int i = 0; i < finds.Finds.Length; i++)
		{
			find = finds.Finds[i];
			System.Drawing.Drawing2D.GraphicsState state = graphics.Save();
			float x = convertor.ConvertToPixels(find.Position.X, PdfGraphicsUnit.Point);
			float y = convertor.ConvertToPixels(find.Position.Y, PdfGraphicsUnit.Point);
			float width = convertor.ConvertToPixels(find.Size.Width, PdfGraphicsUnit.Point);
			height = convertor.ConvertToPixels(find.Size.Height, PdfGraphicsUnit.Point);
			graphics.TranslateTransform(offsetX, offsetY + 3f);
			graphics.FillRectangles(brush, new RectangleF[] { new RectangleF(x, y, width, height) });
			graphics.Restore(state);
		}
	}

	public bool NeedsRedraw
	{
		get
		{
			return needsRedraw;
		}
		set
		{
			needsRedraw = value;
		}
	}

	public float PageWidth
	{
		get
		{
			return pageWidth;
		}
	}

	public float PageHeight
	{
		get
		{
			return pageHeight;
		}
	}

	public Rectangle PageRect
	{
		get
		{
			return pageRect;
		}
		set
		{
			// Normalizes a negative height by moving the top edge up, e.g. (10, 50, 100, -30)
			// becomes (10, 20, 100, 30).
			pageRect = ((value.Height >= 0) ? value : new Rectangle(value.X, value.Y + value.Height, value.Width, -value.Height));
		}
	}

	public int Width
	{
		get
		{
			return pageRect.Width;
		}
		set
		{
			pageRect.Width = value;
		}
	}

	/// <summary>
	/// Each read creates a new bitmap of ContentWidth by Height and replaces both canvasBitmap and
	/// canvasGraphics with it.
	/// </summary>
	public Graphics CreateGraphics
	{
		get
		{
			canvasBitmap = new Bitmap(ContentWidth, Height);
			canvasGraphics = Graphics.FromImage(canvasBitmap);
			return canvasGraphics;
		}
	}

	internal IContentElementList Layers
	{
		get
		{
			return layers;
		}
	}

	internal ResourceDictionary2 ImageCache
	{
		get
		{
			return imageCache;
		}
	}

	/// <summary>
	/// Same backing value as Width: both read and write pageRect.Width.
	/// </summary>
	public int ContentWidth
	{
		get
		{
			return pageRect.Width;
		}
		set
		{
			pageRect.Width = value;
		}
	}

	public int Height
	{
		get
		{
			return pageRect.Height;
		}
		set
		{
			pageRect.Height = value;
		}
	}

	internal PdfPageBase Page
	{
		get
		{
			return page;
		}
	}

	internal RectangleF Bounds
	{
		get
		{
			// RectangleF.Empty marks "not yet computed", so a page whose box is all zeros is
			// measured again on every read.
			if (bounds == RectangleF.Empty)
			{
				bounds = CalculateBounds(Page);
			}
			return bounds;
		}
	}

	public PdfPageRotateAngle RotateAngle
	{
		get
		{
			return rotateAngle;
		}
		set
		{
			rotateAngle = value;
		}
	}

	public DocumentContext(PdfPageBase page)
	{
		this.page = page;
		// The stored angle starts as the page's rotation; LoadLayers only uses it when NeedsRedraw
		// is set.
		RotateAngle = page.Rotation;
	}

	public void DrawContent(Graphics graphics, float zoom, bool offsetBorder, int viewWidth)
	{
		// The culture is switched to invariant while rendering and restored afterwards; the catch
		// swallows every Exception, so the restore always runs.
		CultureInfo culture = Thread.CurrentThread.CurrentCulture;
		Thread.CurrentThread.CurrentCulture = CultureInfo.InvariantCulture;
		try
		{
			if (offsetBorder)
			{
				graphics.TranslateTransform(1f, 1f);
			}
			// Renders only if no image is cached yet; the cached image is then drawn at the zoom.
			RenderScaled(false, zoom, false);
			System.Drawing.Drawing2D.GraphicsState state = graphics.Save();
			graphics.ScaleTransform(zoom, zoom);
			graphics.TranslateTransform(PageRect.Left, 0f);
			// Centers the page when the view is wider than the content, e.g. viewWidth 800,
			// ContentWidth 600 and zoom 1.5 give (200 × 1.5) / 2 = 150; a narrower view gives a
			// negative value and no shift.
			float offset = (viewWidth - ContentWidth) * zoom / 2f;
			if (offset > 0f)
			{
				graphics.TranslateTransform(offset, 0f);
			}
			graphics.DrawImage(renderedImage, borderPen.Width, PageRect.Y);
			graphics.Restore(state);
		}
		catch (Exception ex)
		{
			errorStackTrace = ex.StackTrace;
		}
		Thread.CurrentThread.CurrentCulture = culture;
		if (errorStackTrace != null)
		{
			graphics.ResetTransform();
			graphics.TranslateTransform(1f, 1f);
		}
	}

	public void DrawPreview(Graphics graphics, float zoom, float renderZoom, bool offsetBorder, int viewWidth, bool highQuality)
	{
		CultureInfo culture = Thread.CurrentThread.CurrentCulture;
		Thread.CurrentThread.CurrentCulture = CultureInfo.InvariantCulture;
		try
		{
			if (offsetBorder)
			{
				graphics.TranslateTransform(1f, 1f);
			}
			// The cached image is rendered at renderZoom but drawn stretched to PageRect, so the
			// preview always fills the page rectangle.
			RenderScaled(false, renderZoom, highQuality);
			System.Drawing.Drawing2D.GraphicsState state = graphics.Save();
			graphics.TranslateTransform(PageRect.Left, 0f);
			graphics.DrawImage(renderedImage, borderPen.Width, PageRect.Y, PageRect.Width, PageRect.Height);
			if (!string.IsNullOrEmpty(SearchText))
			{
				// Uses the same offsets as the image, so the highlight boxes line up with the
				// drawn page.
				HighlightText(graphics, SearchText, borderPen.Width, PageRect.Y);
			}
			graphics.Restore(state);
		}
		catch (Exception ex)
		{
			errorStackTrace = ex.StackTrace;
		}
		Thread.CurrentThread.CurrentCulture = culture;
		if (errorStackTrace != null)
		{
			graphics.ResetTransform();
			graphics.TranslateTransform(1f, 1f);
		}
	}

	/// <summary>
	/// Renders the whole PageRect into a metafile with no downsampling and caches it, returning 0;
	/// does nothing if an image is already cached.
	/// </summary>
	internal int RenderToImage()
	{
		int num = 0;
		if (renderedImage != null)
		{
			return num;
		}
		int height = PageRect.Height;
		int width = PageRect.Width;
		RectangleF clipBounds = new RectangleF(0f, 0f, width, height);
		Image image = CreateMetafile(new MemoryStream(), (int)clipBounds.Width, (int)clipBounds.Height);
		using (Graphics graphics = Graphics.FromImage(image))
		{
			graphics.SmoothingMode = SmoothingMode.AntiAlias;
			FillBackground(graphics, clipBounds);
			graphics.SetClip(clipBounds, CombineMode.Replace);
			if (num > 0)
			{
				graphics.ScaleTransform(1f / (float)num, 1f / (float)num);
			}
			if (layers == null)
			{
				LoadLayers(page, true);
			}
			using (GraphicsRenderer renderer = new GraphicsRenderer(layers, imageCache, graphics, this, true))
			{
				renderer.RenderContent();
			}
		}
		renderedImage = image;
		return num;
	}

	internal int RenderScaled(bool drawNotice, float zoom, bool highQuality)
	{
		int num = 0;
		if (renderedImage != null)
		{
			return num;
		}
		int height = PageRect.Height;
		int width = PageRect.Width;
		// Pages over 10000 pixels on either side are shrunk by an integer factor, e.g. 12000 ×
		// 8000 gives max(2, 1) = 2, so it renders at 6000 × 4000 and the content is scaled by 0.5
		// to fit.
		if (width > 10000 || height > 10000)
		{
			num = Math.Max(width / 5000, height / 5000);
		}
		if (num > 0)
		{
			width /= num;
			height /= num;
		}
		RectangleF clipBounds = new RectangleF(0f, 0f, width, height);
		Image image = CreateMetafile(new MemoryStream(), (int)clipBounds.Width, (int)clipBounds.Height);
		using (Graphics graphics = Graphics.FromImage(image))
		{
			graphics.SmoothingMode = SmoothingMode.AntiAlias;
			FillBackground(graphics, clipBounds);
			graphics.SetClip(clipBounds, CombineMode.Replace);
			if (num > 0)
			{
				graphics.ScaleTransform(1f / (float)num, 1f / (float)num);
			}
			if (layers == null)
			{
				LoadLayers(page, true);
			}
			using (GraphicsRenderer renderer = new GraphicsRenderer(layers, imageCache, graphics, this, true))
			{
				renderer.ᜃ(highQuality);
				renderer.RenderContent();
			}
			if (drawNotice)
			{
				// Drawn after the content so the notice sits on top of it.
				DrawNotice(graphics);
			}
		}
		renderScale = zoom;
		renderedImage = image;
		return num;
	}

	internal void RenderBitmap(bool drawNotice, float zoom, int dpiX, int dpiY)
	{
		if (renderedImage != null)
		{
			return;
		}
		// Sizes scale from 96 dpi, e.g. a width of 816 at dpiX 192 gives a 1632-pixel bitmap,
		// while the clip, which leaves out two pen widths first, is (816 - 2) × 2 = 1628.
		RectangleF clipBounds = new RectangleF(0f, 0f, (int)((PageRect.Width - (int)borderPen.Width * 2) * dpiX / 96.0), (int)(PageRect.Height * dpiY / 96.0));
		Bitmap bitmap = CreateBitmap((int)(PageRect.Width * dpiX / 96.0), (int)(PageRect.Height * dpiY / 96.0), dpiX, dpiY);
		using (Graphics graphics = Graphics.FromImage(bitmap))
		{
			graphics.SmoothingMode = SmoothingMode.AntiAlias;
			FillBackground(graphics, clipBounds);
			graphics.SetClip(clipBounds, CombineMode.Replace);
			if (layers == null)
			{
				LoadLayers(page, true);
			}
			using (GraphicsRenderer renderer = new GraphicsRenderer(layers, imageCache, graphics, this, true))
			{
				renderer.RenderContent();
			}
			if (drawNotice)
			{
				DrawNotice(graphics);
			}
		}
		renderScale = zoom;
		renderedImage = bitmap;
	}

	/// <summary>
	/// Uses a throwaway 96 dpi bitmap's device context as the reference device for a pixel-framed
	/// EMF+ dual metafile written to stream. The bitmap is disposed, but the metafile stays usable
	/// as a drawing target.
	/// </summary>
	public static Image CreateMetafile(Stream stream, int width, int height)
	{
		Image result;
		using (Bitmap bitmap = new Bitmap(width, height, PixelFormat.Format32bppPArgb))
		{
			bitmap.SetResolution(96f, 96f);
			using (Graphics graphics = Graphics.FromImage(bitmap))
			{
				IntPtr hdc = graphics.GetHdc();
				RectangleF frameRect = new RectangleF(0f, 0f, width, height);
				result = new Metafile(stream, hdc, frameRect, MetafileFrameUnit.Pixel, EmfType.EmfPlusDual);
				graphics.ReleaseHdc(hdc);
			}
		}
		return result;
	}

	public static Bitmap CreateBitmap(int width, int height, int dpiX, int dpiY)
	{
		Bitmap bitmap = new Bitmap(width, height, PixelFormat.Format32bppPArgb);
		bitmap.SetResolution(dpiX, dpiY);
		return bitmap;
	}

	/// <summary>
	/// Same as CreateMetafile except the reference bitmap uses the given resolution.
	/// </summary>
	public static Image CreateScaledMetafile(Stream stream, int width, int height, int dpiX, int dpiY)
	{
		Image result = null;
		using (Bitmap bitmap = new Bitmap(width, height, PixelFormat.Format32bppPArgb))
		{
			bitmap.SetResolution(dpiX, dpiY);
			using (Graphics graphics = Graphics.FromImage(bitmap))
			{
				IntPtr hdc = graphics.GetHdc();
				RectangleF frameRect = new RectangleF(0f, 0f, width, height);
				result = new Metafile(stream, hdc, frameRect, MetafileFrameUnit.Pixel, EmfType.EmfPlusDual);
				graphics.ReleaseHdc(hdc);
			}
		}
		return result;
	}

	private void DrawNotice(Graphics graphics)
	{
		int key = 13;
		// The identity matrix drops any downscale or zoom, so the text lands 10 pixels from the
		// left edge of the target.
		graphics.Transform = new Matrix();
		PointF point = new PointF(10f, 0f);
		graphics.DrawString(PdfNamedAction.DecodeString("", key), new Font(PdfNamedAction.DecodeString("", key), 10f), Brushes.Red, point);
	}

	private void DrawPageBorder(Graphics graphics)
	{
		Rectangle rect = PageRect;
		// Shrinks by the pen width so the outline stays inside PageRect; translating by -Left
		// undoes the horizontal shift the draw methods apply.
		rect.Width -= (int)borderPen.Width;
		rect.Height -= (int)borderPen.Width;
		System.Drawing.Drawing2D.GraphicsState state = graphics.Save();
		graphics.TranslateTransform(-PageRect.Left, 0f);
		graphics.FillRectangle(Brushes.White, rect);
		graphics.DrawRectangle(borderPen, rect);
		graphics.Restore(state);
	}

	private void DrawShadow(Graphics graphics, RectangleF rect)
	{
		System.Drawing.Drawing2D.GraphicsState state = graphics.Save();
		graphics.InterpolationMode = InterpolationMode.Low;
		graphics.SmoothingMode = SmoothingMode.None;
		graphics.CompositingQuality = CompositingQuality.HighSpeed;
		graphics.TranslateTransform(-PageRect.Left, 0f);
		// Two 4-pixel black strips along the right and bottom edges, each starting 4 pixels in
		// from the top or left, give a drop-shadow look.
		RectangleF rightShadow = new RectangleF(rect.Right, rect.Top + 4f, 4f, rect.Height - 4f);
		graphics.FillRectangle(Brushes.Black, rightShadow);
		RectangleF bottomShadow = new RectangleF(rect.Left + 4f, rect.Bottom, rect.Width, 4f);
		graphics.FillRectangle(Brushes.Black, bottomShadow);
		graphics.Restore(state);
	}

	private void FillBackground(Graphics graphics, RectangleF rect)
	{
		// Leaves the pen width plus the left offset uncovered, e.g. a 600 × 600 clip at the origin
		// fills 599 × 599.
		rect.Width -= (int)borderPen.Width + rect.Left;
		rect.Height -= (int)borderPen.Width;
		graphics.FillRectangle(Brushes.White, rect);
	}

	private void RenderToGraphics()
	{
		// Each use of CreateGraphics below reads the property again.
		DrawPageBorder(CreateGraphics);
		new GraphicsRenderer(layers, imageCache, CreateGraphics, this, true).RenderContent();
	}

	/// <summary>
	/// Reads two page dictionary arrays and prefers the one read inside the try, falling back when
	/// that read fails or is not a PdfArray. The first two values are taken as a corner and the
	/// next two as the opposite corner, e.g. [0, 0, 612, 792] gives (0, 0, 612, 792).
	/// </summary>
	internal RectangleF CalculateBounds(PdfPageBase page)
	{
		int key = 13;
		PdfArray box = null;
		PdfArray fallback = page.Dictionary.GetValue(page.CrossTable, PdfNamedAction.DecodeString("", key), PdfNamedAction.DecodeString("", key)) as PdfArray;
		try
		{
			box = page.Dictionary.GetValue(page.CrossTable, PdfNamedAction.DecodeString("", key), PdfNamedAction.DecodeString("", key)) as PdfArray;
		}
		catch
		{
		}
		PdfArray mediaBox = (box != null) ? box : fallback;
		float num = NameUtil.ToNode(mediaBox.ᜂ(0)).FloatValue();
		float num2 = NameUtil.ToNode(mediaBox.ᜂ(1)).FloatValue();
		float num3 = NameUtil.ToNode(mediaBox.ᜂ(2)).FloatValue() - num;
		float num4 = NameUtil.ToNode(mediaBox.ᜂ(3)).FloatValue() - num2;
		return new RectangleF(num, num2, num3, num4);
	}

	internal void LoadLayers(PdfPageBase page, bool reload)
	{
		try
		{
			// Content is parsed only when asked to reload and nothing is loaded yet; the size
			// calculation below runs on every call.
			if (reload && (layers == null || layers.ᜃ() == 0))
			{
				if (page is PdfNewPage && page.Document is PdfNewDocument)
				{
					(page as PdfNewPage).ImportLayers(page.Document as PdfNewDocument);
				}
				imageCache = PageResourceCollector.Instance.CollectResources(page);
				using (MemoryStream memoryStream = new MemoryStream())
				{
					// The page layers are written to a memory buffer, and its bytes are handed to
					// the parser.
					page.PageLayers.WriteContents(memoryStream);
					memoryStream.Position = 0L;
					ContentStreamParser parser = new ContentStreamParser(memoryStream.ToArray());
					layers = parser.Parse();
				}
			}
			if (bounds == RectangleF.Empty)
			{
				bounds = CalculateBounds(page);
			}
			PdfUnitConvertor pdfUnitConvertor = new PdfUnitConvertor();
			// Point sizes are converted to pixels and rounded up, so a fractional edge still gets
			// a whole pixel.
			Size size = new Size((int)Math.Ceiling(pdfUnitConvertor.ConvertToPixels((float)bounds.Width, PdfGraphicsUnit.Point)), (int)Math.Ceiling(pdfUnitConvertor.ConvertToPixels((float)bounds.Height, PdfGraphicsUnit.Point)));
			PdfPageRotateAngle rotation;
			if (needsRedraw)
			{
				rotation = RotateAngle;
			}
			else
			{
				rotation = Page.Rotation;
			}
			switch (rotation)
			{
			case PdfPageRotateAngle.RotateAngle0:
			case PdfPageRotateAngle.RotateAngle180:
				ContentWidth = size.Width;
				Height = Math.Abs(size.Height);
				pageWidth = bounds.Width;
				pageHeight = Math.Abs(bounds.Height);
				break;
			// Quarter turns swap width and height, both for the pixel size and for the point size.
			case PdfPageRotateAngle.RotateAngle90:
			case PdfPageRotateAngle.RotateAngle270:
				ContentWidth = size.Height;
				Height = size.Width;
				pageWidth = bounds.Height;
				pageHeight = bounds.Width;
				break;
			}
		}
		catch (Exception ex)
		{
			errorStackTrace = ex.StackTrace;
		}
	}

	public Image[] ExtractImages(bool includeInline, ref List<RectangleF> imageBounds)
	{
		return ExtractImages(false, includeInline, ref imageBounds);
	}

	/// <summary>
	/// A 1 × 1 bitmap only supplies the Graphics the renderer requires. Images decoded from
	/// ContentStream resource entries are appended, each with an empty rectangle, so imageBounds
	/// stays index-aligned with the result. Returns null rather than an empty array when nothing is
	/// found.
	/// </summary>
	public Image[] ExtractImages(bool renderForms, bool includeInline, ref List<RectangleF> imageBounds)
	{
		Image image = new Bitmap(1, 1);
		Graphics graphics = Graphics.FromImage(image);
		GraphicsRenderer renderer = new GraphicsRenderer(layers, imageCache, graphics, this, true);
		List<Image> images = renderer.ExtractImagesCore(renderForms, includeInline, ref imageBounds);
		graphics.Dispose();
		if (page != null)
		{
			PdfResources resources = page.Canvas.GetResources();
			Dictionary<IStatusHolder, PdfName> entries = resources.CollectEntries();
			Image extracted = null;
			foreach (IStatusHolder entry in entries.Keys)
			{
				if (entry is ContentStream)
				{
					ImageDecoder decoder = new ImageDecoder(renderer, entry);
					decoder.IsEnabled = includeInline;
					extracted = decoder.RenderImage();
					images.Add(extracted);
					imageBounds.Add(default(RectangleF));
				}
			}
		}
		if (images != null && images.Count > 0)
		{
			return images.ToArray();
		}
		return null;
	}

	public bool CanRender()
	{
		bool result = false;
		// Loads the layers on demand; if loading fails, layers stays null and the method returns
		// false.
		if (Layers == null || Layers.ᜃ() == 0)
		{
			LoadLayers(page, true);
		}
		if (layers != null)
		{
			result = layers.ᜃ() <= 2;
		}
		return result;
	}

	public void Dispose()
	{
		Dispose5(true);
		GC.SuppressFinalize(this);
	}

	/// <summary>
	/// Runs only once with disposing true; a finalizer call releases nothing but still marks the
	/// object disposed, so a later Dispose does nothing.
	/// </summary>
	public void Dispose5(bool disposing)
	{
		if (!disposed && disposing)
		{
			if (canvasBitmap != null)
			{
				canvasBitmap.Dispose();
				canvasBitmap = null;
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
			if (imageCache != null)
			{
				// Font viewers held by TextOperandParser entries are disposed before the cache is
				// cleared.
				foreach (object value in imageCache.ᜀ().Values)
				{
					if (value is TextOperandParser)
					{
						TextOperandParser parser = value as TextOperandParser;
						if (parser.FontViewer != null)
						{
							parser.FontViewer.Dispose();
						}
					}
				}
				imageCache.ᜀ().Clear();
				imageCache = null;
			}
			if (layers != null)
			{
				// Each parsed operation is disposed before the list itself is released.
				foreach (ContentOperation operation in layers)
				{
					operation.Dispose();
				}
				layers.ᜂ();
				layers = null;
			}
			if (renderedImage != null)
			{
				renderedImage.Dispose();
				renderedImage = null;
			}
			if (canvasGraphics != null)
			{
				canvasGraphics.Dispose();
			}
		}
		disposed = true;
	}

	~DocumentContext()
	{
		Dispose5(false);
	}

	static DocumentContext()
	{
		// Shared by all instances; its default width of 1 is the pen width used as the border
		// offset in every draw and fill step.
		borderPen = new Pen(Color.Black);
	}
}
