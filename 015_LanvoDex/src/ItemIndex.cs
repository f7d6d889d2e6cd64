/*
 * Holds NamespaceResolver items, seeded with one built from the constructor's arguments, and looks
 * them up by name, always passing an empty second argument to Matches.
 */
#pragma warning disable 1591


internal class ItemIndex {
	
	private ElementList2 items;
	
	public ItemIndex(SelectorBase selector, string name) {
		items = new ElementList2();
		items.Add(new NamespaceResolver(selector, name));
	}
	
	public NamespaceResolver FindItem(string name) {
		foreach (NamespaceResolver item in items) {
			// The first match in insertion order wins, so the constructor's item takes precedence
			// over added ones.
			if (item.Matches(name, "")) {
				return item;
			}
		}
		// FindItem gives null when nothing matches, while FindAllItems gives an empty list.
		return null;
	}
	
	public ElementList2 FindAllItems(string name) {
		ElementList2 result = new ElementList2();
		foreach (NamespaceResolver item in items) {
			if (item.Matches(name, "")) {
				result.Add(item);
			}
		}
		return result;
	}
	
	public void AddItem(NamespaceResolver item) {
		items.Add(item);
	}
}
#pragma warning restore 1591
