/// <summary>
/// Stores a zoom factor, 1.0 by default, and an offset, 0 by default. The setters store values
/// without checking them.
/// </summary>
internal class ZoomState : BaseComponent
{
	private double zoom = 1.0;

	private double offset;

	public double Zoom()
	{
		return zoom;
	}

	public void SetZoom(double value)
	{
		zoom = value;
	}

	public double Offset()
	{
		return offset;
	}

	public void SetOffset(double value)
	{
		offset = value;
	}
}
