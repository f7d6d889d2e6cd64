/*
 * Holds a line's outline settings and turns them into a Pen2 for drawing. Render takes the shape's
 * own line style from the StyleContext as a fallback. Color and width come from this object, or
 * from that style when unset here. The pen then gets the compound pattern, caps, alignment, fill,
 * head and tail ends and dash style, in that order. Clone builds a copy whose reference members
 * are cloned, not shared, and the static tables give the fractional positions for each compound
 * line type.
 */
#region Imports

using LanvoDex.General.Paper.Drawing;

using System;
using System.Drawing.Drawing2D;

using LanvoDex.General.Paper.Drawing.Rendering.Dml.Styles;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Outlines;

#endregion

internal class LineFormat : IChainable, ILineStyle
{
	#region Constructors

	/// <summary>
	/// Builds the position tables once for the type. Every array rises from 0 to 1 and has an even
	/// count of entries. ThinThick mirrors ThickThin: 1 − 0.6 = 0.4 and 1 − 0.8 = 0.2.
	/// </summary>
	static LineFormat()
	{
		#region Differential Line Positions

		DoubleDifferential = new float[] { 0f, 1f / 3f, 2f / 3f, 1f };
		SingleDifferential = new float[] { 0f, 1f };
		ThickThinDifferential = new float[] { 0f, 0.6f, 0.8f, 1f };
		ThinThickDifferential = new float[] { 0f, 0.2f, 0.4f, 1f };
		ThinThickThinDifferential = new float[] { 0f, 1f / 6f, 1f / 3f, 2f / 3f, 5f / 6f, 1f };

		#endregion
	}

	#endregion

	#region Methods and properties

	LanvoDex.General.Paper.Drawing.Rendering.Dml.Outlines.DmlLineEndingCapType dmlLineEndingCapType = LanvoDex.General.Paper.Drawing.Rendering.Dml.Outlines.DmlLineEndingCapType.FlatLineCap;
	public LanvoDex.General.Paper.Drawing.Rendering.Dml.Outlines.DmlLineEndingCapType CapType
	{
		get { return dmlLineEndingCapType; }
		set { dmlLineEndingCapType = value; }
		
	}

	AxisDefinition dmlColor;
	public AxisDefinition FillFormat
	{
		get { return dmlColor; }
		set { dmlColor = value; }
	}

	double width;
	public double Width
	{
		get { return width; }
		set { width = value; }
	}

	FixedDecimal dmlOutline = new FixedDecimal();
	public FixedDecimal LineEffect
	{
		get { return dmlOutline; }
		set { dmlOutline = value; }
	}

	LanvoDex.General.Paper.Drawing.Rendering.Dml.Outlines.DmlCompoundLineType dmlCompoundLineType;
	public LanvoDex.General.Paper.Drawing.Rendering.Dml.Outlines.DmlCompoundLineType CompoundType
	{
		get { return dmlCompoundLineType; }
		set { dmlCompoundLineType = value; }
	}

	LanvoDex.General.Paper.Drawing.Rendering.Dml.Outlines.DmlPenAlignment dmlPenAlignment;
	public LanvoDex.General.Paper.Drawing.Rendering.Dml.Outlines.DmlPenAlignment Alignment
	{
		get { return dmlPenAlignment; }
		set	{ dmlPenAlignment = value; }
	}

	LineProperty dmlFillProperties;
	public LineProperty SolidFill
	{
		// Creates a DashStyleList on first read, so Render and Clone always get an object here,
		// even after the setter has stored null.
		get 
		{
			if (dmlFillProperties == null)
				dmlFillProperties = new DashStyleList();

			return dmlFillProperties; 
		}
		set { dmlFillProperties = value; }
	}

	CloneableNode dmlDashingProperties;
	public CloneableNode DashStyle
	{
		get { return dmlDashingProperties; }
		set{	dmlDashingProperties = value;	}
	}

	LanvoDex.General.Paper.Drawing.Rendering.Dml.Outlines.DmlLineJoinStyle dmlLineJoinStyle;
	public LanvoDex.General.Paper.Drawing.Rendering.Dml.Outlines.DmlLineJoinStyle JoinStyle
	{
		get { return dmlLineJoinStyle; }
		set { dmlLineJoinStyle = value; }
	}

	LineEndStyle dmlHeadEdge;
	public LineEndStyle HeadTail
	{
		get { return dmlHeadEdge; }
		set { dmlHeadEdge = value; }
	}

	/// <summary>
	/// Forwards the collection to FillFormat only; when no fill format is set, nothing happens.
	/// </summary>
	public void Accept(AxisCollection shapeStyle)
	{
		if (FillFormat != null)
			FillFormat.Accept(shapeStyle);
	}

	/// <summary>
	/// Returns null when no visible color is found, otherwise a new pen. The helper switches throw
	/// ArgumentOutOfRangeException for any enum value outside their listed cases, and they run
	/// after the pen is created.
	/// </summary>
	public Pen2 Render(StyleContext context)
	{
		Pen2 renderStyle = null;

		// The shape's line style is the fallback for color and width. The cast throws
		// InvalidCastException if a different ILineStyle type comes back, while a null result
		// leaves both values to this object.
		LineFormat inheritedStyle = (LineFormat)context.Shape.GetLineStyle(context);
		BrushElement lineColor = GetLineColor(context, inheritedStyle);
		if (lineColor.IsEmpty())
			return null;

		double width = GetWidth(inheritedStyle);
		renderStyle = new Pen2(lineColor, (float)width);

		ApplyDashSettings(renderStyle);
		ApplyCapSettings(renderStyle);
		ApplyAlignmentSettings(renderStyle);
		SolidFill.Apply(renderStyle);

		// The stroke gets the width converted from EMU to points, while the Pen2 constructor above
		// got the unconverted value held in the local that hides the width field.
		renderStyle.Stroke.Update((float)UnitConverter.EmuToPoints(width));

		if (HeadTail != null)
			HeadTail.Apply(renderStyle);

		if (DashStyle != null)
			DashStyle.Apply(renderStyle);

		return renderStyle;
	}

	/// <summary>
	/// Copies the enum and width settings directly and clones FillFormat, fill, ends and dash
	/// style, so the copy shares none of those objects. Reading SolidFill here creates one on the
	/// source if it was unset.
	/// </summary>
	public IChainable Clone()
	{
		LineFormat styleDef = new LineFormat();

		if (FillFormat != null)
			styleDef.FillFormat = FillFormat.Clone();

		styleDef.Width = Width;
		styleDef.CapType = CapType;
		styleDef.CompoundType = CompoundType;
		styleDef.Alignment = Alignment;
		styleDef.SolidFill = SolidFill.Clone();
		styleDef.JoinStyle = JoinStyle;

		if (HeadTail != null)
			styleDef.HeadTail = (LineEndStyle)HeadTail.Clone();

		if (DashStyle != null)
			styleDef.DashStyle = (CloneableNode)DashStyle.Clone();

		return styleDef;
	}

	/// <summary>
	/// Maps the two handled alignments to GDI+ PenAlignment; any other value throws.
	/// </summary>
	void ApplyAlignmentSettings(Pen2 renderStyle)
	{
		switch (Alignment)
		{
			case DmlPenAlignment.InsetAlignment:
			{
				renderStyle.SetAlignment(PenAlignment.Inset);
				return;
			}

			case DmlPenAlignment.CenterAlignment:
			{
				renderStyle.SetAlignment(PenAlignment.Center);
				return;
			}

			default:
				throw new ArgumentOutOfRangeException();
		}
	}

	/// <summary>
	/// Picks this object's fill, then the inherited one, then an EmptyBrush, so GetColorAt always
	/// has a definition to evaluate.
	/// </summary>
	BrushElement GetLineColor(StyleContext context, LineFormat inheritedStyle)
	{
		AxisDefinition def = FillFormat;
		if ((null == def) && (null != inheritedStyle))
			def = inheritedStyle.FillFormat;
		if (null == def)
			def = new EmptyBrush();
		return def.GetColorAt(context);
	}

	/// <summary>
	/// Zero means unset. Width 0 with an inherited width of 12700 gives 12700, a nonzero own width
	/// always wins, and 0 comes back when there is no inherited style.
	/// </summary>
	double GetWidth(LineFormat inheritedStyle)
	{
		double d = Width;
		if ((0d == d) && (null != inheritedStyle))
			d = inheritedStyle.Width;
		return d;
	}

	/// <summary>
	/// Sets the start and end caps to the matching LineCap. DashCap has no square value, so square
	/// caps use flat dash caps. The stroke is then given the cap type as well.
	/// </summary>
	void ApplyCapSettings(Pen2 renderStyle)
	{
		switch (CapType)
		{
			case DmlLineEndingCapType.FlatLineCap:
			{
				renderStyle.SetStartCap(LineCap.Flat);
				renderStyle.SetEndCap(LineCap.Flat);
				renderStyle.SetDashCap(DashCap.Flat);
				break;
			}

			case DmlLineEndingCapType.SquareLineCap:
			{
				renderStyle.SetStartCap(LineCap.Square);
				renderStyle.SetEndCap(LineCap.Square);
				renderStyle.SetDashCap(DashCap.Flat);
				break;
			}

			case DmlLineEndingCapType.RoundLineCap:
			{
				renderStyle.SetStartCap(LineCap.Round);
				renderStyle.SetEndCap(LineCap.Round);
				renderStyle.SetDashCap(DashCap.Round);
				break;
			}

			default:
				throw new ArgumentOutOfRangeException();
		}

		renderStyle.Stroke.Update(GetPsCapSize(CapType));
	}
	/// <summary>
	/// Translates each cap type to the PsLineEndingCapType of the same name; unknown values throw,
	/// naming the parameter.
	/// </summary>
	static PsLineEndingCapType GetPsCapSize(LanvoDex.General.Paper.Drawing.Rendering.Dml.Outlines.DmlLineEndingCapType type)
	{
		switch (type)
		{
			case DmlLineEndingCapType.FlatLineCap:
				return PsLineEndingCapType.FlatLineCap;

			case DmlLineEndingCapType.SquareLineCap:
				return PsLineEndingCapType.SquareLineCap;

			case DmlLineEndingCapType.RoundLineCap:
				return PsLineEndingCapType.RoundLineCap;

			default:
				throw new ArgumentOutOfRangeException("type");
		}
	}

	/// <summary>
	/// Chooses the position table for the compound type and hands it to SetDashArray; for example,
	/// DoubleLines passes 0, 1/3, 2/3, 1.
	/// </summary>
	void ApplyDashSettings(Pen2 renderStyle)
	{
		switch (CompoundType)
		{
			case DmlCompoundLineType.SingleLine:
			{
				renderStyle.SetDashArray(SingleDifferential);
				break;
			}

			case DmlCompoundLineType.DoubleLines:
			{
				renderStyle.SetDashArray(DoubleDifferential);
				break;
			}

			case DmlCompoundLineType.ThickThinDoubleLines:
			{
				renderStyle.SetDashArray(ThickThinDifferential);
				break;
			}

			case DmlCompoundLineType.ThinThickDoubleLines:
			{
				renderStyle.SetDashArray(ThinThickDifferential);
				break;
			}

			case DmlCompoundLineType.ThinThickThinTripleLines:
			{
				renderStyle.SetDashArray(ThinThickThinDifferential);
				break;
			}

			default:
				throw new ArgumentOutOfRangeException();
		}
	}

	#region Line Differentials

	static readonly float[] DoubleDifferential;
	static readonly float[] SingleDifferential;
	static readonly float[] ThickThinDifferential;
	static readonly float[] ThinThickDifferential;
	static readonly float[] ThinThickThinDifferential;

	#endregion

	#endregion
}
