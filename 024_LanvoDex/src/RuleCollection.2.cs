/*
 * Typed add and remove wrappers over CollectionBase for StyleRule items.
 */
using System.Collections;

internal class RuleCollection : CollectionBase
{
	public void AddRule(StyleRule rule)
	{
		List.Add(rule);
	}

	public void RemoveRule(StyleRule rule)
	{
		List.Remove(rule);
	}
}
