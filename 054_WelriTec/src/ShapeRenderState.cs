/*
 * Holds the per-shape state used to draw one shape: its sizes, two drawing contexts, and lazily
 * built drawing objects (fill layer, render pass, stroke, brush, line width). Getters for these
 * objects build them on first use, and the builders call one another. GetRenderPass calls
 * GetFillLayer, and CreateFillLayer calls GetStroke and then GetBrush, so asking for the render
 * pass first builds the whole chain. The stroke is set from the shape's Stroke settings, and the
 * brush from a VMLFill wrapper that is cached in `fill`. Reset and ResetRenderPass clear some of
 * the cached objects so they are rebuilt on the next request.
 */
using System.Drawing;
using System.Drawing.Drawing2D;
using WelriTec.Fields;
using WelriTec.Fields.Shape;

internal partial class ShapeRenderState
{
	private RectangleF bounds;

	private ShapePart[] parts;

	private PointF[] points;

	private FillLayer fillLayer;

	private BorderLayer borderLayer;

	private IRenderPass renderPass;

	private PointF position;

	private bool marked;

	private object lineWidth;

	private VMLFill fill;

	private readonly SizeF size;

	private readonly SizeF sizeInPoints;

	private readonly spr᳡ context;

	private readonly spr᳡ groupAwareContext;

	private ShapeNode node;

	private readonly RenderContext renderContext;

	private ShapeObject shape;

	/// <summary>
	/// Takes the size from node.ᜇ() when that value is non-empty, and otherwise from the shape's
	/// own Size and SizeInPoints. In the non-empty case both `size` and `sizeInPoints` get the same
	/// node.ᜇ() value. The two contexts differ only in the extra flag, which is true when the
	/// shape's Owner is a ShapeGroup.
	/// </summary>
	internal ShapeRenderState(ShapeNode node, DrawContext drawContext, RenderContext renderContext)
	{
		bounds = RectangleF.Empty;
		position = PointF.Empty;
		size = SizeF.Empty;
		sizeInPoints = SizeF.Empty;
		this.node = node;
		this.renderContext = renderContext;
		shape = (ShapeObject)node.ᜁ();
		context = new spr᳡(shape, node.ᜇ(), drawContext);
		groupAwareContext = new spr᳡(shape, node.ᜇ(), drawContext, shape.Owner is ShapeGroup);
		if (node.ᜇ().IsEmpty)
		{
			size = node.ᜁ().Size;
			sizeInPoints = node.ᜁ().SizeInPoints;
		}
		else
		{
			size = node.ᜇ();
			sizeInPoints = node.ᜇ();
		}
		this.gje = new ContainerNode();
		Registry.ᜃ(this);
	}

	/// <summary>
	/// Copies the node, render context, shape, context and sizes from `source` and takes new parts.
	/// groupAwareContext is not assigned here, so GetGroupAwareContext returns null on such a copy.
	/// Fill, stroke, layers and line width start unset and are rebuilt lazily.
	/// </summary>
	internal ShapeRenderState(ShapeRenderState source, ShapePart[] parts)
	{
		bounds = RectangleF.Empty;
		position = PointF.Empty;
		size = SizeF.Empty;
		sizeInPoints = SizeF.Empty;
		node = source.node;
		renderContext = source.renderContext;
		shape = source.GetShape();
		context = source.context;
		size = source.size;
		sizeInPoints = source.sizeInPoints;
		this.gje = new ContainerNode();
		Registry.ᜃ(this);
		this.parts = parts;
	}

	private void CreateFillLayer()
	{
		// `fillLayer` is assigned before GetBrush runs. This matters for CreateFill's ShadeShape
		// branch, which reads this field.
		fillLayer = new FillLayer();
		fillLayer.ᜀ(GetStroke());
		fillLayer.ᜀ(GetBrush());
		((sprἙ)gje).ᜁ((BorderLayer)fillLayer);
	}

	private void CreateRenderPass()
	{
		renderPass = new IRenderPass();
		renderPass.ᜀ(false);
		((sprἙ)GetFillLayer()).ᜁ((BorderLayer)renderPass);
	}

	private void CreateStroke()
	{
		StrokeInfo stroke = shape.Stroke;
		// When ᜂ() is false the stroke field stays null. Every later GetStroke call therefore runs
		// CreateStroke again.
		if (!stroke.ᜂ())
		{
			gjg = null;
			return;
		}
		switch (stroke.ᜄ())
		{
		case WelriTec.Fields.Shape.LineFillType.Pattern:
			BrushStyle patternStyle = FillFactory.ᜀ(stroke.ᜏ(), (byte[])null, ColorHelper.ᜀ(stroke.ᜊ()), ColorHelper.ᜀ(stroke.ᜑ()));
			gjg = new __ne9ce6fdfe15c0af9abebacda(patternStyle);
			break;
		case WelriTec.Fields.Shape.LineFillType.Texture:
		case WelriTec.Fields.Shape.LineFillType.Picture:
			PatternBrush patternBrush = new PatternBrush(stroke.ᜏ());
			gjg = new __ne9ce6fdfe15c0af9abebacda((BrushStyle)patternBrush);
			break;
		default:
			BrushStyle solidStyle = FillFactory.ᜀ(ColorConverter.ᜀ(stroke.ᜊ()), stroke.ᜇ());
			gjg = new __ne9ce6fdfe15c0af9abebacda(solidStyle);
			break;
		}
		// These settings are applied after the brush-style switch, so every line fill type gets
		// the same width, compound, dash and cap handling.
		gjg.ᜀ(LineConverter.ᜀ(stroke.ᜆ()));
		gjg.ᜂ(GetLineWidth());
		ApplyCompoundLines(stroke);
		ApplyDashing(stroke);
		// One cap value is computed and passed to both ᜀ and ᜁ, and a separate value derived from
		// the same hwj() setting goes to the other ᜀ overload.
		LineCap lineCap = LineConverter.ᜁ(stroke.hwj());
		gjg.ᜀ(LineConverter.ᜀ(stroke.hwj()));
		gjg.ᜀ(lineCap);
		gjg.ᜁ(lineCap);
	}

	private void ApplyCompoundLines(StrokeInfo stroke)
	{
		// Each array holds ascending positions from 0 to 1, read in pairs. For example, ThickThin
		// gives the pairs 0–0.6 and 0.8–1, a 0.6 band followed by a 0.2 band. Styles not listed
		// leave the stroke unchanged.
		WelriTec.Documents.ShapeLineStyle shapeLineStyle = stroke.ᜉ();
		switch (shapeLineStyle)
		{
		default:
			return;
		case WelriTec.Documents.ShapeLineStyle.ThickThin:
			gjg.ᜀ(new float[]
			{
				0.0f,
				0.6f,
				0.8f,
				1f
			});
			return;
		case WelriTec.Documents.ShapeLineStyle.Single:
			gjg.ᜀ(new float[]
			{
				0.0f,
				1f
			});
			return;
		case WelriTec.Documents.ShapeLineStyle.ThinThick:
			gjg.ᜀ(new float[]
			{
				0.0f,
				0.2f,
				0.4f,
				1f
			});
			return;
		case WelriTec.Documents.ShapeLineStyle.Double:
			gjg.ᜀ(new float[]
			{
				0.0f,
				0.33333334f,
				0.6666667f,
				1f
			});
			return;
		case WelriTec.Documents.ShapeLineStyle.Triple:
			gjg.ᜀ(new float[]
			{
				0.0f,
				0.16666667f,
				0.33333334f,
				0.6666667f,
				0.8333333f,
				1f
			});
			return;
		}
	}

	private void ApplyDashing(StrokeInfo stroke)
	{
		// Some styles use a predefined DashStyle, and others pass explicit length arrays where a
		// gap of 3 follows each dash or dot. For example, 8,3,1,3 is a long dash, a gap, a dot and
		// a gap. Values not listed leave the dashing unchanged.
		WelriTec.LineDashing lineDashing = stroke.ᜐ();
		switch (lineDashing)
		{
		case WelriTec.LineDashing.Dash:
			gjg.ᜀ(DashStyle.Dash);
			break;
		case WelriTec.LineDashing.LongDashDotGEL:
			gjg.ᜁ(new float[]
			{
				8f,
				3f,
				1f,
				3f
			});
			break;
		case WelriTec.LineDashing.DashGEL:
			gjg.ᜁ(new float[]
			{
				4f,
				3f
			});
			break;
		case WelriTec.LineDashing.DashDotDot:
			gjg.ᜀ(DashStyle.DashDotDot);
			break;
		case WelriTec.LineDashing.DashDot:
			gjg.ᜀ(DashStyle.DashDot);
			break;
		case WelriTec.LineDashing.Dot:
			gjg.ᜀ(DashStyle.Dot);
			break;
		case WelriTec.LineDashing.LongDashGEL:
			gjg.ᜁ(new float[]
			{
				8f,
				3f
			});
			break;
		case WelriTec.LineDashing.DashDotGEL:
			gjg.ᜁ(new float[]
			{
				4f,
				3f,
				1f,
				3f
			});
			break;
		case WelriTec.LineDashing.LongDashDotDotGEL:
			gjg.ᜁ(new float[]
			{
				8f,
				3f,
				1f,
				3f,
				1f,
				3f
			});
			break;
		case WelriTec.LineDashing.DotGEL:
			gjg.ᜁ(new float[]
			{
				1f,
				3f
			});
			break;
		case WelriTec.LineDashing.Solid:
			gjg.ᜀ(DashStyle.Solid);
			break;
		}
	}

	private void CreateFill()
	{
		VMLFill vmlFill = GetVmlFill();
		// A fill that is off leaves the brush field null, so GetBrush calls CreateFill again each
		// time. The VMLFill itself stays cached.
		if (!vmlFill.On)
		{
			gjh = null;
			return;
		}
		switch (vmlFill.FillType)
		{
		case WelriTec.Fields.Shape.FillType.Pattern:
			gjh = FillFactory.ᜀ(vmlFill.ImageBytes, node.ᜉ(), ColorConverter.ᜀ(vmlFill.ColorInternal), ColorConverter.ᜀ(vmlFill.Color2Internal));
			break;
		case WelriTec.Fields.Shape.FillType.Texture:
			gjh = FillFactory.ᜀ(vmlFill, node.ᜉ(), context);
			break;
		case WelriTec.Fields.Shape.FillType.Picture:
			gjh = FillFactory.ᜁ(vmlFill, node.ᜉ(), context);
			break;
		case WelriTec.Fields.Shape.FillType.Shade:
		case WelriTec.Fields.Shape.FillType.ShadeScale:
		case WelriTec.Fields.Shape.FillType.ShadeTitle:
		case WelriTec.Fields.Shape.FillType.ShadeUnscale:
			gjh = FillFactory.ᜀ(shape, sizeInPoints);
			break;
		case WelriTec.Fields.Shape.FillType.ShadeCenter:
			gjh = FillFactory.ᜁ(shape, sizeInPoints);
			break;
		case WelriTec.Fields.Shape.FillType.ShadeShape:
			// WordArt uses the same builder as ShadeCenter. Other shapes shade from the centre of
			// `sizeInPoints`, so a 200×100 shape gives the point (100, 50).
			if (GetShape().IsWordArt)
			{
				gjh = FillFactory.ᜁ(shape, sizeInPoints);
			}
			else
			{
				gjh = FillFactory.ᜀ(fillLayer, vmlFill, new PointF(sizeInPoints.Width * 0.5f, sizeInPoints.Height * 0.5f));
			}
			break;
		case WelriTec.Fields.Shape.FillType.Solid:
		case WelriTec.Fields.Shape.FillType.Background:
		default:
			gjh = FillFactory.ᜀ(ColorConverter.ᜀ(vmlFill.ColorInternal), vmlFill.Opacity);
			break;
		}
	}

	/// <summary>
	/// Clears the fill layer, stroke and line width along with the render-pass state. The brush
	/// field and the cached VMLFill are kept.
	/// </summary>
	internal void Reset()
	{
		fillLayer = null;
		gjg = null;
		lineWidth = null;
		ResetRenderPass();
	}

	internal void ResetRenderPass()
	{
		renderPass = null;
		position = PointF.Empty;
		marked = false;
		borderLayer = null;
	}

	internal spr᳡ GetContext()
	{
		return context;
	}

	internal spr᳡ GetGroupAwareContext()
	{
		return groupAwareContext;
	}

	internal ContainerNode GetContainer()
	{
		return gje;
	}

	internal void SetContainer(ContainerNode container)
	{
		gje = container;
	}

	internal ShapePart[] GetParts()
	{
		return parts;
	}

	internal void SetParts(ShapePart[] parts)
	{
		this.parts = parts;
	}

	internal PointF[] GetPoints()
	{
		return points;
	}

	internal void SetPoints(PointF[] points)
	{
		this.points = points;
	}

	internal FillLayer GetFillLayer()
	{
		if (fillLayer == null)
		{
			CreateFillLayer();
		}
		return fillLayer;
	}

	internal IRenderPass GetRenderPass()
	{
		if (renderPass == null)
		{
			CreateRenderPass();
		}
		return renderPass;
	}

	internal __ne9ce6fdfe15c0af9abebacda GetStroke()
	{
		if (gjg == null)
		{
			CreateStroke();
		}
		return gjg;
	}

	internal BrushStyle GetBrush()
	{
		if (gjh == null)
		{
			CreateFill();
		}
		return gjh;
	}

	private VMLFill GetVmlFill()
	{
		if (fill == null)
		{
			fill = new VMLFill(shape);
		}
		return fill;
	}

	internal PointF GetPosition()
	{
		return position;
	}

	internal void SetPosition(PointF position)
	{
		this.position = position;
	}

	internal bool GetMarked()
	{
		return marked;
	}

	internal void SetMarked(bool marked)
	{
		this.marked = marked;
	}

	internal BorderLayer GetBorderLayer()
	{
		return borderLayer;
	}

	internal void SetBorderLayer(BorderLayer borderLayer)
	{
		this.borderLayer = borderLayer;
	}

	/// <summary>
	/// The width is boxed in an object so that null can mean not yet read. It is read from the
	/// shape once and then reused until Reset clears it.
	/// </summary>
	internal float GetLineWidth()
	{
		if (lineWidth == null)
		{
			lineWidth = shape.LineWidth;
		}
		return (float)lineWidth;
	}

	internal ShapeObject GetShape()
	{
		return shape;
	}

	internal void SetShape(ShapeObject shape)
	{
		this.shape = shape;
	}

	internal RectangleF GetBounds()
	{
		return bounds;
	}

	internal void SetBounds(RectangleF bounds)
	{
		this.bounds = bounds;
	}

	internal SizeF GetSize()
	{
		return size;
	}

	internal SizeF GetSizeInPoints()
	{
		return sizeInPoints;
	}

	internal RenderContext GetRenderContext()
	{
		return renderContext;
	}
}
