/// <summary>
/// Sorts INodeLink entries into groups, each a dictionary mapping an entry to itself. An entry
/// joins the first group whose first value passes the entry's own __n5feceb66ffc86f38d952786c test.
/// RegisterEntry finds or starts a group and returns the entry already heading it, while
/// ContainsEntry, CountEntries and RemoveEntry all go through FindGroup, which drops empty groups
/// as it scans. Two font-keyed dictionaries are kept alongside, and only ClearAll(true) empties
/// them.
/// </summary>
[System.Reflection.DefaultMember("Item")]
internal class FontCache3 {
	private System.Collections.Generic.List<System.Collections.Generic.Dictionary<object, object>> groups;

	/// <summary>
	/// Stays null until FontIndices first runs, which is why ClearAll tests it for null.
	/// </summary>
	private System.Collections.Generic.Dictionary<System.Drawing.Font, int> fontIndices;

	private System.Collections.Generic.Dictionary<System.Drawing.Font, byte[]> fontData;

	internal FontCache3() {
		groups = new System.Collections.Generic.List<System.Collections.Generic.Dictionary<object, object>>();
		fontData = new System.Collections.Generic.Dictionary<System.Drawing.Font, byte[]>();
	}

	private System.Collections.Generic.Dictionary<object, object> GetGroup(int index) {
		System.Collections.Generic.Dictionary<object, object> result = groups[index];
		return result;
	}

	internal System.Collections.Generic.Dictionary<System.Drawing.Font, int> FontIndices() {
		if (fontIndices == null) {
			fontIndices = new System.Collections.Generic.Dictionary<System.Drawing.Font, int>();
		}

		return fontIndices;
	}

	internal System.Collections.Generic.Dictionary<System.Drawing.Font, byte[]> FontData() {
		return fontData;
	}

	/// <summary>
	/// Example: with one group {A}, registering B that matches A adds B and returns A, while
	/// registering C that matches nothing starts {C} and returns null. A null entry makes
	/// ContainsKey throw ArgumentNullException after the new empty group has already been added.
	/// </summary>
	public INodeLink RegisterEntry(INodeLink entry) {
		INodeLink result = null;
		System.Collections.Generic.Dictionary<object, object> group = FindGroup(entry);
		if (group != null) {
			if (group.Count > 0) {
				result = FirstEntry(group);
			}
		}
		else {
			group = AddGroup();
		}

		// ContainsKey goes by the dictionary's key equality, not by the match test, so registering
		// the same entry again leaves the group unchanged instead of making Add throw.
		if (!group.ContainsKey(entry)) {
			group.Add(entry, entry);
		}

		return result;
	}

	public bool ContainsEntry(INodeLink entry) {
		bool result = false;
		if (entry != null) {
			result = (FindGroup(entry) != null);
		}

		return result;
	}

	public int CountEntries(INodeLink entry) {
		int result = 0;
		if (entry != null) {
			System.Collections.Generic.Dictionary<object, object> group = FindGroup(entry);
			if (group != null) {
				result = group.Count;
			}
		}

		return result;
	}

	public void RemoveEntry(INodeLink entry) {
		if (entry == null) {
			return;
		}

		System.Collections.Generic.Dictionary<object, object> group = FindGroup(entry);
		if (group != null) {
			// Removal also goes by key equality, so an entry that matches a group without being
			// stored in it removes nothing. A group emptied here is dropped at once.
			group.Remove(entry);
			if (group.Count == 0) {
				RemoveGroup(group);
			}
		}
	}

	public void Clear() {
		ClearAll(false);
	}

	public void ClearAll(bool includeFonts) {
		if (groups != null) {
			int i = 0;
			for (int count = groups.Count; i < count; i++) {
				System.Collections.Generic.Dictionary<object, object> group = groups[i];
				group.Clear();
			}

			groups.Clear();
		}

		if (includeFonts) {
			if (fontIndices != null) {
				fontIndices.Clear();
			}

			if (fontData != null) {
				fontData.Clear();
			}
		}
	}

	private System.Collections.Generic.Dictionary<object, object> AddGroup() {
		System.Collections.Generic.Dictionary<object, object> group = new System.Collections.Generic.Dictionary<object, object>();
		groups.Add(group);
		return group;
	}

	private System.Collections.Generic.Dictionary<object, object> FindGroup(INodeLink entry) {
		System.Collections.Generic.Dictionary<object, object> result = null;
		if (entry != null) {
			int num = 0;
			while (num < groups.Count) {
				System.Collections.Generic.Dictionary<object, object> group = groups[num];
				if (group.Count <= 0) {
					RemoveGroup(group);
				}
				else {
					INodeLink first = FirstEntry(group);
					// The test is called on the searched entry, with the group's first value as
					// its argument, so membership depends on that one value rather than on every
					// member.
					if (first != null && entry.__n5feceb66ffc86f38d952786c(first)) {
						result = group;
						break;
					}
				}

				num++;
			}
		}
		
		return result;
	}

	private void RemoveGroup(System.Collections.Generic.Dictionary<object, object> group) {
		if (group != null) {
			groups.Remove(group);
		}
	}

	private INodeLink FirstEntry(System.Collections.Generic.Dictionary<object, object> group) {
		INodeLink result = null;
		using (System.Collections.Generic.Dictionary<object, object>.ValueCollection.Enumerator enumerator = group.Values.GetEnumerator()) {
			if (enumerator.MoveNext()) {
				INodeLink first = (INodeLink)enumerator.Current;
				result = first;
			}
		}

		return result;
	}
}
