/*
 * Holds the drawing state for one render layer: the transformation matrix, stroke settings,
 * paints, color spaces, opacities, blend mode, rendering intent and an IColorSpaceInfo stored as
 * the font. Most values are plain fields behind get/set method pairs. The matrix, the IPathBuilder
 * and the spr᷹ object are instead created lazily by RenderObjectFactory for this layer's kind on
 * first read. IGraphicsState members are implemented explicitly and forward to the public methods.
 * Clone builds a new layer of the same kind and copies the settings into it.
 */
using System;
using LanvoDex.General.Render.ViewLayer.Entities;
using LanvoDex.General.Render.ViewLayer.IndependentLayer;

internal class GraphicsStateLayer : ViewLayer2, IGraphicsState
{
	private AffineMatrix2 affineMatrix;

	private RenderingIntents renderingIntent;

	/// <summary>
	/// Starts at 1, and opacity and fillOpacity also start at 1; a fresh layer has these values
	/// without any setter being called.
	/// </summary>
	private float lineWidth = 1f;

	private double flatness;

	private LineCap lineCap;

	private LineJoin lineJoin;

	private float[] dashPattern;

	private float miterLimit = 10f;

	private bool stroking;

	private IPathBuilder transform;

	private spr᷹ matrix;


	private IByteProperty fillPaint;

	private IByteProperty strokePaint;

	private IColorSpace fillColorSpace;

	private IColorSpace strokeColorSpace;

	private float opacity = 1f;

	private float fillOpacity = 1f;

	private BlendModes blendMode;

	private IColorSpaceInfo font;


	public GraphicsStateLayer(LanvoDex.General.Render.ViewLayer.LayerType A_0)
		: base(A_0)
	{
	}

	public override object Clone()
	{
		GraphicsStateLayer obj = new GraphicsStateLayer(base.GetKind());
		// Reading through Resources() rather than the field forces the lazy matrix to exist, so
		// the copy always gets its own cloned matrix even if this layer never created one.
		obj.affineMatrix = this.Resources().Clone();
		obj.flatness = this.FlatnessTolerance();
		obj.lineCap = this.LineCapStyle();
		// Only the array reference is copied, so the original and the clone share one dash array.
		obj.dashPattern = this.DashPattern();
		obj.lineJoin = this.LineJoinStyle();
		obj.miterLimit = this.MiterLimit();
		obj.stroking = this.Stroking();
		obj.lineWidth = this.LineWidth();
		obj.renderingIntent = this.Clip();
		// Like the matrix, Transform() creates the path builder first if needed, so Clone() is
		// never called on null here.
		obj.transform = this.Transform().Clone();
		// Paints are never created lazily and may be null; a null paint stays null in the copy.
		if (this.FillPaint() != null)
		{
			obj.fillPaint = this.FillPaint().Clone();
		}
		if (this.StrokePaint() != null)
		{
			obj.strokePaint = this.StrokePaint().Clone();
		}
		// Color spaces and the font object are passed by reference, not cloned, so both layers
		// point to the same instances.
		obj.fillColorSpace = this.FillColorSpace();
		obj.strokeColorSpace = this.StrokeColorSpace();
		obj.fillOpacity = this.FillOpacity();
		obj.opacity = this.Opacity();
		obj.blendMode = this.IsEmpty();
		obj.Font(this.Font());
		return obj;
	}

	object ICloneable.Clone()
	{
		return this.Clone();
	}

	/// <summary>
	/// Holds nothing to release; the explicit IDisposable.Dispose below forwards here, so both call
	/// paths run this same empty body.
	/// </summary>
	public override void Dispose()
	{
	}

	void IDisposable.Dispose()
	{
		this.Dispose();
	}

	/// <summary>
	/// Goes through Resources(), so callers using the interface also trigger lazy creation of the
	/// matrix.
	/// </summary>
	AffineMatrix2 IGraphicsState.Clip()
	{
		return this.Resources();
	}

	public AffineMatrix2 Resources()
	{
		// Created once per instance with the layer kind given to the constructor; later calls
		// return the same object.
		if (this.affineMatrix == null)
		{
			this.affineMatrix = RenderObjectFactory.CreateMatrix(base.GetKind());
		}
		return this.affineMatrix;
	}

	RenderingIntents IGraphicsState.RenderingIntent()
	{
		return this.Clip();
	}

	public RenderingIntents Clip()
	{
		return this.renderingIntent;
	}

	public void RenderingIntent(RenderingIntents A_0)
	{
		this.renderingIntent = A_0;
	}

	BlendModes IGraphicsState.BlendMode()
	{
		return this.IsEmpty();
	}

	public BlendModes IsEmpty()
	{
		return this.blendMode;
	}

	public void BlendMode(BlendModes A_0)
	{
		this.blendMode = A_0;
	}

	public double FlatnessTolerance()
	{
		return this.flatness;
	}

	public void Flatness(double A_0)
	{
		this.flatness = A_0;
	}

	void IGraphicsState.FlatnessTolerance(double A_0)
	{
		this.Flatness(A_0);
	}

	public LineCap LineCapStyle()
	{
		return this.lineCap;
	}

	public void LineCapStyle(LineCap A_0)
	{
		this.lineCap = A_0;
	}

	public LineJoin LineJoinStyle()
	{
		return this.lineJoin;
	}

	public void LineJoinStyle(LineJoin A_0)
	{
		this.lineJoin = A_0;
	}

	public float[] DashPattern()
	{
		return this.dashPattern;
	}

	public void DashPattern(float[] A_0)
	{
		this.dashPattern = A_0;
	}

	public float LineWidth()
	{
		return this.lineWidth;
	}

	public void MiterLimit(float A_0)
	{
		this.lineWidth = A_0;
	}

	void IGraphicsState.LineWidth(float A_0)
	{
		this.MiterLimit(A_0);
	}

	public float MiterLimit()
	{
		return this.miterLimit;
	}

	/// <summary>
	/// Stores the miter limit, which starts at 10.
	/// </summary>
	public void LineWidth3(float A_0)
	{
		this.miterLimit = A_0;
	}

	void IGraphicsState.MiterLimit(float A_0)
	{
		this.LineWidth3(A_0);
	}

	public bool Stroking()
	{
		return this.stroking;
	}

	public void Stroking(bool A_0)
	{
		this.stroking = A_0;
	}

	public float Opacity()
	{
		return this.opacity;
	}

	public void FillOpacity(float A_0)
	{
		this.opacity = A_0;
	}

	void IGraphicsState.Opacity(float A_0)
	{
		this.FillOpacity(A_0);
	}

	public float FillOpacity()
	{
		return this.fillOpacity;
	}

	public void LineWidth(float A_0)
	{
		this.fillOpacity = A_0;
	}

	void IGraphicsState.FillOpacity(float A_0)
	{
		this.LineWidth(A_0);
	}

	public IPathBuilder Transform()
	{
		if (this.transform == null)
		{
			// Same lazy pattern as Resources(): built from the layer kind on first read and then
			// cached.
			this.transform = RenderObjectFactory.LayoutGlyphs(base.GetKind());
		}
		return this.transform;
	}

	public spr᷹ Matrix()
	{
		if (this.matrix == null)
		{
			this.matrix = RenderObjectFactory.CreatePath(base.GetKind());
		}
		return this.matrix;
	}

	/// <summary>
	/// Passing null is accepted, and the next Matrix() read will then create a fresh object through
	/// RenderObjectFactory.CreatePath.
	/// </summary>
	public void Matrix(spr᷹ A_0)
	{
		this.matrix = A_0;
	}

	/// <summary>
	/// Returns null until a paint is set, since nothing creates one lazily.
	/// </summary>
	public IByteProperty FillPaint()
	{
		return this.fillPaint;
	}

	public void FillPaint(IByteProperty A_0)
	{
		this.fillPaint = A_0;
	}

	public IByteProperty StrokePaint()
	{
		return this.strokePaint;
	}

	public void StrokePaint(IByteProperty A_0)
	{
		this.strokePaint = A_0;
	}

	public IColorSpace FillColorSpace()
	{
		return this.fillColorSpace;
	}

	public void StrokeColorSpace(IColorSpace A_0)
	{
		this.fillColorSpace = A_0;
	}

	void IGraphicsState.FillColorSpace(IColorSpace A_0)
	{
		this.StrokeColorSpace(A_0);
	}

	public IColorSpace StrokeColorSpace()
	{
		return this.strokeColorSpace;
	}

	public void FillColorSpace(IColorSpace A_0)
	{
		this.strokeColorSpace = A_0;
	}

	void IGraphicsState.StrokeColorSpace(IColorSpace A_0)
	{
		this.FillColorSpace(A_0);
	}

	public IColorSpaceInfo Font()
	{
		return this.font;
	}

	public void Font(IColorSpaceInfo A_0)
	{
		this.font = A_0;
	}
}
