/*
 * Renders one PDF page into an image and draws it onto a caller's Graphics, optionally with a
 * frame, a drop shadow and horizontal centering. LoadPageContent comes first: it collects
 * resources, parses the page content stream into Content, reads the page box and converts it into
 * pixel bounds, swapping width and height for 90 and 270 degree rotations. RenderImage then plays
 * Content through PageContentRenderer into a metafile or a DPI-scaled bitmap and caches the result
 * in Image, so later calls reuse it. Exceptions in drawing and loading are caught and their stack
 * trace kept in lastError instead of propagating.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Globalization;
using System.IO;
using System.Threading;
using LanvoDex;
using LanvoDex.Actions;
using LanvoDex.Graphics;

internal class PageImageRenderer : IDisposable
{
	/// <summary>
	/// Set from a caught exception's stack trace; once it is non-null, both Draw methods reset the
	/// target transform at the end.
	/// </summary>
	private string lastError;

	private PdfPageBase sourcePage;

	internal OperationCollection Content;

	internal sprᰪ Resources;

	private PdfPageRotateAngle rotation;

	private float scale;

	private Graphics canvas;

	/// <summary>
	/// Shared by all instances; its width is the inset that leaves room for the border line on the
	/// image and content area.
	/// </summary>
	private static Pen borderPen;

	private RectangleF cropBox;

	private float renderHeight;

	private float renderWidth;

	private Rectangle bounds;

	private Bitmap canvasBitmap;

	internal Image Image;

	/// <summary>
	/// When true, LoadPageContent sizes the page from the Rotation property instead of the page's
	/// own rotation.
	/// </summary>
	private bool rotationLocked;

	private bool useStructure;

	private bool disposed;

	internal bool UseStructure
	{
		get
		{
			return useStructure;
		}
		set
		{
			useStructure = value;
		}
	}

	public bool RotationLocked
	{
		get
		{
			return rotationLocked;
		}
		set
		{
			rotationLocked = value;
		}
	}

	public float RenderHeight
	{
		get
		{
			return renderHeight;
		}
	}

	public float RenderWidth
	{
		get
		{
			return renderWidth;
		}
	}

	public Rectangle Bounds
	{
		get
		{
			return bounds;
		}
		set
		{
			// Normalizes a negative height so Y is the top edge, e.g. (0, 100, 50, -100) becomes
			// (0, 0, 50, 100).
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

	public Graphics CreateCanvas
	{
		get
		{
			// Every read allocates a new bitmap from the current bounds and replaces canvas, so
			// the bounds must already be sized by LoadPageContent; a zero width or height makes
			// the Bitmap constructor throw.
			canvasBitmap = new Bitmap(ContentWidth, BoundsHeight);
			canvas = Graphics.FromImage(canvasBitmap);
			return canvas;
		}
	}

	internal OperationCollection Content2
	{
		get
		{
			return Content;
		}
	}

	internal sprᰪ Resources2
	{
		get
		{
			return Resources;
		}
	}

	public int ContentWidth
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

	public int BoundsHeight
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

	public PageImageRenderer(PdfPageBase page)
	{
		sourcePage = page;
		// Only used for sizing when RotationLocked is true.
		Rotation = page.Rotation;
	}

	internal PdfPageBase Page
	{
		get
		{
			return sourcePage;
		}
	}

	internal RectangleF CropBox
	{
		get
		{
			if (cropBox == RectangleF.Empty)
			{
				cropBox = ReadCropBox(Page);
			}
			return cropBox;
		}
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

	public void DrawCenteredPage(Graphics graphics, float zoom, bool offset, int width)
	{
		// Rendering runs under the invariant culture; because the catch swallows exceptions, the
		// saved culture is restored on both the normal and the failing path.
		CultureInfo culture = Thread.CurrentThread.CurrentCulture;
		Thread.CurrentThread.CurrentCulture = CultureInfo.InvariantCulture;
		try
		{
			if (offset)
			{
				graphics.TranslateTransform(1f, 1f);
			}
			// If Image is already cached, this returns at once and the zoom given here does not
			// re-render it.
			RenderImage(zoom, false);
			GraphicsState state = graphics.Save();
			graphics.ScaleTransform(zoom, zoom);
			graphics.TranslateTransform((float)Bounds.Left, 0f);
			// Half the spare width, e.g. width 800, ContentWidth 600, zoom 1.5 gives 150; because
			// it follows ScaleTransform, the shift is scaled again by zoom on the device.
			float margin = (width - ContentWidth) * zoom / 2f;
			if (margin > 0f)
			{
				graphics.TranslateTransform(margin, 0f);
			}
			// Drawing at x equal to the pen width leaves the left border column free.
			graphics.DrawImage(Image, borderPen.Width, (float)Bounds.Y);
			graphics.Restore(state);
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
	/// Unlike DrawCenteredPage, no scale transform is applied; pageScale only feeds the margin and
	/// the stored scale, and the frame is drawn beneath the image with the shadow after it.
	/// </summary>
	public void DrawPageWithMargins(Graphics graphics, float zoom, float pageScale, bool offset, int width, bool clipPaths)
	{
		CultureInfo culture = Thread.CurrentThread.CurrentCulture;
		Thread.CurrentThread.CurrentCulture = CultureInfo.InvariantCulture;
		try
		{
			if (offset)
			{
				graphics.TranslateTransform(1f, 1f);
			}
			RenderImage(pageScale, clipPaths);
			GraphicsState state = graphics.Save();
			graphics.TranslateTransform((float)Bounds.Left, 0f);
			// E.g. width 800, ContentWidth 600, pageScale 1 gives a 100 unit shift.
			float margin = (width - ContentWidth) * pageScale / 2f;
			if (margin > 0f)
			{
				graphics.TranslateTransform(margin, 0f);
			}
			DrawPageFrame(graphics);
			graphics.DrawImage(Image, borderPen.Width, (float)Bounds.Y);
			DrawShadow(graphics, Bounds);
			graphics.Restore(state);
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

	internal void RenderImage(float pageScale, bool clipPaths)
	{
		// The first render wins; later calls with other scales or clipping settings keep the
		// cached image.
		if (Image != null)
		{
			return;
		}
		// Removes the pen width from both sides, e.g. a 612 wide bounds gives a 610 wide clip.
		RectangleF clip = new RectangleF(0f, 0f, Bounds.Width - (int)borderPen.Width * 2, Bounds.Height);
		Image image = LoadMetafile(new MemoryStream(), (int)clip.Width, (int)clip.Height);
		using (Graphics graphics = Graphics.FromImage(image))
		{
			graphics.SmoothingMode = SmoothingMode.AntiAlias;
			FillPageArea(graphics, clip);
			// Clips the content so nothing is painted outside the page area.
			graphics.SetClip(clip, CombineMode.Replace);
			if (Content == null)
			{
				LoadPageContent(sourcePage, true);
			}
			using (PageContentRenderer renderer = new PageContentRenderer(Content, Resources, graphics, this, true))
			{
				renderer.IsPathClipped = clipPaths;
				renderer.Apply();
			}
		}
		// Recorded only after a successful render.
		scale = pageScale;
		Image = image;
	}

	internal void RenderImage(float pageScale, int dpiX, int dpiY)
	{
		if (Image != null)
		{
			return;
		}
		// Scales from the 96 dpi reference, e.g. bounds width 612 at 192 dpi gives content width
		// (612 - 2) * 2 = 1220 on a 1224 wide bitmap.
		float width = (int)((Bounds.Width - (int)borderPen.Width * 2) * dpiX / 96.0);
		RectangleF clip = new RectangleF(0f, 0f, width, (int)(Bounds.Height * dpiY / 96.0));
		Bitmap bitmap = CreateBitmap((int)(Bounds.Width * dpiX / 96.0), (int)(Bounds.Height * dpiY / 96.0), dpiX, dpiY);
		using (Graphics graphics = Graphics.FromImage(bitmap))
		{
			graphics.SmoothingMode = SmoothingMode.AntiAlias;
			FillPageArea(graphics, clip);
			graphics.SetClip(clip, CombineMode.Replace);
			if (Content == null)
			{
				LoadPageContent(sourcePage, true);
			}
			using (PageContentRenderer renderer = new PageContentRenderer(Content, Resources, graphics, this, true))
			{
				renderer.Apply();
			}
		}
		scale = pageScale;
		Image = bitmap;
	}

	public static Image LoadMetafile(Stream stream, int width, int height)
	{
		Image result;
		// The temporary bitmap only supplies a reference device context; the metafile's frame is
		// width by height pixels, and it is returned after the bitmap is disposed.
		using (Bitmap bitmap = new Bitmap(width, height, PixelFormat.Format32bppPArgb))
		{
			bitmap.SetResolution(100f, 100f);
			using (Graphics graphics = Graphics.FromImage(bitmap))
			{
				IntPtr hdc = graphics.GetHdc();
				RectangleF destRect = new RectangleF(0f, 0f, width, height);
				result = new Metafile(stream, hdc, destRect, MetafileFrameUnit.Pixel, EmfType.EmfPlusDual);
				graphics.ReleaseHdc(hdc);
				graphics.Dispose();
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
	/// Same as LoadMetafile except the reference context takes the given resolution instead of 100
	/// dpi.
	/// </summary>
	public static Image LoadMetafileAtResolution(Stream stream, int width, int height, int dpiX, int dpiY)
	{
		Image result = null;
		using (Bitmap bitmap = new Bitmap(width, height, PixelFormat.Format32bppPArgb))
		{
			bitmap.SetResolution(dpiX, dpiY);
			using (Graphics graphics = Graphics.FromImage(bitmap))
			{
				IntPtr hdc = graphics.GetHdc();
				RectangleF destRect = new RectangleF(0f, 0f, width, height);
				result = new Metafile(stream, hdc, destRect, MetafileFrameUnit.Pixel, EmfType.EmfPlusDual);
				graphics.ReleaseHdc(hdc);
				graphics.Dispose();
			}
		}
		return result;
	}

	private void DrawPageFrame(Graphics graphics)
	{
		// Shrinks by the pen width so the right and bottom border lines stay inside Bounds.
		Rectangle rectangle = Bounds;
		rectangle.Width -= (int)borderPen.Width;
		rectangle.Height -= (int)borderPen.Width;
		GraphicsState gstate = graphics.Save();
		// Cancels the caller's Bounds.Left translation, since the rectangle already carries
		// Bounds.X.
		graphics.TranslateTransform(-Bounds.Left, 0f);
		graphics.FillRectangle(Brushes.White, rectangle);
		graphics.DrawRectangle(borderPen, rectangle);
		graphics.Restore(gstate);
	}

	private void DrawShadow(Graphics graphics, RectangleF area)
	{
		GraphicsState gstate = graphics.Save();
		graphics.InterpolationMode = InterpolationMode.Low;
		graphics.SmoothingMode = SmoothingMode.None;
		graphics.CompositingQuality = CompositingQuality.HighSpeed;
		graphics.TranslateTransform(-Bounds.Left, 0f);
		// Two 4 pixel strips along the right and bottom edges, each starting 4 pixels in, give an
		// offset drop shadow.
		RectangleF rect = new RectangleF(area.Right, area.Top + 4f, 4f, area.Height - 4f);
		graphics.FillRectangle(Brushes.Black, rect);
		rect = new RectangleF(area.Left + 4f, area.Bottom, area.Width, 4f);
		graphics.FillRectangle(Brushes.Black, rect);
		graphics.Restore(gstate);
	}

	private void FillPageArea(Graphics graphics, RectangleF area)
	{
		// Trims the pen width plus the area's left offset from the width and the pen width from
		// the height.
		area.Width -= (int)borderPen.Width + area.Left;
		area.Height -= (int)borderPen.Width;
		graphics.FillRectangle(Brushes.White, area);
	}

	internal RectangleF ReadCropBox(PdfPageBase page)
	{
		PdfArray box = null;
		// Reads one box entry as the fallback, then tries a second one that is preferred when it
		// yields an array.
		PdfArray defaultBox = page.Dictionary.ᜀ(page.CrossTable, PdfNamedAction.DecryptString("", 0), PdfNamedAction.DecryptString("", 0)) as PdfArray;
		try
		{
			box = page.Dictionary.ᜀ(page.CrossTable, PdfNamedAction.DecryptString("", 0), PdfNamedAction.DecryptString("", 0)) as PdfArray;
		}
		catch
		{
		}
		// If neither lookup gives an array, pageBox is null and the next line throws;
		// LoadPageContent catches that, the CropBox getter does not.
		PdfArray pageBox = box != null ? box : defaultBox;
		float x = NameUtil.ToNode(pageBox.ᜂ(0)).ᜂ();
		float y = NameUtil.ToNode(pageBox.ᜂ(1)).ᜂ();
		// The box holds corner coordinates, so [0 0 612 792] gives a 612 by 792 rectangle.
		float width = NameUtil.ToNode(pageBox.ᜂ(2)).ᜂ() - x;
		float height = NameUtil.ToNode(pageBox.ᜂ(3)).ᜂ() - y;
		return new RectangleF(x, y, width, height);
	}

	internal void LoadPageContent(PdfPageBase page, bool parse)
	{
		try
		{
			if (parse && Content == null)
			{
				Resources = PageResourceCollector.Instance.CollectResources(page);
				using (MemoryStream memoryStream = new MemoryStream())
				{
					page.PageLayers.ᜀ(memoryStream);
					// Rewinds after the layers are written into the stream.
					memoryStream.Position = 0L;
					ContentStreamParser parser = new ContentStreamParser(memoryStream.ToArray());
					parser.Active = useStructure;
					Content = parser.Parse();
				}
			}
			if (cropBox == RectangleF.Empty)
			{
				cropBox = ReadCropBox(page);
			}
			PdfUnitConvertor pdfUnitConvertor = new PdfUnitConvertor();
			// Converts the crop box from points to pixels to size the bounds.
			Size size = new Size((int)pdfUnitConvertor.ConvertToPixels(cropBox.Width, PdfGraphicsUnit.Point), (int)pdfUnitConvertor.ConvertToPixels(cropBox.Height, PdfGraphicsUnit.Point));
			PdfPageRotateAngle pageRotation;
			if (rotationLocked)
			{
				pageRotation = Rotation;
			}
			else
			{
				pageRotation = Page.Rotation;
			}
			// Any other rotation value leaves the bounds and render size unchanged.
			switch (pageRotation)
			{
			case PdfPageRotateAngle.RotateAngle0:
			case PdfPageRotateAngle.RotateAngle180:
				ContentWidth = size.Width;
				BoundsHeight = Math.Abs(size.Height);
				renderWidth = cropBox.Width;
				renderHeight = Math.Abs(cropBox.Height);
				break;
			case PdfPageRotateAngle.RotateAngle90:
			case PdfPageRotateAngle.RotateAngle270:
				// Quarter turns swap the axes, so a 612 by 792 box becomes 792 wide and 612 high.
				ContentWidth = size.Height;
				BoundsHeight = size.Width;
				renderWidth = cropBox.Height;
				renderHeight = cropBox.Width;
				break;
			}
		}
		catch (Exception ex)
		{
			lastError = ex.StackTrace;
		}
	}

	public Image[] GetImages(bool enabled)
	{
		return GetPageImages(false, enabled);
	}

	public Image[] GetPageImages(bool extractInline, bool enabled)
	{
		// A 1 by 1 bitmap only gives the renderer a Graphics; it extracts images and draws nothing
		// visible.
		Image image = new Bitmap(1, 1);
		Graphics graphics = Graphics.FromImage(image);
		PageContentRenderer renderer = new PageContentRenderer(Content, Resources, graphics, this, true);
		List<Image> images = renderer.ExtractImages(extractInline, enabled);
		graphics.Dispose();
		// Also decodes each ContentStream key among the page canvas entries and appends the
		// result.
		Dictionary<PdfObject, sprិ> entries = sourcePage.Canvas.rgl().CollectEntries();
		Image decodedImage = null;
		foreach (PdfObject key in entries.Keys)
		{
			if (key is ContentStream)
			{
				ImageDecoder decoder = new ImageDecoder((IContentRenderer)renderer, key);
				decoder.IsEnabled = enabled;
				decodedImage = decoder.RenderImage();
				images.Add(decodedImage);
			}
		}
		// Returns null instead of an empty array when nothing was found.
		if (images == null || images.Count <= 0)
		{
			return null;
		}
		return images.ToArray();
	}

	/// <summary>
	/// Returns true when Content is still null after loading or holds no operations, and false only
	/// when operations exist.
	/// </summary>
	public bool HasContent()
	{
		bool result = true;
		if (Content2 == null)
		{
			LoadPageContent(sourcePage, true);
		}
		if (Content != null)
		{
			result = Content.Count == 0;
		}
		return result;
	}

	public void Dispose()
	{
		ReleaseResources(true);
		GC.SuppressFinalize(this);
	}

	public void ReleaseResources(bool disposing)
	{
		// Frees objects only on the first call with disposing true; disposed is set on every call,
		// so a finalizer call marks it disposed without freeing anything.
		if (!disposed && disposing)
		{
			if (sourcePage != null)
			{
				sourcePage = null;
			}
			if (Resources != null)
			{
				Resources.ᜀ().Clear();
				Resources = null;
			}
			if (Content != null)
			{
				// Each operation is disposed before the collection is emptied.
				foreach (Operation operation in Content)
				{
					operation.Dispose();
				}
				Content.Clear();
				Content = null;
			}
			if (Image != null)
			{
				Image.Dispose();
				Image = null;
			}
			if (canvas != null)
			{
				canvas.Dispose();
			}
		}
		disposed = true;
	}

	~PageImageRenderer()
	{
		// Passes false so the finalizer does not touch other managed objects.
		ReleaseResources(false);
	}

	static PageImageRenderer()
	{
		borderPen = new Pen(Color.Black);
	}
}
