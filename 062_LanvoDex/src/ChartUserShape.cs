/*
 * Describes a user shape placed on a chart. It has an anchor type fixed at construction, start and
 * end positions, and the shape node. Both positions stay at (0,0) until they are assigned.
 */
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.ComplexTypes;

internal class ChartUserShape
{
	internal ChartUserShape(DmlChartUserShapeAnchorType anchorType)
	{
		this.anchorType = anchorType;
	}

	internal DmlChartUserShapeAnchorType AnchorType()
	{
		return this.anchorType;
	}

	internal System.Drawing.PointF FromPosition
	{
		get
		{
			return this.fromPosition;
		}
		set
		{
			this.fromPosition = value;
		}
	}

	internal System.Drawing.PointF ToPosition
	{
		get
		{
			return this.toPosition;
		}
		set
		{
			this.toPosition = value;
		}
	}

	internal ParentedNode Shape
	{
		get
		{
			return this.shape;
		}
		set
		{
			this.shape = value;
		}
	}

	/// <summary>
	/// Readonly, so a shape needs a new instance to change its anchor kind.
	/// </summary>
	private readonly DmlChartUserShapeAnchorType anchorType;

	private System.Drawing.PointF fromPosition;

	private System.Drawing.PointF toPosition;

	private ParentedNode shape;
}
