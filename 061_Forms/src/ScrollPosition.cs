/// <summary>
/// Mutable pair of integer width and height with plain getters and setters and no checks.
/// </summary>
internal class ScrollPosition
{
	private int width;

	private int height;

	public int GetWidth()
	{
		return width;
	}

	public void SetWidth(int value)
	{
		width = value;
	}

	public int GetHeight()
	{
		return height;
	}

	public void SetHeight(int value)
	{
		height = value;
	}
}
