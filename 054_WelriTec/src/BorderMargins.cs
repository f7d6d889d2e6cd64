/// <summary>
/// Holds four independent edge distances (top, left, bottom, right) as doubles; each property reads
/// and writes its backing field directly, with no validation or unit conversion.
/// </summary>
internal class BorderMargins
{
	internal double Top
	{
		get
		{
			return this.top;
		}
		set
		{
			this.top = value;
		}
	}

	internal double Left
	{
		get
		{
			return this.left;
		}
		set
		{
			this.left = value;
		}
	}

	internal double Bottom
	{
		get
		{
			return this.bottom;
		}
		set
		{
			this.bottom = value;
		}
	}

	internal double Right
	{
		get
		{
			return this.right;
		}
		set
		{
			this.right = value;
		}
	}

	private double top;

	private double left;

	private double bottom;

	private double right;
}
