/*
 * Represents one document page as a canvas that holds a source bitmap, its size, link rectangles
 * and a cached WPF drawing. SetPageSize stores the bitmap and converts its point size into bounds.
 * Render runs under the invariant culture, draws the bitmap into a WPFGraphics once, and then
 * calls DrawGround. DrawGround builds a scaled copy of DrawingImage's drawing on first use and
 * draws it horizontally centred within PagesMaxWidth at bounds.Y. Because drawingGroup is cached,
 * later renders reuse it unchanged.
 */
using Spire.DorveLioer.Wpf.Graphics;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;
namespace Spire.DorveLioer.Wpf;
[ToolboxItem(false)]
internal partial class Page : Canvas {
	private double height;
	private double width;
	private string exceptionStackTrace;
	private double pagesMaxWidth;
	private BitmapSource image;
	private static Pen borderPen;
	private Rect bounds;
	internal WPFGraphics wpfGraphics;
	private DrawingGroup drawingGroup;
	private DrawingImage drawingImage;
	private List<Dictionary<string, Rect>> hrefBounds;
	private List<Dictionary<string, BookmarkTarget>> bookmarkhyperlinkBounds;
	public List<Dictionary<string, BookmarkTarget>> Bookmarkhyperlink {
		get {
			return bookmarkhyperlinkBounds;
		}
		set {
			bookmarkhyperlinkBounds = value;
		}
	}

	public List<Dictionary<string, Rect>> HyperLinks {
		get {
			return hrefBounds;
		}
		set {
			hrefBounds = value;
		}
	}

	public double ActualHeight => height;

	public double ActualWidth => width;

	public Rect Bounds {
		get {
			return bounds;
		}
		set {
			bounds = value;
		}
	}

	internal double PagesMaxWidth {
		get {
			return pagesMaxWidth;
		}
		set {
			pagesMaxWidth = value;
		}
	}

	/// <summary>
	/// Hides the Canvas Width property: it reads and writes only bounds.Width, so it does not
	/// change WPF layout; Height below works the same way.
	/// </summary>
	public double Width {
		get {
			return bounds.Width;
		}
		set {
			bounds.Width = value;
		}
	}

	public double Height {
		get {
			return bounds.Height;
		}
		set {
			bounds.Height = value;
		}
	}

	public WPFGraphics Graphics {
		get {
			if ((wpfGraphics) == null || (DrawingGroup) == null) Invalidate();
			return wpfGraphics;
		}
	}

	internal DrawingGroup DrawingGroup {
		get {
			return drawingGroup;
		}
		set {
			drawingGroup = value;
		}
	}

	internal DrawingImage DrawingImage {
		get {
			return drawingImage;
		}
		set {
			drawingImage = value;
		}
	}

	internal BitmapSource Image => image;

	public Page() { }
	public Page(BitmapSource bitmapsource) {
		this.image = bitmapsource;
	}

	/// <summary>
	/// Converts the point size through Unit.FromPointF(...).Presentation and writes it both into
	/// bounds and into the width/height fields, which are the only values ActualWidth and
	/// ActualHeight return.
	/// </summary>
	public void SetPageSize(BitmapSource bitmapsource, Size sourceSize, bool selected) {
		this.image = bitmapsource;
		double screenWidth = Unit.FromPointF(sourceSize.Width).Presentation;
		double screenHeight = Unit.FromPointF(sourceSize.Height).Presentation;
		bounds.Width = screenWidth;
		bounds.Height = screenHeight;
		this.Width = screenWidth;
		this.Height = screenHeight;
		this.width = screenWidth;
		this.height = screenHeight;
	}

	/// <summary>
	/// Draws a red 11pt Arial "Error" at the origin of the given context, but only when
	/// DocDocumentViewer.ShouldShowWarning() returns true.
	/// </summary>
	internal void DrawLabelText(DrawingContext ctx) {
		if (DocDocumentViewer.ShouldShowWarning()) {
			string errorMsg = "Error";
			FontDescriptor font = new FontDescriptor("Arial", 11);
			FormattedText txt = FontHelper.CreateFormattedText(errorMsg, font.Typeface, font.Size(), Brushes.Red);
			ctx.DrawText(txt, new Point(0, 0));
		}
	}

	public void Render(DrawingContext ctx, double pagesMaxWidth, bool selected) {
		// The caller's culture is saved here and restored in finally, so the invariant culture
		// used while drawing does not stay on the thread, even when drawing throws.
		CultureInfo currentCulture = Thread.CurrentThread.CurrentCulture;
		try {
			Thread.CurrentThread.CurrentCulture = CultureInfo.InvariantCulture;
			if ((image) != null) {
				// Builds the vector graphics at most once: wpfGraphics is assigned inside this
				// block, so later renders skip it.
				if (drawingGroup == null && drawingImage == null && wpfGraphics == null) {
					wpfGraphics = new WPFGraphics();
					wpfGraphics.InitializeGraphicsAsVector(Width, Height, false);
					wpfGraphics.ClearRectangle(new Rect(0, 0, Width, Height));
					wpfGraphics.DrawImage(image, new Point(0, 0));
					wpfGraphics.Dispose();
					wpfGraphics.EndGDI();
				}
				DrawGround(ctx, selected);
			}
		} catch (Exception ex) {
			exceptionStackTrace = ex.StackTrace;
		} finally {
			Thread.CurrentThread.CurrentCulture = currentCulture;
		}
	}

	public void Invalidate() { }

	/// <summary>
	/// Fills the page area white and outlines it with four 1-unit black lines; nothing is drawn
	/// when either side is zero or negative.
	/// </summary>
	private void RenderCanvas(DrawingContext ctx) {
		if ((Width > 0) && (Height > 0)) {
			double width = Width;
			double height = Height;
			ctx.DrawRectangle(Brushes.White, null, new Rect(0, 0, width, height));
			ctx.DrawLine(borderPen, new Point(0, 0), new Point(0, height));
			ctx.DrawLine(borderPen, new Point(0, 0), new Point(width, 0));
			ctx.DrawLine(borderPen, new Point(0, height), new Point(width, height));
			ctx.DrawLine(borderPen, new Point(width, height), new Point(width, 0));
		}
	}

	internal DrawingGroup CreateScaledDrawing(DrawingGroup drawingGroup, bool selected) {
		// 96/72 (about 1.333) maps 72 points per inch to WPF's 96 units per inch, so a drawing 612
		// wide becomes 816 wide.
		double scaleX = 96 / 72d;
		double scaleY = 96 / 72d;
		DrawingVisual drawingVisual = new DrawingVisual();
		DrawingContext dc = drawingVisual.RenderOpen();
		TransformGroup tg = new TransformGroup();
		tg.Children.Add(new TranslateTransform(0, 0));
		tg.Children.Add(new ScaleTransform(scaleX, scaleY));
		dc.PushTransform(tg);
		dc.DrawDrawing(drawingGroup);
		// The label is drawn inside the pushed transform, so it is scaled along with the page.
		if ((selected)) this.DrawLabelText(dc);
		dc.Close();
		return drawingVisual.Drawing;
	}

	/// <summary>
	/// The scaled drawing is built only on the first call, from a clone of DrawingImage.Drawing, so
	/// DrawingImage must be set beforehand and the selected flag only matters on that call.
	/// </summary>
	private void DrawGround(DrawingContext ctx, bool selected) {
		if (this.drawingGroup == null) {
			this.drawingGroup = CreateScaledDrawing((DrawingGroup)drawingImage.Drawing.Clone(), selected);
		}
		// Centres the page using the PagesMaxWidth field: with 800 and a Width of 600, left is
		// 100; a page wider than PagesMaxWidth gets a negative offset.
		double left = (pagesMaxWidth - this.Width) / 2;
		drawingGroup.Transform = new TranslateTransform(left, bounds.Y);
		ctx.DrawDrawing(drawingGroup);
	}

	static Page() {
		borderPen = new Pen(Brushes.Black, 1);
	}
}
