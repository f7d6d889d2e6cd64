// Other names under which the shape renderers reach the shape's left edge and its line style (Shape.cs).
internal partial class Shape
{
	internal float arxk() => getX();

	internal ShapeStyle3 arxi() => getHandleStyle();
}
