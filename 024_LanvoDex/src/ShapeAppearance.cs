/// <summary>
/// Mutable holder of outline, fill row and visibility with unvalidated accessors; outline and fill
/// start null, visibility false.
/// </summary>
internal class ShapeAppearance
{
	private acm outline = null;

	private CellRow fill;

	private bool visible;

	public acm Outline
	{
		get
		{
			return outline;
		}
		set
		{
			outline = value;
		}
	}

	public CellRow Fill
	{
		get
		{
			return fill;
		}
		set
		{
			fill = value;
		}
	}

	public bool Visible
	{
		get
		{
			return visible;
		}
		set
		{
			visible = value;
		}
	}
}
