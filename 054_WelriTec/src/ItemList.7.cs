/*
 * Typed collection of NamedItem entries. It reads items by index, returns the last one, and adds
 * up the Length of each item's ᜅ() result.
 */
using System.Reflection;
using System.Runtime.CompilerServices;

[DefaultMember("Item")]
internal class ItemList : ObjectCollection
{
	public NamedItem ᜀ(int A_0)
	{
		return (NamedItem)base.ᜀ(A_0);
	}

	internal NamedItem LastItem()
	{
		return ᜀ(Count - 1);
	}

	internal int TotalLength()
	{
		// The total starts at zero, so an empty list yields 0.
		int num = 0;
		int num2 = 0;
		while (num2 < Count)
		{
			num += ᜀ(num2).ᜅ().Length;
			num2++;
		}
		return num;
	}

	internal CellItem GetSummary()
	{
		return LastItem().ᜆ().ᜁ()
			.ᜁ();
	}
}
