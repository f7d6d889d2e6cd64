// Rest of DataLabelRenderer (src/PageRenderer2.cs, a chart data label), written from its callers (the pie and bar label
// layouts): the names they give the label's leader line points (from the data point, over the elbow, to the middle of
// the label's near side), its angle in radians and its rotated flag, over the class's own fields.
using System.Drawing;

internal partial class DataLabelRenderer
{
	// the point on the label's side where the leader line ends (the layouts also call it AnchorPoint)
	internal PointF EdgePoint
	{
		get { return endPoint; }
		set { endPoint = value; }
	}

	internal PointF AnchorPoint
	{
		get { return endPoint; }
		set { endPoint = value; }
	}

	internal PointF ElbowPoint
	{
		get { return centerPoint; }
		set { centerPoint = value; }
	}

	// the point at the data point where the leader line starts
	internal PointF LabelAnchorPoint
	{
		get { return startPoint; }
		set { startPoint = value; }
	}

	internal double Angle
	{
		get { return angle; }
		set { angle = value; }
	}

	internal bool IsRotated
	{
		get { return isRotated; }
		set { isRotated = value; }
	}
}
