/// <summary>
/// Holds two names and two string collections, with a binary round trip. The reader constructor
/// handles the fields in the same order Write emits them: primary name, secondary name, first list,
/// second list. The GetOrAdd methods return a string's index and append it only when it is absent,
/// so strings added through them are stored once.
/// </summary>
internal class StringListPair
{
	private readonly string primaryName;

	private readonly string secondaryName;

	private readonly System.Collections.Specialized.StringCollection firstList = new System.Collections.Specialized.StringCollection();

	private readonly System.Collections.Specialized.StringCollection secondList = new System.Collections.Specialized.StringCollection();

	internal StringListPair(string A_0)
	{
		// Only primaryName is set here, and secondaryName stays null.
		primaryName = A_0;
	}

	internal StringListPair(System.IO.BinaryReader A_0)
	{
		primaryName = BinaryDocHelper.ᜀ(A_0, true, false);
		secondaryName = BinaryDocHelper.ᜀ(A_0, true, false);
		// FirstList() returns the same collection that Write passes, so the reader fills the lists
		// in the same order that Write writes them.
		StringCollectionWriter.ᜀ(A_0, FirstList());
		StringCollectionWriter.ᜀ(A_0, SecondList());
	}

	internal void Write(System.IO.BinaryWriter A_0)
	{
		BinaryDocHelper.ᜀ(PrimaryName(), PrimaryName().Length, A_0, true, false);
		BinaryDocHelper.ᜀ(SecondaryName(), SecondaryName().Length, A_0, true, false);
		StringCollectionWriter.ᜀ(A_0, FirstList(), true);
		StringCollectionWriter.ᜀ(A_0, SecondList(), true);
	}

	internal int GetOrAddFirst(string A_0)
	{
		// An equal string reuses its index; otherwise Add appends it and returns the new position,
		// so a third distinct string gets 2.
		int index = FirstList().IndexOf(A_0);
		if (index < 0)
		{
			index = FirstList().Add(A_0);
		}
		return index;
	}

	internal int GetOrAddSecond(string A_0)
	{
		int index = SecondList().IndexOf(A_0);
		if (index < 0)
		{
			index = SecondList().Add(A_0);
		}
		return index;
	}

	internal string PrimaryName()
	{
		// Returns "" instead of the field whenever StringHelper.ᜋ(primaryName) is false.
		if (!StringHelper.ᜋ(primaryName))
		{
			return "";
		}
		return primaryName;
	}

	internal string SecondaryName()
	{
		if (!StringHelper.ᜋ(secondaryName))
		{
			return "";
		}
		return secondaryName;
	}

	internal System.Collections.Specialized.StringCollection FirstList()
	{
		return firstList;
	}

	internal System.Collections.Specialized.StringCollection SecondList()
	{
		return secondList;
	}
}
