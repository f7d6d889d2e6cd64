/*
 * Keeps AlphabetSource objects in items under a lowercased key, so Register, the indexer and
 * ContainsName all match names regardless of case.
 */
using System;
using System.Collections.Generic;
using System.Collections;

internal partial class NodeList : IEnumerable<AlphabetSource>
{
	private static NodeList instance;

	public void Register(AlphabetSource source)
	{
		// A source whose key lowercases to the same text as an existing one replaces it instead of
		// throwing.
		string text = source.wiu().ToLower();
		if (items.ContainsKey(text))
        {
            items[text] = source;
        }
        else
        {
            items.Add(text, source);
        }
		source.wit(this);
	}

	public AlphabetSource this[string name]
	{
		get
		{
			name = name.ToLower();
			if (items.ContainsKey(name))
			{
				return items[name];
			}
			// Unknown names return null rather than throwing.
			return null;
		}
	}

    public bool ContainsName(string name)
    {
        string text = name.ToLower();
        return items.ContainsKey(text);
    }

    #region IEnumerable<AlphabetSource> 成员
	public IEnumerator<AlphabetSource> GetEnumerator()
	{
		return (IEnumerator<AlphabetSource>)items.Values.GetEnumerator();
	}
	#endregion

    #region IEnumerable 成员
	IEnumerator IEnumerable.GetEnumerator()
	{
		return GetEnumerator();
	}

	#endregion
}
