/// <summary>
/// Holds visible and enabled flags, both true by default, plus a title.
/// </summary>
internal class ViewOptions
{
	public bool IsVisible
	{
		get
		{
			return VisibleFlag;
		}
		set
		{
			VisibleFlag = value;
		}
	}

	public bool IsEnabled
	{
		get
		{
			return EnabledFlag;
		}
		set
		{
			EnabledFlag = value;
		}
	}

	internal bool VisibleFlag = true;

	internal bool EnabledFlag = true;

	internal string Title;
}
