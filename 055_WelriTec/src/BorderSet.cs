/// <summary>
/// Holds one BorderLine per side through plain get/set properties with no checks, so any side may
/// be null.
/// </summary>
internal class BorderSet
{
	private BorderLine top;

	private BorderLine left;

	private BorderLine bottom;

	private BorderLine right;

	internal BorderLine Top
	{
		get
		{
			return top;
		}
		set
		{
			top = value;
		}
	}

	internal BorderLine Left
	{
		get
		{
			return left;
		}
		set
		{
			left = value;
		}
	}

	internal BorderLine Bottom
	{
		get
		{
			return bottom;
		}
		set
		{
			bottom = value;
		}
	}

	internal BorderLine Right
	{
		get
		{
			return right;
		}
		set
		{
			right = value;
		}
	}
}
