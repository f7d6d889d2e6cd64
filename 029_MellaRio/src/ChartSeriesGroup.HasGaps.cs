// Written from its caller (LabelLayout.PositionLabel DrawSmoothedPath): whether the series' line can be drawn with the one pen the
// caller is given (LabelLayout.BuildLayout makes it from the last point's line style, ShapeElement.CommandQueue). That holds when
// every point draws its line in the same style; otherwise DrawSmoothedPath draws run by run, starting a new curve where
// the style changes (the CommandQueue().IsSameAs test of its other branch), as its twin ChartLayout3.3.2.RenderPaths does.
internal partial class ChartSeriesGroup
{
	internal bool HasGaps()
	{
		ElementStyle first = null;
		foreach (ShapeElement point in m_points)
		{
			if (first == null)
			{
				first = point.CommandQueue();
				continue;
			}
			if (!first.IsSameAs(point.CommandQueue()))
			{
				return false;
			}
		}
		return true;
	}
}
