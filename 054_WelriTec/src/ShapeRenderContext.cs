/*
 * Builds and caches the drawing resources for one DocShape: a pen from its stroke settings, a
 * brush from its fill settings, a fill element that carries both, and a hidden shadow path under
 * that fill. Each resource is created lazily the first time its property is read. The Fill element
 * is attached to the renderer, and the Shadow element is attached to Fill. ResetFormats and
 * ResetShadow clear part of the cache so the next read rebuilds it, and each new context is passed
 * to ShapeRegistry.Register.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using WelriTec;
using WelriTec.Fields;
using WelriTec.Fields.Shape;

internal class ShapeRenderContext
{
	private RectangleF bounds;

	private PathElement[] points;

	private PointF[] curvePoints;

	private ConnectorShape fill;

	private ShapeElement effectFormat;

	private CoordinatePath shadow;

	private PointF offset;

	private bool isInitialized;

	private ShapeRenderer renderer;

	/// <summary>
	/// Kept as an object so that null can mean the width has not been read yet; LineWidth loads it
	/// from the shape object and unboxes it.
	/// </summary>
	private object lineWidth;

	private DashPattern pen;

	private VMLFill vmlFill;

	private readonly SizeF originalSize;

	private readonly SizeF scaledSize;

	private readonly ShapeGeometry geometry;

	private readonly ShapeGeometry groupGeometry;

	private Brush brush;

	private DocShape docShape;

	private readonly ShapeParent parent;

	private ShapeObject shapeObject;

	/// <summary>
	/// Builds two geometries from the same shape and render size. The second one is also told
	/// whether the shape's owner is a ShapeGroup.
	/// </summary>
	internal ShapeRenderContext(DocShape shape, DocumentContext4 context, ShapeParent shapeParent)
	{
		bounds = RectangleF.Empty;
		offset = PointF.Empty;
		originalSize = SizeF.Empty;
		scaledSize = SizeF.Empty;
		docShape = shape;
		parent = shapeParent;
		shapeObject = (ShapeObject)shape.GetShape();
		geometry = new ShapeGeometry(shapeObject, shape.GetRenderSize(), context);
		groupGeometry = new ShapeGeometry(shapeObject, shape.GetRenderSize(), context, shapeObject.Owner is ShapeGroup);
		// With an empty render size, OriginalSize comes from the shape's Size and ScaledSize from
		// its SizeInPoints. Otherwise both sizes are the render size.
		if (shape.GetRenderSize().IsEmpty)
		{
			originalSize = shape.GetShape().Size;
			scaledSize = shape.GetShape().SizeInPoints;
		}
		else
		{
			originalSize = shape.GetRenderSize();
			scaledSize = shape.GetRenderSize();
		}
		renderer = new ShapeRenderer();
		ShapeRegistry.Register(this);
	}

	/// <summary>
	/// Shares the source's shape, parent, geometries and sizes and takes the given path points. It
	/// gets its own renderer, and its pen, brush, fill and shadow caches start empty, so they are
	/// rebuilt for this context.
	/// </summary>
	internal ShapeRenderContext(ShapeRenderContext source, PathElement[] pathPoints)
	{
		bounds = RectangleF.Empty;
		offset = PointF.Empty;
		originalSize = SizeF.Empty;
		scaledSize = SizeF.Empty;
		docShape = source.docShape;
		parent = source.parent;
		shapeObject = source.ShapeObject;
		geometry = source.geometry;
		groupGeometry = source.groupGeometry;
		originalSize = source.originalSize;
		scaledSize = source.scaledSize;
		renderer = new ShapeRenderer();
		ShapeRegistry.Register(this);
		points = pathPoints;
	}

	/// <summary>
	/// The fill field is assigned before FinalBrush is read. This matters because the ShadeShape
	/// case in CreateBrush builds its gradient from that field.
	/// </summary>
	private void CreateFill()
	{
		fill = new ConnectorShape();
		fill.SetPen(Pen);
		fill.SetBrush(FinalBrush);
		((ShapeContainer)renderer).AddChild((ShapeElement)fill);
	}

	/// <summary>
	/// The shadow starts hidden and is added under Fill, so reading Shadow also forces the fill,
	/// pen and brush to be built.
	/// </summary>
	private void CreateShadow()
	{
		shadow = new CoordinatePath();
		shadow.SetVisible(false);
		((ShapeContainer)Fill).AddChild((ShapeElement)shadow);
	}

	/// <summary>
	/// When the stroke is off, pen stays null. The Pen property then returns null and calls this
	/// method again on every read.
	/// </summary>
	private void CreatePen()
	{
		StrokeFormat stroke = shapeObject.Stroke;
		if (!stroke.IsOn())
		{
			pen = null;
			return;
		}
		Brush val;
		// Pattern strokes take their colours through ColorMapper. The solid default uses
		// ColorTranslator2 together with the stroke's opacity. Texture and picture strokes wrap
		// the image bytes directly.
		switch (stroke.GetLineFillType())
		{
		case WelriTec.Fields.Shape.LineFillType.Pattern:
			val = ShapeBrushFactory.CreatePatternBrush(stroke.GetImageBytes(), null, ColorMapper.ToColor(stroke.GetColor()), ColorMapper.ToColor(stroke.GetColor2()));
			pen = new DashPattern(val);
			break;
		case WelriTec.Fields.Shape.LineFillType.Texture:
		case WelriTec.Fields.Shape.LineFillType.Picture:
		{
			IPathElement val3 = new IPathElement(stroke.GetImageBytes());
			val = (Brush)val3;
			pen = new DashPattern(val);
			break;
		}
		default:
			val = ShapeBrushFactory.CreateSolidBrush(ColorTranslator2.ToColor(stroke.GetColor()), stroke.GetOpacity());
			pen = new DashPattern(val);
			break;
		}
		pen.SetLineJoin(PenConverter.ToLineJoin(stroke.GetJoinStyle()));
		// The width comes from the cached LineWidth, so a changed shape width only takes effect
		// after ResetFormats.
		pen.SetWidth(LineWidth);
		ApplyCompoundLine(stroke);
		ApplyDashStyle(stroke);
		// The dash cap and both line caps all come from the stroke's end cap, so the start cap is
		// never taken separately.
		LineCap val2 = PenConverter.ToLineCap(stroke.GetEndCap());
		pen.SetDashCap(PenConverter.ToDashCap(stroke.GetEndCap()));
		pen.SetStartCap(val2);
		pen.SetEndCap(val2);
	}

	/// <summary>
	/// Each consecutive pair marks one band across the line's width as fractions. For example,
	/// ThickThin gives 0–0.6 and 0.8–1, a thick band then a thin one. Styles not listed leave the
	/// pen's compound setting untouched.
	/// </summary>
	private void ApplyCompoundLine(StrokeFormat stroke)
	{
		WelriTec.Documents.ShapeLineStyle a = stroke.GetLineStyle();
		switch (a)
		{
		case WelriTec.Documents.ShapeLineStyle.ThickThin:
			pen.SetCompoundArray(new float[4] { 0f, 0.6f, 0.8f, 1f });
			break;
		case WelriTec.Documents.ShapeLineStyle.Single:
			pen.SetCompoundArray(new float[2] { 0f, 1f });
			break;
		case WelriTec.Documents.ShapeLineStyle.ThinThick:
			pen.SetCompoundArray(new float[4] { 0f, 0.2f, 0.4f, 1f });
			break;
		case WelriTec.Documents.ShapeLineStyle.Double:
			pen.SetCompoundArray(new float[4] { 0f, 3f / 9f, 0.6666667f, 1f });
			break;
		case WelriTec.Documents.ShapeLineStyle.Triple:
			pen.SetCompoundArray(new float[6] { 0f, 1f / 6f, 1f / 3f, 0.6666667f, 5f / 6f, 1f });
			break;
		}
	}

	/// <summary>
	/// Custom patterns alternate dash and gap lengths. For example, {4, 3, 1, 3} draws a dash of 4,
	/// a gap of 3, a dot of 1 and a gap of 3. Styles not listed keep the pen's current dashing.
	/// </summary>
	private void ApplyDashStyle(StrokeFormat stroke)
	{
		switch (stroke.GetDashStyle())
		{
		case LineDashing.Dash:
			pen.SetDashStyle(DashStyle.Dash);
			break;
		case LineDashing.LongDashDotGEL:
			pen.SetDashPattern(new float[4] { 8f, 3f, 1f, 3f });
			break;
		case LineDashing.DashGEL:
			pen.SetDashPattern(new float[2] { 4f, 3f });
			break;
		case LineDashing.DashDotDot:
			pen.SetDashStyle(DashStyle.DashDotDot);
			break;
		case LineDashing.DashDot:
			pen.SetDashStyle(DashStyle.DashDot);
			break;
		case LineDashing.Dot:
			pen.SetDashStyle(DashStyle.Dot);
			break;
		case LineDashing.LongDashGEL:
			pen.SetDashPattern(new float[2] { 8f, 3f });
			break;
		case LineDashing.DashDotGEL:
			pen.SetDashPattern(new float[4] { 4f, 3f, 1f, 3f });
			break;
		case LineDashing.LongDashDotDotGEL:
			pen.SetDashPattern(new float[6] { 8f, 3f, 1f, 3f, 1f, 3f });
			break;
		case LineDashing.DotGEL:
			pen.SetDashPattern(new float[2] { 1f, 3f });
			break;
		case LineDashing.Solid:
			pen.SetDashStyle(DashStyle.Solid);
			break;
		}
	}

	/// <summary>
	/// When the fill is off, brush stays null. FinalBrush then calls this method again on every
	/// read. Gradient and radial brushes are sized from ScaledSize.
	/// </summary>
	private void CreateBrush()
	{
		VMLFill a = VmlFill;
		if (!a.On)
		{
			brush = null;
			return;
		}
		switch (a.FillType)
		{
		case WelriTec.Fields.Shape.FillType.Pattern:
			brush = ShapeBrushFactory.CreatePatternBrush(a.ImageBytes, docShape.GetImageData(), ColorTranslator2.ToColor(a.ColorInternal), ColorTranslator2.ToColor(a.Color2Internal));
			break;
		case WelriTec.Fields.Shape.FillType.Texture:
			brush = ShapeBrushFactory.CreateTextureBrush(a, docShape.GetImageData(), geometry);
			break;
		case WelriTec.Fields.Shape.FillType.Picture:
			brush = ShapeBrushFactory.CreatePictureBrush(a, docShape.GetImageData(), geometry);
			break;
		case WelriTec.Fields.Shape.FillType.Shade:
		case WelriTec.Fields.Shape.FillType.ShadeScale:
		case WelriTec.Fields.Shape.FillType.ShadeTitle:
		case WelriTec.Fields.Shape.FillType.ShadeUnscale:
			brush = ShapeBrushFactory.CreateGradientBrush(shapeObject, scaledSize);
			break;
		case WelriTec.Fields.Shape.FillType.ShadeCenter:
			brush = ShapeBrushFactory.CreateRadialBrush(shapeObject, scaledSize);
			break;
		// WordArt uses a radial brush. Other shapes use a path gradient centred at half the scaled
		// width and height; for example, a 100×40 size gives a centre of (50, 20).
		case WelriTec.Fields.Shape.FillType.ShadeShape:
		{
			Brush shapeBrush;
			if (ShapeObject.IsWordArt)
			{
				shapeBrush = ShapeBrushFactory.CreateRadialBrush(shapeObject, scaledSize);
			}
			else
			{
				shapeBrush = ShapeBrushFactory.CreatePathGradientBrush(fill, a, new PointF(scaledSize.Width * 0.5f, scaledSize.Height * 0.5f));
			}
			brush = shapeBrush;
			break;
		}
		default:
			brush = ShapeBrushFactory.CreateSolidBrush(ColorTranslator2.ToColor(a.ColorInternal), a.Opacity);
			break;
		}
	}

	/// <summary>
	/// Clears the fill, pen, width and shadow state, but brush and vmlFill remain cached. The next
	/// Fill read therefore rebuilds the pen but reuses the existing brush.
	/// </summary>
	internal void ResetFormats()
	{
		fill = null;
		pen = null;
		lineWidth = null;
		ResetShadow();
	}

	/// <summary>
	/// Also clears Offset, IsInitialized and EffectFormat. The next Shadow read then creates a
	/// fresh hidden path under Fill.
	/// </summary>
	internal void ResetShadow()
	{
		shadow = null;
		offset = PointF.Empty;
		isInitialized = false;
		effectFormat = null;
	}

	internal ShapeGeometry Geometry
	{
		get
		{
			return geometry;
		}
	}

	internal ShapeGeometry GroupGeometry
	{
		get
		{
			return groupGeometry;
		}
	}

	internal ShapeRenderer Renderer
	{
		get
		{
			return renderer;
		}
		set
		{
			renderer = value;
		}
	}

	internal PathElement[] Points
	{
		get
		{
			return points;
		}
		set
		{
			points = value;
		}
	}

	internal PointF[] CurvePoints
	{
		get
		{
			return curvePoints;
		}
		set
		{
			curvePoints = value;
		}
	}

	/// <summary>
	/// The first read creates the fill element with Pen and FinalBrush and adds it to the current
	/// renderer. Replacing Renderer afterwards does not move an existing fill.
	/// </summary>
	internal ConnectorShape Fill
	{
		get
		{
			if (fill == null)
			{
				CreateFill();
			}
			return fill;
		}
	}

	internal CoordinatePath Shadow
	{
		get
		{
			if (shadow == null)
			{
				CreateShadow();
			}
			return shadow;
		}
	}

	/// <summary>
	/// This can return null when the stroke is off, so callers must accept a missing pen.
	/// </summary>
	internal DashPattern Pen
	{
		get
		{
			if (pen == null)
			{
				CreatePen();
			}
			return pen;
		}
	}

	internal Brush FinalBrush
	{
		get
		{
			if (brush == null)
			{
				CreateBrush();
			}
			return brush;
		}
	}

	/// <summary>
	/// Built once from the shape object and never cleared by either reset method.
	/// </summary>
	private VMLFill VmlFill
	{
		get
		{
			if (vmlFill == null)
			{
				vmlFill = new VMLFill(shapeObject);
			}
			return vmlFill;
		}
	}

	internal PointF Offset
	{
		get
		{
			return offset;
		}
		set
		{
			offset = value;
		}
	}

	internal bool IsInitialized
	{
		get
		{
			return isInitialized;
		}
		set
		{
			isInitialized = value;
		}
	}

	internal ShapeElement EffectFormat
	{
		get
		{
			return effectFormat;
		}
		set
		{
			effectFormat = value;
		}
	}

	/// <summary>
	/// Read from the shape object on first use and reused until ResetFormats clears it.
	/// </summary>
	internal float LineWidth
	{
		get
		{
			if (lineWidth == null)
			{
				lineWidth = shapeObject.LineWidth;
			}
			return (float)lineWidth;
		}
	}

	internal ShapeObject ShapeObject
	{
		get
		{
			return shapeObject;
		}
		set
		{
			shapeObject = value;
		}
	}

	internal RectangleF Bounds
	{
		get
		{
			return bounds;
		}
		set
		{
			bounds = value;
		}
	}

	internal SizeF OriginalSize
	{
		get
		{
			return originalSize;
		}
	}

	internal SizeF ScaledSize
	{
		get
		{
			return scaledSize;
		}
	}

	internal ShapeParent Parent
	{
		get
		{
			return parent;
		}
	}
}
