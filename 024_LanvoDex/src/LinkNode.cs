/// <summary>
/// Holds a title, a description and a CellMargin target through plain properties. GetAttributes
/// wraps the three values in ActionInfo objects in the order title, description, target, and resets
/// the first object's Name and Title after construction. GetLinks always returns an empty array.
/// </summary>
internal class LinkNode : PropertyBase2
{
	private string title;

	private string description;

	private CellMargin target;

	public string Title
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

	public string Description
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

	public CellMargin Target
	{
		get
		{
			return target;
		}
		set
		{
			target = value;
		}
	}

	public ActionInfo[] GetAttributes()
	{
		System.Collections.ArrayList arrayList = new System.Collections.ArrayList();
		ActionInfo actionInfo = new ActionInfo(@"", title);
		actionInfo.Name = @"";
		actionInfo.Title = @"";
		arrayList.Add(actionInfo);
		arrayList.Add(new ActionInfo(@"", description));
		arrayList.Add(new ActionInfo(@"", target));
		return (ActionInfo[])arrayList.ToArray(typeof(ActionInfo));
	}

	public ActionEntry[] GetLinks()
	{
		return new ActionEntry[0];
	}
}
