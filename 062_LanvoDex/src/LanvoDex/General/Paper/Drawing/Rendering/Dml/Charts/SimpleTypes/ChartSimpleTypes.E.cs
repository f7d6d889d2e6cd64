// Written from their callers: chart simple-type enums the readers, defaults and renderers name in this namespace (held by no folder).
namespace LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes
{
	/// <summary>
	/// What a bubble's size stands for (ECMA-376 ST_SizeRepresents: area, w); the chart readers' tables map the two
	/// values, the defaults set Area.
	/// </summary>
	internal enum SizeRepresents
	{
		Area,
		Width
	}

	/// <summary>
	/// The shape of 3-D bars (ECMA-376 ST_Shape), the six values of the chart readers' shape table; the defaults set Box.
	/// </summary>
	internal enum Shape
	{
		Box,
		Cone,
		ConeToMax,
		Cylinder,
		Pyramid,
		PyramidToMax
	}

	/// <summary>
	/// Where a chart or axis title stands: the four sides (from the axis position) and the corner places the
	/// display-unit labels take.
	/// </summary>
	internal enum TitlePosition
	{
		Bottom,
		BottomRight,
		Left,
		LeftTop,
		Right,
		RightTop,
		Top,
		TopRight
	}

	/// <summary>
	/// How the points of a pie-of-pie or bar-of-pie chart are split into the second plot (ECMA-376 ST_SplitType: auto, cust,
	/// percent, pos, val), in the order of the code's own tables (015 ChartEnumParser, 062 ChartEnumLookup); the defaults set Auto.
	/// </summary>
	internal enum SplitType
	{
		Auto,
		Custom,
		Percentage,
		Position,
		Value
	}
}
