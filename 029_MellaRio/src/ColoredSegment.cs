// Written from its caller (OutlineBuilder, src/OutlineBuilder.cs, which GradientShapeBuilder and TableRenderer.DrawContentBox
// call): the linear gradient brush of a cell's gradient fill in the page drawing model (PaintTarget, ClipRegion ...). The colour runs from
// the start colour at the start point to the end colour at the end point; ClipPath.SetBrush takes it as any other brush.
using System.Drawing;

internal class ColoredSegment : BrushBase
{
	internal PointF StartPoint;
	internal PointF EndPoint;
	internal Color StartColor;
	internal Color EndColor;
	// where along the line the end colour is reached, as a fraction of its length (every caller passes 1: at the end point)
	internal float Focus;

	public ColoredSegment(PointF startPoint, PointF endPoint, Color startColor, Color endColor, float focus)
	{
		StartPoint = startPoint;
		EndPoint = endPoint;
		StartColor = startColor;
		EndColor = endColor;
		Focus = focus;
	}
}
