/*
 * Describes a straight line segment between two points with an optional stroke style. When
 * visited, it is handed to the visitor's Enter overload.
 */
using System.Drawing;
using LanvoDex.General.Paper.Drawing.Rendering.Ps;
using LanvoDex.General.Paper.Native;

internal class LineNode : RenderNode
{
	public LineNode(float x1, float y1, float x2, float y2, StrokeStyle style)
	{
		this.Start = new PointF(x1, y1);
		this.End = new PointF(x2, y2);
		this.Style = style;
	}

	/// <summary>
	/// Style stays at its default value here.
	/// </summary>
	public LineNode(PointF start, PointF end)
	{
		this.Start = start;
		this.End = end;
	}

	public override void Accept(NodeVisitor visitor)
	{
		visitor.Enter(this);
	}

	public PointF Start;

	public PointF End;

	public StrokeStyle Style;
}
