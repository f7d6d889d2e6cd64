using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Imaging;
using System.Drawing.Drawing2D;
using System.Runtime.Remoting;
using System.IO;
using LanvoDex.Actions;

/// <summary>
/// Defines methods for rendering on a Postscript page.
/// </summary>
internal class PsRenderer : RendererBase, IDisposable
{
	#region State accessors
	/// <summary>
	/// Gets a value indicating whether text runs are drawn.
	/// </summary>
	public bool GetSuspended()
	{
		return m_suspended;
	} // public bool GetSuspended()
	/// <summary>
	/// Sets a value indicating whether text runs are drawn.
	/// </summary>
	public void SetSuspended(bool value)
	{
		m_suspended = value;
	} // public void SetSuspended(bool value)
	/// <summary>
	/// Gets a value indicating whether glyph boxes are built for text layers.
	/// </summary>
	public bool GetDrawingEnabled()
	{
		return m_drawingEnabled;
	} // public bool GetDrawingEnabled()
	/// <summary>
	/// Sets a value indicating whether glyph boxes are built for text layers.
	/// </summary>
	public void SetDrawingEnabled(bool value)
	{
		m_drawingEnabled = value;
	} // public void SetDrawingEnabled(bool value)
	#endregion

	#region Constructor
	/// <summary>
	/// Initializes a new instance of the PsRenderer class.
	/// </summary>
	/// <param name="view">Page page instance to render on.</param>
	public PsRenderer(PdfPageView view):
		this(view, RenderFactory.CreateDeviceTransformation(LanvoDex.General.Render.ViewLayer.LayerType.GDIPlus))
	{
		this.m_transformations.Push(new ChartLabel());
	} // public PsRenderer()
	/// <summary>
	/// Initializes a new instance of the PsRenderer class.
	/// </summary>
	/// <param name="view">Page page instance to render on.</param>
	/// <param name="properties">Current graphics rendering properties.</param>
	public PsRenderer(PdfPageView view, PdfTransformationMatrix properties):
		base(LanvoDex.General.Render.ViewLayer.LayerType.PS, view, properties)
	{
		this.m_gsStack = new Stack();
		this.m_transformations = new Stack();

		this.m_gsStackPerPainter = new Stack();

		this.m_page = (PsPageView)view;

		this.m_transformations.Push(new ChartLabel());

		PdfPath path = new PdfPath((float)GetWidth(), (float)GetHeight());
		path.AddElement(GetCurrentLayer());
		this.m_page.GetLayers().Add(path);

		GetGraphicsState().SetFillColor(new PdfRGBColor((byte)0, (byte)0, (byte)0));
		GetGraphicsState().SetStrokeColor(new PdfRGBColor((byte)0, (byte)0, (byte)0));
	} // public PsRenderer()
	#endregion

	#region RendererBase overrides
	/// <summary>
	/// Opens a new element group.
	/// </summary>
	public override void BeginElement(RenderGroup group)
	{
		this.m_transformations.Push(new ChartLabel());

		this.PushEmptyPsStateToGraphics();
	} // public void BeginElement()
	/// <summary>
	/// Closes the current element group and adds it to the current layer.
	/// </summary>
	public override void EndElement(RenderGroup group)
	{
		this.PopOperatorsScope();
		ChartLabel label = this.m_transformations.Pop() as ChartLabel;
		GetCurrentLayer().AddElement(label);
	} // public void EndElement()
	/// <summary>
	/// Opens a new layer group.
	/// </summary>
	public override void BeginLayer(RenderGroup group)
	{
		this.m_transformations.Push(new ChartLabel());

		this.PushEmptyPsStateToGraphics();
	} // public void BeginLayer()
	/// <summary>
	/// Closes the current layer group.
	/// </summary>
	public override void EndLayer(RenderGroup group)
	{
		this.m_transformations.Pop();
		GetGraphicsState().ApplyGroup(group);
		this.PopOperatorsScope();
	} // public void EndLayer()
	/// <summary>
	/// Saves current contents graphics state.
	/// </summary>
	public override void PushGraphicsState()
	{
		base.SaveState();
		m_gsStack.Push(m_gsStackPerPainter);
		this.m_gsStackPerPainter = this.m_gsStackPerPainter.Clone() as Stack;
	} // public void PushGraphicsState()
	/// <summary>
	/// Restores current contents graphics state.
	/// </summary>
	public override void PopGraphicsState()
	{
		base.RestoreState();
		if (GetGraphicsState() != null)
		{
			PopOperatorsScope();
		}
	} // public void PopGraphicsState()
	/// <summary>
	/// Sets graphics clipping area.
	/// </summary>
	/// <param name="args">Path representing clipping area.</param>
	/// <param name="fillMode">Fill mode of the path.</param>
	protected override void ApplyFillMode(PdfContentBase args, LanvoDex.General.Render.ViewLayer.Entities.FillMode fillMode)
	{
		ChartLabel clipPath;
		TextSegment segment;
		LanvoDex.General.Render.ViewLayer.Entities.FillMode mode;
		if (args != null)
		{
			clipPath = new ChartLabel();
			GetCurrentLayer().AddElement(clipPath);
			this.m_gsStackPerPainter.Push(clipPath);
			
			args = args.CloneContent();
			
			// Convert PDF clipping path into PS one.
			args.Transform(GetGraphicsState().GetTransformation());
			args.Transform(RenderFactory.CreateTransformation(1f, 0f, 0f, -1f, 0f, (float)GetHeight(), GetUnitScale()));

			segment = args.GetElement() as TextSegment;
			clipPath.SetClipGeometry(segment.GetGeometry());

			mode = fillMode;

			switch (mode)
			{
				case LanvoDex.General.Render.ViewLayer.Entities.FillMode.Alternate:
					clipPath.GetClipPath().SetFillMode(System.Drawing.Drawing2D.FillMode.Alternate);
					return;
				case LanvoDex.General.Render.ViewLayer.Entities.FillMode.Winding:
					clipPath.GetClipPath().SetFillMode(System.Drawing.Drawing2D.FillMode.Winding);
					return;
				default:
					throw new ArgumentOutOfRangeException(PdfNamedAction.b("", 0));
			}
		}
		return;
	} // protected override void ApplyFillMode(PdfContentBase args, FillMode fillMode)
	/// <summary>
	/// Resolves the text layer of the given primitive.
	/// </summary>
	/// <param name="args">Primitive to resolve.</param>
	/// <param name="firstLine">Always set to null.</param>
	protected override void ResolveLayer(IPdfPrimitive args, out PdfContentBase firstLine)
	{
		PdfTextPrimitive primitive = args as PdfTextPrimitive;
		primitive.GetTarget();
		ConvertPdfPath(args, out firstLine);
	} // protected override void ResolveLayer(IPdfPrimitive args, out PdfContentBase firstLine)
	/// <summary>
	/// Formats the given coordinates.
	/// </summary>
	public override void EmitCoordinates(float x, float y)
	{
		Write(string.Format(PdfNamedAction.b("ڻ", 8), x, y));
	} // public void EmitCoordinates(float x, float y)
	/// <summary>
	/// Adds a rectangle of the size of the given box to the current layer.
	/// </summary>
	public override void DrawBoundingRect(BoundingBox box)
	{
		RectangleShape rect = new RectangleShape(new PointF(0f, 0f), new SizeF((float)box.GetWidth(), (float)box.GetHeight()), ((RectangleShape)box.GetShape()).GetStyle());
		ChartLabel label = new ChartLabel();
		label.SetTransform((ChartTextStyle)GetGraphicsState().GetTransformation().GetTransform());
		label.AddElement(rect);
		GetCurrentLayer().AddElement(label);
	} // public void DrawBoundingRect(BoundingBox box)
	/// <summary>
	/// Draws the given text run into the current layer.
	/// </summary>
	public override void DrawTextRun(TextRun run)
	{
		if (!m_suspended)
			return;
		float opacity = GetGraphicsState().GetFillOpacity();
		this.ApplyParentFillOpacity(ref opacity);
		run.Draw(GetCurrentLayer(), opacity, GetHeight());
	} // public void DrawTextRun(TextRun run)
	#endregion

	#region RendererBase implementation
	/// <summary>
	/// Builds glyph boxes for the text of the given primitive and adds its layer to the current layer.
	/// </summary>
	/// <param name="args">Primitive to convert.</param>
	/// <param name="firstLine">Always set to null.</param>
	private void ConvertPdfPath(IPdfPrimitive args, out PdfContentBase firstLine)
	{
		firstLine = null;
		PdfTextPrimitive primitive = args as PdfTextPrimitive;
		TextLayer layer = primitive.GetTarget() as TextLayer;
		if (layer == null)
			return;

		if (m_drawingEnabled)
		{
			GlyphBoxList.Builder boxes = new GlyphBoxList.Builder();
			double offset = 0d;
			PdfGlyph prevElement = null;

			foreach (PdfGlyph item in args.GetTextRun().GetGlyphs())
			{
				if (offset > 0d)
				{
					if (prevElement.GetCharCode() == 32)
						offset += prevElement.GetWordSpacing() + prevElement.GetCharSpacing();
					else
						offset += prevElement.GetCharSpacing();

					boxes.Add((GlyphBoxList.Item)null, (float)offset, (float)prevElement.GetMetrics().Height, -(float)prevElement.GetMetrics().Descent);
					offset = 0d;
				}
				offset += item.GetMetrics().Width;
				prevElement = item;
			} // foreach (PdfGlyph item in glyphs)

			if (prevElement != null)
			{
				if (prevElement.GetCharCode() == 32)
					offset += prevElement.GetWordSpacing();
				else
					offset += prevElement.GetCharSpacing();

				boxes.Add((GlyphBoxList.Item)null, (float)offset, (float)prevElement.GetMetrics().Height, -(float)prevElement.GetMetrics().Descent);
			}

			layer.SetGlyphBoxes(boxes.Build());
		}

		GetCurrentLayer().AddElement(layer);
	} // private void ConvertPdfPath(IPdfPrimitive args, out PdfContentBase firstLine)
	/// <summary>
	/// Lowers the fill opacity by the fill opacities of the parent graphics states.
	/// </summary>
	/// <param name="opacity">Object alpha property</param>
	private void ApplyParentFillOpacity(ref float opacity)
	{
		GraphicsStateNode node = (GraphicsStateNode)((IGraphicsStateNode)GetGraphicsState()).GetNode();
		while (node.HasParent())
		{
			node = (GraphicsStateNode)node.GetParent();
			opacity = System.Math.Min(opacity, ((IGraphicsState)node).GetFillOpacity());
		}
	} // private void ApplyParentFillOpacity(ref float opacity)
	/// <summary>
	/// Lowers the stroke opacity by the stroke opacities of the parent graphics states.
	/// </summary>
	/// <param name="opacity">Object alpha property</param>
	private void ApplyParentStrokeOpacity(ref float opacity)
	{
		GraphicsStateNode node = (GraphicsStateNode)((IGraphicsStateNode)GetGraphicsState()).GetNode();
		while (node.HasParent())
		{
			node = (GraphicsStateNode)node.GetParent();
			opacity = System.Math.Min(opacity, ((IGraphicsState)node).GetStrokeOpacity());
		}
	} // private void ApplyParentStrokeOpacity(ref float opacity)
	#endregion

	#region Drawing
	/// <summary>
	/// Applies the fill of the current graphics state to the given content and adds it to the current layer.
	/// </summary>
	/// <param name="paint">Fill to apply.</param>
	/// <param name="content">Content to fill.</param>
	protected override void ApplyFillColor(FillPaint paint, PdfContentBase content)
	{
		float opacity = GetGraphicsState().GetFillOpacity();
		this.ApplyParentFillOpacity(ref opacity);

		TextSegment segment = content.GetElement() as TextSegment;
		segment.SetFillStyle(paint.GetStyle() as FillStyle);

		OpacityBrush opacityBrush = segment.GetFillBrush() as OpacityBrush;
		if (opacityBrush != null)
		{
			opacityBrush.SetOpacity(opacity);
		}
		else
		{
			SolidColorBrush solidBrush = segment.GetFillBrush() as SolidColorBrush;
			if (solidBrush != null && opacity != 1f)
			{
				ColorRgb color = solidBrush.GetColor();
				solidBrush.SetColor(ColorRgb.FromArgb((int)(opacity * 255f), color.GetRed(), color.GetGreen(), color.GetBlue()));
			}
		}

		if (m_mergeFillStroke)
			m_lastFillSegment = segment;

		GetCurrentLayer().AddElement(segment);
	} // protected override void ApplyFillColor(FillPaint paint, PdfContentBase content)
	/// <summary>
	/// Set pens parameters for drawing operation and adds the stroked content to the current layer.
	/// </summary>
	/// <param name="pen">Stroke to apply.</param>
	/// <param name="content">Content to stroke.</param>
	protected override void ApplyStrokeStyle(StrokePaint pen, PdfContentBase content)
	{
		System.Drawing.Drawing2D.LineCap lineCap;
		float[] dash;
		int dashLength, dashIndex;
		ElementStyle style;
		TextSegment segment;
		float opacity;

		if (m_mergeFillStroke && m_lastFillSegment != null)
		{
			m_lastFillSegment.SetStrokeStyle(pen.GetStyle() as ElementStyle);
			if (m_lastFillSegment.GetStrokeStyle() != null)
				m_lastFillSegment.GetStrokeStyle().SetWidth((float)base.ToDeviceUnits((double)GetGraphicsState().GetLineWidth()));
			m_lastFillSegment = null;
			return;
		}

		pen.SetWidth((float)base.ToDeviceUnits((double)GetGraphicsState().GetLineWidth()));
		if (pen.GetWidth() == 0f)
			pen.SetWidth(1f);

		style = pen.GetStyle() as ElementStyle;
		lineCap = ToGdiLineCap(GetGraphicsState().GetLineCap());

		if (GetGraphicsState().GetDashPattern() != null &&
			GetGraphicsState().GetDashPattern().Length > 1 &&
			System.Math.Abs(GetGraphicsState().GetDashPattern()[1]) > 0.01f)
		{
			dashLength = GetGraphicsState().GetDashPattern().Length;
			style.SetDashOffset(1f);
			dash = new float[dashLength];
			Array.Copy(GetGraphicsState().GetDashPattern(), 0, dash, 0, dashLength);
			for (dashIndex = 0; dashIndex < dash.Length; dashIndex++)
				dash[dashIndex] = (float)base.ToDeviceUnits((double)dash[dashIndex]) / pen.GetWidth();

			if (lineCap != System.Drawing.Drawing2D.LineCap.Flat)
			{
				dash[0] = dash[0] + 1f;
				if (dash.Length > 1)
					dash[1] = dash[1] - 1f;
			}

			for (dashIndex = 0; dashIndex < dash.Length; dashIndex++)
			{
				if (dash[dashIndex] < 1f) 
					dash[dashIndex] = 1f;
			}

			style.SetDashPattern(dash);
			style.SetDashCap(ToGdiDashCap(GetGraphicsState().GetLineCap()));
		}

		style.SetStartCap(lineCap);
		style.SetLineJoin(ToGdiLineJoin(GetGraphicsState().GetLineJoin()));
		style.SetMiterLimit(GetGraphicsState().GetMiterLimit());
		style.SetEndCap(lineCap);

		segment = content.GetElement() as TextSegment;
		segment.SetStrokeStyle(pen.GetStyle() as ElementStyle);

		opacity = GetGraphicsState().GetStrokeOpacity();
		this.ApplyParentStrokeOpacity(ref opacity);

		if (opacity != 1f)
		{
			OpacityBrush opacityBrush = segment.GetStrokeStyle().GetBrush() as OpacityBrush;
			if (opacityBrush != null)
			{
				opacityBrush.SetOpacity(opacity);
			}
			else
			{
				SolidColorBrush solidBrush = segment.GetStrokeStyle().GetBrush() as SolidColorBrush;
				if (solidBrush != null)
				{
					ColorRgb color = solidBrush.GetColor();
					solidBrush.SetColor(ColorRgb.FromArgb((int)(opacity * 255f), color.GetRed(), color.GetGreen(), color.GetBlue()));
				}
			}
		}

		GetCurrentLayer().AddElement(segment);
	} // protected override void ApplyStrokeStyle(StrokePaint pen, PdfContentBase content)
	#endregion

	#region PS emulator methods
	/// <summary>
	/// Pushes empty Graphics State to stack. Used when adding new PS group transparency or
	/// positive transformation objects.
	/// </summary>
	private void PushEmptyPsStateToGraphics()
	{
		m_gsStack.Push(m_gsStackPerPainter);
		this.m_gsStackPerPainter = new Stack();
		return;
	} // private void PushEmptyPsStateToGraphics()
	/// <summary>
	/// Pops current GS layer from the stack.
	/// </summary>
	private void PopOperatorsScope()
	{
		if (m_gsStack.Count > 0)
			this.m_gsStackPerPainter = m_gsStack.Pop() as Stack;
	} // private void PopOperatorsScope()
	#endregion

	#region IRenderer interface
	/// <summary>
	/// Transforms entire space.
	/// </summary>
	/// <param name="p1">matrix element.</param>
	/// <param name="p2">matrix element.</param>
	/// <param name="p3">matrix element.</param>
	/// <param name="p4">matrix element.</param>
	/// <param name="p5">matrix element.</param>
	/// <param name="p6">matrix element.</param>
	public override void ConcatenateTransform(float p1, float p2, float p3, float p4, float p5, float p6)
	{
		PdfTransformationMatrix transform = GetGraphicsState().GetTransformation();
		System.Drawing.Drawing2D.Matrix temp = new System.Drawing.Drawing2D.Matrix(transform.GetM11(), transform.GetM12(),
		transform.GetM21(), transform.GetM22(), transform.GetOffsetX(), transform.GetOffsetY());

		temp.Multiply(new System.Drawing.Drawing2D.Matrix(p1, p2, p3, p4, p5, p6));

		float[] temparray = temp.Elements;
		GetGraphicsState().GetTransformation().SetElements(temparray[0], temparray[1], temparray[2], temparray[3], temparray[4], temparray[5]);

		return;
	} // public void ConcatenateTransform(float p1, float p2, float p3, float p4, float p5, float p6)
	#endregion

	#region Properties
	/// <summary>
	/// Gets the page linked to this renderer.
	/// </summary>
	public override PdfPageView GetPage()
	{
		Write(PdfNamedAction.b("چ", 1));
		return m_page;
	} // public PdfPageView GetPage()
	/// <summary>
	/// Gets a value indicating whether the renderer supports clipping.
	/// </summary>
	public override bool SupportsClipping()
	{
		return true;
	} // public bool SupportsClipping()
	/// <summary>
	/// Gets the layer that new elements are added to.
	/// </summary>
	public ChartLabel GetCurrentLayer()
	{
		if (m_gsStackPerPainter.Count > 0)
			return m_gsStackPerPainter.Peek() as ChartLabel;
		else
			return this.m_transformations.Peek() as ChartLabel;
	} // public ChartLabel GetCurrentLayer()
	#endregion

	#region RendererBase interface
	/// <summary>
	/// Renders the given stream.
	/// </summary>
	/// <param name="imageFile">Stream to render.</param>
	/// <param name="options">Rendering options.</param>
	public override void RenderStream(Stream imageFile, RenderOptions options)
	{
		int indx = 17;
		
		Write(PdfNamedAction.b("ٳ", indx));
	} // public void RenderStream(Stream imageFile, RenderOptions options)
	#endregion

	#region Static methods
	/// <summary>
	/// Transforms PS line cap into the GDI+ line cap.
	/// </summary>
	/// <param name="lineCap">PS line cap.</param>
	/// <returns>GDI+ line cap.</returns>
	internal static System.Drawing.Drawing2D.LineCap ToGdiLineCap(
		LanvoDex.General.Render.ViewLayer.Entities.LineCap lineCap)
	{
		switch (lineCap)
		{
			case LanvoDex.General.Render.ViewLayer.Entities.LineCap.ButtCap:
				return System.Drawing.Drawing2D.LineCap.Flat;
			case LanvoDex.General.Render.ViewLayer.Entities.LineCap.RoundCap:
				return System.Drawing.Drawing2D.LineCap.Round;
			case LanvoDex.General.Render.ViewLayer.Entities.LineCap.SquareCap:
				return System.Drawing.Drawing2D.LineCap.Square;
			default:
				return System.Drawing.Drawing2D.LineCap.Square;
		} // switch (lineCap)
	} // internal static System.Drawing.Drawing2D.LineCap ToGdiLineCap(LineCap lineCap)
	/// <summary>
	/// Transforms PS line cap into the GDI+ dash cap.
	/// </summary>
	/// <param name="dashCap">PS line cap.</param>
	/// <returns>GDI+ dash cap.</returns>
	internal static System.Drawing.Drawing2D.DashCap ToGdiDashCap(
		LanvoDex.General.Render.ViewLayer.Entities.LineCap dashCap)
	{
		switch (dashCap)
		{
			case LanvoDex.General.Render.ViewLayer.Entities.LineCap.ButtCap:
				return System.Drawing.Drawing2D.DashCap.Flat;
			case LanvoDex.General.Render.ViewLayer.Entities.LineCap.RoundCap:
				return System.Drawing.Drawing2D.DashCap.Round;
			case LanvoDex.General.Render.ViewLayer.Entities.LineCap.SquareCap:
				return System.Drawing.Drawing2D.DashCap.Flat;
			default:
				return System.Drawing.Drawing2D.DashCap.Flat;
		} // switch (dashCap)
	} // internal static System.Drawing.Drawing2D.DashCap ToGdiDashCap(LineCap dashCap)
	/// <summary>
	/// Transforms PS line join into the corresponding GDI+ line join.
	/// </summary>
	/// <param name="lineJoin">PS line join.</param>
	/// <returns>Corresponding GDI+ line join.</returns>
	internal static System.Drawing.Drawing2D.LineJoin ToGdiLineJoin(
		LanvoDex.General.Render.ViewLayer.Entities.LineJoin lineJoin)
	{
		switch (lineJoin)
		{
			case LanvoDex.General.Render.ViewLayer.Entities.LineJoin.MitterJoin:
				return System.Drawing.Drawing2D.LineJoin.Miter;
			case LanvoDex.General.Render.ViewLayer.Entities.LineJoin.RoundJoin:
				return System.Drawing.Drawing2D.LineJoin.Round;
			case LanvoDex.General.Render.ViewLayer.Entities.LineJoin.BevelJoin:
				return System.Drawing.Drawing2D.LineJoin.Bevel;
			default:
				return System.Drawing.Drawing2D.LineJoin.Miter;
		} // switch (lineJoin)
	} // internal static System.Drawing.Drawing2D.LineJoin ToGdiLineJoin(LineJoin lineJoin)
	#endregion

	#region Local variables
	// Indicates whether a stroke is merged into the preceding fill segment
	private bool m_mergeFillStroke;
	// Stack of saved layer stacks
	private Stack m_gsStack = null;
	// Stack of open element groups
	private Stack m_transformations;
	// Indicates whether glyph boxes are built for text layers
	private bool m_drawingEnabled;
	// Indicates whether text runs are drawn
	private bool m_suspended;
	// Stack of the current painter layers
	private Stack m_gsStackPerPainter;
	// Local storage for the current page linked to this painter
	private PsPageView m_page = null;
	// Last fill segment waiting for its stroke
	private TextSegment m_lastFillSegment;
	#endregion

	#region Dispose pattern
	/// <summary>
	/// Dispose object
	/// </summary>
	public override void Dispose()
	{
		int indx = 6;
		
		Write(PdfNamedAction.b("ٴ", indx));
	} // public void Dispose()
	#endregion

	#region IDisposable members
	void IDisposable.Dispose()
	{
		this.Dispose();
	}

	#endregion

	#region Static routine
	/// <summary>
	/// Discards the given text.
	/// </summary>
	/// <param name="text"></param>
	private static void Write(string text)
	{
	}
	#endregion
} // class PsRenderer
