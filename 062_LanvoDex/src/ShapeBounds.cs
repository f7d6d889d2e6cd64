/// <summary>
/// Holds a rectangle with integer position and size, plus flags for whether it is filled and
/// stroked. The internal constructor sets all of these once, and only the selection flag can change
/// afterwards. Nothing is checked, so a negative width or height is stored as given.
/// </summary>
internal class ShapeBounds
{
	private readonly bool isStroked;

	private readonly bool isFilled;

	private readonly int width;

	private readonly int height;

	private readonly int x;

	private readonly int y;

	private bool isSelected;

	internal ShapeBounds(int x, int y, int width, int height, bool isFilled, bool isStroked)
	{
		this.x = x;
		this.y = y;
		this.width = width;
		this.height = height;
		this.isFilled = isFilled;
		this.isStroked = isStroked;
	}

	public int X
	{
		get
		{
			return x;
		}
	}

	public int Y
	{
		get
		{
			return y;
		}
	}

	public int Width
	{
		get
		{
			return width;
		}
	}

	public int Height
	{
		get
		{
			return height;
		}
	}

	public bool IsFilled
	{
		get
		{
			return isFilled;
		}
	}

	public bool IsStroked
	{
		get
		{
			return isStroked;
		}
	}

	public bool IsSelected
	{
		get
		{
			return isSelected;
		}
		set
		{
			isSelected = value;
		}
	}
}
