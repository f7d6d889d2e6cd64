/*
 * A Windows Forms control that takes one PDF page, sizes itself to the page in pixels and keeps a
 * bitmap of that size, scaled by the current zoom. LoadPage must run first: it reads the page's
 * layers, creates a renderer and stores the unzoomed pixel size. ApplyZoom only marks the bitmap
 * stale. DrawPage rebuilds the bitmap when it is stale or missing, then draws it. OnPaint draws
 * nothing, so the page appears only where a caller passes a Graphics to DrawPage.
 */
using LanvoDex;
using LanvoDex.Graphics;
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.IO;
using System.Windows.Forms;

[ToolboxItem(false)]
internal class PdfPagePreview : Control, IPageAdjustable
{
	private const int ShadowSize = 4;

	private const int ShadowOffset = 4;

	private IContainer components;

	private Size pageSize;

	private Rectangle viewport;

	/// <summary>
	/// Set by ApplyZoom and cleared by DrawPage once Render has rebuilt the bitmap.
	/// </summary>
	private bool needsRender;

	/// <summary>
	/// Read from the bitmap's Graphics during Render, so both are zero until the first render.
	/// </summary>
	private float dpiX;

	private float dpiY;

	private Bitmap pageImage;

	private PageLayerSet layers;

	private PageRenderer renderer;

	private float zoomX = 1f;

	// 缩放
	private float zoomY = 1f;

	private static Pen borderPen = new Pen(Color.Black);

	public PdfPagePreview()
	{
		InitializeComponent();
	}

	/// <summary>
	/// A PDF point is 1/72 inch, so 36 points at 96 dpi gives 36 * 96 / 72 = 48 pixels.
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
		if (disposing && pageImage != null)
		{
			pageImage.Dispose();
			pageImage = null;
		}
		base.Dispose(disposing);
	}

	/// <summary>
	/// Shifts drawing by the Viewport offset so the bitmap's top-left lands at Viewport.X,
	/// Viewport.Y on the target.
	/// </summary>
	internal void DrawPage(Graphics graphics)
	{
		GraphicsState graphicsState = graphics.Save();
		graphics.TranslateTransform((float)Viewport.X, (float)Viewport.Y);
		if (needsRender || pageImage == null)
		{
			Render();
			needsRender = false;
		}
		graphics.DrawImageUnscaled(pageImage, Point.Empty);
		graphics.Restore(graphicsState);
	}

	/// <summary>
	/// With renderOnly true, the caller can rebuild a stale bitmap without drawing it. PageUnit is
	/// set before Save, so it stays Pixel after Restore.
	/// </summary>
	internal void DrawPage(Graphics graphics, bool renderOnly)
	{
		graphics.PageUnit = GraphicsUnit.Pixel;
		GraphicsState graphicsState = graphics.Save();
		graphics.TranslateTransform(0f, 0f);
		if (needsRender || pageImage == null)
		{
			Render();
			needsRender = false;
		}
		if (!renderOnly)
		{
			graphics.DrawImageUnscaled(pageImage, Point.Empty);
		}
		graphics.Restore(graphicsState);
	}

	private void DrawPageBackground(Graphics graphics, Rectangle bounds)
	{
		if (Width > 0 && Height > 0)
		{
			// Shrinking by the pen width keeps the bottom and right border lines inside the
			// bitmap.
			bounds.Width -= (int)borderPen.Width;
			bounds.Height -= (int)borderPen.Width;
			graphics.FillRectangle(Brushes.White, bounds);
			graphics.DrawRectangle(borderPen, bounds);
		}
	}

	private void DrawShadow(Graphics graphics, RectangleF bounds)
	{
		GraphicsState graphicsState = graphics.Save();
		graphics.InterpolationMode = InterpolationMode.Low;
		graphics.SmoothingMode = SmoothingMode.None;
		graphics.CompositingQuality = CompositingQuality.HighSpeed;
		RectangleF rightShadow = new RectangleF(bounds.Right, bounds.Top + ShadowOffset, ShadowSize, bounds.Height - ShadowOffset);
		graphics.FillRectangle(Brushes.Red, rightShadow);
		RectangleF bottomShadow = new RectangleF(bounds.Left + ShadowOffset, bounds.Bottom, bounds.Width, ShadowSize);
		graphics.FillRectangle(Brushes.Black, bottomShadow);
		graphics.Restore(graphicsState);
	}

	private void Render()
	{
		// The size is the unzoomed page size times the zoom, truncated by the int casts, e.g. 816
		// x 1056 at zoom 0.5 gives 408 x 528. A result of zero gives a bitmap width or height of
		// zero, which Bitmap rejects with an exception.
		float width = (float)pageSize.Width * zoomX;
		float height = (float)pageSize.Height * zoomY;
		if (pageImage != null)
		{
			pageImage.Dispose();
			pageImage = null;
		}
		pageImage = new Bitmap((int)width, (int)height);
		Width = (int)width;
		Height = (int)height;
		Graphics graphics = Graphics.FromImage(pageImage);
		try
		{
			RectangleF bounds = new RectangleF((float)Viewport.Left, (float)Viewport.Top, (float)Width, (float)Height);
			graphics.FillRectangle(Brushes.White, bounds);
			// Keeps the Viewport position and gives it the new bitmap size, so Viewport and the
			// control's size match.
			Viewport = new Rectangle(Viewport.Left, Viewport.Top, Width, Height);
			DrawPageBackground(graphics, Rectangle.Round(bounds));
			graphics.ScaleTransform(zoomX, zoomY);
			dpiX = graphics.DpiX;
			dpiY = graphics.DpiY;
			graphics.Dispose();
		}
		finally
		{
			if (graphics != null)
			{
				((IDisposable)graphics).Dispose();
			}
		}
	}

	internal void LoadPage(PdfPageBase page)
	{
		renderer = RendererFactory.GetInstance().CreateRenderer(page);
		MemoryStream stream = new MemoryStream();
		try
		{
			// The layers are written into a memory buffer and parsed back from its bytes into a
			// PageLayerSet.
			page.PageLayers.__n6b86b273ff34fce19d6b804e(stream);
			stream.Position = 0L;
			layers = new LayerStreamReader(stream.ToArray()).Read();
		}
		finally
		{
			if (stream != null)
			{
				((IDisposable)stream).Dispose();
			}
		}
		PdfUnitConvertor convertor = new PdfUnitConvertor();
		// Converts the page size from points to pixels. This unzoomed size is what Render later
		// multiplies by the zoom.
		Size size = new Size((int)convertor.ConvertToPixels(page.Size.Width, PdfGraphicsUnit.Point), (int)convertor.ConvertToPixels(page.Size.Height, PdfGraphicsUnit.Point));
		Width = size.Width;
		Height = size.Height;
		pageSize = new Size(Width, Height);
	}

	private void InitializeComponent()
	{
		components = new Container();
	}

	protected override void OnPaint(PaintEventArgs e)
	{
	}

	void IPageAdjustable.SetPage(PdfPageBase page)
	{
		LoadPage(page);
	}

	void IPageAdjustable.SetZoom(float zoom)
	{
		ApplyZoom(zoom);
	}

	/// <summary>
	/// The same factor is used for both axes. The bitmap is only rebuilt on the next DrawPage call.
	/// </summary>
	public void ApplyZoom(float zoom)
	{
		zoomX = (zoomY = zoom);
		needsRender = true;
		Invalidate();
	}

	internal Size PageSize
	{
		get
		{
			return pageSize;
		}
	}

	internal Rectangle Viewport
	{
		get
		{
			return viewport;
		}
		set
		{
			viewport = value;
		}
	}
}
