/// <summary>
/// Holds action items, starting with one built from the constructor's owner and name. Find returns
/// the first item whose ᜁ(name, "") is true, or null. FilterBy returns every such item.
/// </summary>
internal class ActionItemRegistry
{
	private ActionItemCollection items;

	public ActionItemRegistry(sprᝳ owner, string name)
	{
		items = new ActionItemCollection();
		items.Add(new ActionItem(owner, name));
	}

	public ActionItem Find(string name)
	{
		foreach (ActionItem item in items)
		{
			if (item.ᜁ(name, ""))
			{
				return item;
			}
		}
		return null;
	}

	public ActionItemCollection FilterBy(string name)
	{
		ActionItemCollection result = new ActionItemCollection();
		foreach (ActionItem item in items)
		{
			if (item.ᜁ(name, ""))
			{
				result.Add(item);
			}
		}
		// This is an empty collection, not null, when nothing matches.
		return result;
	}

	public void Add(ActionItem item)
	{
		items.Add(item);
	}
}
