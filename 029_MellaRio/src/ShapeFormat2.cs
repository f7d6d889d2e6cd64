/*
 * Reads and writes a drawing's formatting through the property set from its context, keyed by
 * numeric property ids. Each getter supplies a default when an id is absent. Several setters call
 * drawing.Bind with a CellFlags value before writing. Enum setters remove the property instead of
 * storing 0, so an absent property and the default read back alike.
 */
using System.Drawing;

internal class ShapeFormat2
{
	private DrawingObject drawing;

	internal ShapeFormat2(DrawingObject drawing)
	{
		this.drawing = drawing;
	}

	internal PropertySet2 PropertyTable()
	{
		return drawing.Context.aubf();
	}
	/// <summary>
	/// Pictures and OLE objects read as hidden and other shapes as visible, unless property 511
	/// supplies a value.
	/// </summary>
	public bool Visible()
	{
		bool defaultValue = true;
		if (drawing != null)
		{
			ShapeKind kind = drawing.Mode();
			if (kind == ShapeKind.Picture || kind == ShapeKind.OleObject)
			{
				defaultValue = false;
			}
		}
		return PropertyTable().GetBool(511, 3, defaultValue);
	}
	public void Visible(bool value)
	{
		PropertyTable().SetBool(511, 3, value);
	}
	/// <summary>
	/// Raw 0 and any unlisted value both read as Single.
	/// </summary>
	public DashStyle2 FillMode()
	{
		switch (PropertyTable().GetInt(461, 0))
		{
		case 1:
			return DashStyle2.Double;
		case 2:
			return DashStyle2.ThickThin;
		case 3:
			return DashStyle2.ThinThick;
		case 4:
			return DashStyle2.ThickBetweenThin;
		default:
			return DashStyle2.Single;
		}
	}
	public void FillMode(DashStyle2 value)
	{
		drawing.Bind(CellFlags.LineCompound);
		int raw = 0;
		switch (value)
		{
		case DashStyle2.ThickBetweenThin:
			raw = 4;
			break;
		case DashStyle2.ThinThick:
			raw = 3;
			break;
		case DashStyle2.ThickThin:
			raw = 2;
			break;
		case DashStyle2.Double:
			raw = 1;
			break;
		default:
			raw = 0;
			break;
		}
		// Single maps to 0, which removes property 461; that reads back as Single.
		if (raw != 0)
		{
			PropertyTable().Set(461, PropertyKind.Integer, raw);
		}
		else
		{
			PropertyTable().Remove(461);
		}
	}
	internal bool HasFill()
	{
		return PropertyTable().IsOpaque(448);
	}
	/// <summary>
	/// An empty stored colour is reported as black, the same as the default.
	/// </summary>
	public Color FillColor()
	{
		Color color = PropertyTable().GetColor(448, Color.Black);
		if (ColorHelper.IsEmptyColor(color))
		{
			return Color.Black;
		}
		return color;
	}
	/// <summary>
	/// Setting a fill colour also makes the shape visible.
	/// </summary>
	public void FillColor(Color value)
	{
		drawing.Bind(CellFlags.LineSolidFill);
		PropertyTable().Set(448, PropertyKind.Color, value);
		Visible(true);
	}
	public Color LineColor()
	{
		return PropertyTable().GetColor(450, Color.White);
	}
	public void LineColor(Color value)
	{
		PropertyTable().Set(450, PropertyKind.Color, value);
	}
	/// <summary>
	/// Raw 2 depends on property 471: 1 gives RoundDot and anything else SquareDot. Unlisted values
	/// such as 6 read as Dash.
	/// </summary>
	public ChartMarkerKind LineStyle()
	{
		switch (PropertyTable().GetInt(462, 0))
		{
		case 0:
			return ChartMarkerKind.Solid;
		case 2:
			if (PropertyTable().GetInt(471, 0) != 1)
			{
				return ChartMarkerKind.SquareDot;
			}
			return ChartMarkerKind.RoundDot;
		case 7:
			return ChartMarkerKind.LongDash;
		case 8:
			return ChartMarkerKind.DashDot;
		case 9:
			return ChartMarkerKind.LongDashDot;
		case 10:
			return ChartMarkerKind.LongDashDotDot;
		default:
			return ChartMarkerKind.Dash;
		}
	}
	/// <summary>
	/// Property 471 is cleared first, so only RoundDot leaves it set. Solid and unlisted values
	/// remove 462.
	/// </summary>
	public void LineStyle(ChartMarkerKind value)
	{
		drawing.Bind(CellFlags.LinePresetDash);
		int raw = 0;
		PropertyTable().Remove(471);
		switch (value)
		{
		case ChartMarkerKind.Dash:
			raw = 6;
			break;
		case ChartMarkerKind.DashDot:
			raw = 8;
			break;
		case ChartMarkerKind.LongDashDotDot:
			raw = 10;
			break;
		case ChartMarkerKind.LongDash:
			raw = 7;
			break;
		case ChartMarkerKind.LongDashDot:
			raw = 9;
			break;
		case ChartMarkerKind.RoundDot:
			PropertyTable().Set(471, PropertyKind.Integer, 1);
			raw = 2;
			break;
		case ChartMarkerKind.Solid:
			raw = 0;
			break;
		case ChartMarkerKind.SquareDot:
			raw = 2;
			break;
		default:
			raw = 0;
			break;
		}
		if (raw != 0)
		{
			PropertyTable().Set(462, PropertyKind.Integer, raw);
		}
		else
		{
			PropertyTable().Remove(462);
		}
	}
	/// <summary>
	/// Property 449 defaults to 1, so an unset shape reads 0 transparency, and setting 0.25 stores
	/// 0.75.
	/// </summary>
	public double Transparency()
	{
		return 1d - Opacity();
	}
	public void Transparency(double value)
	{
		drawing.Bind(CellFlags.LineSolidFill);
		Opacity(1d - value);
	}
	internal double Opacity()
	{
		return PropertyTable().GetFloat(449, 1f);
	}
	internal void Opacity(double value)
	{
		PropertyTable().SetFloat(449, (float)value);
	}
	/// <summary>
	/// Casts the flag to its numeric property id and asks the property set whether it contains that
	/// id.
	/// </summary>
	internal bool TestFlag(FlagId flag)
	{
		return PropertyTable().Contains((ushort)flag);
	}
	internal FillPattern3 Placement()
	{
		return FillPattern3.Default;
	}
	internal void Placement(FillPattern3 value)
	{
	}
	/// <summary>
	/// The stored integer is divided by 12700, so the default 9525 reads as 0.75. The layout's
	/// border width replaces that default when the rgl().adcb() check holds and a layout exists.
	/// </summary>
	public double LineWidth()
	{
		int defaultWidth = 9525;
		if (drawing.GetColumnInfo().rgl().adcb() && drawing.Layout() != null)
		{
			defaultWidth = drawing.Layout().GetBorderWidth(drawing);
		}
		return PropertyTable().GetInt(459, defaultWidth) / 12700f;
	}
	public void LineWidth(double value)
	{
		drawing.Bind(CellFlags.LineWidth);
		// Adds 0.5 before truncating, so positive widths round to the nearest unit: 1.5 stores
		// 19050.
		PropertyTable().Set(459, PropertyKind.Integer, (int)(value * 12700.0 + 0.5));
	}
	/// <summary>
	/// This and the remaining getters cast the stored integer (default 0) straight to the enum.
	/// Their setters store the enum's integer with no mapping or removal.
	/// </summary>
	internal Alignment9 HorizontalAlign()
	{
		return (Alignment9)PropertyTable().GetInt(464, 0);
	}
	internal void HorizontalAlign(Alignment9 value)
	{
		PropertyTable().Set(464, PropertyKind.Integer, (int)value);
	}
	internal ZoomLevel2 VerticalAlign()
	{
		return (ZoomLevel2)PropertyTable().GetInt(466, 0);
	}
	internal void VerticalAlign(ZoomLevel2 value)
	{
		PropertyTable().Set(466, PropertyKind.Integer, (int)value);
	}
	internal SummaryType Rotation()
	{
		return (SummaryType)PropertyTable().GetInt(467, 0);
	}
	internal void Rotation(SummaryType value)
	{
		PropertyTable().Set(467, PropertyKind.Integer, (int)value);
	}
	internal Alignment9 TextWrap()
	{
		return (Alignment9)PropertyTable().GetInt(465, 0);
	}
	internal void TextWrap(Alignment9 value)
	{
		PropertyTable().Set(465, PropertyKind.Integer, (int)value);
	}
	internal ZoomLevel2 VerticalJustify()
	{
		return (ZoomLevel2)PropertyTable().GetInt(468, 0);
	}
	internal void VerticalJustify(ZoomLevel2 value)
	{
		PropertyTable().Set(468, PropertyKind.Integer, (int)value);
	}
	internal SummaryType Indent()
	{
		return (SummaryType)PropertyTable().GetInt(469, 0);
	}
	internal void Indent(SummaryType value)
	{
		PropertyTable().Set(469, PropertyKind.Integer, (int)value);
	}
}
