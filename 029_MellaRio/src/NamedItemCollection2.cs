using System.Collections;

/// <summary>
/// Holds DefinedName2 items that are looked up by exact, case-sensitive title; adding an existing
/// title replaces its tag and does not add a duplicate.
/// </summary>
internal class NamedItemCollection2 : CollectionBase
{
	internal ArrayList itemList;

	internal NamedItemCollection2()
	{
		itemList = new ArrayList();
	}

	public int AddNamed(string A_0, string A_1)
	{
		for (int i = 0; i < Count; i++)
		{
			if (this[i].GetTitle() == A_0)
			{
				this[i].SetTag(A_1);
				// Returns the existing item's index after updating only its tag.
				return i;
			}
		}
		DefinedName2 definedName = new DefinedName2(this);
		definedName.SetTitle(A_0);
		definedName.SetTag(A_1);
		base.InnerList.Add(definedName);
		return base.InnerList.Count - 1;
	}

	/// <summary>
	/// Appends without checking titles, so a duplicate title here hides behind the earlier entry in
	/// the string indexer.
	/// </summary>
	internal int AddItem(DefinedName2 A_0)
	{
		base.InnerList.Add(A_0);
		return base.InnerList.Count - 1;
	}

	public DefinedName2 this[int A_0]
	{
		get
		{
			return (DefinedName2)base.InnerList[A_0];
		}
	}

	public DefinedName2 this[string A_0]
	{
		get
		{
			for (int i = 0; i < Count; i++)
			{
				if (this[i].GetTitle() == A_0)
				{
					return this[i];
				}
			}
			// Returns the first match, or null when no title matches.
			return null;
		}
	}
}
