/*
 * Holds the outline settings of a chart shape (fill, width, compound type, caps, pen alignment,
 * join, stroke, dash and outline) and turns them into a LineStyle for drawing. CreateLineStyle
 * asks the context's resolver for a parent ChartLineStyle and takes its fill and width where this
 * one has none. It then applies the compound array, caps, alignment, stroke, converted pen width,
 * outline and dash in that order. Clone produces a copy whose fill, dash, outline and stroke are
 * cloned.
 */
using System;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Outlines;

internal class ChartLineStyle : ElementResolverBase, IShape
{
	/// <summary>
	/// Each array lists ascending positions across the line width from 0 to 1, taken as start/end
	/// pairs of bands; for example, thick-thin {0, 0.6, 0.8, 1} gives a band 0.6 wide, a gap, then
	/// a band 0.2 wide.
	/// </summary>
	private static readonly float[] DoubleLinesCompound = { 0f, 0.33333334f, 0.6666667f, 1f };

	private static readonly float[] SingleLineCompound = { 0f, 1f };

	private static readonly float[] ThickThinCompound = { 0f, 0.6f, 0.8f, 1f };

	private static readonly float[] ThinThickCompound = { 0f, 0.2f, 0.4f, 1f };

	private static readonly float[] TripleLinesCompound = { 0f, 0.16666667f, 0.33333334f, 0.6666667f, 0.8333333f, 1f };

	private IPaint fill;

	private double width;

	private DmlCompoundLineType compoundLineType;

	private IStrokeSource stroke;

	/// <summary>
	/// Lines start with flat caps; the other enum fields start at their type's default value.
	/// </summary>
	private DmlLineEndingCapType lineCap = DmlLineEndingCapType.FlatLineCap;

	private DmlPenAlignment penAlignment;

	private DmlLineJoinStyle lineJoin;

	private IAppearance appearance = new IAppearance();

	private IDashPattern dash;

	private IOutline outline;

	public IPaint Fill2
	{
		get { return fill; }
		set { fill = value; }
	}

	public double Width2
	{
		get { return width; }
		set { width = value; }
	}

	public IAppearance Appearance2
	{
		get { return appearance; }
		set { appearance = value; }
	}

	public DmlCompoundLineType CompoundLineType2
	{
		get { return compoundLineType; }
		set { compoundLineType = value; }
	}

	public DmlLineEndingCapType LineCap2
	{
		get { return lineCap; }
		set { lineCap = value; }
	}

	public DmlPenAlignment PenAlignment2
	{
		get { return penAlignment; }
		set { penAlignment = value; }
	}

	/// <summary>
	/// Created on first read, so reading Stroke never yields null, and CreateLineStyle and Clone
	/// can call it without a check.
	/// </summary>
	public IStrokeSource Stroke
	{
		get
		{
			if (stroke == null)
			{
				stroke = new StrokeSource();
			}
			return stroke;
		}
		set { stroke = value; }
	}

	public IDashPattern Dash2
	{
		get { return dash; }
		set { dash = value; }
	}

	public DmlLineJoinStyle LineJoin2
	{
		get { return lineJoin; }
		set { lineJoin = value; }
	}

	public IOutline Outline
	{
		get { return outline; }
		set { outline = value; }
	}

	/// <summary>
	/// Only the fill takes part in visiting; a style with no fill does nothing.
	/// </summary>
	public void Accept(IShapeVisitor visitor)
	{
		if (Fill2 != null)
		{
			Fill2.Accept(visitor);
		}
	}

	public LineStyle CreateLineStyle(ElementContext context)
	{
		// A null result leaves parent null, which the fill and width fallbacks check for; a
		// resolver result of another type fails this cast.
		ChartLineStyle parent = (ChartLineStyle)context.GetResolver().Resolve(context);
		Brush2 brush = CreateBrush(context, parent);
		// Returning null means no line is drawn, so callers must accept a null style.
		if (brush.IsEmpty())
		{
			return null;
		}
		double lineWidth = GetWidth(parent);
		LineStyle style = new LineStyle(brush, (float)lineWidth);
		ApplyCompoundType(style);
		ApplyLineCap(style);
		ApplyPenAlignment(style);
		Stroke.Apply(style);
		// The pen width is set after the stroke is applied, from the width converted to points,
		// while the LineStyle itself was built with the unconverted width.
		style.GetPen().SetWidth((float)AngleConverter.ToPoints(lineWidth));
		// Outline and dash come last, so they act on a style whose compound array, caps, alignment
		// and width are already set.
		if (Outline != null)
		{
			Outline.Apply(style);
		}
		if (Dash2 != null)
		{
			Dash2.Apply(style);
		}
		return style;
	}

	public ElementResolverBase Clone()
	{
		ChartLineStyle copy = new ChartLineStyle();
		if (Fill2 != null)
		{
			copy.Fill2 = Fill2.Clone();
		}
		copy.Width2 = Width2;
		if (Dash2 != null)
		{
			copy.Dash2 = (IDashPattern)Dash2.Clone();
		}
		if (Outline != null)
		{
			copy.Outline = (IOutline)Outline.Clone();
		}
		copy.PenAlignment2 = PenAlignment2;
		copy.LineCap2 = LineCap2;
		copy.CompoundLineType2 = CompoundLineType2;
		// Reading Stroke here creates a StrokeSource on this instance if it had none, so the copy
		// always receives a stroke.
		copy.Stroke = Stroke.Clone();
		copy.LineJoin2 = LineJoin2;
		return copy;
	}

	/// <summary>
	/// Only center and inset alignment are mapped; any other value throws.
	/// </summary>
	private void ApplyPenAlignment(LineStyle style)
	{
		switch (PenAlignment2)
		{
		case DmlPenAlignment.CenterAlignment:
			style.SetAlignment(System.Drawing.Drawing2D.PenAlignment.Center);
			break;
		case DmlPenAlignment.InsetAlignment:
			style.SetAlignment(System.Drawing.Drawing2D.PenAlignment.Inset);
			break;
		default:
			throw new ArgumentOutOfRangeException();
		}
	}

	private Brush2 CreateBrush(ElementContext context, ChartLineStyle parent)
	{
		IPaint paint = Fill2;
		if (paint == null && parent != null)
		{
			paint = parent.Fill2;
		}
		if (paint == null)
		{
			// With no fill here or on the parent, a new SolidPaint2 supplies the brush.
			paint = new SolidPaint2();
		}
		return paint.CreateBrush(context);
	}

	private double GetWidth(ChartLineStyle parent)
	{
		double result = Width2;
		// Zero means "inherit": own width 0 and parent width 2 gives 2, while own width 3 gives 3
		// whatever the parent has.
		if (result == 0.0 && parent != null)
		{
			result = parent.Width2;
		}
		return result;
	}

	private void ApplyLineCap(LineStyle style)
	{
		switch (LineCap2)
		{
		case DmlLineEndingCapType.SquareLineCap:
			style.SetStartCap(System.Drawing.Drawing2D.LineCap.Square);
			style.SetEndCap(System.Drawing.Drawing2D.LineCap.Square);
			// The square cap uses a flat dash cap, because the System.Drawing DashCap enum offers
			// flat, round and triangle but no square.
			style.SetDashCap(System.Drawing.Drawing2D.DashCap.Flat);
			break;
		case DmlLineEndingCapType.FlatLineCap:
			style.SetStartCap(System.Drawing.Drawing2D.LineCap.Flat);
			style.SetEndCap(System.Drawing.Drawing2D.LineCap.Flat);
			style.SetDashCap(System.Drawing.Drawing2D.DashCap.Flat);
			break;
		case DmlLineEndingCapType.RoundLineCap:
			style.SetStartCap(System.Drawing.Drawing2D.LineCap.Round);
			style.SetEndCap(System.Drawing.Drawing2D.LineCap.Round);
			style.SetDashCap(System.Drawing.Drawing2D.DashCap.Round);
			break;
		default:
			throw new ArgumentOutOfRangeException();
		}
		// The pen also receives a matching line cap, so both outputs agree on the cap.
		style.GetPen().SetLineCap(ToPsLineCap(LineCap2));
	}

	/// <summary>
	/// The three cases mirror the switch in ApplyLineCap; any other value throws.
	/// </summary>
	private static LanvoDex.General.Paper.Drawing.PsLineEndingCapType ToPsLineCap(DmlLineEndingCapType lineCap)
	{
		switch (lineCap)
		{
		case DmlLineEndingCapType.SquareLineCap:
			return LanvoDex.General.Paper.Drawing.PsLineEndingCapType.SquareLineCap;
		case DmlLineEndingCapType.FlatLineCap:
			return LanvoDex.General.Paper.Drawing.PsLineEndingCapType.FlatLineCap;
		case DmlLineEndingCapType.RoundLineCap:
			return LanvoDex.General.Paper.Drawing.PsLineEndingCapType.RoundLineCap;
		default:
			throw new ArgumentOutOfRangeException(LanvoDex.Actions.PdfNamedAction.b("", 13));
		}
	}

	/// <summary>
	/// Any compound type outside these five throws rather than falling back to a single line.
	/// </summary>
	private void ApplyCompoundType(LineStyle style)
	{
		switch (CompoundLineType2)
		{
		case DmlCompoundLineType.SingleLine:
			style.SetCompoundArray(SingleLineCompound);
			break;
		case DmlCompoundLineType.DoubleLines:
			style.SetCompoundArray(DoubleLinesCompound);
			break;
		case DmlCompoundLineType.ThickThinDoubleLines:
			style.SetCompoundArray(ThickThinCompound);
			break;
		case DmlCompoundLineType.ThinThickDoubleLines:
			style.SetCompoundArray(ThinThickCompound);
			break;
		case DmlCompoundLineType.ThinThickThinTripleLines:
			style.SetCompoundArray(TripleLinesCompound);
			break;
		default:
			throw new ArgumentOutOfRangeException();
		}
	}
}
