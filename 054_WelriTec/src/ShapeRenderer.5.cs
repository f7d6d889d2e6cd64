/*
 * Holds the rendering state for one picture shape: its sizes, two ImageLayout geometries, path
 * segments and points, and drawing objects that are built on first request and then cached.
 * GetFillPath builds a GraphicsPath2 that carries the stroke pen and fill brush and adds it to the
 * context. GetOutlinePath adds a ClipRegion inside that fill path, so asking for the outline also
 * builds the fill path. ResetRenderState and ResetPaintState clear different subsets of the cache,
 * and the fill brush and shape fill survive both resets.
 */
using System.Drawing;
using System.Drawing.Drawing2D;
using FillType = WelriTec.Fields.Shape.FillType;
using LineDashing = WelriTec.LineDashing;
using LineFillType = WelriTec.Fields.Shape.LineFillType;
using ShapeLineStyle = WelriTec.Documents.ShapeLineStyle;

internal partial class ShapeRenderer
{
	// Fields
	private RectangleF bounds;
	private PathSegment[] segments;
	private PointF[] points;
	private GraphicsPath2 fillPath;
	private ShapeElement paint;
	private ClipRegion outlinePath;
	private PointF location;
	private bool isReversed;
	private RenderContext context;
	/// <summary>
	/// Kept as a boxed object so that null can mean the weight has not been computed yet.
	/// </summary>
	private object weight;
	private StrokeStyle strokePen;
	private ColorBrush fillBrush;
	private ShapeFill2 fill;
	private readonly SizeF outerSize;
	private readonly SizeF innerSize;
	private readonly ImageLayout primaryGeometry;
	private readonly ImageLayout secondaryGeometry;
	private PictureShape2 picture;
	private readonly RenderOptions options;

	// Methods
	internal ShapeRenderer(PictureShape2 picture, LayoutSettings layoutSettings, RenderOptions options)
	{
		this.bounds = RectangleF.Empty;
		this.location = PointF.Empty;
		this.outerSize = SizeF.Empty;
		this.innerSize = SizeF.Empty;
		this.picture = picture;
		this.options = options;
		this.shape = (ShapeObject)picture.GetContainer();
		this.primaryGeometry = new ImageLayout(this.shape, picture.GetSize(), layoutSettings);
		// The secondary geometry differs from the primary one only in the flag that tells whether
		// the shape's owner is a ShapeGroup3.
		this.secondaryGeometry = new ImageLayout(this.shape, picture.GetSize(), layoutSettings, this.shape.Owner is ShapeGroup3);
		if (!picture.GetSize().IsEmpty)
		{
			this.outerSize = picture.GetSize();
			this.innerSize = picture.GetSize();
		}
		else
		{
			this.outerSize = picture.GetContainer().equ();
			this.innerSize = picture.GetContainer().eqt();
		}
		this.context = new RenderContext();
		// Runs only after the sizes, the geometries and a fresh context are assigned, because it
		// receives this half-built renderer.
		ShapePathBuilder2.ApplyShapeGeometry(this);
	}

	/// <summary>
	/// Shares the picture, options, shape, geometries and sizes with the source, but starts with a
	/// new context and empty caches.
	/// </summary>
	internal ShapeRenderer(ShapeRenderer source, PathSegment[] pathSegments)
	{
		this.bounds = RectangleF.Empty;
		this.location = PointF.Empty;
		this.outerSize = SizeF.Empty;
		this.innerSize = SizeF.Empty;
		this.picture = source.picture;
		this.options = source.options;
		this.shape = source.GetShape();
		this.primaryGeometry = source.primaryGeometry;
		this.secondaryGeometry = source.secondaryGeometry;
		this.outerSize = source.outerSize;
		this.innerSize = source.innerSize;
		this.context = new RenderContext();
		ShapePathBuilder2.ApplyShapeGeometry(this);
		// Assigned after ApplyShapeGeometry, so the segments passed in replace any segments that
		// call stored.
		this.segments = pathSegments;
	}

	private void BuildFillPath()
	{
		// The path is stored before the brush is requested, so a ShadeShape gradient built inside
		// GetFillBrush sees this new path.
		this.fillPath = new GraphicsPath2();
		this.fillPath.__nd6d824abba4afde81129c71d(this.GetStrokePen());
		this.fillPath.__nd6d824abba4afde81129c71d(this.GetFillBrush());
		((IContentGroup)this.context).__nd6d824abba4afde81129c71d((ShapeElement)this.fillPath);
	}

	private void BuildOutlinePath()
	{
		this.outlinePath = new ClipRegion();
		this.outlinePath.__nd6d824abba4afde81129c71d(false);
		((IContentGroup)this.GetFillPath()).__nd6d824abba4afde81129c71d((ShapeElement)this.outlinePath);
	}

	/// <summary>
	/// When line.eyd() is false the pen stays null, and each later GetStrokePen call tries to build
	/// it again and returns null.
	/// </summary>
	private void BuildStrokePen()
	{
		LineFormat line = this.shape.Line();
		if (!line.eyd())
		{
			this.strokePen = null;
			return;
		}
		switch (line.eyl())
		{
			case LineFillType.Pattern:
				ColorBrush patternBrush = GradientBrushFactory.CreateImageBrush(line.eyv(), null, ColorHelper.__n5feceb66ffc86f38d952786c(line.eyg()), ColorHelper.__n5feceb66ffc86f38d952786c(line.eyj()));
				this.strokePen = new StrokeStyle(patternBrush);
				break;
			case LineFillType.Texture:
			case LineFillType.Picture:
				ImageBrush imageBrush = new ImageBrush(line.eyv());
				this.strokePen = new StrokeStyle((ColorBrush)imageBrush);
				break;
			default:
				ColorBrush solidBrush = GradientBrushFactory.CreateSolidBrush(ArgbColor.__ne7f6c011776e8db7cd330b54(line.eyg()), line.eyu());
				this.strokePen = new StrokeStyle(solidBrush);
				break;
		}
		// After the brush is chosen, the pen receives settings from line.eyk(), the cached weight,
		// the compound and dash styles, and finally a cap derived from line.eyn().
		this.strokePen.__n8527a891e224136950ff32ca(FillUtil.uok(line.eyk()));
		this.strokePen.__ne629fa6598d732768f7c726b(this.GetWeight());
		this.ApplyCompoundLineStyle(line);
		this.ApplyDashStyle(line);
		LineCap cap = FillUtil.uol(line.eyn());
		this.strokePen.__n8527a891e224136950ff32ca(FillUtil.uok(line.eyn()));
		this.strokePen.__n8527a891e224136950ff32ca(cap);
		this.strokePen.__ne629fa6598d732768f7c726b(cap);
	}

	/// <summary>
	/// Each array lists ascending positions from 0 to 1 in start/end pairs; ThickThin, for example,
	/// gives a 0.6-wide band and a 0.2-wide band. Styles that are not listed leave the pen
	/// unchanged.
	/// </summary>
	private void ApplyCompoundLineStyle(LineFormat line)
	{
		switch (line.eyo())
		{
			case ShapeLineStyle.ThickThin:
				this.strokePen.__n8527a891e224136950ff32ca(new float[] { 0f, 0.6f, 0.8f, 1f });
				return;
			case ShapeLineStyle.Single:
				this.strokePen.__n8527a891e224136950ff32ca(new float[] { 0f, 1f });
				return;
			case ShapeLineStyle.ThinThick:
				this.strokePen.__n8527a891e224136950ff32ca(new float[] { 0f, 0.2f, 0.4f, 1f });
				return;
			case ShapeLineStyle.Double:
				this.strokePen.__n8527a891e224136950ff32ca(new float[] { 0f, 0.33333334f, 0.6666667f, 1f });
				return;
			case ShapeLineStyle.Triple:
				this.strokePen.__n8527a891e224136950ff32ca(new float[] { 0f, 0.16666667f, 0.33333334f, 0.6666667f, 0.8333333f, 1f });
				return;
			default:
				return;
		}
	}

	/// <summary>
	/// Named cases map to a DashStyle, while the GEL cases pass explicit length arrays through the
	/// other overload; values that are not listed leave the pen's dashing as it is.
	/// </summary>
	private void ApplyDashStyle(LineFormat line)
	{
		switch (line.eym())
		{
			case LineDashing.Dash:
				this.strokePen.__n8527a891e224136950ff32ca(DashStyle.Dash);
				return;
			case LineDashing.LongDashDotGEL:
				this.strokePen.__ne629fa6598d732768f7c726b(new float[] { 8f, 3f, 1f, 3f });
				return;
			case LineDashing.DashGEL:
				this.strokePen.__ne629fa6598d732768f7c726b(new float[] { 4f, 3f });
				return;
			case LineDashing.DashDotDot:
				this.strokePen.__n8527a891e224136950ff32ca(DashStyle.DashDotDot);
				return;
			case LineDashing.DashDot:
				this.strokePen.__n8527a891e224136950ff32ca(DashStyle.DashDot);
				return;
			case LineDashing.Dot:
				this.strokePen.__n8527a891e224136950ff32ca(DashStyle.Dot);
				return;
			case LineDashing.LongDashGEL:
				this.strokePen.__ne629fa6598d732768f7c726b(new float[] { 8f, 3f });
				return;
			case LineDashing.DashDotGEL:
				this.strokePen.__ne629fa6598d732768f7c726b(new float[] { 4f, 3f, 1f, 3f });
				return;
			case LineDashing.LongDashDotDotGEL:
				this.strokePen.__ne629fa6598d732768f7c726b(new float[] { 8f, 3f, 1f, 3f, 1f, 3f });
				return;
			case LineDashing.DotGEL:
				this.strokePen.__ne629fa6598d732768f7c726b(new float[] { 1f, 3f });
				return;
			case LineDashing.Solid:
				this.strokePen.__n8527a891e224136950ff32ca(DashStyle.Solid);
				return;
			default:
				return;
		}
	}

	/// <summary>
	/// When the shape is not filled the brush stays null, so every GetFillBrush call rebuilds it
	/// again.
	/// </summary>
	private void BuildFillBrush()
	{
		ShapeFill2 shapeFill = this.GetShapeFill();
		if (!shapeFill.GetFilled())
		{
			this.fillBrush = null;
			return;
		}
		// The angle is non-zero only for shapes behind text, and only the texture brush uses it.
		float angle = this.shape.IsBehindText() ? (float)this.shape.esa() : 0f;
		switch (shapeFill.GetFillType())
		{
			case FillType.Pattern:
				this.fillBrush = GradientBrushFactory.CreateImageBrush(shapeFill.GetPictureData(), this.picture.GetImageData(), ArgbColor.__ne7f6c011776e8db7cd330b54(shapeFill.GetForeColorValue()), ArgbColor.__ne7f6c011776e8db7cd330b54(shapeFill.GetBackColorValue()));
				return;
			case FillType.Texture:
				this.fillBrush = GradientBrushFactory.CreateTexturedBrush(shapeFill, this.picture.GetImageData(), angle);
				return;
			case FillType.Picture:
				this.fillBrush = GradientBrushFactory.CreateFilledBrush(shapeFill, this.picture.GetImageData(), this.primaryGeometry);
				return;
			case FillType.Shade:
			case FillType.ShadeScale:
			case FillType.ShadeTitle:
			case FillType.ShadeUnscale:
				this.fillBrush = GradientBrushFactory.CreateTransformedBrush(this.shape, this.innerSize);
				return;
			case FillType.ShadeCenter:
				this.fillBrush = GradientBrushFactory.CreateLayoutBrush(this.shape, this.innerSize);
				return;
			case FillType.ShadeShape:
				// When eqb() is true, ShadeShape reuses the ShadeCenter brush.
				if (this.GetShape().eqb())
				{
					this.fillBrush = GradientBrushFactory.CreateLayoutBrush(this.shape, this.innerSize);
				}
				else
				{
					// The gradient centre is half the inner size, so a 200 by 100 shape gives
					// (100, 50). this.fillPath is read directly, so it is null if the brush is
					// requested before any fill path exists.
					this.fillBrush = GradientBrushFactory.CreateGradientBrush(this.fillPath, shapeFill, new PointF(this.innerSize.Width * 0.5f, this.innerSize.Height * 0.5f));
				}
				return;
			default:
				this.fillBrush = GradientBrushFactory.CreateSolidBrush(ArgbColor.__ne7f6c011776e8db7cd330b54(shapeFill.GetForeColorValue()), shapeFill.GetOpacity());
				return;
		}
	}

	/// <summary>
	/// Clears the pen, the fill path and the weight, then the paint state; the fill brush and the
	/// shape fill stay cached.
	/// </summary>
	internal void ResetRenderState()
	{
		this.fillPath = null;
		this.strokePen = null;
		this.weight = null;
		this.ResetPaintState();
	}

	/// <summary>
	/// Clears only the per-paint values and keeps the pen, the fill path and the weight.
	/// </summary>
	internal void ResetPaintState()
	{
		this.outlinePath = null;
		this.location = PointF.Empty;
		this.isReversed = false;
		this.paint = null;
	}

	internal ImageLayout GetPrimaryGeometry()
	{
		return this.primaryGeometry;
	}

	internal ImageLayout GetSecondaryGeometry()
	{
		return this.secondaryGeometry;
	}

	internal RenderContext GetContext()
	{
		return this.context;
	}

	internal void SetContext(RenderContext value)
	{
		this.context = value;
	}

	internal PathSegment[] GetSegments()
	{
		return this.segments;
	}

	internal void SetSegments(PathSegment[] value)
	{
		this.segments = value;
	}

	internal PointF[] GetPoints()
	{
		return this.points;
	}

	internal void SetPoints(PointF[] value)
	{
		this.points = value;
	}

	/// <summary>
	/// The first call builds the path and adds it to the context; later calls return the same
	/// instance until ResetRenderState runs.
	/// </summary>
	internal GraphicsPath2 GetFillPath()
	{
		if (this.fillPath == null)
		{
			this.BuildFillPath();
		}
		return this.fillPath;
	}

	/// <summary>
	/// Building the outline calls GetFillPath, so the fill path is created first if it is missing.
	/// </summary>
	internal ClipRegion GetOutlinePath()
	{
		if (this.outlinePath == null)
		{
			this.BuildOutlinePath();
		}
		return this.outlinePath;
	}

	internal StrokeStyle GetStrokePen()
	{
		if (this.strokePen == null)
		{
			this.BuildStrokePen();
		}
		return this.strokePen;
	}

	internal ColorBrush GetFillBrush()
	{
		if (this.fillBrush == null)
		{
			this.BuildFillBrush();
		}
		return this.fillBrush;
	}

	/// <summary>
	/// Created once per renderer; no reset method clears it.
	/// </summary>
	private ShapeFill2 GetShapeFill()
	{
		if (this.fill == null)
		{
			this.fill = new ShapeFill2(this.shape);
		}
		return this.fill;
	}

	internal PointF GetLocation()
	{
		return this.location;
	}

	internal void SetLocation(PointF value)
	{
		this.location = value;
	}

	internal bool GetIsReversed()
	{
		return this.isReversed;
	}

	internal void SetIsReversed(bool value)
	{
		this.isReversed = value;
	}

	internal ShapeElement GetPaint()
	{
		return this.paint;
	}

	internal void SetPaint(ShapeElement value)
	{
		this.paint = value;
	}

	/// <summary>
	/// The rotation is read once and cached. The (float) cast unboxes, so it succeeds only if
	/// Rotation yields a float.
	/// </summary>
	internal float GetWeight()
	{
		if (this.weight == null)
		{
			this.weight = this.shape.Rotation;
		}
		return (float)this.weight;
	}

	internal ShapeObject GetShape()
	{
		return this.shape;
	}

	/// <summary>
	/// Pen, fill path, brush and fill objects already built from the previous shape stay cached.
	/// </summary>
	internal void SetShape(ShapeObject value)
	{
		this.shape = value;
	}

	internal RectangleF GetBounds()
	{
		return this.bounds;
	}

	internal void SetBounds(RectangleF value)
	{
		this.bounds = value;
	}

	internal SizeF GetOuterSize()
	{
		return this.outerSize;
	}

	internal SizeF GetInnerSize()
	{
		return this.innerSize;
	}

	internal RenderOptions GetOptions()
	{
		return this.options;
	}
}
