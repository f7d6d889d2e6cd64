/*
 * Maps each HeaderFooterKind to a FootnoteSeparatorSet in a Hashtable. The indexer setter adds or
 * replaces a value, a missing key reads as null, and enumeration yields the values only.
 */
using System.Collections;
using WelriTec;

internal class ItemMap : IEnumerable
{
	internal FootnoteSeparatorSet this[HeaderFooterKind kind]
	{
		get
		{
			return (FootnoteSeparatorSet)this.items[kind];
		}
		set
		{
			this.items[kind] = value;
		}
	}

	internal ItemMap CloneFor(Document document)
	{
		// A memberwise clone would share the table, so a new Hashtable is created and each value
		// is cloned, passed to apb with the target document, and stored under the same key.
		ItemMap clone = (ItemMap)base.MemberwiseClone();
		clone.items = new Hashtable();
		foreach (object obj in this.items)
		{
			DictionaryEntry dictionaryEntry = (DictionaryEntry)obj;
			FootnoteSeparatorSet source = (FootnoteSeparatorSet)dictionaryEntry.Value;
			FootnoteSeparatorSet copy = (FootnoteSeparatorSet)source.Clone();
			copy.apb(document);
			clone.items.Add(dictionaryEntry.Key, copy);
		}
		return clone;
	}

	internal int Count
	{
		get
		{
			return this.items.Count;
		}
	}

	private Hashtable items = new Hashtable();

	public ItemMap()
	{
	}

	public IEnumerator GetEnumerator()
	{
		return this.items.Values.GetEnumerator();
	}
}
