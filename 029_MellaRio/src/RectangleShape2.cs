/// <summary>
/// Supplies the base renderer with a path holding one rectangle that exactly covers the given
/// bounds.
/// </summary>
internal class RectangleShape2 : ShapeRenderer4
{
	internal RectangleShape2(Canvas canvas, float startX, float startY, Shape shape) : base(canvas, startX, startY, shape)
	{
	}

	internal override System.Drawing.Drawing2D.GraphicsPath CreatePath(System.Drawing.RectangleF bounds)
	{
		System.Drawing.Drawing2D.GraphicsPath graphicsPath = new System.Drawing.Drawing2D.GraphicsPath();
		graphicsPath.AddRectangle(bounds);
		return graphicsPath;
	}
}
