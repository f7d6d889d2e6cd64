/// <summary>
/// Holds a title, a description, a hidden flag and an owning EntryOwner as plain settable
/// properties, with no validation or change tracking on assignment.
/// </summary>
internal class ItemAttributes
{
	private string title;

	private string description;

	private bool isHidden;

	private EntryOwner parent;

	internal string Title
	{
		get
		{
			return title;
		}
		set
		{
			title = value;
		}
	}

	internal string Description
	{
		get
		{
			return description;
		}
		set
		{
			description = value;
		}
	}

	internal bool IsHidden
	{
		get
		{
			return isHidden;
		}
		set
		{
			isHidden = value;
		}
	}

	internal EntryOwner Parent
	{
		get
		{
			return parent;
		}
		set
		{
			parent = value;
		}
	}
}
