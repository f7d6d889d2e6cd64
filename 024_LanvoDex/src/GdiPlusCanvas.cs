/*
 * Records drawing commands as a tree of items instead of painting them: each fill, stroke, text
 * run and image becomes an item added to CurrentLayer, which is the top clip group on maskStack if
 * there is one, otherwise the top group on stackLayer. BeginFill opens clip groups on maskStack,
 * and SaveState and RestoreState keep those clip groups in step with the graphics state by saving
 * whole mask stacks on enableAntialiasStack. Layers and masks push a new group plus an empty mask
 * stack, and their End methods must be called in matching order to unwind both. Strokes are turned
 * into GDI+ style pens, and alpha is narrowed by every parent resource of the current state.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.IO;
using LanvoDex.General.Render.ViewLayer;
using EntityLineCap = LanvoDex.General.Render.ViewLayer.Entities.LineCap;
using EntityLineJoin = LanvoDex.General.Render.ViewLayer.Entities.LineJoin;
using EntityFillMode = LanvoDex.General.Render.ViewLayer.Entities.FillMode;

/// <summary>
/// Canvas that records drawing operations into a tree of drawable items.
/// </summary>
internal class GdiPlusCanvas : RenderCanvasBase, IDisposable
{
	/// <summary>
	/// When true, FillPath remembers its shape in pendingFill so that the next StrokePath puts its
	/// pen on that shape instead of adding a second item.
	/// </summary>
	private bool combineFillAndStroke;
	/// <summary>
	/// Holds saved maskStack instances, pushed by SaveState, BeginLayer and BeginMask, and popped
	/// by RestoreState, EndLayer and EndMask.
	/// </summary>
	private Stack enableAntialiasStack;
	private Stack stackLayer;
	private bool enabled;
	private bool visible;
	/// <summary>
	/// Clip groups opened by BeginFill; while it is not empty its top receives new items.
	/// </summary>
	private Stack maskStack;
	private DrawingSurface pdfdoc;
	private ShapeItem pendingFill;

	/// <summary>
	/// Constructor
	/// </summary>
	/// <param name="doc">target surface</param>
	public GdiPlusCanvas(IDrawingSurface doc) : this(doc, MatrixFactory.Create(LayerType.GDIPlus))
	{
		// Pushes a second group above the one the chained constructor pushed, so items drawn
		// through this overload go into this newer group.
		stackLayer.Push(new GroupItem());
	}

	/// <summary>
	/// Constructor
	/// </summary>
	/// <param name="doc">target surface</param>
	/// <param name="matrix">initial transformation</param>
	public GdiPlusCanvas(IDrawingSurface doc, TransformMatrix matrix) : base(LayerType.PS, doc, matrix)
	{
		enableAntialiasStack = new Stack();
		stackLayer = new Stack();
		maskStack = new Stack();

		// The cast throws InvalidCastException for any other IDrawingSurface implementation.
		pdfdoc = (DrawingSurface)doc;

		//default state
		stackLayer.Push(new GroupItem());

		// The background is page sized and holds the root group, so everything later added to that
		// group ends up on the surface's item list.
		BackgroundItem background = new BackgroundItem((float)PageWidth(), (float)PageHeight());
		background.Add(CurrentLayer);
		pdfdoc.Items().Add(background);

		// Fill and stroke both default to black.
		State().SetFillColor(new RgbColor((byte)0, (byte)0, (byte)0));
		State().SetStrokeColor(new RgbColor((byte)0, (byte)0, (byte)0));
	}

	public bool Visible
	{
		get
		{
			return visible;
		}
		set
		{
			visible = value;
		}
	}

	public bool Enabled
	{
		get
		{
			return enabled;
		}
		set
		{
			enabled = value;
		}
	}

	public override IDrawingSurface Canvas
	{
		get
		{
			return pdfdoc;
		}
	}

	public override bool CanDraw
	{
		get
		{
			return true;
		}
	}

	/// <summary>
	/// Gets the group that receives new items.
	/// </summary>
	public GroupItem CurrentLayer
	{
		get
		{
			// The top clip group wins over the layer, which is how output is nested inside the
			// clips opened by BeginFill.
			if (maskStack.Count > 0)
				return maskStack.Peek() as GroupItem;
			else
				return stackLayer.Peek() as GroupItem;
		}
	}

	/// <summary>
	/// Starts a layer.
	/// </summary>
	public override void BeginLayer(LayerEvent layerEvent)
	{
		stackLayer.Push(new GroupItem());
		// A fresh mask stack keeps clips opened outside the layer from capturing the layer's
		// contents.
		PushMaskStack();
	}

	/// <summary>
	/// Ends the current layer.
	/// </summary>
	public override void EndLayer(LayerEvent layerEvent)
	{
		// The outer mask stack is restored first, so the finished layer is added to whatever was
		// current before BeginLayer, which may be a clip group.
		PopMaskStack();
		GroupItem layer = stackLayer.Pop() as GroupItem;
		CurrentLayer.Add(layer);
	}

	/// <summary>
	/// Starts a mask.
	/// </summary>
	public override void BeginMask(LayerEvent layerEvent)
	{
		stackLayer.Push(new GroupItem());
		PushMaskStack();
	}

	/// <summary>
	/// Ends the current mask.
	/// </summary>
	public override void EndMask(LayerEvent layerEvent)
	{
		// The mask's group is popped but added to no item; the layer event is handed to
		// State().SetMask.
		stackLayer.Pop();
		State().SetMask(layerEvent);
		PopMaskStack();
	}

	/// <summary>
	/// Modifies current transformation matrix.
	/// </summary>
	public override void MultiplyTransform(float arg1, float arg2, float arg3, float arg4, float arg5, float arg6)
	{
		TransformMatrix current = State().Matrix();
		Matrix mRef = new Matrix(current.M11(), current.M12(), current.M21(), current.M22(), current.OffsetX(), current.OffsetY());
		// Matrix.Multiply defaults to MatrixOrder.Prepend, so the new transform is applied before
		// the current one.
		mRef.Multiply(new Matrix(arg1, arg2, arg3, arg4, arg5, arg6));
		float[] m = mRef.Elements;
		State().Matrix().SetElements(m[0], m[1], m[2], m[3], m[4], m[5]);
	}

	public override void Save(Stream stream, RenderOptions options)
	{
	}

	internal static LineCap ToLineCap(EntityLineCap lineCap)
	{
		switch (lineCap)
		{
			case EntityLineCap.ButtCap:
				return LineCap.Flat;
			case EntityLineCap.RoundCap:
				return LineCap.Round;
			case EntityLineCap.SquareCap:
				return LineCap.Square;
			default:
				return LineCap.Square;
		}
	}

	internal static DashCap ToDashCap(EntityLineCap lineCap)
	{
		switch (lineCap)
		{
			case EntityLineCap.ButtCap:
				return DashCap.Flat;
			case EntityLineCap.RoundCap:
				return DashCap.Round;
			case EntityLineCap.SquareCap:
				return DashCap.Flat;
			default:
				return DashCap.Flat;
		}
	}

	internal static LineJoin ToLineJoin(EntityLineJoin lineJoin)
	{
		switch (lineJoin)
		{
			case EntityLineJoin.MitterJoin:
				return LineJoin.Miter;
			case EntityLineJoin.RoundJoin:
				return LineJoin.Round;
			case EntityLineJoin.BevelJoin:
				return LineJoin.Bevel;
			default:
				return LineJoin.Miter;
		}
	}

	protected override void StrokePath(StrokeStyle stroke, GraphicsState graphicsState)
	{
		// A remembered fill takes this stroke's pen and width, and no separate shape is added.
		if (combineFillAndStroke && pendingFill != null)
		{
			pendingFill.SetStroke(stroke.Pen() as ElementStyle);
			if (pendingFill.Stroke() != null)
			{
				pendingFill.Stroke().SetWidth((float)ScaleLength((double)State().LineWidth()));
			}
			pendingFill = null;
			return;
		}

		stroke.SetWidth((float)ScaleLength((double)State().LineWidth()));
		// A zero width is raised to 1 so that the division of the dash lengths below never divides
		// by zero.
		if (stroke.Width() == 0f)
		{
			stroke.SetWidth(1f);
		}

		ElementStyle pen = stroke.Pen() as ElementStyle;
		LineCap lineCap = ToLineCap(State().LineCap());

		if (State().DashPattern() != null)
		{
			int count = State().DashPattern().Length;
			// A dash pattern is used only if it has at least two entries and its gap is larger
			// than 0.01; otherwise the line stays solid.
			if (count > 1 && Math.Abs(State().DashPattern()[1]) > 0.01f)
			{
				pen.SetDashScale(1f);
				float[] dashPattern = new float[count];
				Array.Copy(State().DashPattern(), 0, dashPattern, 0, count);
				for (int i = 0; i < dashPattern.Length; i++)
				{
					// Dash lengths are divided by the pen width, because a GDI+ dash pattern is
					// measured in multiples of that width.
					dashPattern[i] = (float)ScaleLength((double)dashPattern[i]) / stroke.Width();
				}

				if (lineCap != LineCap.Flat)
				{
					// Round and square caps extend each dash, so the dash is lengthened by one
					// width and the gap shortened by one. For example, with width 2 and a pattern
					// that scales to {6, 3}, this gives {3, 1.5}, then {4, 0.5}, which the clamp
					// below raises to {4, 1}.
					dashPattern[0] = dashPattern[0] + 1f;
					if (dashPattern.Length > 1)
					{
						dashPattern[1] = dashPattern[1] - 1f;
					}
				}

				for (int i = 0; i < dashPattern.Length; i++)
				{
					if (dashPattern[i] < 1f)
					{
						dashPattern[i] = 1f;
					}
				}

				pen.SetDashPattern(dashPattern);
				pen.SetDashCap(ToDashCap(State().LineCap()));
			}
		}

		pen.SetStartCap(lineCap);
		pen.SetLineJoin(ToLineJoin(State().LineJoin()));
		pen.SetDashOffset(State().DashPhase());
		pen.SetEndCap(lineCap);

		ShapeItem shape = graphicsState.Drawable() as ShapeItem;
		shape.SetStroke(stroke.Pen() as ElementStyle);

		// The stroke alpha is lowered to the smallest alpha found on any parent resource. For
		// example, 0.8 with a parent at 0.5 gives 0.5, which becomes 127 in the ARGB value.
		float alpha = State().StrokeAlpha();
		ChangeStrokeAlpha(ref alpha);
		if (alpha != 1f)
		{
			OpacityBrush opacityBrush = shape.Stroke().GetBrush() as OpacityBrush;
			if (opacityBrush != null)
			{
				opacityBrush.SetOpacity(alpha);
			}
			else
			{
				SolidFill solidFill = shape.Stroke().GetBrush() as SolidFill;
				if (solidFill != null)
				{
					ColorValue color = solidFill.GetColor();
					solidFill.SetColor(ColorValue.FromArgb((int)(alpha * 255f), color.GetRed(), color.GetGreen(), color.GetBlue()));
				}
			}
		}

		CurrentLayer.Add(shape);
	}

	public override void SaveState()
	{
		base.PushGraphicsState();
		enableAntialiasStack.Push(maskStack);
		// The clone keeps the open clip groups, while clips opened after the save are dropped
		// again by RestoreState.
		maskStack = maskStack.Clone() as Stack;
	}

	private void PushMaskStack()
	{
		enableAntialiasStack.Push(maskStack);
		maskStack = new Stack();
	}

	private void PopMaskStack()
	{
		if (enableAntialiasStack.Count > 0)
		{
			maskStack = enableAntialiasStack.Pop() as Stack;
		}
	}

	public override void RestoreState()
	{
		base.PopGraphicsState();
		// The mask stack is popped only if a graphics state is left after the pop.
		if (State() != null)
		{
			PopMaskStack();
		}
	}

	protected override void FillPath(PatternItem fill, GraphicsState graphicsState)
	{
		float alpha = State().FillAlpha();
		ChangeAlpha(ref alpha);

		ShapeItem shape = graphicsState.Drawable() as ShapeItem;
		shape.SetFill(fill.FillBrush() as Brush);

		OpacityBrush opacityBrush = shape.Fill() as OpacityBrush;
		// An opacity brush gets the alpha even when it is 1, but a solid colour is rewritten only
		// when alpha differs from 1.
		if (opacityBrush != null)
		{
			opacityBrush.SetOpacity(alpha);
		}
		else
		{
			SolidFill solidFill = shape.Fill() as SolidFill;
			if (solidFill != null && alpha != 1f)
			{
				ColorValue color = solidFill.GetColor();
				solidFill.SetColor(ColorValue.FromArgb((int)(alpha * 255f), color.GetRed(), color.GetGreen(), color.GetBlue()));
			}
		}

		if (combineFillAndStroke)
		{
			pendingFill = shape;
		}

		CurrentLayer.Add(shape);
	}

	private void ChangeAlpha(ref float alpha)
	{
		ClipResource resource = (ClipResource)((IGraphicsHost)State()).CurrentResource();
		// The walk starts at the current resource but compares only its ancestors, each of which
		// can lower the alpha but never raise it.
		while (resource.HasParent())
		{
			resource = (ClipResource)resource.Parent();
			alpha = Math.Min(alpha, ((IBounded)resource).FillAlpha());
		}
	}

	private void ChangeStrokeAlpha(ref float alpha)
	{
		ClipResource resource = (ClipResource)((IGraphicsHost)State()).CurrentResource();
		while (resource.HasParent())
		{
			resource = (ClipResource)resource.Parent();
			alpha = Math.Min(alpha, ((IBounded)resource).StrokeAlpha());
		}
	}

	protected override void ConvertPath(IPathSource path, out GraphicsState graphicsState)
	{
		PathBuilder builder = path as PathBuilder;
		builder.Build();
		ConvertTextPath(path, out graphicsState);
	}

	public override void WritePoint(float x, float y)
	{
	}

	public override void DrawImage(IBitmap bitmap)
	{
		// The image is placed at the origin at its pixel size, and the enclosing group's transform
		// puts it on the page.
		EmbeddedImage image = new EmbeddedImage(new PointF(0f, 0f), new SizeF((float)bitmap.Width(), (float)bitmap.Height()), ((EmbeddedImage)bitmap.Source()).Data());
		GroupItem group = new GroupItem();
		group.SetTransform((AffineMatrix)State().Matrix().Native());
		group.Add(image);
		CurrentLayer.Add(group);
	}

	public override void DrawText(TextRun text)
	{
		// Text is drawn only when Visible is set, and it is false unless a caller sets it.
		if (!visible)
		{
			return;
		}
		float alpha = State().FillAlpha();
		ChangeAlpha(ref alpha);
		text.Render((FontResource)CurrentLayer, alpha, PageHeight());
	}

	protected override void BeginFill(GraphicsState graphicsState, EntityFillMode fillMode)
	{
		// A null path opens no clip group.
		if (graphicsState == null)
		{
			return;
		}

		GroupItem clipGroup = new GroupItem();
		// The clip group is added to the current layer before it is pushed, so it nests inside any
		// enclosing clip, and items drawn later go into it.
		CurrentLayer.Add(clipGroup);
		maskStack.Push(clipGroup);

		// The state is cloned so that the caller's geometry is left as it was. The current matrix
		// is applied first, then a flip about the page height (y becomes PageHeight minus y), so y
		// = 100 on an 800-unit page becomes 700.
		graphicsState = graphicsState.Clone();
		graphicsState.Transform(State().Matrix());
		graphicsState.Transform(MatrixFactory.Create(1f, 0f, 0f, -1f, 0f, (float)PageHeight(), PageUnit()));

		ShapeItem shape = graphicsState.Drawable() as ShapeItem;
		clipGroup.SetClip(shape.Geometry());

		switch (fillMode)
		{
			case EntityFillMode.Alternate:
				clipGroup.Clip().SetFillMode(FillMode.Alternate);
				return;
			case EntityFillMode.Winding:
				clipGroup.Clip().SetFillMode(FillMode.Winding);
				return;
			default:
				// Any mode other than Alternate or Winding throws, after the clip group has
				// already been added and pushed.
				throw new ArgumentOutOfRangeException("fillMode");
		}
	}

	private void ConvertTextPath(IPathSource path, out GraphicsState graphicsState)
	{
		// The out value is always null. Only a TextItem result is handled, and any other build
		// result adds nothing.
		graphicsState = null;
		PathBuilder builder = path as PathBuilder;
		TextItem textItem = builder.Build() as TextItem;
		if (textItem == null)
		{
			return;
		}

		if (enabled)
		{
			GlyphLayout.GlyphRunBuilder runBuilder = new GlyphLayout.GlyphRunBuilder();
			double offset = 0d;
			GlyphInfo previous = null;

			foreach (GlyphInfo glyph in path.Text().Glyphs())
			{
				// Each glyph's advance is written when the next glyph arrives, plus char spacing,
				// plus word spacing if that glyph is a space (char code 32). For example, 'A'
				// (advance 10) followed by a space (advance 5), with char spacing 1 and word
				// spacing 3, gives 11, and then 8 for the space at the end.
				if (offset > 0d)
				{
					if (previous.CharCode() != 32)
					{
						offset += previous.CharSpacing();
					}
					else
					{
						offset += previous.WordSpacing() + previous.CharSpacing();
					}
					// The y offset is negated to match the flipped page coordinates.
					runBuilder.AddGlyph((GlyphLayout.GlyphCallback)null, (float)offset, (float)previous.Metrics().OffsetX, -(float)previous.Metrics().OffsetY);
					offset = 0d;
				}
				offset += glyph.Metrics().Advance;
				previous = glyph;
			}

			if (previous != null)
			{
				// For the last glyph a space gets only its word spacing, and any other glyph gets
				// its char spacing.
				if (previous.CharCode() != 32)
				{
					offset += previous.CharSpacing();
				}
				else
				{
					offset += previous.WordSpacing();
				}
				runBuilder.AddGlyph((GlyphLayout.GlyphCallback)null, (float)offset, (float)previous.Metrics().OffsetX, -(float)previous.Metrics().OffsetY);
				offset = 0d;
			}

			textItem.SetGlyphs(runBuilder.Build());
		}

		CurrentLayer.Add(textItem);
	}

	public override void Dispose()
	{
	}
}
