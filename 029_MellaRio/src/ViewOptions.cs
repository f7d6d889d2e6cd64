/// <summary>
/// Holds index and label arrays that start null, plus three flags: visible and enabled start true
/// through field initializers, and locked starts false.
/// </summary>
internal class ViewOptions
{
	public int[] Indices;

	public string[] Labels;

	private bool locked;

	public ViewOptions()
	{

	}

	public bool IsVisible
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

	public bool IsEnabled
	{
		get
		{
			return enabled;
		}
		set
		{
			enabled = value;
		}
	}

	public bool IsLocked
	{
		get
		{
			return locked;
		}
		set
		{
			locked = value;
		}
	}

	private bool visible = true;

	private bool enabled = true;
}
