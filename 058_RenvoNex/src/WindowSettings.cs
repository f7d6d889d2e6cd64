internal sealed partial class WindowSettings
{
	/// <summary>
	/// Values are stored exactly as given; the setters do no range checks, so zero or negative
	/// sizes pass through unchanged.
	/// </summary>
	private int width;
	private int height;
	private bool visible;

	public int Width
	{
		get
		{
			return width;
		}
	}
	public void SetWidth(int value)
	{
		width = value;
	}
	public int Height
	{
		get
		{
			return height;
		}
	}
	public void SetHeight(int value)
	{
		height = value;
	}
	public bool Visible
	{
		get
		{
			return visible;
		}
	}
	public void SetVisible(bool value)
	{
		visible = value;
	}

}
