/// <summary>
/// Mutable brush-and-width pair for lines. The parameterless constructor leaves the brush at
/// Brush2.qem and the width at zero, and SetWidth stores the value as given.
/// </summary>
internal class LineStyle
{
	private Brush2 brush = Brush2.qem;

	private float width;

	public LineStyle()
	{
	}

	public LineStyle(Brush2 brush, float width)
	{
		this.brush = brush;
		this.SetWidth(width);
	}

	public Brush2 Brush()
	{
		return this.brush;
	}

	public void SetBrush(Brush2 value)
	{
		this.brush = value;
	}

	public float Width()
	{
		return this.width;
	}

	public void SetWidth(float value)
	{
		this.width = value;
	}
}
