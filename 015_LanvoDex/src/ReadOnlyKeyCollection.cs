/*
 * Presents a dictionary's keys as a collection that reflects later dictionary changes and refuses
 * modification.
 */
using System;
using System.Collections;

internal class ReadOnlyKeyCollection : CollectionBase2
{
	private readonly IDictionary dictionary;

	internal ReadOnlyKeyCollection(IDictionary dictionary)
	{
		this.dictionary = dictionary;
	}

	/// <summary>
	/// Add, Clear and Remove always throw NotSupportedException.
	/// </summary>
	public bool Add(object item)
	{
		throw new NotSupportedException(LanvoDex.Actions.PdfNamedAction.b("", 13));
	}

	public void Clear()
	{
		throw new NotSupportedException(LanvoDex.Actions.PdfNamedAction.b("", 19));
	}

	/// <summary>
	/// Delegates to the dictionary's key lookup, so values are not searched.
	/// </summary>
	public bool Contains(object item)
	{
		return dictionary.Contains(item);
	}

	public IEnumerator GetEnumerator()
	{
		return dictionary.Keys.GetEnumerator();
	}

	public bool Remove(object item)
	{
		throw new NotSupportedException(LanvoDex.Actions.PdfNamedAction.b("", 14));
	}

	public int Count
	{
		get { return dictionary.Count; }
	}
}
