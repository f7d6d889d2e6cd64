/// <summary>
/// Holds five independent on/off switches, each a plain get/set property over its own field with no
/// checks or change notice, all starting as false.
/// </summary>
internal class RecordFlags
{
	private bool isEnabled;

	private bool isVisible;

	private bool isActive;

	private bool isLocked;

	private bool isSelected;

	internal bool IsEnabled
	{
		get
		{
			return isEnabled;
		}
		set
		{
			isEnabled = value;
		}
	}

	internal bool IsVisible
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

	internal bool IsActive
	{
		get
		{
			return isActive;
		}
		set
		{
			isActive = value;
		}
	}

	internal bool IsLocked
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

	internal bool IsSelected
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
