/*
 * Shows one PDF page as a Windows Forms control by caching a white, black-bordered bitmap sized to
 * the page and the current zoom. LoadPage must run first: it creates a renderer, reads a
 * PageDocument from the page's layers, and converts the page size to pixels into pageSize.
 * ApplyZoom stores one factor for both axes and flags a rerender. The next DrawPage or
 * DrawPageAtOrigin call then rebuilds the bitmap through RenderPage and draws it unscaled. The
 * control owns that bitmap and frees it on rerender and on dispose.
 */
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.IO;
using System.Windows.Forms;
using LanvoDex;
using LanvoDex.Graphics;

[ToolboxItem(false)]
internal class PdfPagePreview : Control, IPageRenderer
{
	private const int ShadowWidth = 4;
	private const int ShadowHeight = 4;
	private IContainer components;
	private Size pageSize;
	private Rectangle bounds;
	private bool needsRender;
	private float dpiX;
	private float dpiY;
	private Bitmap pageImage;
	private PageDocument pageDocument;
	private PageRenderer renderer;
	private static Pen borderPen;
	private float zoomX = 1f;
	private float zoomY = 1f;

	public PdfPagePreview()
	{
		InitializeComponent();
	}

	/// <summary>
	/// Converts PDF points (72 per inch) to pixels using dpiX, which stays 0 until RenderPage has
	/// run; for example, 144 points at 96 dpi gives 192.
	/// </summary>
	internal float PointsToPixelsX(float points)
	{
		return points * dpiX / 72f;
	}

	internal float PointsToPixelsY(float points)
	{
		return points * dpiY / 72f;
	}

	protected override void Dispose(bool disposing)
	{
		if (disposing && components != null)
		{
			components.Dispose();
		}
		// pageImage is recreated on every render, so it is released here along with the container.
		if (disposing && pageImage != null)
		{
			pageImage.Dispose();
			pageImage = null;
		}
		base.Dispose(disposing);
	}

	internal void DrawPageAtOrigin(Graphics graphics)
	{
		// Saving the state keeps the translation to the stored bounds origin from leaking to the
		// caller; it is restored after drawing.
		GraphicsState state = graphics.Save();
		Rectangle rectangle = Bounds();
		float x = rectangle.X;
		Rectangle rectangle2 = Bounds();
		graphics.TranslateTransform(x, rectangle2.Y);
		// Renders lazily, only after a zoom change or when no bitmap exists yet, so repeated
		// paints reuse the cached bitmap.
		if (needsRender || pageImage == null)
		{
			RenderPage();
			needsRender = false;
		}
		graphics.DrawImageUnscaled(pageImage, Point.Empty);
		graphics.Restore(state);
	}

	internal void DrawPage(Graphics graphics, bool prepareOnly)
	{
		graphics.PageUnit = GraphicsUnit.Pixel;
		GraphicsState state = graphics.Save();
		graphics.TranslateTransform(0f, 0f);
		if (needsRender || pageImage == null)
		{
			RenderPage();
			needsRender = false;
		}
		// With prepareOnly set, the bitmap is still built and the control resized, but nothing is
		// drawn.
		if (!prepareOnly)
		{
			graphics.DrawImageUnscaled(pageImage, Point.Empty);
		}
		graphics.Restore(state);
	}

	private void DrawPageFrame(Graphics graphics, Rectangle area)
	{
		if (Width <= 0 || Height <= 0)
		{
			return;
		}
		// Shrinks the area by the pen width so the right and bottom border edges stay inside the
		// bitmap; with a 1-pixel pen, a 200x100 area becomes 199x99.
		area.Width -= (int)borderPen.Width;
		area.Height -= (int)borderPen.Width;
		graphics.FillRectangle(Brushes.White, area);
		graphics.DrawRectangle(borderPen, area);
	}

	private void DrawShadow(Graphics graphics, RectangleF area)
	{
		GraphicsState state = graphics.Save();
		graphics.InterpolationMode = InterpolationMode.Low;
		graphics.SmoothingMode = SmoothingMode.None;
		graphics.CompositingQuality = CompositingQuality.HighSpeed;
		RectangleF rect = new RectangleF(area.Right, area.Top + 4f, 4f, area.Height - 4f);
		graphics.FillRectangle(Brushes.Red, rect);
		RectangleF rect2 = new RectangleF(area.Left + 4f, area.Bottom, area.Width, 4f);
		graphics.FillRectangle(Brushes.Black, rect2);
		graphics.Restore(state);
	}

	private void RenderPage()
	{
		// Pixel size is the loaded page size times zoom, truncated to int; for example, 612x792 at
		// 1.5 gives 918x1188.
		float width = pageSize.Width * zoomX;
		float height = pageSize.Height * zoomY;
		if (pageImage != null)
		{
			pageImage.Dispose();
			pageImage = null;
		}
		// A size that truncates to zero makes this Bitmap constructor throw.
		pageImage = new Bitmap((int)width, (int)height);
		Width = (int)width;
		Height = (int)height;
		using (Graphics graphics = Graphics.FromImage(pageImage))
		{
			Rectangle rectangle = Bounds();
			int left = rectangle.Left;
			Rectangle rectangle2 = Bounds();
			RectangleF rectangleF = new RectangleF(left, rectangle2.Top, Width, Height);
			graphics.FillRectangle(Brushes.White, rectangleF);
			Rectangle rectangle3 = Bounds();
			int left2 = rectangle3.Left;
			Rectangle rectangle4 = Bounds();
			// The stored bounds keep their origin but take the new size.
			SetBounds(new Rectangle(left2, rectangle4.Top, Width, Height));
			DrawPageFrame(graphics, Rectangle.Round(rectangleF));
			graphics.ScaleTransform(zoomX, zoomY);
			// DPI is read from the bitmap's graphics before disposal and later feeds the
			// points-to-pixels helpers.
			dpiX = graphics.DpiX;
			dpiY = graphics.DpiY;
		}
	}

	internal void LoadPage(PdfPageBase page)
	{
		renderer = RendererFactory.GetInstance().Create(page);
		using (MemoryStream memoryStream = new MemoryStream())
		{
			// The stream is passed to page.PageLayers, then rewound, and its bytes are loaded as
			// pageDocument.
			page.PageLayers.ᜀ(memoryStream);
			memoryStream.Position = 0L;
			pageDocument = new ByteDocumentLoader(memoryStream.ToArray()).ReadPage();
		}
		LanvoDex.Graphics.PdfUnitConvertor pdfUnitConvertor = new LanvoDex.Graphics.PdfUnitConvertor();
		SizeF size = page.Size;
		// Converts the page size from points to whole pixels; this zoom-1 size is what RenderPage
		// scales.
		int width = (int)pdfUnitConvertor.ConvertToPixels(size.Width, PdfGraphicsUnit.Point);
		SizeF size2 = page.Size;
		Size size3 = new Size(width, (int)pdfUnitConvertor.ConvertToPixels(size2.Height, PdfGraphicsUnit.Point));
		Width = size3.Width;
		Height = size3.Height;
		pageSize = new Size(Width, Height);
	}

	private void InitializeComponent()
	{
		components = new Container();
	}

	protected override void OnPaint(PaintEventArgs e)
	{
	}

	void IPageRenderer.LoadPage(PdfPageBase page)
	{
		LoadPage(page);
	}

	void IPageRenderer.ApplyZoom(float zoom)
	{
		ApplyZoom(zoom);
	}

	public void ApplyZoom(float zoom)
	{
		// Invalidate requests a repaint; the next draw call rebuilds the bitmap at the new zoom.
		zoomX = (zoomY = zoom);
		needsRender = true;
		Invalidate();
	}

	internal Size PageSize()
	{
		return pageSize;
	}

	/// <summary>
	/// Hides Control.Bounds and returns the separately stored rectangle set by SetBounds, not the
	/// control's own position.
	/// </summary>
	internal new Rectangle Bounds()
	{
		return bounds;
	}

	internal void SetBounds(Rectangle value)
	{
		bounds = value;
	}

	/// <summary>
	/// All instances share one black pen for the frame border.
	/// </summary>
	static PdfPagePreview()
	{
		borderPen = new Pen(Color.Black);
	}
}
