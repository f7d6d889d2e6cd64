/*
 * Turns System.Drawing fill, transform and clip calls into matching operations on a PDF canvas
 * while keeping a GDI+ Graphics object in step, so that clip regions, region scans and coordinate
 * conversions can be taken from GDI+. Fill methods check their arguments, call FlushPending,
 * convert the brush with ToPdfBrush, draw on the canvas and then call Reset. Transform methods
 * apply each change both to the GDI+ Graphics and to the canvas. Clip methods change only the GDI+
 * clip and set clipDirty, and ApplyClipPath later converts that clip into a canvas clip path.
 * SetTransformOrigin, EnsureGraphics and RestoreBaseState bracket a session, with the base canvas
 * state saved at the start and restored at the end or on error.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using LanvoDex.Actions;
using LanvoDex.Graphics;

internal partial class FontResolver : IDisposable
{
	public void FillPath(Brush brush, GraphicsPath graphicsPath)
	{
		PdfBrush pdfBrush = null;
		if (brush == null)
		{
			throw new ArgumentNullException(PdfNamedAction.DecryptString("񒴰ꚲ衴憶뒸ឺ∼孾걀衂嚄", 0x0A));
		}
		if (graphicsPath == null)
		{
			throw new ArgumentNullException(PdfNamedAction.DecryptString("񒴰ꚲ衴憶뒸ឺ∼孾걀衂嚄", 0x0A));
		}
		this.FlushPending();
		pdfBrush = this.ToPdfBrush(brush);
		// The GDI+ point and type arrays are handed over unchanged, so subpath starts, Bézier
		// segments and close markers reach the PDF path as they are.
		PdfPath path = new PdfPath(graphicsPath.PathPoints, graphicsPath.PathTypes);
		if (pdfBrush is PdfTilingBrush && brush is TextureBrush)
		{
			TextureBrush textureBrush = brush as TextureBrush;
			path.GetBounds();
			// The canvas matrix is cloned before the translation and scaling below, which gives
			// the tiling pattern a transform of its own.
			Matrix matrix = this.GetCanvas().Matrix.ToMatrix().Clone();
			// Elements[3] is the vertical scale of the brush transform, so num is the scaled image
			// height; an image 50 high with a vertical scale of 2 gives 100.
			float num = textureBrush.Image.Height * textureBrush.Transform.Elements[0x03];
			switch (textureBrush.WrapMode)
			{
			case WrapMode.Tile:
				matrix.Translate(textureBrush.Transform.OffsetX, -textureBrush.Transform.OffsetY - num);
				break;
			case WrapMode.TileFlipX:
				matrix.Translate(textureBrush.Transform.OffsetX, -textureBrush.Transform.OffsetY - num);
				break;
			case WrapMode.TileFlipY:
				// The Y-flipping modes shift by two image heights because they repeat over a
				// doubled tile; with num 100 and OffsetY 10 this translates Y by -210, against
				// -110 for Tile and Clamp.
				matrix.Translate(textureBrush.Transform.OffsetX, -textureBrush.Transform.OffsetY - 2f * num);
				break;
			case WrapMode.TileFlipXY:
				matrix.Translate(textureBrush.Transform.OffsetX, -textureBrush.Transform.OffsetY - 2f * num);
				break;
			case WrapMode.Clamp:
				matrix.Translate(textureBrush.Transform.OffsetX, -textureBrush.Transform.OffsetY - num);
				break;
			default:
				break;
			}
			// Horizontal and vertical scale come from Elements[0] and Elements[3]; shear terms of
			// the brush transform are not carried over.
			matrix.Scale(textureBrush.Transform.Elements[0x00], textureBrush.Transform.Elements[0x03]);
			(pdfBrush as PdfTilingBrush).SetPatternTransform(matrix);
		}
		this.GetCanvas().DrawPath(pdfBrush, path);
		this.Reset();
	}

	public void FillPie(Brush brush, float x, float y, float width, float height, float startAngle, float sweepAngle)
	{
		if (brush == null)
		{
			throw new ArgumentNullException(PdfNamedAction.DecryptString("񒴰ꚲ衴憶뒸ឺ∼孾걀衂嚄", 0x04));
		}
		this.FlushPending();
		// Only the bounding rectangle and the two angles go to the canvas, which builds the pie
		// from them.
		RectangleF rect = new RectangleF(x, y, width, height);
		PdfBrush pdfBrush = this.ToPdfBrush(brush);
		this.GetCanvas().DrawPie(pdfBrush, rect, startAngle, sweepAngle);
		this.Reset();
	}

	public void FillPolygon(Brush brush, PointF[] points)
	{
		PdfBrush pdfBrush = null;
		if (brush == null)
		{
			throw new ArgumentNullException(PdfNamedAction.DecryptString("񒴰ꚲ衴憶뒸ឺ∼孾걀衂嚄", 0x10));
		}
		if (points == null)
		{
			throw new ArgumentNullException(PdfNamedAction.DecryptString("񒴰ꚲ衴憶뒸ឺ∼孾걀衂嚄", 0x10));
		}
		this.FlushPending();
		pdfBrush = this.ToPdfBrush(brush);
		this.GetCanvas().DrawPolygon(pdfBrush, points);
		this.Reset();
	}

	public void FillRectangles(Brush brush, RectangleF[] rects)
	{
		PdfBrush pdfBrush = null;
		if (brush == null)
		{
			throw new ArgumentNullException(PdfNamedAction.DecryptString("񒴰ꚲ衴憶뒸ឺ∼孾걀衂嚄", 0x08));
		}
		if (rects == null)
		{
			throw new ArgumentNullException(PdfNamedAction.DecryptString("񒴰ꚲ衴憶뒸ឺ∼孾걀衂嚄", 0x08));
		}
		this.FlushPending();
		pdfBrush = this.ToPdfBrush(brush);
		// An empty array draws nothing but still reaches Reset.
		for (int i = 0x00; i < rects.Length; i++)
		{
			RectangleF rect = rects[i];
			this.GetCanvas().DrawRectangle(pdfBrush, rect);
		}
		this.Reset();
	}

	public void FillRegion(Brush brush, Region region)
	{
		if (brush == null)
		{
			throw new ArgumentNullException(PdfNamedAction.DecryptString("񒴰ꚲ衴憶뒸ឺ∼孾걀衂嚄", 0x06));
		}
		if (region == null)
		{
			throw new ArgumentNullException(PdfNamedAction.DecryptString("񒴰ꚲ衴憶뒸ឺ∼孾걀衂嚄", 0x06));
		}
		this.FlushPending();
		Matrix transform = this.GetGraphics().Transform;
		// The scans are rectangles covering the region after the current GDI+ transform is
		// applied, so a non-rectangular region becomes a stack of rectangle fills.
		RectangleF[] regionScans = region.GetRegionScans(transform);
		// FillRectangles does its own FlushPending and Reset, so Reset runs twice for one region.
		this.FillRectangles(brush, regionScans);
		this.Reset();
	}

	public void MultiplyTransform2(Matrix matrix, MatrixOrder order)
	{
		if (matrix == null)
		{
			throw new ArgumentNullException(PdfNamedAction.DecryptString("񒴰ꚲ衴憶뒸ឺ∼孾걀衂嚄", 0x03));
		}
		this.GetGraphics().MultiplyTransform(matrix, order);
		this.GetCanvas().MarkOperation(PdfNamedAction.DecryptString("񒴰ꚲ衴憶뒸ឺ∼孾걀衂嚄", 0x03));
		// The matrix goes through CreateFlipMatrix before it is concatenated onto the canvas,
		// while the GDI+ Graphics receives it as given.
		TransformMatrix2 flipMatrix = this.CreateFlipMatrix(matrix);
		this.GetCanvas().ConcatenateTransform(flipMatrix);
	}

	public void TranslateClip2(float dx, float dy)
	{
		this.GetGraphics().TranslateClip(dx, dy);
		// Only the GDI+ clip moves; clipDirty records that the canvas clip no longer matches it.
		this.clipDirty = true;
	}

	public void ResetClip2()
	{
		this.GetGraphics().ResetClip();
	}

	public void ResetTransform2()
	{
		this.GetCanvas().MarkOperation(PdfNamedAction.DecryptString("񒴰ꚲ衴憶뒸ឺ∼孾걀衂嚄", 0x04));
		this.Noop();
		// PrepareCanvasState swaps the current canvas save for a new one before the GDI+ transform
		// is cleared.
		this.PrepareCanvasState();
		this.GetGraphics().ResetTransform();
	}

	public void RotateTransform2(float angle, MatrixOrder order)
	{
		this.GetCanvas().MarkOperation(PdfNamedAction.DecryptString("񒴰ꚲ衴憶뒸ឺ∼孾걀衂嚄", 0x07));
		this.GetGraphics().RotateTransform(angle, order);
		// The canvas call takes no MatrixOrder, so the order argument reaches only the GDI+
		// Graphics.
		this.GetCanvas().RotateTransform(angle);
	}

	public GraphicsState SaveState()
	{
		this.GetCanvas().MarkOperation(PdfNamedAction.DecryptString("񒴰ꚲ衴憶뒸ឺ∼孾걀衂嚄", 0x02));
		this.Noop();
		this.MarkDisposed();
		// The canvas state is saved first and stored under the GDI+ state object, so RestoreState
		// can find the matching canvas state from the token the caller gets back.
		PdfGraphicsState pdfGraphicsState = this.GetCanvas().Save();
		GraphicsState graphicsState = this.GetGraphics().Save();
		this.savedStates[graphicsState] = pdfGraphicsState;
		return graphicsState;
	}

	public void RestoreState(GraphicsState state)
	{
		PdfGraphicsState pdfGraphicsState = null;
		this.GetCanvas().MarkOperation(PdfNamedAction.DecryptString("񒴰ꚲ衴憶뒸ឺ∼孾걀衂嚄", 0x04));
		pdfGraphicsState = (this.savedStates[state] as PdfGraphicsState);
		// When the lookup gives no canvas state, only the GDI+ state is restored.
		if (pdfGraphicsState != null)
		{
			this.GetCanvas().Restore(pdfGraphicsState);
		}
		this.GetGraphics().Restore(state);
		this.clipDirty = true;
		this.disposed = true;
		this.isDisposed = false;
		// With stateSaved set, the next PrepareCanvasState clears the flag and skips its canvas
		// Restore.
		this.stateSaved = true;
	}

	public void ScaleTransform2(float sx, float sy, MatrixOrder order)
	{
		this.GetCanvas().MarkOperation(PdfNamedAction.DecryptString("񒴰ꚲ衴憶뒸ឺ∼孾걀衂嚄", 0x05));
		this.GetGraphics().ScaleTransform(sx, sy, order);
		this.GetCanvas().ScaleTransform(sx, sy);
	}

	public void SetClipPath(GraphicsPath path, CombineMode combineMode)
	{
		this.GetGraphics().SetClip(path, combineMode);
		this.MarkClipDirty();
	}

	public void SetClipRect(RectangleF rect, CombineMode combineMode)
	{
		using (Region region = this.GetGraphics().Clip.Clone())
		{
			bool flag = region.IsVisible(rect, this.GetGraphics());
			RectangleF clipBounds = this.GetGraphics().ClipBounds;
			// clipVisible ends up true only when the rectangle is non-empty, is not visible inside
			// the current clip, and the current clip bounds are non-empty. A rectangle lying
			// wholly outside a non-empty clip therefore sets it, and ApplyClipPath later relies on
			// that.
			if (flag || clipBounds.IsEmpty || rect.IsEmpty)
			{
				this.clipVisible = false;
			}
			else
			{
				this.clipVisible = true;
			}
		}
		this.GetGraphics().SetClip(rect, combineMode);
		this.UpdateClipRectangle(rect);
		this.MarkClipDirty();
	}

	public void SetClipRegion(Region region, CombineMode combineMode)
	{
		this.GetGraphics().SetClip(region, combineMode);
		this.MarkClipDirty();
	}

	public void ExcludeClipRect(Rectangle rect)
	{
		this.GetGraphics().ExcludeClip(rect);
		this.MarkClipDirty();
	}

	public void ExcludeClipRegion(Region region)
	{
		this.GetGraphics().ExcludeClip(region);
		this.MarkClipDirty();
	}

	public void IntersectClipRect(RectangleF rect)
	{
		this.GetGraphics().IntersectClip(rect);
		this.MarkClipDirty();
	}

	public void IntersectClipRegion(Region region)
	{
		this.GetGraphics().IntersectClip(region);
		this.MarkClipDirty();
	}

	public void TransformPoints2(CoordinateSpace destSpace, CoordinateSpace srcSpace, PointF[] points)
	{
		this.GetGraphics().TransformPoints(destSpace, srcSpace, points);
	}

	public void SetRenderingOrigin(Point origin)
	{
		this.GetCanvas().MarkOperation(PdfNamedAction.DecryptString("񒴰ꚲ衴憶뒸ឺ∼孾걀衂嚄", 0x0B));
		this.GetGraphics().RenderingOrigin = origin;
		// The canvas is shifted by the negated origin; an origin of (5, 8) translates it by (-5,
		// -8).
		this.GetCanvas().TranslateTransform(-origin.X, -origin.Y);
		// Rebuilds the saved canvas state after the shift, through the same restore-then-save step
		// that ResetTransform2 uses.
		this.PrepareCanvasState();
	}

	public void ApplyMatrix(Matrix matrix)
	{
		if (matrix == null)
		{
			throw new ArgumentNullException(PdfNamedAction.DecryptString("񒴰ꚲ衴憶뒸ឺ∼孾걀衂嚄", 0x03));
		}
		this.GetCanvas().MarkOperation(PdfNamedAction.DecryptString("񒴰ꚲ衴憶뒸ឺ∼孾걀衂嚄", 0x03));
		this.Noop();
		this.SetMatrix(matrix);
	}

	public void TranslateTransform2(float dx, float dy, MatrixOrder order)
	{
		this.GetCanvas().MarkOperation(PdfNamedAction.DecryptString("񒴰ꚲ衴憶뒸ឺ∼孾걀衂嚄", 0x04));
		if (this.GetGraphics() != null)
		{
			this.GetGraphics().TranslateTransform(dx, dy, order);
		}
		this.GetCanvas().TranslateTransform(dx, dy);
	}

	public void EnsureGraphics()
	{
		// A 1×1 bitmap supplies a Graphics object that produces no visible output of its own.
		this.bitmapGraphics = Graphics.FromImage(new Bitmap(0x01, 0x01));
		this.GetCanvas().MarkOperation(PdfNamedAction.DecryptString("񒴰ꚲ衴憶뒸ឺ∼孾걀衂嚄", 0x07));
		// This base state is what RestoreBaseState returns the canvas to. Any transform set
		// earlier by SetTransformOrigin is applied only after the save, so that transform is
		// undone as well when the base state is restored.
		this.baseState = this.GetCanvas().Save();
		if (this.transform != null)
		{
			this.GetCanvas().ConcatenateTransform(this.transform);
		}
	}

	public void RestoreBaseState()
	{
		if (this.baseState != null)
		{
			this.GetCanvas().MarkOperation(PdfNamedAction.DecryptString("񒴰ꚲ衴憶뒸ឺ∼孾걀衂嚄", 0x0A));
			this.GetCanvas().Restore(this.baseState);
		}
		if (this.bitmapGraphics != null)
		{
			this.bitmapGraphics.Dispose();
		}
	}

	public void HandleError(Exception exception)
	{
		// The exception itself is not inspected; every error leads to the same return to the base
		// state.
		this.RestoreBaseState();
	}

	public void Dispose()
	{
		// After this the canvas field is null, and ClipToRectangle reads that field directly.
		this.canvas = null;
		this.disposed = true;
		if (this.bitmapGraphics != null)
		{
			this.bitmapGraphics.Dispose();
			this.bitmapGraphics = null;
		}
		if (this.fontNames != null)
		{
			this.fontNames = null;
		}
		if (this.registryKey != null)
		{
			this.registryKey.Close();
		}
		if (this.fontNameCache != null)
		{
			this.fontNameCache.Clear();
			this.fontNameCache = null;
		}
		if (this.transform != null)
		{
			this.transform.Dispose();
			this.transform = null;
		}
	}

	internal void SetTransformOrigin(PointF origin, SizeF scale)
	{
		// Each call replaces the transform with a new one, and EnsureGraphics applies it only if
		// it runs after this method.
		this.transform = new TransformMatrix2();
		if (!scale.IsEmpty)
		{
			this.transform.Scale(scale);
		}
		if (!origin.IsEmpty)
		{
			// Y is negated while X is not, so an origin of (10, 20) becomes a translation of (10,
			// -20). A zero origin or a zero scale leaves that step out.
			this.transform.Translate(origin.X, -origin.Y);
		}
	}

	internal void ClipToRectangle(RectangleF rect)
	{
		this.canvas.SetClipBounds(rect);
	}

	private void PrepareCanvasState()
	{
		this.Noop();
		this.GetCanvas().MarkOperation(PdfNamedAction.DecryptString("񒴰ꚲ衴憶뒸ឺ∼孾걀衂嚄", 0x0C));
		// Either flag means the previous canvas save was already used up by a restore elsewhere,
		// so both flags are cleared and no Restore is issued; otherwise the previous save is
		// popped. In both cases a new save follows, keeping one canvas save open.
		if (this.isDisposed || this.stateSaved)
		{
			this.isDisposed = false;
			this.stateSaved = false;
		}
		else
		{
			this.GetCanvas().Restore();
		}
		this.GetCanvas().Save();
	}

	private void MarkClipDirty()
	{
		this.clipDirty = true;
	}

	private void ApplyClipPath()
	{
		GraphicsPath graphicsPath = this.GetCurrentClipPath();
		if (graphicsPath != null)
		{
			PointF[] pathPoints = graphicsPath.PathPoints;
			byte[] pathTypes = graphicsPath.PathTypes;
			PdfFillMode fillMode = this.ConvertFillMode(graphicsPath);
			PdfPath path = new PdfPath(pathPoints, pathTypes);
			this.GetCanvas().SetClip(path, fillMode);
		}
		else if (this.clipVisible && this.GetGraphics().IsVisibleClipEmpty)
		{
			PointF[] points = new PointF[]
			{
				new PointF(0f, 0f),
				new PointF(0f, 0f),
				new PointF(0f, 0f),
				new PointF(0f, 0f)
			};
			// GDI+ path point types: 0 starts a figure, 1 is a line and 129 is a line with the
			// close-subpath flag. All four points are at the origin, so the clip has zero area and
			// hides everything drawn after it.
			byte[] types = new byte[]
			{
				0,
				1,
				1,
				129
			};
			PdfPath path2 = new PdfPath(points, types);
			this.GetCanvas().SetClip(path2, PdfFillMode.Winding);
		}
	}

	private PdfFillMode ConvertFillMode(GraphicsPath path)
	{
		PdfFillMode result;
		if (path == null)
		{
			throw new ArgumentNullException(PdfNamedAction.DecryptString("񒴰ꚲ衴憶뒸ឺ∼孾걀衂嚄", 0x07));
		}
		// Every mode other than Winding, in practice Alternate, maps to Alternate, which matches
		// the even-odd rule.
		if (path.FillMode == FillMode.Winding)
		{
			result = PdfFillMode.Winding;
		}
		else
		{
			result = PdfFillMode.Alternate;
		}
		return result;
	}

	private GraphicsPath GetCurrentClipPath()
	{
		GraphicsPath graphicsPath = null;
		Region region = this.GetGraphics().Clip;
		// An empty or infinite clip gives null. Any other clip is reduced to its bounding
		// rectangle, so curved or non-rectangular clips are widened to their bounds.
		if (!region.IsEmpty(this.GetGraphics()) && !region.IsInfinite(this.GetGraphics()))
		{
			graphicsPath = new GraphicsPath(FillMode.Winding);
			RectangleF bounds = region.GetBounds(this.GetGraphics());
			graphicsPath.AddRectangle(bounds);
		}
		return graphicsPath;
	}
}
