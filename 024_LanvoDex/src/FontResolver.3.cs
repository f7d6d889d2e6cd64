using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using LanvoDex.Graphics;
using LanvoDex.Actions;
using System.Collections;
using Microsoft.Win32;
using System.Drawing.Imaging;

internal partial class FontResolver: IDisposable 
{
	# region Vars

	private PdfCanvas canvas = null;
	private System.Drawing.Graphics gdiGraphics = null;
	private BrushMatrix pathTransform = null;
	private bool clipDirty = false;
	private PdfGraphicsState savedState = null;
	private bool hasSavedState = false;
	private Microsoft.Win32.RegistryKey registryKey = null;
	private String[] names = null;
	private bool clipEmpty = false;
	private bool isFlushing = false;
	private System.Collections.Hashtable savedStates = null;
	private bool clipChanged = false;
	private System.Collections.Hashtable cache = null;

	# endregion
	# region Methods

	/// <summary>
	/// This method fills the interior of path.
	/// </summary>
	/// <param name="A_0">System.Drawing.Brush that determines the characteristics of the fill.</param>
	/// <param name="A_1">
	///		System.Drawing.GraphicsPath that specifies the path to fill.
	/// </param>
	public void FillPath(Brush A_0, GraphicsPath A_1)
	{
		if (A_0 == null) throw new ArgumentNullException(PdfNamedAction.GetString("", 16));
		if (A_1 == null) throw new ArgumentNullException(PdfNamedAction.GetString("", 16));
		this.FlushPending();
		PdfBrush pdfBrush = this.ConvertBrush(A_0);
		PdfPath path = new PdfPath(A_1.PathPoints, A_1.PathTypes);
		if (A_0 is TextureBrush && pdfBrush is PdfTilingBrush)
		{
			TextureBrush tb = A_0 as TextureBrush;
			RectangleF bounds = path.GetBounds();
			// Translates and scales the matrix.
			Matrix clone = GetCanvas().Matrix.ToMatrix().Clone();
			float offH = tb.Image.Height * tb.Transform.Elements[3];
			switch(tb.WrapMode)
			{
                case WrapMode.TileFlipX:
                    clone.Translate(tb.Transform.OffsetX, -(tb.Transform.OffsetY + offH));
                    break;

                case WrapMode.TileFlipY:
                    clone.Translate(tb.Transform.OffsetX, -tb.Transform.OffsetY - 2 * offH);
                    break;

                case WrapMode.TileFlipXY:
                    clone.Translate(tb.Transform.OffsetX, -tb.Transform.OffsetY - 2 * offH);
                    break;

                case WrapMode.Tile:
                case WrapMode.Clamp:
                    clone.Translate(tb.Transform.OffsetX, -tb.Transform.OffsetY - offH);
                    break;
			}
			clone.Scale(tb.Transform.Elements[0], tb.Transform.Elements[3]);
			(pdfBrush as PdfTilingBrush).SetMatrix(clone);
		}
		GetCanvas().DrawPath(pdfBrush, path);	
		this.ResetState();
	}

	/// <summary>
	/// Fills the interior of a pie section defined by an ellipse and two radial lines.
	/// </summary>
	/// <param name="A_0">System.Drawing.Brush that determines the characteristics of the fill.</param>
	/// <param name="A_1">
	///		The x,y coordinate of the upper left corner of the rectangle that defines the ellipse 
	///		from which the pie section comes.
	/// </param>
	/// <param name="A_2">
	///		The x,y coordinate of the upper left corner of the rectangle that defines the ellipse 
	///		from which the pie section comes.
	/// </param>
	/// <param name="A_3">The width of the ellipse that defines the pie section.</param>
	/// <param name="A_4">The height of the ellipse that defines the pie section.</param>
	/// <param name="A_5">The angle, measured in degrees clockwise from the x-axis, that defines the start of the pie section.</param>
	/// <param name="A_6">The angle measured in degrees clockwise from the A_5 parameter that defines the end of the pie section.</param>
	public void FillPie(Brush A_0, float A_1, float A_2, float A_3, float A_4, float A_5, float A_6)
	{
		if (A_0 == null) throw new ArgumentNullException(PdfNamedAction.GetString("", 10));
		this.FlushPending();
		// Creates rectangle.
		System.Drawing.RectangleF rect = new RectangleF(A_1, A_2, A_3, A_4);
		PdfBrush pdfBrush = this.ConvertBrush(A_0);
		// Draws pie section.
		GetCanvas().DrawPie(pdfBrush, rect, A_5, A_6);
		this.ResetState();
	}

	/// <summary>
	/// This method fills the interior of a polygon.
	/// </summary>
	/// <param name="A_0">System.Drawing.Brush that determines the characteristics of the fill.</param>
	/// <param name="A_1">The points of the polygon.</param>
	public void FillPolygon(Brush A_0, PointF[] A_1)
	{
		if (A_0 == null) throw new ArgumentNullException(PdfNamedAction.GetString("", 5));
		if (A_1 == null) throw new ArgumentNullException(PdfNamedAction.GetString("", 5));
		this.FlushPending();
		PdfBrush pdfBrush = this.ConvertBrush(A_0);
		GetCanvas().DrawPolygon(pdfBrush, A_1);
		this.ResetState();
	}

	/// <summary>
	/// This method fills the interiors of a series of rectangles with a Brush.
	/// </summary>
	/// <param name="A_0">
	///		System.Drawing.Brush that determines the characteristics of the fill.
	/// </param>
	/// <param name="A_1">System.Drawing.RectangleF that represent the rectangles to be filled.</param>
	public void FillRectangles(Brush A_0, System.Drawing.RectangleF[] A_1)
	{
		if (A_0 == null) throw new ArgumentNullException(PdfNamedAction.GetString("", 13));
		if (A_1 == null) throw new ArgumentNullException(PdfNamedAction.GetString("", 13));
		this.FlushPending();
		PdfBrush pdfBrush = this.ConvertBrush(A_0);
		for (int i = 0; i < A_1.Length; i++)
		{
			RectangleF rf = A_1[i];
			GetCanvas().DrawRectangle(pdfBrush, rf);
		}
		this.ResetState();
	}

	/// <summary>
	/// This methodfills the interior of a region.
	/// </summary>
	/// <param name="A_0">
	///		System.Drawing.Brush that determines the characteristics of the fill.
	/// </param>
	/// <param name="A_1">System.Drawing.Region that defines the area to be filled.</param>
	public void FillRegion(Brush A_0, Region A_1)
	{
		if (A_0 == null) throw new ArgumentNullException(PdfNamedAction.GetString("", 15));
		if (A_1 == null) throw new ArgumentNullException(PdfNamedAction.GetString("", 15));
		this.FlushPending();
		Matrix transform = GetGraphics().Transform;
		RectangleF[] rfs = A_1.GetRegionScans(transform);
		this.FillRectangles(A_0, rfs);
		this.ResetState();
	}

	/// <summary>
	/// This method multiplies the world transformation matrix its own matrix.
	/// </summary>
	/// <param name="A_0">System.Drawing.Drawing2D.Matrix that multiplies the world transformation.</param>
	/// <param name="A_1">MatrixOrder that specifies in what order to multiply the two matrices.</param>
	public void MultiplyTransform2(Matrix A_0, MatrixOrder A_1)
	{
		if (A_0 == null) throw new ArgumentNullException(PdfNamedAction.GetString("", 16));
		GetGraphics().MultiplyTransform(A_0, A_1);
		GetCanvas().MarkOperation(PdfNamedAction.GetString("", 16));
		BrushMatrix transform = this.CreateFlippedMatrix(A_0);
		GetCanvas().ConcatenateMatrix(transform);
	}

	/// <summary>
	///	 This method offsets the origin (0,0) with the given amounts.
	/// </summary>
	/// <param name="A_0">Amount to translate clipping region along the x-axis. </param>
	/// <param name="A_1">Amount to translate clipping region along the y-axis. </param>
	public void TranslateClip2(float A_0, float A_1)
	{
		GetGraphics().TranslateClip(A_0, A_1);
		clipDirty = true;
	}

	/// <summary>
	/// This method resets the clippings.
	/// </summary>
	public void ResetClip2()
	{
		GetGraphics().ResetClip();
	}

	/// <summary>
	/// This method posts a reset of the world transformation matrix.
	/// </summary>
	public void ResetTransform2()
	{
		GetCanvas().MarkOperation(PdfNamedAction.GetString("", 6));
		this.ClearState();
		this.SyncTransformState();
		GetGraphics().ResetTransform();
	}

	/// <summary>
	/// This method posts a left-multiply rotation operation to the page's
	/// geometry transformation.
	/// </summary>
	/// <param name="A_0">Angle, in degrees, of in the rotation.</param>
	/// <param name="A_1">
	///		MatrixOrder that detemines the order in which to append the rotation.
	/// </param>
	public void RotateTransform2(float A_0, MatrixOrder A_1)
	{
		GetCanvas().MarkOperation(PdfNamedAction.GetString("", 18));
		GetGraphics().RotateTransform(A_0, A_1);
		GetCanvas().RotateTransform(A_0);
	}

	/// <summary>
	/// This method saves the graphics state.
	/// </summary>
	/// <returns>The state of this context.</returns>
	public GraphicsState SaveState()
	{
		GetCanvas().MarkOperation(PdfNamedAction.GetString("", 6));
		this.ClearState();
		this.Dispose3();
		PdfGraphicsState pdfState = GetCanvas().Save();
		GraphicsState nativeState = GetGraphics().Save();
		savedStates[nativeState] = pdfState;
		return nativeState;
	}

	/// <summary>
	/// This method restores the graphics state.
	/// </summary>
	/// <param name="A_0">The state to restore.</param>
	public void RestoreState(GraphicsState A_0)
	{
		GetCanvas().MarkOperation(PdfNamedAction.GetString("", 15));
		PdfGraphicsState pdfState = savedStates[A_0] as PdfGraphicsState;
		if (pdfState != null) GetCanvas().Restore(pdfState);
		GetGraphics().Restore(A_0);
		clipDirty = true;
		isFlushing = true;
		clipChanged = false;
		hasSavedState = true;
	}

	/// <summary>
	/// This method posts a left-multiply scaling operation to the transformation.
	/// </summary>
	/// <param name="A_0">Scale factor in the x direction.</param>
	/// <param name="A_1">Scale factor in the y direction.</param>
	/// <param name="A_2">Specifies the order in which to append the scale operation.</param>
	public void ScaleTransform2(float A_0, float A_1, MatrixOrder A_2)
	{
		GetCanvas().MarkOperation(PdfNamedAction.GetString("", 4));
		GetGraphics().ScaleTransform(A_0, A_1, A_2);
	    GetCanvas().ScaleTransform(A_0, A_1);
	}

	/// <summary>
	/// This method replaces the Clip framework element's clipping by combining it with a path.
	/// </summary>
	/// <param name="A_0">
	/// System.Drawing.GraphicsPath that represent the path to combine with this.Clip.
	/// </param>
	/// <param name="A_1">
	/// CombineMode that specifies how the new path will combine with this.Clip.
	/// </param>
	public void SetClipPath(GraphicsPath A_0, CombineMode A_1)
	{
		GetGraphics().SetClip(A_0, A_1);
		MarkClipDirty();
	}

	/// <summary>
	/// This method replaces the Clip framework element's clipping by combining it with a Rectangle.
	/// </summary>
	/// <param name="A_0">The Rectangle to combine with this.Clip.</param>
	/// <param name="A_1">
	/// CombineMode that specifies how the new Rectangle will combine with this.Clip.
	/// </param>
	public void SetClipRect(RectangleF A_0, CombineMode A_1)
	{
		Region pdfRegion = GetGraphics().Clip.Clone();
		try
		{
			bool insideRect = pdfRegion.IsVisible(A_0, GetGraphics());
			RectangleF clipBounds = GetGraphics().ClipBounds;
			if ((!insideRect) && (!clipBounds.IsEmpty) && (!A_0.IsEmpty))
				clipEmpty = true;
			else
				clipEmpty = false;
		}
		finally
		{
			if (pdfRegion != null)
				pdfRegion.Dispose();
		}
		GetGraphics().SetClip(A_0, A_1);
		RecordClipRect(A_0);
		MarkClipDirty();
	}

	/// <summary>
	/// This method replaces the Clip framework element's clipping by combining it with a Region.
	/// </summary>
	/// <param name="A_0">
	///	 The Region to combine with this.Clip.
	/// </param>
	/// <param name="A_1">
	///		CombineMode that specifies how the new Region will combine with this.Clip.
	/// </param>
	public void SetClipRegion(Region A_0, CombineMode A_1)
	{
		GetGraphics().SetClip(A_0, A_1);
		MarkClipDirty();
	}

	/// <summary>
	/// This method updates the clipping region of this Graphics object
	/// to exclude the area specified by A_0.
	/// </summary>
	/// <param name="A_0">
	///		This.Clip.Rectangle that specifies the rectangle on clip with this.Clip.
	/// </param>
	public void ExcludeClipRect(System.Drawing.Rectangle A_0)
	{
		GetGraphics().ExcludeClip(A_0);
		MarkClipDirty();
	}

	/// <summary>
	/// This method updates the clipping region of this Graphics object
	/// to exclude the area specified by A_0.
	/// </summary>
	/// <param name="A_0">
	///		Region that specifies the area on clip with this.Clip.
	/// </param>
	public void ExcludeClipRegion(Region A_0)
	{
		GetGraphics().ExcludeClip(A_0);
		MarkClipDirty();
	}

	/// <summary>
	/// This method updates the clipping region of a Graphics object so that drawing is 
	/// limited to the region that would result from the intersection of one rectangle.
	/// </summary>
	/// <param name="A_0">Rectangle structure from which to take the clipping region.</param>
	public void IntersectClipRect(RectangleF A_0)
	{
		GetGraphics().IntersectClip(A_0);
		MarkClipDirty();
	}

	/// <summary>
	/// This method updates the clipping region of this Graphics object
	/// so that drawing is limited to the intersection of the current clipping region
	/// and the specified Region.
	/// </summary>
	/// <param name="A_0">Region to intersect with the current clipping region.</param>
	public void IntersectClipRegion(Region A_0)
	{
		GetGraphics().IntersectClip(A_0);
		MarkClipDirty();
	}

	/// <summary>
	/// This method transforms an array of points from one coordinate space to another.
	/// </summary>
	/// <param name="A_0">Element of CoordinateSpace from which to transform.</param>
	/// <param name="A_1">Element of CoordinateSpace to which to transform.</param>
	/// <param name="A_2">System.Drawing.PointF array of points to transform.</param>
	public void TransformPoints2(CoordinateSpace A_0, CoordinateSpace A_1, PointF[] A_2)
	{
		GetGraphics().TransformPoints(A_0, A_1, A_2);
	}

	/// <summary>
	///	 This method translates the rendering origin.
	/// </summary>
	/// <param name="A_0">Amount to translate on x and y axis.</param>
	public void SetRenderingOrigin(Point A_0)
	{
		GetGraphics().RenderingOrigin = A_0;
		GetCanvas().MarkOperation(PdfNamedAction.GetString("", 13));
		GetCanvas().TranslateTransform(-A_0.X, -A_0.Y);
		this.SyncTransformState();
	}

	/// <summary>
	///	 This method posts a post-multiplication of the page's geometry transformation 
	///	 by the specified Matrix converting page space coordinates to the coordinate system of the visual.
	/// </summary>
	/// <param name="A_0">Matrix to be appended to the page's geometry transformation.</param>
	public void ApplyTransform(Matrix A_0)
	{
		if (A_0 == null) throw new ArgumentNullException(PdfNamedAction.GetString("", 11));
		GetCanvas().MarkOperation(PdfNamedAction.GetString("", 11));
		ClearState();
		AppendTransform(A_0);
	}

	/// <summary>
	///	 This method applies the specified pan and zoom transformations to the act 
	///	 of adding succesive transformations. This method does not overwrite previous transformation.
	/// </summary>
	/// <param name="A_0">The x component of the translation.</param>
	/// <param name="A_1">The y component of the translation.</param>
	/// <param name="A_2">The specifies the order in which the transform is applied.</param>
	public void TranslateTransform2(float A_0, float A_1, MatrixOrder A_2)
	{
		GetCanvas().MarkOperation(PdfNamedAction.GetString("", 7));
		if (GetGraphics() != null) GetGraphics().TranslateTransform(A_0, A_1, A_2);
		GetCanvas().TranslateTransform(A_0, A_1);
	}

	/// <summary>
	/// This method initializes the graphics state.
	/// </summary>
	public void Initialize()
	{
		gdiGraphics = System.Drawing.Graphics.FromImage(new Bitmap(1, 1));
		GetCanvas().MarkOperation(PdfNamedAction.GetString("", 18));
		savedState = GetCanvas().Save();
		if (pathTransform != null) GetCanvas().ConcatenateMatrix(pathTransform);
	}

	/// <summary>
	/// This method releases all resources.
	/// </summary>
	public void ReleaseGraphics()
	{
		if (savedState != null)
		{
			GetCanvas().MarkOperation(PdfNamedAction.GetString("", 4));
			GetCanvas().Restore(savedState);
		}
		if (gdiGraphics != null) gdiGraphics.Dispose();
	}

	/// <summary>
	/// This method releases all resources used by this Graphics.
	/// </summary>
	/// <param name="A_0">Exception that is being thrown.</param>
	public void HandleError(Exception A_0)
	{
		this.ReleaseGraphics();
	}

	/// <summary>
	/// This method releases all resources used by this Graphics.
	/// </summary>
	public void Dispose()
	{
		canvas = null;
		isFlushing = true;
		if (gdiGraphics != null) gdiGraphics.Dispose();
		gdiGraphics = null;
		names = null;
		if (registryKey != null) registryKey.Close();
		if (cache != null)
		{
			cache.Clear();
			cache = null;
		}
		if (pathTransform != null)
		{
			pathTransform.Dispose();
			pathTransform = null;
		}
	}

	internal void InitPathTransform(PointF A_0, SizeF A_1)
	{
		pathTransform = new BrushMatrix();
		if (!A_1.IsEmpty)
		{
			pathTransform.Scale(A_1);
		}
		if (!A_0.IsEmpty)
		{
			pathTransform.Translate(A_0.X, -A_0.Y);
		}
	}

	internal void ClipCanvas(RectangleF A_0)
	{
		canvas.SetClip(A_0);
	}

	# endregion
	# region private methods

	private void SyncTransformState()
	{
		ClearState();
		GetCanvas().MarkOperation(PdfNamedAction.GetString("", 4));
		if (clipChanged || hasSavedState)
		{
			clipChanged = false;
			hasSavedState = false;
		}
		else
		{
			GetCanvas().Restore();
		}
		GetCanvas().Save();
	}

	private void MarkClipDirty()
	{
		clipDirty = true;
	}

	private void ApplyClip()
	{
		GraphicsPath clip = this.GetClipPath();
		if (clip != null)
		{
			PointF[] ps = clip.PathPoints;
			byte[] bs = clip.PathTypes;
			PdfFillMode fm = this.ToFillMode(clip);
			PdfPath path = new PdfPath(ps, bs);
			GetCanvas().SetClip(path, fm);
		}
		else if (clipEmpty && GetGraphics().IsVisibleClipEmpty)
		{
			PointF[] ps = {
	          new PointF(0,0), new PointF(0,0), new PointF(0,0), new PointF(0,0)
			  };
			byte[] bs = { (byte)PathPointType.Start, (byte)PathPointType.Line, 
							 (byte)PathPointType.Line, (byte)(PathPointType.Line | PathPointType.CloseSubpath) };
			PdfPath pdfPath = new PdfPath(ps, bs);
			GetCanvas().SetClip(pdfPath, PdfFillMode.Winding);
		}
	}

	private PdfFillMode ToFillMode(GraphicsPath A_0)
	{
		if (A_0 == null) throw new ArgumentNullException(PdfNamedAction.GetString("", 18));
		return ((A_0.FillMode == FillMode.Winding)) ? PdfFillMode.Winding : PdfFillMode.Alternate;
	}

	private GraphicsPath GetClipPath()
	{
		GraphicsPath clip = null;
		System.Drawing.Region pdfRegion = GetGraphics().Clip;
		if (!pdfRegion.IsEmpty(GetGraphics()))
		{
			if (((!pdfRegion.IsInfinite(GetGraphics()))))
			{
				clip = new GraphicsPath(FillMode.Winding);
				RectangleF pdfRect = pdfRegion.GetBounds(GetGraphics());
				clip.AddRectangle(pdfRect);
			}
		}
		return clip;
	}

	# endregion
}
