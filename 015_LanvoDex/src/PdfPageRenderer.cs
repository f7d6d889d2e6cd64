/*
 * Renders one PDF page into WPF drawings. The constructor sizes the page from its point dimensions
 * and box. LoadPage parses the page content into an item collection plus resources and recomputes
 * display and page sizes for the rotation. Render and EnsureSurface then replay those items onto a
 * GraphicsTarget, scale the result into a cached DrawingGroup and draw it offset by DisplayBounds,
 * with search hits highlighted on top. ReleaseResources disposes the parsed items and resource
 * references.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Threading;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using LanvoDex;
using LanvoDex.General.Find;
using LanvoDex.General.Render.Graphics;
using LanvoDex.Graphics;

internal class PdfPageRenderer : IDisposable
{
	private string lastErrorStackTrace;

	private PdfPageBase page;

	/// <summary>
	/// Parsed page content, filled by LoadPage; an empty or null collection makes LoadPage parse
	/// again.
	/// </summary>
	internal ItemCollection imageSet;

	internal PropertyBag resources;

	private PdfPageRotateAngle rotation;

	private float scaleFactor;

	private Color highlightColor;

	private bool reservedFlag;

	/// <summary>
	/// Page box in PDF units as origin plus size, read by ReadPageBox.
	/// </summary>
	private Rect cropBox;

	internal GraphicsTarget surface;

	/// <summary>
	/// Allows one holder at a time.
	/// </summary>
	private Semaphore renderLock = new Semaphore(1, 1);

	/// <summary>
	/// Shared by every instance, because it is static.
	/// </summary>
	private static Pen borderPen = new Pen(new SolidColorBrush(Colors.Black), 1.0);

	/// <summary>
	/// Pixel-space placement of the page; Render translates by its origin, and its size is the
	/// scale target of ScaleDrawing.
	/// </summary>
	private Rect displayBounds;

	/// <summary>
	/// Page size in PDF units; LoadPage swaps width and height for 90 and 270 degree rotation.
	/// </summary>
	private double pageHeight;

	private double pageWidth;

	private double renderScale = 1.0;

	/// <summary>
	/// Set only after content parsing succeeds, so a failed parse is retried on the next LoadPage
	/// call.
	/// </summary>
	private bool pageLoaded = false;

	private double zoom;

	private string searchText = string.Empty;

	/// <summary>
	/// Scaled page drawing that Render and EnsureSurface reuse instead of replaying the content
	/// again.
	/// </summary>
	private DrawingGroup cachedDrawing;

	private BitmapSource reservedBitmap;

	private bool renderAsBitmaps = true;

	private OverlayLayer overlay;

	private bool isVisible;

	private bool disposed;

	internal double Zoom
	{
		get
		{
			return zoom;
		}
		set
		{
			zoom = value;
		}
	}

	internal string SearchText
	{
		set
		{
			searchText = value;
		}
		get
		{
			return searchText;
		}
	}

	internal Color HighlightColor
	{
		set
		{
			highlightColor = value;
		}
		get
		{
			return highlightColor;
		}
	}

	/// <summary>
	/// Each find's point-space rectangle is converted to pixels, closed into a four-sided figure
	/// and filled with HighlightColor. Every fill pushes and pops its own translation by the page
	/// offset plus 3 extra units down, so one hit's transform never adds to the next.
	/// </summary>
	private void DrawSearchHighlights(DrawingContext drawingContext, string text, float offsetX, float offsetY)
	{
		PdfTextFindCollection pdfTextFindCollection = Page.FindText(text);
		PdfTextFind pdfTextFind = null;
		PdfUnitConvertor pdfUnitConvertor = new PdfUnitConvertor();
		SolidColorBrush brush = new SolidColorBrush(HighlightColor);
		for (int i = 0; i < pdfTextFindCollection.Finds.Length; i++)
		{
			pdfTextFind = pdfTextFindCollection.Finds[i];
			float x = pdfUnitConvertor.ConvertToPixels(pdfTextFind.Position.X, PdfGraphicsUnit.Point);
			float y = pdfUnitConvertor.ConvertToPixels(pdfTextFind.Position.Y, PdfGraphicsUnit.Point);
			float width = pdfUnitConvertor.ConvertToPixels(pdfTextFind.Size.Width, PdfGraphicsUnit.Point);
			float height = pdfUnitConvertor.ConvertToPixels(pdfTextFind.Size.Height, PdfGraphicsUnit.Point);
			WPFGraphicsPath path = new WPFGraphicsPath();
			path.StartFigure();
			path.AddLine(x, y, x + width, y);
			path.AddLine(x + width, y, x + width, y + height);
			path.AddLine(x + width, y + height, x, y + height);
			path.CloseFigure();
			drawingContext.PushTransform(new TranslateTransform(offsetX, offsetY + 3f));
			drawingContext.DrawGeometry(brush, null, path.cio);
			drawingContext.Pop();
		}
	}

	public bool IsVisible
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

	public double PageHeight
	{
		get
		{
			return pageHeight;
		}
	}

	public double PageWidth
	{
		get
		{
			return pageWidth;
		}
	}

	public Rect DisplayBounds
	{
		get
		{
			return displayBounds;
		}
		set
		{
			// A negative height is turned into a positive one by moving the top edge up by that
			// height, so the stored rectangle covers the same vertical span.
			if (value.Height < 0.0)
			{
				displayBounds = new Rect(value.X, value.Y + value.Height, value.Width, -value.Height);
				return;
			}
			displayBounds = value;
		}
	}

	public GraphicsTarget RenderSurface
	{
		get
		{
			// The surface is rebuilt when either the surface or the cached drawing is missing,
			// which also happens after Render has released its surface.
			if (surface == null || CachedDrawing == null)
			{
				EnsureSurface();
			}
			return surface;
		}
	}

	internal bool RenderAsBitmaps
	{
		set
		{
			renderAsBitmaps = value;
		}
	}

	internal DrawingGroup CachedDrawing
	{
		get
		{
			return cachedDrawing;
		}
		set
		{
			cachedDrawing = value;
		}
	}

	internal ItemCollection ImageSet
	{
		get
		{
			return imageSet;
		}
	}

	internal PropertyBag Resources
	{
		get
		{
			return resources;
		}
	}

	public double DisplayWidth
	{
		get
		{
			return displayBounds.Width;
		}
		set
		{
			displayBounds.Width = value;
		}
	}

	public double DisplayHeight
	{
		get
		{
			return displayBounds.Height;
		}
		set
		{
			displayBounds.Height = value;
		}
	}

	internal PdfPageBase Page
	{
		get
		{
			return page;
		}
	}

	internal Rect CropBounds
	{
		get
		{
			// Lazy fallback for when the box has been reset to Rect.Empty.
			if (cropBox == Rect.Empty)
			{
				cropBox = ReadPageBox(Page);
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

	public PdfPageRenderer(PdfPageBase pdfPage)
	{
		page = pdfPage;
		Rotation = pdfPage.Rotation;
		pageLoaded = false;
		PdfUnitConvertor pdfUnitConvertor = new PdfUnitConvertor();
		// Point sizes are converted to pixels and truncated by the int casts; LoadPage later
		// replaces these values with ones based on the crop box.
		Size size = new Size((int)pdfUnitConvertor.ConvertToPixels(page.Size.Width, PdfGraphicsUnit.Point), (int)pdfUnitConvertor.ConvertToPixels(page.Size.Height, PdfGraphicsUnit.Point));
		DisplayWidth = size.Width;
		DisplayHeight = size.Height;
		pageWidth = page.Size.Width;
		pageHeight = page.Size.Height;
		cropBox = ReadPageBox(Page);
	}

	/// <summary>
	/// Loads content when needed, builds a temporary surface only if no cached drawing exists, and
	/// draws the cached drawing at the DisplayBounds origin. Any exception is caught and only its
	/// stack trace is kept, so the caller sees no error.
	/// </summary>
	public void Render(DrawingContext drawingContext, double scale, bool reserved)
	{
		try
		{
			// The thread culture is saved here and restored in the finally block, so culture
			// changes made while rendering do not outlive the call.
			CultureInfo currentCulture = Thread.CurrentThread.CurrentCulture;
			try
			{
				if (!pageLoaded)
				{
					LoadPage(page, true);
				}
				// The surface must still exist when DrawCachedDrawing runs, because that is where
				// the cached drawing gets built from it.
				if (cachedDrawing == null && surface == null)
				{
					surface = new GraphicsTarget();
					surface.lcq(false);
					surface.lcn(pageWidth, pageHeight, true);
					new PageLayerRenderer(imageSet, resources, surface, this, true, null).ved();
					surface.lcw();
					surface.lcu();
				}
				drawingContext.PushTransform(new TranslateTransform(DisplayBounds.X, DisplayBounds.Y));
				DrawCachedDrawing(drawingContext);
				drawingContext.Pop();
				// After the drawing is cached the surface is released and dropped, so later Render
				// calls only replay cachedDrawing.
				if (surface != null)
				{
					surface.ldd();
					surface = null;
				}
				renderScale = scale;
				if (!string.IsNullOrEmpty(SearchText))
				{
					DrawSearchHighlights(drawingContext, SearchText, (float)DisplayBounds.X, (float)DisplayBounds.Y);
				}
			}
			finally
			{
				Thread.CurrentThread.CurrentCulture = currentCulture;
			}
		}
		catch (Exception ex)
		{
			lastErrorStackTrace = ex.StackTrace;
		}
	}

	/// <summary>
	/// Requires a live surface, for example after EnsureSurface. It shifts up by the page width for
	/// 90 and 270 degrees and by the page height otherwise, then draws red text at the new origin.
	/// </summary>
	public void DrawRotationMarkers()
	{
		double offset;
		switch (Rotation)
		{
		case PdfPageRotateAngle.RotateAngle90:
		case PdfPageRotateAngle.RotateAngle270:
			offset = pageWidth;
			break;
		default:
			offset = PageHeight;
			break;
		}
		surface.lde(0.0, 0.0 - offset);
		surface.lct(1, new WatermarkText(1, 10.0), Brushes.Red, new Point(0.0, 0.0), StringFormats.BaseLineFormat());
	}

	public void EnsureSurface()
	{
		if (!pageLoaded)
		{
			LoadPage(page, true);
		}
		// Unlike Render, this keeps the surface alive afterwards and passes renderAsBitmaps to it.
		// The cached drawing is only created when none exists, so an existing one is never
		// replaced here.
		if (cachedDrawing == null || surface == null)
		{
			surface = new GraphicsTarget();
			surface.lcq(renderAsBitmaps);
			surface.lcn(pageWidth, pageHeight, true);
			new PageLayerRenderer(imageSet, resources, surface, this, true, null).ved();
			surface.lcw();
			surface.lcu();
			if (cachedDrawing == null)
			{
				cachedDrawing = ScaleDrawing(surface.lcz());
			}
		}
	}

	private void DrawPageBorder(DrawingContext drawingContext)
	{
		// Skipped when either size is zero or negative. Otherwise it fills the area white and
		// strokes the four edges with the shared 1-unit pen.
		if (DisplayWidth > 0.0 && DisplayHeight > 0.0)
		{
			double width = DisplayWidth;
			double height = DisplayHeight;
			drawingContext.DrawRectangle(Brushes.White, null, new Rect(0.0, 0.0, width, height));
			drawingContext.DrawLine(borderPen, new Point(0.0, 0.0), new Point(0.0, height));
			drawingContext.DrawLine(borderPen, new Point(0.0, 0.0), new Point(width, 0.0));
			drawingContext.DrawLine(borderPen, new Point(0.0, height), new Point(width, height));
			drawingContext.DrawLine(borderPen, new Point(width, height), new Point(width, 0.0));
		}
	}

	/// <summary>
	/// Scale factors map page units onto display pixels. For example, a 612-unit-wide page shown
	/// 816 pixels wide gives scaleX = 816 / 612 ≈ 1.333. A zero page size gives an infinite factor.
	/// </summary>
	internal DrawingGroup ScaleDrawing(DrawingGroup drawing)
	{
		double height = pageHeight;
		double width = pageWidth;
		double scaleX = DisplayWidth / width;
		double scaleY = DisplayHeight / height;
		DrawingVisual drawingVisual = new DrawingVisual();
		DrawingContext drawingContext = drawingVisual.RenderOpen();
		TransformGroup transformGroup = new TransformGroup();
		transformGroup.Children.Add(new TranslateTransform(0.0, 0.0));
		transformGroup.Children.Add(new ScaleTransform(scaleX, scaleY));
		drawingContext.PushTransform(transformGroup);
		drawingContext.DrawDrawing(drawing);
		drawingContext.Close();
		return drawingVisual.Drawing;
	}

	internal DrawingGroup ClipAndScaleDrawing(DrawingGroup drawing, bool clip)
	{
		double height = pageHeight;
		double width = pageWidth;
		double scaleX = DisplayWidth / width;
		double scaleY = DisplayHeight / height;
		DrawingVisual drawingVisual = new DrawingVisual();
		DrawingContext drawingContext = drawingVisual.RenderOpen();
		if (clip)
		{
			// The clip is pushed before the scale transform, so its rectangle is in display
			// pixels, one unit short of the full width and height.
			drawingContext.PushClip(CreateRectangleGeometry(new Rect(0.0, 0.0, DisplayWidth - 1.0, DisplayHeight - 1.0)));
		}
		TransformGroup transformGroup = new TransformGroup();
		transformGroup.Children.Add(new TranslateTransform(0.0, 0.0));
		transformGroup.Children.Add(new ScaleTransform(scaleX, scaleY));
		drawingContext.PushTransform(transformGroup);
		drawingContext.DrawDrawing(drawing);
		drawingContext.Close();
		return drawingVisual.Drawing;
	}

	internal PathGeometry CreateRectangleGeometry(Rect rect)
	{
		// Only three edges are added; IsClosed supplies the fourth edge back to the start point.
		PathFigure pathFigure = new PathFigure();
		pathFigure.StartPoint = new Point(rect.X, rect.Y);
		LineSegment topEdge = new LineSegment(new Point(rect.X + rect.Width, rect.Y), isStroked: true);
		LineSegment rightEdge = new LineSegment(new Point(rect.X + rect.Width, rect.Y + rect.Height), isStroked: true);
		LineSegment bottomEdge = new LineSegment(new Point(rect.X, rect.Y + rect.Height), isStroked: true);
		pathFigure.Segments.Add(topEdge);
		pathFigure.Segments.Add(rightEdge);
		pathFigure.Segments.Add(bottomEdge);
		pathFigure.IsFilled = true;
		pathFigure.IsClosed = true;
		PathGeometry pathGeometry = new PathGeometry();
		pathGeometry.Figures.Add(pathFigure);
		return pathGeometry;
	}

	private void DrawCachedDrawing(DrawingContext drawingContext)
	{
		// Only valid while a surface exists; Render guarantees this by creating one whenever
		// cachedDrawing is null.
		if (cachedDrawing == null)
		{
			cachedDrawing = ScaleDrawing(surface.lcz());
		}
		drawingContext.DrawDrawing(cachedDrawing);
	}

	internal void LoadPage(PdfPageBase pdfPage, bool loadContent)
	{
		try
		{
			// Content is parsed only when requested and nothing has been parsed yet, so repeated
			// calls reuse the existing items.
			if (loadContent && (imageSet == null || imageSet.CountItems() == 0))
			{
				if (pdfPage is PdfNewPage && pdfPage.Document is PdfNewDocument)
				{
					(pdfPage as PdfNewPage).dfb(pdfPage.Document as PdfNewDocument);
				}
				resources = EntryCopier.aeeh().aeeh(pdfPage);
				using (MemoryStream memoryStream = new MemoryStream())
				{
					pdfPage.PageLayers.dcu(memoryStream);
					memoryStream.Position = 0L;
					ContentParser2 parser = new ContentParser2(memoryStream.ToArray());
					imageSet = parser.Parse();
				}
				pageLoaded = true;
			}
			if (cropBox == Rect.Empty)
			{
				cropBox = ReadPageBox(pdfPage);
			}
			PdfUnitConvertor pdfUnitConvertor = new PdfUnitConvertor();
			Size size = new Size(pdfUnitConvertor.ConvertToPixels((float)cropBox.Width, PdfGraphicsUnit.Point), pdfUnitConvertor.ConvertToPixels((float)cropBox.Height, PdfGraphicsUnit.Point));
			PdfPageRotateAngle pageRotation;
			// A visible page uses the adjustable Rotation property; otherwise the page's own
			// stored rotation decides the layout.
			if (isVisible)
			{
				pageRotation = Rotation;
			}
			else
			{
				pageRotation = Page.Rotation;
			}
			switch (pageRotation)
			{
			case PdfPageRotateAngle.RotateAngle0:
			case PdfPageRotateAngle.RotateAngle180:
				DisplayWidth = size.Width;
				DisplayHeight = Math.Abs(size.Height);
				pageWidth = cropBox.Width;
				pageHeight = cropBox.Height;
				break;
			case PdfPageRotateAngle.RotateAngle90:
			// Rotated a quarter turn, the page's width and height trade places in both pixel and
			// PDF units.
			case PdfPageRotateAngle.RotateAngle270:
				DisplayWidth = size.Height;
				DisplayHeight = size.Width;
				pageWidth = cropBox.Height;
				pageHeight = cropBox.Width;
				break;
			}
		}
		catch (Exception ex)
		{
			// On failure the fields set so far stay as they are, and only the stack trace is
			// recorded.
			lastErrorStackTrace = ex.StackTrace;
		}
	}

	public BitmapSource[] RenderAllBitmaps()
	{
		return RenderBitmaps(false);
	}

	/// <summary>
	/// Uses whatever imageSet already holds and does not call LoadPage, so content should be loaded
	/// first. The temporary target is released before the array is returned.
	/// </summary>
	public BitmapSource[] RenderBitmaps(bool options)
	{
		GraphicsTarget target = new GraphicsTarget();
		target.lcn();
		List<BitmapSource> list = new PageLayerRenderer(imageSet, resources, target, this, true, resources).vcq(options);
		target.ldd();
		return list.ToArray();
	}

	private Rect ReadPageBox(PdfPageBase pdfPage)
	{
		// PDF boxes store lower-left and upper-right corners, so they are turned into origin plus
		// size. For example, [0 0 612 792] gives Rect(0, 0, 612, 792).
		PdfArray box = pdfPage.Dictionary.izq(pdfPage.CrossTable, 4, 4) as PdfArray;
		float x = (box[0] as PdfNumber).FloatValue();
		float y = (box[1] as PdfNumber).FloatValue();
		float width = (box[2] as PdfNumber).FloatValue() - x;
		float height = (box[3] as PdfNumber).FloatValue() - y;
		return new Rect(x, y, width, height);
	}

	/// <summary>
	/// Tries one load when nothing is parsed yet. It reports empty if loading still leaves no
	/// collection.
	/// </summary>
	public bool IsImageSetEmpty()
	{
		bool result = true;
		if (ImageSet == null)
		{
			LoadPage(page, true);
		}
		if (imageSet != null)
		{
			result = imageSet.CountItems() == 0;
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
		// Work is done only on the explicit dispose path and only once. The finalizer path just
		// marks the object as disposed.
		if (disposing && !disposed)
		{
			if (imageSet != null)
			{
				foreach (ContentItem item in imageSet)
				{
					item.Dispose();
				}
				imageSet.ClearItems();
				imageSet = null;
			}
			if (resources != null)
			{
				// Only ReferenceValue entries hold something to dispose; other entries are simply
				// dropped when the dictionary is cleared.
				foreach (object value in resources.Entries().Values)
				{
					if (value is ReferenceValue)
					{
						ReferenceValue reference = value as ReferenceValue;
						if (reference.rmm != null)
						{
							reference.rmm.Dispose();
							reference.rmm = null;
						}
					}
				}
				resources.Entries().Clear();
				resources = null;
			}
			if (surface != null)
			{
				surface.ldd();
			}
			if (overlay != null)
			{
				overlay.Dispose();
				overlay = null;
			}
			page = null;
		}
		disposed = true;
	}

	/// <summary>
	/// Runs only if Dispose was never called, since Dispose suppresses finalization.
	/// </summary>
	~PdfPageRenderer()
	{
		ReleaseResources(false);
	}
}
