/// <summary>
/// Typed ArrayList of NamedValue2 items with linear searches by Id or by Name, each returning the
/// first match or null, plus checks of how many items report HasName().
/// </summary>
internal class NamedItemList : System.Collections.ArrayList
{
	/// <summary>
	/// Reads use as, so an element of another type comes back as null.
	/// </summary>
	public new NamedValue2 this[int index]
	{
		get
		{
			return base[index] as NamedValue2;
		}
		set
		{
			base[index] = value;
		}
	}

	internal NamedValue2 FindByKey(int key)
	{
		for (int i = 0; i < Count; i++)
		{
			if (this[i].Id != key)
			{
				continue;
			}
			return this[i];
		}
		return null;
	}

	internal NamedValue2 FindByName(string name)
	{
		for (int i = 0; i < Count; i++)
		{
			if (!(this[i].Name == name))
			{
				continue;
			}
			return this[i];
		}
		return null;
	}

	internal bool AnyFlagged()
	{
		for (int i = 0; i < Count; i++)
		{
			if (this[i].HasName())
			{
				return true;
			}
		}
		return false;
	}

	internal int CountFlagged()
	{
		int count = 0;
		for (int i = 0; i < Count; i++)
		{
			if (this[i].HasName())
			{
				count++;
			}
		}
		return count;
	}
}
