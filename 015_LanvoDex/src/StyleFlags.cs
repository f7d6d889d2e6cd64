/// <summary>
/// Holds five independent boolean flags (visible, enabled, locked, selected, expanded) as plain
/// get/set properties with no validation or change notification; every flag starts false because
/// the constructor sets nothing.
/// </summary>
internal class StyleFlags
{
	private bool isVisible;

	private bool isEnabled;

	private bool isLocked;

	private bool isSelected;

	private bool isExpanded;

	internal bool IsVisible
	{
		get
		{
			return this.isVisible;
		}
		set
		{
			this.isVisible = value;
		}
	}

	internal bool IsEnabled
	{
		get
		{
			return this.isEnabled;
		}
		set
		{
			this.isEnabled = value;
		}
	}

	internal bool IsLocked
	{
		get
		{
			return this.isLocked;
		}
		set
		{
			this.isLocked = value;
		}
	}

	public StyleFlags()
	{
	}

	internal bool IsSelected
	{
		get
		{
			return this.isSelected;
		}
		set
		{
			this.isSelected = value;
		}
	}

	internal bool IsExpanded
	{
		get
		{
			return this.isExpanded;
		}
		set
		{
			this.isExpanded = value;
		}
	}
}
