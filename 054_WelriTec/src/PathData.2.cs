/// <summary>
/// Holds one path's data: a closed flag, a segment count, separate x and y coordinate arrays, and
/// an array of points. The constructor stores each value through its setter. The getters and
/// setters read and write the fields directly, so the arrays are shared with callers.
/// </summary>
internal class PathData
{
	private bool isClosed;

	private int segmentCount;

	private float[] xCoords;

	private float[] yCoords;

	private System.Drawing.PointF[] points;

	internal PathData(bool closed, int count, float[] xValues, float[] yValues, System.Drawing.PointF[] pathPoints)
	{
		SetIsClosed(closed);
		SetSegmentCount(count);
		SetXCoords(xValues);
		SetYCoords(yValues);
		SetPoints(pathPoints);
	}

	/// <summary>
	/// The empty instance is open, has zero segments, and leaves all three arrays null, so readers
	/// must handle null arrays.
	/// </summary>
	internal static PathData CreateEmpty()
	{
		return new PathData(false, 0, null, null, null);
	}

	internal bool GetIsClosed()
	{
		return isClosed;
	}

	internal void SetIsClosed(bool value)
	{
		isClosed = value;
	}

	internal int GetSegmentCount()
	{
		return segmentCount;
	}

	internal void SetSegmentCount(int value)
	{
		segmentCount = value;
	}

	internal float[] GetXCoords()
	{
		return xCoords;
	}

	internal void SetXCoords(float[] value)
	{
		xCoords = value;
	}

	internal float[] GetYCoords()
	{
		return yCoords;
	}

	internal void SetYCoords(float[] value)
	{
		yCoords = value;
	}

	internal System.Drawing.PointF[] GetPoints()
	{
		return points;
	}

	internal void SetPoints(System.Drawing.PointF[] value)
	{
		points = value;
	}
}
