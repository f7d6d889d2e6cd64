/// <summary>
/// Adds a line from the shape's location to shape.Hit(anchor), then moves the location there, so
/// the next segment starts from that point.
/// </summary>
internal class PointShapeRenderer : ITableWriter
{
	private spr᳤ anchor;

	public PointShapeRenderer()
	{
	}

	public PointShapeRenderer(spr᳤ anchor)
	{
		this.anchor = anchor;
	}

	internal spr᳤ get_Anchor()
	{
		return anchor;
	}

	internal void set_Anchor(spr᳤ value)
	{
		anchor = value;
	}

	public void WriteTable(sprᵤ shape, PathFigure2 path)
	{
		System.Drawing.PointF pointF = shape.Hit(anchor);
		path.AddLine(shape.Location(), pointF);
		shape.SetLocation(pointF);
	}
}
