/*
 * Mirrors System.Drawing Graphics calls onto a PDF canvas, keeping a GDI Graphics on a 1x1 bitmap
 * alongside it to track transforms and clipping. Fill calls share one pattern: FlushPendingRedraw,
 * convert the brush with ConvertBrush, draw on the canvas from GetCanvas, then ClearState.
 * Transform calls change both the GDI Graphics and the canvas. Clip calls change only the GDI clip
 * and set clipDirty, and ApplyClip later turns that clip into a PDF clip path. Initialize creates
 * the GDI Graphics and saves a canvas state that ReleaseGraphics restores, and SaveGraphicsState
 * and RestoreGraphicsState pair GDI and PDF states through savedStates.
 */
using System;
using LanvoDex;

using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;

using ms=System.Drawing;
using sp=LanvoDex.Graphics;
using ac=LanvoDex.Actions;
using ap=LanvoDex.Annotations;
using fd=LanvoDex.Fields;
using bm=LanvoDex.Bookmarks;
using br=LanvoDex.Barcode;

internal partial class PdfGraphicsAdapter
	: IDisposable
{

#region Methods

	/// <summary>
	/// For a texture brush that converted to a tiling brush, the pattern matrix is built from the
	/// canvas matrix, moved by the brush offset and lowered by the scaled image height. Example:
	/// image height 50 and vertical scale 2 give imageHeight 100, so OffsetY 10 translates y by
	/// -110 for Tile, Clamp and TileFlipX, and by -210 for TileFlipY and TileFlipXY.
	/// </summary>
	public void FillPath(Brush brush,GraphicsPath path)
	{
		if(brush==null)
		{
			throw new ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("",5));
		}
		if(path==null)
		{
			throw new ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("",5));
		}
		FlushPendingRedraw();
		sp::PdfBrush pdfBrush=ConvertBrush(brush);
		sp::PdfPath pdfPath=new sp::PdfPath(path.PathPoints,path.PathTypes);
		if(pdfBrush is sp::PdfTilingBrush && brush is TextureBrush)
		{
			TextureBrush textureBrush=brush as TextureBrush;
			pdfPath.GetBounds();
			Matrix matrix=GetCanvas().Matrix.zvh().Clone();
			// Elements[3] is the vertical scale of the brush transform, so this is the image
			// height after that scaling.
			float imageHeight=textureBrush.Image.Height*textureBrush.Transform.Elements[3];
			if(textureBrush.WrapMode==WrapMode.Clamp)
			{
				matrix.Translate(textureBrush.Transform.OffsetX,-textureBrush.Transform.OffsetY-imageHeight);
			}
			else if(textureBrush.WrapMode==WrapMode.TileFlipX)
			{
				matrix.Translate(textureBrush.Transform.OffsetX,-textureBrush.Transform.OffsetY-imageHeight);
			}
			else if(textureBrush.WrapMode==WrapMode.Tile)
			{
				matrix.Translate(textureBrush.Transform.OffsetX,-textureBrush.Transform.OffsetY-imageHeight);
			}
			else if(textureBrush.WrapMode==WrapMode.TileFlipY)
			{
				matrix.Translate(textureBrush.Transform.OffsetX,-textureBrush.Transform.OffsetY-2f*imageHeight);
			}
			else if(textureBrush.WrapMode==WrapMode.TileFlipXY)
			{
				matrix.Translate(textureBrush.Transform.OffsetX,-textureBrush.Transform.OffsetY-2f*imageHeight);
			}
			// Matrix.Scale prepends by default, so the brush scale applies to pattern coordinates
			// before the translation above.
			matrix.Scale(textureBrush.Transform.Elements[0],textureBrush.Transform.Elements[3]);
			(pdfBrush as sp::PdfTilingBrush).athc(matrix);
		}
		GetCanvas().DrawPath(pdfBrush,pdfPath);
		ClearState();
	}

	/// <summary>
	/// Only the brush is checked; the x, y, width and height values become the bounding rectangle
	/// of the pie.
	/// </summary>
	public void FillPie(Brush brush,float x,float y,float width,float height,float startAngle,float sweepAngle)
	{
		if(brush!=null)
		{
			FlushPendingRedraw();
			RectangleF bounds=new RectangleF(x,y,width,height);
			sp::PdfBrush pdfBrush=ConvertBrush(brush);
			GetCanvas().DrawPie(pdfBrush,bounds,startAngle,sweepAngle);
			ClearState();
		}
		else
		{
			throw new ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("",2));
		}
	}

	public void FillPolygon(Brush brush,PointF[] points)
	{
		if(brush==null)
		{
			throw new ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("",0));
		}
		if(points==null)
		{
			throw new ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("",0));
		}
		FlushPendingRedraw();
		sp::PdfBrush pdfBrush=ConvertBrush(brush);
		GetCanvas().DrawPolygon(pdfBrush,points);
		ClearState();
	}

	/// <summary>
	/// Each rectangle is drawn separately with one converted brush; an empty array draws nothing
	/// but still flushes and clears state.
	/// </summary>
	public void FillRectangles(Brush brush,RectangleF[] rects)
	{
		if(brush==null)
		{
			throw new ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("",5));
		}
		if(rects==null)
		{
			throw new ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("",5));
		}
		FlushPendingRedraw();
		sp::PdfBrush pdfBrush=ConvertBrush(brush);
		for(int index=0;index<rects.Length;index++)
		{
			RectangleF rect=rects[index];
			GetCanvas().DrawRectangle(pdfBrush,rect);
		}
		ClearState();
	}

	public void FillRegion(Brush brush,Region region)
	{
		if(brush==null)
		{
			throw new ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("",5));
		}
		if(region==null)
		{
			throw new ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("",5));
		}
		FlushPendingRedraw();
		System.Drawing.Drawing2D.Matrix transform=GetGdiGraphics().Transform;
		// GetRegionScans applies the current GDI transform, so the region is filled as a set of
		// transformed rectangles. FillRectangles repeats the flush and state clearing itself.
		RectangleF[] scans=region.GetRegionScans(transform);
		FillRectangles(brush,scans);
		ClearState();
	}

	public void MultiplyTransform2(Matrix matrix,MatrixOrder order)
	{
		if(matrix!=null)
		{
			GetGdiGraphics().MultiplyTransform(matrix,order);
			GetCanvas().asyb(LanvoDex.Actions.PdfNamedAction.b("",14));
			// The GDI Graphics takes the matrix with the caller's order, while the canvas gets the
			// flipped form of the matrix through asya.
			PageTransform transform=CreateFlippedMatrix(matrix);
			GetCanvas().asya(transform);
		}
		else
		{
			throw new ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("",14));
		}
	}

	public void TranslateClip2(float dx,float dy)
	{
		GetGdiGraphics().TranslateClip(dx,dy);
		clipDirty=true;
	}

	public void ResetClip2()
	{
		GetGdiGraphics().ResetClip();
	}

	/// <summary>
	/// SyncState runs before the GDI reset, so the canvas saved level is renewed while the GDI side
	/// still holds the old transform.
	/// </summary>
	public void ResetTransform2()
	{
		GetCanvas().asyb(LanvoDex.Actions.PdfNamedAction.b("",8));
		ResetState();
		SyncState();
		GetGdiGraphics().ResetTransform();
	}

	public void RotateTransform2(float angle,MatrixOrder order)
	{
		GetCanvas().asyb(LanvoDex.Actions.PdfNamedAction.b("",18));
		GetGdiGraphics().RotateTransform(angle,order);
		// The canvas rotates by the angle alone; the order argument reaches only the GDI Graphics.
		GetCanvas().RotateTransform(angle);
	}

	public GraphicsState SaveGraphicsState()
	{
		GetCanvas().asyb(LanvoDex.Actions.PdfNamedAction.b("",9));
		ResetState();
		MarkTransformDirty();
		sp::PdfGraphicsState pdfState=GetCanvas().Save();
		GraphicsState state=GetGdiGraphics().Save();
		// The GDI state token is the key, so RestoreGraphicsState can find the matching PDF state
		// from the token the caller gets back.
		savedStates[state]=pdfState;
		return state;
	}

	public void RestoreGraphicsState(GraphicsState state)
	{
		GetCanvas().asyb(LanvoDex.Actions.PdfNamedAction.b("",13));
		// The as cast gives null when the stored value isn't a PdfGraphicsState, and then only the
		// GDI side is restored.
		sp::PdfGraphicsState pdfState=savedStates[state] as sp::PdfGraphicsState;
		if(pdfState!=null)
		{
			GetCanvas().Restore(pdfState);
		}
		GetGdiGraphics().Restore(state);
		clipDirty=true;
		graphicsReset=true;
		// With stateDirty set, the next SyncState clears the flags and skips its canvas Restore
		// instead of popping a level.
		isContextDirty=false;
		stateDirty=true;
	}

	public void ScaleTransform2(float sx,float sy,MatrixOrder order)
	{
		GetCanvas().asyb(LanvoDex.Actions.PdfNamedAction.b("",6));
		GetGdiGraphics().ScaleTransform(sx,sy,order);
		GetCanvas().ScaleTransform(sx,sy);
	}

	public void SetClip4(GraphicsPath path,CombineMode mode)
	{
		GetGdiGraphics().SetClip(path,mode);
		MarkClipDirty();
	}

	public void SetClip3(RectangleF rect,CombineMode mode)
	{
		ms::Region clip=GetGdiGraphics().Clip.Clone();
		try
		{
			// clipIsVisible ends up true only when the rectangle and the current clip bounds are
			// both non-empty and the rectangle lies outside the current clip; ApplyClip uses it to
			// emit an empty clip.
			bool visible=clip.IsVisible(rect,GetGdiGraphics());
			RectangleF clipBounds=GetGdiGraphics().ClipBounds;
			if(visible || clipBounds.IsEmpty || rect.IsEmpty)
			{
				clipIsVisible=false;
			}
			else
			{
				clipIsVisible=true;
			}
		}
		finally
		{
			// The clip is a clone, so it is disposed here whether or not the visibility test
			// throws.
			if(clip!=null)	((IDisposable)clip).Dispose();
		}
		GetGdiGraphics().SetClip(rect,mode);
		UpdateClipRectangle(rect);
		MarkClipDirty();
	}

	public void SetClip2(Region region,CombineMode mode)
	{
		GetGdiGraphics().SetClip(region,mode);
		MarkClipDirty();
	}

	public void ExcludeClip3(ms::Rectangle rect)
	{
		GetGdiGraphics().ExcludeClip(rect);
		MarkClipDirty();
	}

	public void ExcludeClip2(Region region)
	{
		GetGdiGraphics().ExcludeClip(region);
		MarkClipDirty();
	}

	public void IntersectClip3(RectangleF rect)
	{
		GetGdiGraphics().IntersectClip(rect);
		MarkClipDirty();
	}

	public void IntersectClip2(ms::Region region)
	{
		GetGdiGraphics().IntersectClip(region);
		MarkClipDirty();
	}

	public void TransformPoints2(CoordinateSpace destSpace,CoordinateSpace srcSpace,PointF[] points)
	{
		GetGdiGraphics().TransformPoints(destSpace,srcSpace,points);
	}

	public void SetRenderingOrigin(Point origin)
	{
		GetCanvas().asyb(LanvoDex.Actions.PdfNamedAction.b("",13));
		GetGdiGraphics().RenderingOrigin=origin;
		// The canvas moves by the negated origin, so origin (10,20) becomes a translation of
		// (-10,-20).
		GetCanvas().TranslateTransform(-origin.X,-origin.Y);
		SyncState();
	}

	public void SetTransform(Matrix matrix)
	{
		if(matrix!=null)
		{
			GetCanvas().asyb(LanvoDex.Actions.PdfNamedAction.b("",5));
			ResetState();
			ApplyTransform(matrix);
		}
		else
		{
			throw new ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("",5));
		}
	}

	public void TranslateTransform2(float dx,float dy,MatrixOrder order)
	{
		GetCanvas().asyb(LanvoDex.Actions.PdfNamedAction.b("",16));
		// Only the GDI call is guarded; the canvas is translated either way.
		if(GetGdiGraphics()!=null)
		{
			GetGdiGraphics().TranslateTransform(dx,dy,order);
		}
		GetCanvas().TranslateTransform(dx,dy);
	}

	public void Initialize()
	{
		// The 1x1 bitmap only backs a Graphics object used for transform and clip bookkeeping.
		gdiGraphics=System.Drawing.Graphics.FromImage(new Bitmap(1,1));
		GetCanvas().asyb(LanvoDex.Actions.PdfNamedAction.b("",5));
		savedState=GetCanvas().Save();
		// The page transform is applied here only if SetPageTransform ran before Initialize.
		if(pageTransform!=null)
		{
			GetCanvas().asya(pageTransform);
		}
	}

	public void ReleaseGraphics()
	{
		if(savedState!=null)
		{
			GetCanvas().asyb(LanvoDex.Actions.PdfNamedAction.b("",7));
			GetCanvas().Restore(savedState);
		}
		if(gdiGraphics!=null)
		{
			gdiGraphics.Dispose();
		}
	}

	public void HandleError(Exception error)
	{
		// The exception itself is not used; the handler only restores the canvas and disposes the
		// GDI Graphics.
		ReleaseGraphics();
	}

	public void Dispose()
	{
		pdfCanvas=null;
		graphicsReset=true;
		if(gdiGraphics!=null)
		{
			gdiGraphics.Dispose();
		}
		gdiGraphics=null;
		if(fontNames!=null)
		{
			fontNames=null;
		}
		if(registryKey!=null)
		{
			registryKey.Close();
		}
		if(fontCache!=null)
		{
			fontCache.Clear();
			fontCache=null;
		}
		if(pageTransform!=null)
		{
			pageTransform.Dispose();
			pageTransform=null;
		}
	}

	internal void SetPageTransform(System.Drawing.PointF offset,SizeF size)
	{
		// Each call replaces the page transform; an empty size or a zero offset is skipped, and
		// the offset Y is negated.
		pageTransform=new PageTransform();
		if(!size.IsEmpty)
		{
			pageTransform.zvg(size);
		}
		if(!offset.IsEmpty)
		{
			pageTransform.zvf(offset.X,-offset.Y);
		}
	}

	internal void SetCanvasBounds(RectangleF bounds)
	{
		pdfCanvas.asxv(bounds);
	}

	#endregion

	#region Private Methods

	/// <summary>
	/// Keeps one saved canvas level: when no flag is dirty, the previous save is popped before a
	/// new one is pushed; otherwise the flags are cleared and only the new save happens.
	/// </summary>
	private void SyncState()
	{
		ResetState();
		GetCanvas().asyb(LanvoDex.Actions.PdfNamedAction.b("",8));
		if(isContextDirty || stateDirty)
		{
			isContextDirty=false;
			stateDirty=false;
		}
		else
		{
			GetCanvas().Restore();
		}
		GetCanvas().Save();
	}

	private void MarkClipDirty()
	{
		clipDirty=true;
	}

	private void ApplyClip()
	{
		GraphicsPath clipPath=GetClipPath();
		if(clipPath!=null)
		{
			System.Drawing.PointF[] points=clipPath.PathPoints;
			byte[] types=clipPath.PathTypes;
			sp::PdfFillMode fillMode=GetFillMode(clipPath);
			sp::PdfPath pdfPath=new sp::PdfPath(points,types);
			GetCanvas().SetClip(pdfPath,fillMode);
			return;
		}
		// A degenerate four-point rectangle at the origin gives a zero-area clip, so later drawing
		// produces nothing visible.
		if(clipIsVisible && GetGdiGraphics().IsVisibleClipEmpty)
		{
			System.Drawing.PointF[] emptyPoints=new System.Drawing.PointF[]{new System.Drawing.PointF(0,0),new System.Drawing.PointF(0,0),new System.Drawing.PointF(0,0),new System.Drawing.PointF(0,0)};
			byte[] emptyTypes=new byte[]{(byte)PathPointType.Start,(byte)PathPointType.Line,(byte)PathPointType.Line,(byte)(PathPointType.Line|PathPointType.CloseSubpath)};
			sp::PdfPath emptyPath=new sp::PdfPath(emptyPoints,emptyTypes);
			GetCanvas().SetClip(emptyPath,sp::PdfFillMode.Winding);
		}
	}

	private sp::PdfFillMode GetFillMode(GraphicsPath path)
	{
		if(path==null)
		{
			throw new ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("",14));
		}
		// Every GDI fill mode other than Winding maps to Alternate.
		if(path.FillMode==FillMode.Winding)
		{
			return sp::PdfFillMode.Winding;
		}
		return sp::PdfFillMode.Alternate;
	}

	private System.Drawing.Drawing2D.GraphicsPath GetClipPath()
	{
		System.Drawing.Drawing2D.GraphicsPath clipPath=null;
		ms::Region clip=GetGdiGraphics().Clip;
		// Only the bounding rectangle of the clip is used, so a non-rectangular clip widens to its
		// bounds; an empty or infinite clip returns null.
		if(!clip.IsEmpty(GetGdiGraphics()) && !clip.IsInfinite(GetGdiGraphics()))
		{
			clipPath=new System.Drawing.Drawing2D.GraphicsPath(System.Drawing.Drawing2D.FillMode.Winding);
			RectangleF bounds=clip.GetBounds(GetGdiGraphics());
			clipPath.AddRectangle(bounds);
		}
		return clipPath;
	}

	#endregion
}
