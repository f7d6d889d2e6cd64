/*
 * Builds and caches the drawing pieces for one shape: a stroke pattern from its LineFormat, a fill
 * from its VMLFill, an outline node that joins the two and is added to the effect list, and a
 * highlight attached to that outline. Each piece is created on first request by its getter and
 * reused until ClearAll or ResetOverlay drops it. Both constructors set geometry and sizes, from
 * an sprᾒ or from another builder, and register the new instance with ShapeRegistry. Bounds, path,
 * children, origin, the pending flag and effect are plain state set by callers.
 */
using System.Drawing;
using System.Drawing.Drawing2D;
using System;
using WelriTec.Documents;
using WelriTec.Fields.Shape;
using WelriTec.Fields;

internal class ShapeStyleBuilder
{
	private RectangleF bounds;

	private ShapeNode outline;

	private PathSegment2[] children;

	private PointF[] path;

	private DashPattern2 strokePattern;

	private DrawingElement effectList;

	private IGeometryTarget highlight;

	private PointF origin;

	private bool isPending;

	private sprΩ effect;

	private object lineWidth;

	private sprᾩ fill;

	private VMLFill vmlFill;

	private readonly System.Drawing.SizeF size;

	private readonly System.Drawing.SizeF sizeInPoints;

	private readonly ShapeGeometry2 primaryGeometry;

	private readonly ShapeGeometry2 secondaryGeometry;

	private sprᾒ layoutShape;

	private readonly RenderContext renderContext;

	private WelriTec.Fields.ShapeObject shape;

	internal ShapeStyleBuilder(sprᾒ source, sprᬁ context, RenderContext renderContext)
	{
		bounds = RectangleF.Empty;
		origin = PointF.Empty;
		size = System.Drawing.SizeF.Empty;
		sizeInPoints = System.Drawing.SizeF.Empty;
		layoutShape = source;
		this.renderContext = renderContext;
		shape = source.ᜁ();
		// Two geometries are built from the same shape and size; the second also passes whether
		// the shape's owner is a DocumentShape.
		primaryGeometry = new ShapeGeometry2(shape, source.ᜇ(), context);
		secondaryGeometry = new ShapeGeometry2(shape, source.ᜇ(), context, shape.Owner is DocumentShape);
		// An empty size from source.ᜇ() falls back to the shape's own Size and SizeInPoints;
		// otherwise that one value fills both fields.
		if (source.ᜇ().IsEmpty)
		{
			size = source.ᜁ().Size;
			sizeInPoints = source.ᜁ().SizeInPoints;
		}
		else
		{
			size = source.ᜇ();
			sizeInPoints = source.ᜇ();
		}
		effectList = new DrawingElement();
		ShapeRegistry.ᜃ(this);
	}

	/// <summary>
	/// Copies the layout source, render context, shape, primary geometry and sizes from the
	/// template and takes the given segments as children. secondaryGeometry is not copied and stays
	/// null, and stroke, fill and outline start unbuilt.
	/// </summary>
	internal ShapeStyleBuilder(ShapeStyleBuilder template, PathSegment2[] segments)
	{
		bounds = RectangleF.Empty;
		origin = PointF.Empty;
		size = System.Drawing.SizeF.Empty;
		sizeInPoints = System.Drawing.SizeF.Empty;
		layoutShape = template.layoutShape;
		renderContext = template.renderContext;
		shape = template.Shape();
		primaryGeometry = template.primaryGeometry;
		size = template.size;
		sizeInPoints = template.sizeInPoints;
		effectList = new DrawingElement();
		ShapeRegistry.ᜃ(this);
		children = segments;
	}

	/// <summary>
	/// Calls Stroke and Fill, so building the outline also builds both. outline is assigned before
	/// Fill runs, and CreateFill's ShadeShape branch reads that field.
	/// </summary>
	private void CreateOutline()
	{
		outline = new ShapeNode();
		outline.ᜀ(Stroke());
		outline.ᜀ(Fill());
		effectList.ᜁ(outline);
	}

	private void CreateHighlight()
	{
		highlight = new IGeometryTarget();
		highlight.ᜀ(false);
		Outline().ᜁ(highlight);
	}

	private void CreateStroke()
	{
		LineFormat lineFormat = shape.Stroke;
		// A line that is off leaves strokePattern null. Since null also means not yet built, each
		// later Stroke call repeats this check and returns null.
		if (!lineFormat.ᜂ())
		{
			strokePattern = null;
			return;
		}
		switch (lineFormat.ᜄ())
		{
		case LineFillType.Pattern:
		{
			sprᾩ patternFill = FillFactory.ᜀ(lineFormat.ᜏ(), (byte[])null, PatternColorConverter.ᜀ(lineFormat.ᜊ()), PatternColorConverter.ᜀ(lineFormat.ᜑ()));
			strokePattern = new DashPattern2(patternFill);
			break;
		}
		case LineFillType.Texture:
		case LineFillType.Picture:
		{
			sprᾩ imageFill = new ImageSource(lineFormat.ᜏ());
			strokePattern = new DashPattern2(imageFill);
			break;
		}
		default:
		{
			sprᾩ solidFill = FillFactory.ᜀ(BrushProvider.ᜀ(lineFormat.ᜊ()), lineFormat.ᜇ());
			strokePattern = new DashPattern2(solidFill);
			break;
		}
		}
		// Join, width, compound offsets, dash and caps are applied after the brush choice,
		// whichever branch ran; the cap from fkt() is passed to both ᜀ and ᜁ.
		strokePattern.ᜀ(LayoutHelpers.ToLineJoin(lineFormat.ᜆ()));
		strokePattern.ᜂ(LineWidth());
		ApplyCompoundStyle(lineFormat);
		ApplyDashStyle(lineFormat);
		System.Drawing.Drawing2D.LineCap lineCap = LayoutHelpers.ToLineCap(lineFormat.fkt());
		strokePattern.ᜀ(LayoutHelpers.ToDashCap(lineFormat.fkt()));
		strokePattern.ᜀ(lineCap);
		strokePattern.ᜁ(lineCap);
	}

	private void ApplyCompoundStyle(LineFormat lineFormat)
	{
		// Each style maps to offsets running from 0 to 1, e.g. Double splits at 1/3 and 2/3 and
		// Triple at sixths; any other style sets nothing.
		switch (lineFormat.ᜉ())
		{
		case ShapeLineStyle.ThickThin:
			strokePattern.ᜀ(new float[4] { 0f, 0.6f, 0.8f, 1f });
			break;
		case ShapeLineStyle.Single:
			strokePattern.ᜀ(new float[2] { 0f, 1f });
			break;
		case ShapeLineStyle.ThinThick:
			strokePattern.ᜀ(new float[4] { 0f, 0.2f, 0.4f, 1f });
			break;
		case ShapeLineStyle.Double:
			strokePattern.ᜀ(new float[4] { 0f, 0.33333334f, 0.6666667f, 1f });
			break;
		case ShapeLineStyle.Triple:
			strokePattern.ᜀ(new float[6] { 0f, 0.16666667f, 0.33333334f, 0.6666667f, 0.8333333f, 1f });
			break;
		}
	}

	private void ApplyDashStyle(LineFormat lineFormat)
	{
		// Standard kinds use a DashStyle value, while the GEL kinds get explicit length arrays,
		// e.g. LongDashDotGEL {8,3,1,3}. Kinds not listed leave the dash setting as it was.
		switch (lineFormat.ᜐ())
		{
		case WelriTec.LineDashing.Dash:
			strokePattern.ᜀ(DashStyle.Dash);
			break;
		case WelriTec.LineDashing.LongDashDotGEL:
			strokePattern.ᜁ(new float[4] { 8f, 3f, 1f, 3f });
			break;
		case WelriTec.LineDashing.DashGEL:
			strokePattern.ᜁ(new float[2] { 4f, 3f });
			break;
		case WelriTec.LineDashing.DashDotDot:
			strokePattern.ᜀ(DashStyle.DashDotDot);
			break;
		case WelriTec.LineDashing.DashDot:
			strokePattern.ᜀ(DashStyle.DashDot);
			break;
		case WelriTec.LineDashing.Dot:
			strokePattern.ᜀ(DashStyle.Dot);
			break;
		case WelriTec.LineDashing.LongDashGEL:
			strokePattern.ᜁ(new float[2] { 8f, 3f });
			break;
		case WelriTec.LineDashing.DashDotGEL:
			strokePattern.ᜁ(new float[4] { 4f, 3f, 1f, 3f });
			break;
		case WelriTec.LineDashing.LongDashDotDotGEL:
			strokePattern.ᜁ(new float[6] { 8f, 3f, 1f, 3f, 1f, 3f });
			break;
		case WelriTec.LineDashing.DotGEL:
			strokePattern.ᜁ(new float[2] { 1f, 3f });
			break;
		case WelriTec.LineDashing.Solid:
			strokePattern.ᜀ(DashStyle.Solid);
			break;
		}
	}

	private void CreateFill()
	{
		VMLFill vMLFill = VmlFill();
		FillType fillType = vMLFill.FillType;
		// When the fill is off, fill stays null, so each Fill call repeats this check; the VMLFill
		// itself stays cached by VmlFill.
		if (!vMLFill.On)
		{
			fill = null;
			return;
		}
		switch (fillType)
		{
		case FillType.Pattern:
			fill = FillFactory.ᜀ(vMLFill.ImageBytes, layoutShape.ᜉ(), BrushProvider.ᜀ(vMLFill.ColorInternal), BrushProvider.ᜀ(vMLFill.Color2Internal));
			break;
		case FillType.Texture:
			fill = FillFactory.ᜀ(vMLFill, layoutShape.ᜉ(), primaryGeometry);
			break;
		case FillType.Picture:
			fill = FillFactory.ᜁ(vMLFill, layoutShape.ᜉ(), primaryGeometry);
			break;
		case FillType.Shade:
		case FillType.ShadeScale:
		case FillType.ShadeTitle:
		case FillType.ShadeUnscale:
			fill = FillFactory.ᜀ(shape, sizeInPoints);
			break;
		case FillType.ShadeCenter:
			fill = FillFactory.ᜁ(shape, sizeInPoints);
			break;
		case FillType.ShadeShape:
			// For ordinary shapes the shade uses the outline node and centers on half the point
			// size, e.g. 200 x 100 points gives (100, 50). WordArt uses the same factory call as
			// ShadeCenter.
			if (!shape.IsWordArt)
			{
				ShapeNode shapeNode = outline;
				float x = sizeInPoints.Width * 0.5f;
				System.Drawing.SizeF sizeF = sizeInPoints;
				fill = FillFactory.ᜀ(shapeNode, vMLFill, new PointF(x, sizeF.Height * 0.5f));
			}
			else
			{
				fill = FillFactory.ᜁ(shape, sizeInPoints);
			}
			break;
		default:
			fill = FillFactory.ᜀ(BrushProvider.ᜀ(vMLFill.ColorInternal), vMLFill.Opacity);
			break;
		}
	}

	/// <summary>
	/// Drops the cached line width, outline and stroke plus the overlay state, so the next getter
	/// call rebuilds them from the shape. Fill, VMLFill, geometry, path and bounds are kept.
	/// </summary>
	internal void ClearAll()
	{
		lineWidth = null;
		outline = null;
		strokePattern = null;
		ResetOverlay();
	}

	internal void ResetOverlay()
	{
		highlight = null;
		origin = PointF.Empty;
		isPending = false;
		effect = null;
	}

	internal ShapeGeometry2 PrimaryGeometry()
	{
		return primaryGeometry;
	}

	internal ShapeGeometry2 SecondaryGeometry()
	{
		return secondaryGeometry;
	}

	internal DrawingElement EffectList()
	{
		return effectList;
	}

	internal void EffectList(DrawingElement value)
	{
		effectList = value;
	}

	internal PathSegment2[] Children()
	{
		return children;
	}

	internal void Children(PathSegment2[] value)
	{
		children = value;
	}

	internal PointF[] Path()
	{
		return path;
	}

	internal void Path(PointF[] value)
	{
		path = value;
	}

	/// <summary>
	/// Outline, Highlight, Stroke and Fill build their object on the first call when the field is
	/// null and return the cached one afterwards. Highlight builds the outline first because it
	/// attaches itself there.
	/// </summary>
	internal ShapeNode Outline()
	{
		if (outline == null)
		{
			CreateOutline();
		}
		return outline;
	}

	internal IGeometryTarget Highlight()
	{
		if (highlight == null)
		{
			CreateHighlight();
		}
		return highlight;
	}

	internal DashPattern2 Stroke()
	{
		if (strokePattern == null)
		{
			CreateStroke();
		}
		return strokePattern;
	}

	internal sprᾩ Fill()
	{
		if (fill == null)
		{
			CreateFill();
		}
		return fill;
	}

	private VMLFill VmlFill()
	{
		if (vmlFill == null)
		{
			vmlFill = new VMLFill(shape);
		}
		return vmlFill;
	}

	internal PointF Origin()
	{
		return origin;
	}

	internal void Origin(PointF value)
	{
		origin = value;
	}

	internal bool IsPending()
	{
		return isPending;
	}

	internal void IsPending(bool value)
	{
		isPending = value;
	}

	internal sprΩ Effect()
	{
		return effect;
	}

	internal void Effect(sprΩ value)
	{
		effect = value;
	}

	/// <summary>
	/// Stored as an object so null can mean not read yet; the first value read from the shape is
	/// kept until ClearAll.
	/// </summary>
	internal float LineWidth()
	{
		if (lineWidth == null)
		{
			lineWidth = shape.LineWidth;
		}
		return (float)lineWidth;
	}

	internal WelriTec.Fields.ShapeObject Shape()
	{
		return shape;
	}

	internal void Shape(WelriTec.Fields.ShapeObject value)
	{
		shape = value;
	}

	internal RectangleF Bounds()
	{
		return bounds;
	}

	internal void Bounds(RectangleF value)
	{
		bounds = value;
	}

	internal System.Drawing.SizeF Size()
	{
		return size;
	}

	internal System.Drawing.SizeF SizeInPoints()
	{
		return sizeInPoints;
	}

	internal RenderContext RenderContext()
	{
		return renderContext;
	}
}
