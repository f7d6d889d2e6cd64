/*
 * Models a chart that splits part of a pie into a second plot. It reports the OfPieChart type and
 * keeps its split settings under their own keys in the inherited Attributes table. These settings
 * are the split type, position, custom split, gap width and second plot size.
 */
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes;

internal class OfPieChartModel : PieChartModel
{
	public OfPieChartModel()
	{
	}

	internal override DmlChartType ChartType
	{
		get
		{
			return DmlChartType.OfPieChart;
		}
	}

	/// <summary>
	/// The start angle is fixed here: the getter always returns 0 and the setter discards its
	/// value. As a result, the inherited FirstSliceAng entry is neither read nor written through
	/// this type.
	/// </summary>
	internal override int FirstSliceAngle
	{
		get
		{
			return 0;
		}
		set
		{
		}
	}

	internal OfPieType OfPieType
	{
		get
		{
			return (OfPieType)Attributes.GetValue( DmlChartAttrs.OfPieType );
		}
		set
		{
			Attributes.SetValue( DmlChartAttrs.OfPieType, value );
		}
	}

	internal int GapWidth
	{
		get
		{
			return (int)Attributes.GetValue( DmlChartAttrs.GapWidth );
		}
		set
		{
			Attributes.SetValue( DmlChartAttrs.GapWidth, value );
		}
	}

	internal SplitType SplitType
	{
		get
		{
			return (SplitType)Attributes.GetValue( DmlChartAttrs.SplitType );
		}
		set
		{
			Attributes.SetValue( DmlChartAttrs.SplitType, value );
		}
	}

	internal double SplitPos
	{
		get
		{
			return (double)Attributes.GetValue( DmlChartAttrs.SplitPos );
		}
		set
		{
			Attributes.SetValue( DmlChartAttrs.SplitPos, value );
		}
	}

	internal int[] CustomSplit
	{
		get
		{
			return (int[])Attributes.GetValue( DmlChartAttrs.CustSplit );
		}
		set
		{
			Attributes.SetValue( DmlChartAttrs.CustSplit, value );
		}
	}

	internal int SecondPieSize
	{
		get
		{
			return (int)Attributes.GetValue( DmlChartAttrs.SecondPieSize );
		}
		set
		{
			Attributes.SetValue( DmlChartAttrs.SecondPieSize, value );
		}
	}

	/// <summary>
	/// Series lines can only be read here; nothing in this type sets them.
	/// </summary>
	internal GdiObjectPair SeriesLines
	{
		get
		{
			return (GdiObjectPair)Attributes.GetValue( DmlChartAttrs.SerLines );
		}
	}
}
