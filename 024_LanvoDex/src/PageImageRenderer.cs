/*
 * Renders one PDF page into a cached Image and paints that image, optionally with search hits
 * highlighted, onto a caller's Graphics. LoadPage parses the page's content into layers and
 * resources, then sizes Bounds from the page box converted from points to pixels, swapping width
 * and height for 90 and 270 degree rotations. ComputeScale, RenderToImage and CreateImage fill the
 * image field from a metafile or a DPI-aware bitmap, and each returns early once it is set.
 * DrawPage and DrawContent call ComputeScale first and then draw the cached image. Dispose3
 * releases bitmaps, font handles, content operators and the cached image.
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

internal class PageImageRenderer : IDisposable
{
	/// <summary>
	/// Holds the stack trace of the last caught exception; nothing shown clears it, so once set,
	/// every later DrawPage and DrawContent call ends by resetting the caller's transform.
	/// </summary>
	private string lastError;

	private PdfPageBase page;

	/// <summary>
	/// Parsed content operators of the page, filled lazily by LoadPage; null or an xgx() of 0 means
	/// the page still has to be loaded.
	/// </summary>
	internal ContentElementList layers;

	internal ResourceDictionary2 resources;

	private PdfPageRotateAngle rotation;

	private float currentZoom;

	private bool isVisible;

	/// <summary>
	/// When non-empty, DrawContent highlights every match of this text after drawing the page
	/// image.
	/// </summary>
	private string searchText = string.Empty;

	private Color highlightColor;

	private Graphics drawingGraphics;

	/// <summary>
	/// Shared by all instances and created once in the static constructor; its width (1 for a
	/// default Pen) is the inset used for the border, the background fill and the image x offset.
	/// </summary>
	private static Pen borderPen;

	/// <summary>
	/// Page box in points, cached; RectangleF.Empty means it has not been computed yet.
	/// </summary>
	private RectangleF pageBounds;

	/// <summary>
	/// Page size in points after rotation, unlike Width and Height, which hold pixels.
	/// </summary>
	private float scaledHeight;

	private float scaledWidth;

	private Rectangle bounds;

	private Bitmap bitmap;

	/// <summary>
	/// Cached rendering; once set, every render method returns early, so it must be set back to
	/// null before the page can be rendered again.
	/// </summary>
	internal Image image;

	private bool isDrawn = false;

	private bool disposed = false;

	private Semaphore semaphore = new Semaphore(1, 1);

	private double scaleFactor = 1d;

	internal bool IsVisible
	{
		get
		{
			return isVisible;
		}
		set
		{
			isVisible = value;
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
	/// Fills a HighlightColor rectangle over each hit from FindText, converting position and size
	/// from points to pixels and shifting them by the page offset plus 3 pixels down.
	/// </summary>
	private void HighlightText(Graphics graphics, string text, float offsetX, float offsetY)
	{
		PdfTextFindCollection pdfTextFindCollection = Page.FindText(text, false, IsVisible);
		PdfTextFind pdfTextFind = null;
		PdfUnitConvertor pdfUnitConvertor = new PdfUnitConvertor();
		SolidBrush solidBrush = new SolidBrush(HighlightColor);
		for (int i = 0; i < pdfTextFindCollection.Finds.Length; i++)
		{
			pdfTextFind = pdfTextFindCollection.Finds[i];
			// State is saved and restored per hit so the translation does not stack; without it,
			// with offsetY 20 the third rectangle would be pushed down by 3 × 23 = 69 pixels.
			GraphicsState gstate = graphics.Save();
			float x = pdfUnitConvertor.ConvertToPixels(pdfTextFind.Position.X, PdfGraphicsUnit.Point);
			float y = pdfUnitConvertor.ConvertToPixels(pdfTextFind.Position.Y, PdfGraphicsUnit.Point);
			float width = pdfUnitConvertor.ConvertToPixels(pdfTextFind.Size.Width, PdfGraphicsUnit.Point);
			float height = pdfUnitConvertor.ConvertToPixels(pdfTextFind.Size.Height, PdfGraphicsUnit.Point);
			graphics.TranslateTransform(offsetX, offsetY + 3f);
			graphics.FillRectangles(solidBrush, new RectangleF[1]
			{
				new RectangleF(x, y, width, height)
			});
			graphics.Restore(gstate);
		}
	}

	public bool IsDrawn
	{
		get
		{
			return isDrawn;
		}
		set
		{
			isDrawn = value;
		}
	}

	public float ScaledHeight => scaledHeight;

	public float ScaledWidth => scaledWidth;

	public Rectangle Bounds
	{
		get
		{
			return bounds;
		}
		set
		{
			// A negative height is normalized so Y is the top edge: (0, 100, 50, -40) becomes (0,
			// 60, 50, 40).
			if (value.Height < 0)
			{
				bounds = new Rectangle(value.X, value.Y + value.Height, value.Width, -value.Height);
			}
			else
			{
				bounds = value;
			}
		}
	}

	public int BoundsWidth
	{
		get
		{
			return bounds.Width;
		}
		set
		{
			bounds.Width = value;
		}
	}

	/// <summary>
	/// Each call replaces bitmap and drawingGraphics with a fresh pair sized to the current Width
	/// and Height; Dispose3 disposes only the last pair.
	/// </summary>
	public Graphics CreateGraphics()
	{
		bitmap = new Bitmap(Width, Height);
		drawingGraphics = Graphics.FromImage(bitmap);
		return drawingGraphics;
	}

	internal ContentElementList Layers => layers;

	internal ResourceDictionary2 Resources => resources;

	public int Width
	{
		get
		{
			return bounds.Width;
		}
		set
		{
			bounds.Width = value;
		}
	}

	public int Height
	{
		get
		{
			return bounds.Height;
		}
		set
		{
			bounds.Height = value;
		}
	}

	internal PdfPageBase Page => page;

	internal RectangleF GetBounds()
	{
		if (pageBounds == RectangleF.Empty)
		{
			pageBounds = GetPageBounds(Page);
		}
		return pageBounds;
	}

	public PdfPageRotateAngle Rotation
	{
		get
		{
			return rotation;
		}
		set
		{
			rotation = value;
		}
	}

	/// <summary>
	/// Rotation starts as the page's own angle; LoadPage reads this property instead of the page's
	/// angle only once IsDrawn is true.
	/// </summary>
	public PageImageRenderer(PdfPageBase pdfPage)
	{
		page = pdfPage;
		Rotation = pdfPage.Rotation;
	}

	public void DrawPage(Graphics graphics, float zoom, bool offset, int viewWidth)
	{
		// The invariant culture is set for the whole draw and restored in finally, so number
		// formatting and parsing during rendering do not depend on the thread's locale.
		CultureInfo currentCulture = Thread.CurrentThread.CurrentCulture;
		Thread.CurrentThread.CurrentCulture = CultureInfo.InvariantCulture;
		try
		{
			if (offset)
			{
				graphics.TranslateTransform(1f, 1f);
			}
			// Builds the cached metafile only on the first call; later calls return at once.
			ComputeScale(false, zoom, false);
			GraphicsState gstate = graphics.Save();
			graphics.ScaleTransform(zoom, zoom);
			graphics.TranslateTransform(Bounds.Left, 0f);
			// The margin centres a page narrower than the view. It is applied after
			// ScaleTransform, so it is in page units: viewWidth 900, Width 800, zoom 1.5 gives 75
			// units, or 112.5 device pixels. A page wider than the view gets no shift.
			float margin = (viewWidth - Width) * zoom / 2f;
			if (margin > 0f)
			{
				graphics.TranslateTransform(margin, 0f);
			}
			// Drawn at x borderPen.Width so the image sits just inside the one-pixel border.
			graphics.DrawImage(image, borderPen.Width, Bounds.Y);
			graphics.Restore(gstate);
		}
		catch (Exception ex)
		{
			lastError = ex.StackTrace;
		}
		finally
		{
			Thread.CurrentThread.CurrentCulture = currentCulture;
		}
		// After any error the transform is reset to the plain one-pixel offset, so later drawing
		// on the same Graphics starts from a known origin.
		if (lastError != null)
		{
			graphics.ResetTransform();
			graphics.TranslateTransform(1f, 1f);
		}
	}

	/// <summary>
	/// Unlike DrawPage, applies no zoom transform or centring and stretches the image to Bounds;
	/// renderOption reaches the renderer through ComputeScale.
	/// </summary>
	public void DrawContent(Graphics graphics, float scale, float zoom, bool offset, int viewWidth, bool renderOption)
	{
		CultureInfo currentCulture = Thread.CurrentThread.CurrentCulture;
		Thread.CurrentThread.CurrentCulture = CultureInfo.InvariantCulture;
		try
		{
			if (offset)
			{
				graphics.TranslateTransform(1f, 1f);
			}
			ComputeScale(false, zoom, renderOption);
			GraphicsState gstate = graphics.Save();
			graphics.TranslateTransform(Bounds.Left, 0f);
			graphics.DrawImage(image, borderPen.Width, Bounds.Y, Bounds.Width, Bounds.Height);
			if (!string.IsNullOrEmpty(SearchText))
			{
				// Highlights use the same x and y offsets as the image, so the rectangles land
				// over the matching text.
				HighlightText(graphics, SearchText, borderPen.Width, Bounds.Y);
			}
			graphics.Restore(gstate);
		}
		catch (Exception ex)
		{
			lastError = ex.StackTrace;
		}
		finally
		{
			Thread.CurrentThread.CurrentCulture = currentCulture;
		}
		if (lastError != null)
		{
			graphics.ResetTransform();
			graphics.TranslateTransform(1f, 1f);
		}
	}

	/// <summary>
	/// Renders at full Bounds size into a 96 DPI EMF+ metafile with no downscaling and always
	/// returns 0.
	/// </summary>
	internal int RenderToImage()
	{
		if (image != null)
		{
			return 0;
		}
		int height = Bounds.Height;
		int width = Bounds.Width;
		RectangleF rect = new RectangleF(0f, 0f, width, height);
		Image metafile = CreateMetafile(new MemoryStream(), (int)rect.Width, (int)rect.Height);
		using (Graphics graphics = Graphics.FromImage(metafile))
		{
			graphics.SmoothingMode = SmoothingMode.AntiAlias;
			FillBackground(graphics, rect);
			graphics.SetClip(rect, CombineMode.Replace);
			if (layers == null)
			{
				LoadPage(page, true);
			}
			using (ContentRenderer renderer = new ContentRenderer(layers, resources, graphics, this, true))
			{
				renderer.EndRender();
			}
		}
		image = metafile;
		return 0;
	}

	internal int ComputeScale(bool drawWatermark, float zoom, bool renderOption)
	{
		int scale = 0;
		if (image != null)
		{
			return scale;
		}
		int height = Bounds.Height;
		int width = Bounds.Width;
		// Very large pages are drawn smaller: 12000 × 8000 gives scale max(2, 1) = 2, so the
		// metafile is 6000 × 4000. A side of exactly 10000 is not scaled, while 10001 gives 2.
		if (width > 10000 || height > 10000)
		{
			scale = Math.Max(width / 5000, height / 5000);
		}
		if (scale > 0)
		{
			width /= scale;
			height /= scale;
		}
		RectangleF rect = new RectangleF(0f, 0f, width, height);
		Image metafile = CreateMetafile(new MemoryStream(), (int)rect.Width, (int)rect.Height);
		using (Graphics graphics = Graphics.FromImage(metafile))
		{
			graphics.SmoothingMode = SmoothingMode.AntiAlias;
			FillBackground(graphics, rect);
			graphics.SetClip(rect, CombineMode.Replace);
			if (scale > 0)
			{
				// Content still uses full-size coordinates, so scaling by 1/scale shrinks it to
				// fit the reduced metafile.
				graphics.ScaleTransform(1f / (float)scale, 1f / (float)scale);
			}
			if (layers == null)
			{
				LoadPage(page, true);
			}
			using (ContentRenderer renderer = new ContentRenderer(layers, resources, graphics, this, true))
			{
				renderer.xbp(renderOption);
				renderer.EndRender();
			}
			// The watermark is drawn after the content so it lies on top.
			if (drawWatermark)
			{
				DrawWatermark(graphics);
			}
		}
		// Records the zoom the cached image was built for; the return value is the divisor, or 0
		// when none was needed or the image was already cached.
		currentZoom = zoom;
		image = metafile;
		return scale;
	}

	internal void CreateImage(bool drawWatermark, float zoom, int dpiX, int dpiY)
	{
		if (image != null)
		{
			return;
		}
		// Pixel sizes scale by dpi/96: Bounds 816 × 1056 at 192 DPI gives a 1632 × 2112 bitmap and
		// a clip width of (816 − 2) × 2 = 1628, which leaves a strip at the right edge unpainted.
		int clipWidth = (int)((Bounds.Width - (int)borderPen.Width * 2) * dpiX / 96d);
		RectangleF rect = new RectangleF(0f, 0f, clipWidth, (int)(Bounds.Height * dpiY / 96d));
		int bitmapWidth = (int)(Bounds.Width * dpiX / 96d);
		Bitmap result = CreateBitmap(bitmapWidth, (int)(Bounds.Height * dpiY / 96d), dpiX, dpiY);
		using (Graphics graphics = Graphics.FromImage(result))
		{
			graphics.SmoothingMode = SmoothingMode.AntiAlias;
			FillBackground(graphics, rect);
			graphics.SetClip(rect, CombineMode.Replace);
			if (layers == null)
			{
				LoadPage(page, true);
			}
			using (ContentRenderer renderer = new ContentRenderer(layers, resources, graphics, this, true))
			{
				renderer.EndRender();
			}
			if (drawWatermark)
			{
				DrawWatermark(graphics);
			}
		}
		currentZoom = zoom;
		image = result;
	}

	public static Image CreateMetafile(Stream stream, int width, int height)
	{
		return CreateMetafileWithResolution(stream, width, height, 96, 96);
	}

	/// <summary>
	/// Premultiplied ARGB; SetResolution changes only the DPI metadata, not the pixel count.
	/// </summary>
	public static Bitmap CreateBitmap(int width, int height, int dpiX, int dpiY)
	{
		Bitmap result = new Bitmap(width, height, PixelFormat.Format32bppPArgb);
		result.SetResolution((float)dpiX, (float)dpiY);
		return result;
	}

	/// <summary>
	/// A metafile needs a reference device context, so a temporary bitmap at the requested DPI
	/// supplies the HDC. It must be released before its Graphics is disposed. The metafile records
	/// into the caller's stream.
	/// </summary>
	public static Image CreateMetafileWithResolution(Stream stream, int width, int height, int dpiX, int dpiY)
	{
		Image metafile = null;
		using (Bitmap reference = new Bitmap(width, height, PixelFormat.Format32bppPArgb))
		{
			reference.SetResolution((float)dpiX, (float)dpiY);
			using (Graphics graphics = Graphics.FromImage(reference))
			{
				IntPtr hdc = graphics.GetHdc();
				RectangleF frameRect = new RectangleF(0f, 0f, width, height);
				metafile = new Metafile(stream, hdc, frameRect, MetafileFrameUnit.Pixel, EmfType.EmfPlusDual);
				graphics.ReleaseHdc(hdc);
			}
		}
		return metafile;
	}

	private void DrawWatermark(Graphics graphics)
	{
		// An identity transform puts the watermark at device point (10, 0) whatever page scaling
		// is active.
		graphics.Transform = new Matrix();
		PointF point = new PointF(10f, 0f);
		graphics.DrawString(PdfNamedAction.b("", 19), new Font(PdfNamedAction.b("", 19), 10f), Brushes.Red, point);
	}

	private void DrawBorder(Graphics graphics)
	{
		// The rectangle shrinks by the pen width so the outline stays inside Bounds; translating
		// by -Bounds.Left moves its X, which is Bounds.Left, back to 0.
		Rectangle rect = Bounds;
		rect.Width -= (int)borderPen.Width;
		rect.Height -= (int)borderPen.Width;
		GraphicsState gstate = graphics.Save();
		graphics.TranslateTransform(0f - (float)Bounds.Left, 0f);
		graphics.FillRectangle(Brushes.White, rect);
		graphics.DrawRectangle(borderPen, rect);
		graphics.Restore(gstate);
	}

	private void DrawShadow(Graphics graphics, RectangleF area)
	{
		GraphicsState gstate = graphics.Save();
		graphics.InterpolationMode = InterpolationMode.Low;
		graphics.SmoothingMode = SmoothingMode.None;
		graphics.CompositingQuality = CompositingQuality.HighSpeed;
		graphics.TranslateTransform(0f - (float)Bounds.Left, 0f);
		// Draws two 4-pixel strips along the right and bottom edges, offset by 4: for area (0, 0,
		// 100, 200) they are (100, 4, 4, 196) and (4, 200, 100, 4).
		RectangleF rect = new RectangleF(area.Right, area.Top + 4f, 4f, area.Height - 4f);
		graphics.FillRectangle(Brushes.Black, rect);
		RectangleF rect2 = new RectangleF(area.Left + 4f, area.Bottom, area.Width, 4f);
		graphics.FillRectangle(Brushes.Black, rect2);
		graphics.Restore(gstate);
	}

	private void FillBackground(Graphics graphics, RectangleF area)
	{
		// area is a struct copy, so the caller's rectangle is unchanged; for (0, 0, 800, 1000)
		// with a 1-pixel pen the fill is (0, 0, 799, 999).
		area.Width -= (int)borderPen.Width + area.Left;
		area.Height -= (int)borderPen.Width;
		graphics.FillRectangle(Brushes.White, area);
	}

	private void RenderToGraphics()
	{
		// CreateGraphics is called twice, so the border and the content go to two separate fresh
		// bitmaps, and only the second stays in bitmap.
		DrawBorder(CreateGraphics());
		new ContentRenderer(layers, resources, CreateGraphics(), this, true).EndRender();
	}

	internal RectangleF GetPageBounds(PdfPageBase pdfPage)
	{
		PdfArray box = null;
		PdfArray fallbackBox = pdfPage.Dictionary.jqj(pdfPage.CrossTable, PdfNamedAction.b("", 15), PdfNamedAction.b("", 15)) as PdfArray;
		try
		{
			box = pdfPage.Dictionary.jqj(pdfPage.CrossTable, PdfNamedAction.b("", 15), PdfNamedAction.b("", 15)) as PdfArray;
		}
		catch
		{
		}
		// If the lookup inside the try throws, box stays null and the value read before the try is
		// used.
		PdfArray values = (box == null) ? fallbackBox : box;
		// The array is read as [x1, y1, x2, y2] and turned into origin plus size: [0, 0, 612, 792]
		// gives (0, 0, 612, 792).
		float value = DictionaryReader.pkg(values.aovl(0)).adkw();
		float value2 = DictionaryReader.pkg(values.aovl(1)).adkw();
		float width = DictionaryReader.pkg(values.aovl(2)).adkw() - value;
		float height = DictionaryReader.pkg(values.aovl(3)).adkw() - value2;
		return new RectangleF(value, value2, width, height);
	}

	internal void LoadPage(PdfPageBase pdfPage, bool reload)
	{
		try
		{
			// Content is parsed only when a reload is asked for and nothing has been loaded yet,
			// so repeated calls reuse the existing layers.
			if (reload && (layers == null || layers.xgx() == 0))
			{
				if (pdfPage is PdfNewPage && pdfPage.Document is PdfNewDocument)
				{
					(pdfPage as PdfNewPage).dld(pdfPage.Document as PdfNewDocument);
				}
				resources = PdfObjectFactory.ahkq().ahkq(pdfPage);
				using (MemoryStream memoryStream = new MemoryStream())
				{
					pdfPage.PageLayers.djb(memoryStream);
					// The stream is rewound after writing; its bytes are parsed into layers.
					memoryStream.Position = 0L;
					layers = new ByteContentStream(memoryStream.ToArray()).arnx();
				}
			}
			if (pageBounds == RectangleF.Empty)
			{
				pageBounds = GetPageBounds(pdfPage);
			}
			PdfUnitConvertor pdfUnitConvertor = new PdfUnitConvertor();
			// Pixel sizes are rounded up with Math.Ceiling so a fractional edge is never cut off.
			Size size = new Size((int)Math.Ceiling(pdfUnitConvertor.ConvertToPixels((float)pageBounds.Width, PdfGraphicsUnit.Point)), (int)Math.Ceiling(pdfUnitConvertor.ConvertToPixels((float)pageBounds.Height, PdfGraphicsUnit.Point)));
			PdfPageRotateAngle pdfPageRotateAngle = PdfPageRotateAngle.RotateAngle0;
			if (isDrawn)
			{
				pdfPageRotateAngle = Rotation;
			}
			else
			{
				pdfPageRotateAngle = Page.Rotation;
			}
			switch (pdfPageRotateAngle)
			{
			case PdfPageRotateAngle.RotateAngle0:
			case PdfPageRotateAngle.RotateAngle180:
				Width = size.Width;
				Height = Math.Abs(size.Height);
				scaledWidth = pageBounds.Width;
				scaledHeight = Math.Abs(pageBounds.Height);
				break;
			// Quarter turns swap the axes: a 816 × 1056 pixel page rotated 90 degrees gets Width
			// 1056 and Height 816.
			case PdfPageRotateAngle.RotateAngle90:
			case PdfPageRotateAngle.RotateAngle270:
				Width = size.Height;
				Height = size.Width;
				scaledWidth = pageBounds.Height;
				scaledHeight = pageBounds.Width;
				break;
			}
		}
		catch (Exception ex)
		{
			// Failures are only recorded; Bounds and layers keep whatever values they had before.
			lastError = ex.StackTrace;
		}
	}

	public Image[] RenderPages(bool includeAll, ref List<RectangleF> regions)
	{
		return RenderPages(false, includeAll, ref regions);
	}

	/// <summary>
	/// The 1 × 1 canvas only hosts the renderer that collects images. Each MetadataStream found in
	/// the page resources adds one more image plus an empty region, so regions stays index-aligned
	/// with the returned images. The method returns null rather than an empty array when nothing is
	/// found.
	/// </summary>
	public Image[] RenderPages(bool renderAll, bool includeAll, ref List<RectangleF> regions)
	{
		Image canvasImage = new Bitmap(1, 1);
		Graphics canvas = Graphics.FromImage(canvasImage);
		ContentRenderer renderer = new ContentRenderer(layers, resources, canvas, this, true);
		List<Image> list = renderer.RenderImages(renderAll, includeAll, ref regions);
		canvas.Dispose();
		if (page != null)
		{
			PdfResources pageResources = page.Canvas.cdd.Invoke();
			Dictionary<PdfObject, PdfName> names = pageResources.BuildNameCache();
			Image extracted = null;
			foreach (PdfObject key in names.Keys)
			{
				if (key is MetadataStream)
				{
					ImageExporter exporter = new ImageExporter((IDrawingOptions)renderer, key);
					exporter.armi = includeAll;
					extracted = exporter.arnb();
					list.Add(extracted);
					regions.Add(default(RectangleF));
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
	/// Loads the page lazily and returns true only when layers loaded and xgx() reports 2 or fewer
	/// entries.
	/// </summary>
	public bool IsReady()
	{
		if (Layers == null || Layers.xgx() == 0)
		{
			LoadPage(page, true);
		}
		if (layers == null)
		{
			return false;
		}
		return layers.xgx() <= 2;
	}

	public void Dispose()
	{
		Dispose3(true);
		GC.SuppressFinalize(this);
	}

	/// <summary>
	/// Managed resources are released only when disposing is true. The finalizer path just marks
	/// the object disposed, and a second call does nothing.
	/// </summary>
	public void Dispose3(bool disposing)
	{
		if (!disposed && disposing)
		{
			if (bitmap != null)
			{
				bitmap.Dispose();
				bitmap = null;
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
			if (resources != null)
			{
				// Every FontResource holding a non-null swb has it disposed before the dictionary
				// is cleared.
				foreach (object value in resources.anek().Values)
				{
					FontResource fontResource = value as FontResource;
					if (fontResource != null && fontResource.swb != null)
					{
						fontResource.swb.Dispose();
					}
				}
				resources.anek().Clear();
				resources = null;
			}
			if (layers != null)
			{
				// Each content operator is disposed on its own before xgw() is called on the list.
				foreach (ContentOperator item in layers)
				{
					item.Dispose();
				}
				layers.xgw();
				layers = null;
			}
			if (image != null)
			{
				image.Dispose();
				image = null;
			}
			if (drawingGraphics != null)
			{
				drawingGraphics.Dispose();
			}
		}
		disposed = true;
	}

	/// <summary>
	/// Passes false so the finalizer never touches other managed objects, which may already have
	/// been finalized.
	/// </summary>
	~PageImageRenderer()
	{
		Dispose3(false);
	}

	static PageImageRenderer()
	{
		borderPen = new Pen(Color.Black);
	}
}
