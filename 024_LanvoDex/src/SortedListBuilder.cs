/// <summary>
/// Reduces a list of ActionResult items to one item per key, ordered by ascending key. Null or
/// empty input yields an empty list, and key 0 is skipped. On a duplicate key, a later
/// EffectContainerWriter replaces the earlier entry, while any other later item is dropped.
/// </summary>
internal class SortedListBuilder {
	internal static System.Collections.ICollection BuildSortedValues(System.Collections.ArrayList actions)
	{
		if (actions == null)
		{
			return new System.Collections.ArrayList(0);
		}
		if (actions.Count == 0)
		{
			return new System.Collections.ArrayList(0);
		}
		System.Collections.SortedList sortedList = new System.Collections.SortedList();
		foreach (ActionResult action in actions)
		{
			if (action.__n6b86b273ff34fce19d6b804e() == 0)
			{
				continue;
			}
			if (sortedList.ContainsKey(action.__n6b86b273ff34fce19d6b804e()))
			{
				if (IsNotContainerWriter(action))
				{
					continue;
				}
				sortedList.Remove(action.__n6b86b273ff34fce19d6b804e());
			}
			sortedList.Add(action.__n6b86b273ff34fce19d6b804e(), action);
		}
		return sortedList.Values;
	}
	private static bool IsNotContainerWriter(ActionResult action)
	{
		return !(action is EffectContainerWriter);
	}
}
