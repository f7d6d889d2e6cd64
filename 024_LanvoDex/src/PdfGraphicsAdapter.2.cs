/*
 * Replays GDI+ fill, transform and clip calls onto a PDF canvas, with a GDI Graphics
 * (InitializeGraphics builds one over a 1x1 bitmap) kept in step. Fill methods convert the brush
 * with ToPdfBrush, draw on the canvas from GetCanvas, then call ResetPendingState. Transform calls
 * change both the GDI Graphics and the canvas. Clip calls change only the GDI Graphics and set
 * clipChanged, and ApplyClip later turns the GDI clip bounds into a PDF clip path. SaveState and
 * Restore2 pair a canvas save with a GDI save through savedStates, and InitializeGraphics must run
 * before drawing.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using LanvoDex.Graphics;
using LanvoDex.Actions;

internal partial class PdfGraphicsAdapter : IDisposable
{
	public void FillPathWithBrush(Brush A_0, GraphicsPath A_1)
	{
		if (A_0 == null)
		{
			throw new ArgumentNullException(PdfNamedAction.DecodeString("рфшчќўѕѝќ", 5));
		}
		if (A_1 == null)
		{
			throw new ArgumentNullException(PdfNamedAction.DecodeString("рфшчќўѕѝќ", 5));
		}
		this.RestoreFontState();
		PdfBrush a;
		PdfPath b;
		a = this.ToPdfBrush(A_0);
		// The PdfPath takes the GDI point and type arrays as they are, so curves and closed
		// subpaths keep the GDI encoding.
		b = new PdfPath(A_1.PathPoints, A_1.PathTypes);
		// Only a texture brush that became a tiling pattern needs aligning, and its matrix starts
		// from a copy of the current canvas matrix so the pattern follows the page transform.
		if (a is PdfTilingBrush && A_0 is TextureBrush)
		{
			TextureBrush texture = A_0 as TextureBrush;
			RectangleF bounds2 = b.GetBounds();
			Matrix matrix = GetCanvas().Matrix.ToMatrix().Clone();
			// This is the tile height after vertical scaling (Elements[3] is M22); a 50-pixel
			// image scaled by 2 gives 100.
			float num2 = texture.Image.Height * texture.Transform.Elements[3];
			switch (texture.WrapMode)
			{
				// Flip-Y modes shift by two tile heights; with OffsetY 10 and num2 100 the
				// vertical move is -210, against -110 for the modes below, and the offset is
				// negated as in CreateTile.
				case WrapMode.TileFlipXY:
				case WrapMode.TileFlipY:
					matrix.Translate(texture.Transform.OffsetX, -texture.Transform.OffsetY - 2f * num2);
					break;
				case WrapMode.Tile:
				case WrapMode.TileFlipX:
				case WrapMode.Clamp:
					matrix.Translate(texture.Transform.OffsetX, -texture.Transform.OffsetY - num2);
					break;
			}
			// Matrix.Translate and Scale default to prepend order, so the scale reaches the
			// pattern before the translation.
			matrix.Scale(texture.Transform.Elements[0], texture.Transform.Elements[3]);
			(a as PdfTilingBrush).ApplyTransform(matrix);
		}
		GetCanvas().DrawPath(a, b);
		ResetPendingState();
	}

	public void DrawPie3(Brush A_0, float A_1, float A_2, float A_3, float A_4, float A_5, float A_6)
	{
		if (A_0 == null)
		{
			throw new ArgumentNullException(PdfNamedAction.DecodeString("рфшчќўѕѝќ", 1));
		}
		this.RestoreFontState();
		RectangleF rect = new RectangleF(A_1, A_2, A_3, A_4);
		PdfBrush brush = this.ToPdfBrush(A_0);
		// The last two arguments go through unchanged as the pie's start and sweep angles.
		GetCanvas().DrawPie(brush, rect, A_5, A_6);
		ResetPendingState();
	}

	public void DrawPolygon3(Brush A_0, PointF[] A_1)
	{
		if (A_0 == null)
		{
			throw new ArgumentNullException(PdfNamedAction.DecodeString("рфшчќўѕѝќ", 0));
		}
		if (A_1 == null)
		{
			throw new ArgumentNullException(PdfNamedAction.DecodeString("рфшчќўѕѝќ", 0));
		}
		this.RestoreFontState();
		PdfBrush brush = this.ToPdfBrush(A_0);
		GetCanvas().DrawPolygon(brush, A_1);
		ResetPendingState();
	}

	public void DrawRectangles(Brush A_0, RectangleF[] A_1)
	{
		if (A_0 == null)
		{
			throw new ArgumentNullException(PdfNamedAction.DecodeString("рфшчќўѕѝќ", 16));
		}
		if (A_1 == null)
		{
			throw new ArgumentNullException(PdfNamedAction.DecodeString("рфшчќўѕѝќ", 16));
		}
		this.RestoreFontState();
		PdfBrush brush = this.ToPdfBrush(A_0);
		// Every rectangle uses the same converted brush; an empty array draws nothing but still
		// resets pending state.
		for (int i = 0; i < A_1.Length; i++)
		{
			RectangleF rect = A_1[i];
			GetCanvas().DrawRectangle(brush, rect);
		}
		ResetPendingState();
	}

	public void FillRegion(Brush A_0, Region A_1)
	{
		if (A_0 == null)
		{
			throw new ArgumentNullException(PdfNamedAction.DecodeString("рфшчќўѕѝќ", 11));
		}
		if (A_1 == null)
		{
			throw new ArgumentNullException(PdfNamedAction.DecodeString("рфшчќўѕѝќ", 11));
		}
		this.RestoreFontState();
		Matrix transform = GetGraphics().Transform;
		// GetRegionScans applies the current world transform before splitting the region into
		// rectangles, so the fill lands where GDI would draw it.
		RectangleF[] scans = A_1.GetRegionScans(transform);
		// DrawRectangles runs RestoreFontState and ResetPendingState itself, so the call below
		// repeats the reset.
		this.DrawRectangles(A_0, scans);
		ResetPendingState();
	}

	public void MultiplyTransform2(System.Drawing.Drawing2D.Matrix A_0, MatrixOrder A_1)
	{
		if (A_0 == null)
		{
			throw new ArgumentNullException(PdfNamedAction.DecodeString("рфшчќўѕѝќ", 5));
		}
		GetGraphics().MultiplyTransform(A_0, A_1);
		GetCanvas().WriteComment(PdfNamedAction.DecodeString("рфшчќўѕѝќ", 5));
		// The canvas gets the same matrix after conversion by ToContextTransform.
		ContextTransform matrix = ToContextTransform(A_0);
		GetCanvas().ConcatenateTransform(matrix);
	}

	public void TranslateClip2(float A_0, float A_1)
	{
		GetGraphics().TranslateClip(A_0, A_1);
		clipChanged = true;
	}

	public void ResetClip2()
	{
		GetGraphics().ResetClip();
	}

	public void ResetTransform2()
	{
		GetCanvas().WriteComment(PdfNamedAction.DecodeString("рфшчќўѕѝќ", 0));
		// SyncSaveState returns the canvas to its last saved level, which drops the canvas
		// transform, before the GDI transform is reset to match.
		this.FlushState();
		this.SyncSaveState();
		GetGraphics().ResetTransform();
	}

	public void RotateTransform2(float A_0, MatrixOrder A_1)
	{
		GetCanvas().WriteComment(PdfNamedAction.DecodeString("рфшчќўѕѝќ", 19));
		GetGraphics().RotateTransform(A_0, A_1);
		GetCanvas().RotateTransform(A_0);
	}

	public GraphicsState SaveState()
	{
		GetCanvas().WriteComment(PdfNamedAction.DecodeString("рфшчќўѕѝќ", 6));
		// Pending state and the clip are written first so that the canvas save includes them.
		this.FlushState();
		this.UpdateClip();
		PdfGraphicsState value = GetCanvas().Save();
		GraphicsState state = GetGraphics().Save();
		// The GDI GraphicsState token is the key that Restore2 uses to find the matching canvas
		// state.
		savedStates[state] = value;
		return state;
	}

	public void Restore2(GraphicsState A_0)
	{
		GetCanvas().WriteComment(PdfNamedAction.DecodeString("рфшчќўѕѝќ", 7));
		PdfGraphicsState pdfGraphicsState = savedStates[A_0] as PdfGraphicsState;
		// If the lookup yields no PdfGraphicsState, only the GDI side is restored.
		if (pdfGraphicsState != null)
		{
			GetCanvas().Restore(pdfGraphicsState);
		}
		GetGraphics().Restore(A_0);
		// The clip flags force the clip to be written again, and stateRestored makes the next
		// SyncSaveState skip its canvas Restore.
		clipChanged = true;
		isClipStale = true;
		isRenderPending = false;
		stateRestored = true;
	}

	public void ScaleTransform2(float A_0, float A_1, MatrixOrder A_2)
	{
		GetCanvas().WriteComment(PdfNamedAction.DecodeString("рфшчќўѕѝќ", 9));
		GetGraphics().ScaleTransform(A_0, A_1, A_2);
		GetCanvas().ScaleTransform(A_0, A_1);
	}

	public void SetClipPath(GraphicsPath A_0, CombineMode A_1)
	{
		GetGraphics().SetClip(A_0, A_1);
		this.MarkClipChanged();
	}

	public void SetClipRect(RectangleF A_0, CombineMode A_1)
	{
		using (Region region = GetGraphics().Clip.Clone())
		{
			bool flag;
			// This test runs before the new clip is applied; clipVisible ends true only when a
			// non-empty rectangle misses a non-empty current clip entirely.
			flag = region.IsVisible(A_0, GetGraphics());
			RectangleF clipBounds = GetGraphics().ClipBounds;
			if (flag || clipBounds.IsEmpty || A_0.IsEmpty)
			{
				clipVisible = false;
			}
			else
			{
				clipVisible = true;
			}
		}
		GetGraphics().SetClip(A_0, A_1);
		this.RecordClipRect(A_0);
		this.MarkClipChanged();
	}

	public void SetClipRegion(Region A_0, CombineMode A_1)
	{
		GetGraphics().SetClip(A_0, A_1);
		this.MarkClipChanged();
	}

	public void ExcludeClipRect(Rectangle A_0)
	{
		GetGraphics().ExcludeClip(A_0);
		this.MarkClipChanged();
	}

	public void ExcludeClipRegion(Region A_0)
	{
		GetGraphics().ExcludeClip(A_0);
		this.MarkClipChanged();
	}

	public void IntersectClipRect(RectangleF A_0)
	{
		GetGraphics().IntersectClip(A_0);
		this.MarkClipChanged();
	}

	public void IntersectClipRegion(Region A_0)
	{
		GetGraphics().IntersectClip(A_0);
		this.MarkClipChanged();
	}

	public void TransformPoints2(CoordinateSpace A_0, CoordinateSpace A_1, PointF[] A_2)
	{
		GetGraphics().TransformPoints(A_0, A_1, A_2);
	}

	public void SetRenderingOrigin(Point A_0)
	{
		GetCanvas().WriteComment(PdfNamedAction.DecodeString("рфшчќўѕѝќ", 17));
		GetGraphics().RenderingOrigin = A_0;
		// The canvas moves by the negated origin, so an origin of (5, 3) translates by (-5, -3).
		GetCanvas().TranslateTransform(-A_0.X, -A_0.Y);
		this.SyncSaveState();
	}

	public void SetTransform(Matrix A_0)
	{
		if (A_0 == null)
		{
			throw new ArgumentNullException(PdfNamedAction.DecodeString("рфшчќўѕѝќ", 18));
		}
		GetCanvas().WriteComment(PdfNamedAction.DecodeString("рфшчќўѕѝќ", 18));
		this.FlushState();
		this.ApplyTransform(A_0);
	}

	public void TranslateTransform2(float A_0, float A_1, MatrixOrder A_2)
	{
		GetCanvas().WriteComment(PdfNamedAction.DecodeString("рфшчќўѕѝќ", 7));
		// The canvas is translated even when there is no GDI Graphics.
		if (GetGraphics() != null)
		{
			GetGraphics().TranslateTransform(A_0, A_1, A_2);
		}
		GetCanvas().TranslateTransform(A_0, A_1);
	}

	public void InitializeGraphics()
	{
		gdiGraphics = Graphics.FromImage(new Bitmap(1, 1));
		GetCanvas().WriteComment(PdfNamedAction.DecodeString("рфшчќўѕѝќ", 12));
		// savedState is captured before the tile transform is concatenated, so ReleaseGraphics
		// restoring it also removes that transform.
		savedState = GetCanvas().Save();
		if (tileCanvas != null)
		{
			GetCanvas().ConcatenateTransform(tileCanvas);
		}
	}

	internal ContextTransform CurrentTile()
	{
		return tileCanvas;
	}

	public void ReleaseGraphics()
	{
		if (savedState != null)
		{
			GetCanvas().WriteComment(PdfNamedAction.DecodeString("рфшчќўѕѝќ", 6));
			GetCanvas().Restore(savedState);
		}
		if (gdiGraphics != null)
		{
			gdiGraphics.Dispose();
		}
	}

	public void OnError(Exception A_0)
	{
		ReleaseGraphics();
	}

	public void Dispose()
	{
		// Dropping pdfCanvas and marking the clip stale leaves the adapter unusable for drawing
		// until new state is supplied.
		pdfCanvas = null;
		isClipStale = true;
		if (gdiGraphics != null)
		{
			gdiGraphics.Dispose();
		}
		gdiGraphics = null;
		if (entryNames != null)
		{
			entryNames = null;
		}
		if (registryKey != null)
		{
			registryKey.Close();
		}
		if (cache != null)
		{
			cache.Clear();
			cache = null;
		}
		if (tileCanvas != null)
		{
			tileCanvas.Dispose();
			tileCanvas = null;
		}
	}

	internal void CreateTile(PointF A_0, SizeF A_1)
	{
		tileCanvas = new ContextTransform();
		// An empty size or point is skipped, so a zero size never collapses the scale and a zero
		// offset adds no translation.
		if (!A_1.IsEmpty)
		{
			tileCanvas.Scale(A_1);
		}
		if (!A_0.IsEmpty)
		{
			// The vertical offset is negated, matching the negated offsets in FillPathWithBrush.
			tileCanvas.Translate(A_0.X, 0f - A_0.Y);
		}
	}

	internal void DrawCanvasRect(RectangleF A_0)
	{
		pdfCanvas.DrawRect(A_0);
	}

	private void SyncSaveState()
	{
		this.FlushState();
		GetCanvas().WriteComment(PdfNamedAction.DecodeString("рфшчќўѕѝќ", 12));
		// After a draw or a Restore2 the flags are cleared and the current level is kept;
		// otherwise the level from the previous Save is popped, and a fresh Save follows in both
		// cases.
		if (isRenderPending || stateRestored)
		{
			isRenderPending = false;
			stateRestored = false;
		}
		else
		{
			GetCanvas().Restore();
		}
		GetCanvas().Save();
	}

	private void MarkClipChanged()
	{
		clipChanged = true;
	}

	private void ApplyClip()
	{
		// A clip that is neither empty nor infinite becomes a path; otherwise the disjoint case
		// from SetClipRect is handled.
		GraphicsPath graphicsPath = this.GetClipPath();
		if (graphicsPath != null)
		{
			PointF[] pathPoints2 = graphicsPath.PathPoints;
			byte[] pathTypes2 = graphicsPath.PathTypes;
			PdfFillMode fillMode = this.ToFillMode(graphicsPath);
			PdfPath clip2 = new PdfPath(pathPoints2, pathTypes2);
			GetCanvas().SetClip(clip2, fillMode);
		}
		else if (clipVisible && GetGraphics().IsVisibleClipEmpty)
		{
			// All four points sit at the origin, so this clip has zero area and hides everything
			// drawn after it.
			PointF[] pathPoints = new PointF[4]
			{
				new PointF(0f, 0f),
				new PointF(0f, 0f),
				new PointF(0f, 0f),
				new PointF(0f, 0f)
			};
			byte[] pathTypes = new byte[4]
			{
				0,
				1,
				1,
				0x81
			};
			PdfPath clip = new PdfPath(pathPoints, pathTypes);
			GetCanvas().SetClip(clip, PdfFillMode.Winding);
		}
	}

	private PdfFillMode ToFillMode(GraphicsPath A_0)
	{
		if (A_0 == null)
		{
			throw new ArgumentNullException(PdfNamedAction.DecodeString("рфшчќўѕѝќ", 3));
		}
		// Any fill mode other than Winding maps to Alternate.
		if (A_0.FillMode == System.Drawing.Drawing2D.FillMode.Winding)
		{
			return PdfFillMode.Winding;
		}
		return PdfFillMode.Alternate;
	}

	private GraphicsPath GetClipPath()
	{
		GraphicsPath result = null;
		Region clip = GetGraphics().Clip;
		// Only the clip's bounding rectangle is used, so a non-rectangular clip is widened to its
		// bounds; an empty or infinite clip yields null.
		if (!clip.IsEmpty(GetGraphics()) && !clip.IsInfinite(GetGraphics()))
		{
			result = new GraphicsPath
			{
				FillMode = System.Drawing.Drawing2D.FillMode.Winding
			};
			RectangleF bounds = clip.GetBounds(GetGraphics());
			result.AddRectangle(bounds);
		}
		return result;
	}
}
