/// <summary>
/// Holds a row's visible and locked flags and an owning ISvgConverter as plain read-write
/// properties with no checks; the parameterless constructor leaves both flags false and the owner
/// null.
/// </summary>
internal class RowFlags
{
	private bool isVisible;

	private bool isLocked;

	private ISvgConverter owner;

	public bool IsVisible
	{
		get
		{
			return isVisible;
		}
		set
		{
			isVisible = value;
		}
	}

	public bool IsLocked
	{
		get
		{
			return isLocked;
		}
		set
		{
			isLocked = value;
		}
	}

	public ISvgConverter Owner
	{
		get
		{
			return owner;
		}
		set
		{
			owner = value;
		}
	}

	public RowFlags()
	{
	}

	public RowFlags(bool isVisible, bool isLocked, ISvgConverter owner)
	{
		this.isVisible = isVisible;
		this.isLocked = isLocked;
		this.owner = owner;
	}
}
