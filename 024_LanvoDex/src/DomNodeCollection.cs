/*
 * Presents the elements found under one DomElement as an indexable, countable collection,
 * optionally narrowed by a NodeQuery or AttributeQuery stored in mwe; the first constructor leaves
 * mwe null. Nothing is cached: Count, the indexer and GetEnumerator each ask mwd's DomQueryEngine
 * for a fresh enumerator, so each access walks the tree again and sees its current state.
 */
using System;
using System.Collections.Generic;
using LanvoDex.Actions;
using LanvoDex.General.Paper.Dom.Iterator;

internal partial class DomNodeCollection : sprᾞ, IDisposable
{
	public DomNodeCollection(DomElement element)
	{
		mwd = element;
		mwe = null;
	}

	public DomNodeCollection(DomElement element, string tagName)
	{
		mwd = element;
		// The tag name is upper-cased before the query stores it.
		mwe = new NodeQuery(tagName.ToUpper(), element.her().ᜏ().Add(PdfNamedAction.b("", 4)));
	}

	public DomNodeCollection(DomElement element, string tagName, IEnumerable<KeyValuePair<string, string>> attributes, AttributeFilterOptions options)
	{
		mwd = element;
		mwe = new AttributeQuery(tagName.ToUpper(), attributes, options, element.her().ᜏ().Add(PdfNamedAction.b("", 0)));
	}

	public DomNodeCollection(DomElement element, IEnumerable<string> tagNames)
	{
		mwd = element;
		mwe = new NodeQuery(tagNames, element.her().ᜏ().Add(PdfNamedAction.b("", 17)));
	}

	public DomNodeCollection(DomElement element, IDictionary<string, IEnumerable<KeyValuePair<string, string>>> tagAttributes, AttributeFilterOptions options)
	{
		mwd = element;
		mwe = new AttributeQuery(tagAttributes, options, element.her().ᜏ().Add(PdfNamedAction.b("", 2)));
	}

	public DomNodeCollection(DomElement element, string prefix, string tagName)
	{
		mwd = element;
		mwe = new NodeQuery(prefix, tagName, element.her().ᜏ().Add(PdfNamedAction.b("", 9)));
	}

	public DomNodeCollection(DomElement element, string prefix, string tagName, IEnumerable<KeyValuePair<string, string>> attributes, AttributeFilterOptions options)
	{
		mwd = element;
		mwe = new AttributeQuery(prefix, tagName, attributes, options, element.her().ᜏ().Add(PdfNamedAction.b("", 12)));
	}

	public DomNodeCollection(DomElement element, IEnumerable<KeyValuePair<string, string>> qualifiedNames)
	{
		mwd = element;
		mwe = new NodeQuery(qualifiedNames, element.her().ᜏ().Add(PdfNamedAction.b("", 3)));
	}

	public DomNodeCollection(DomElement element, IDictionary<KeyValuePair<string, string>, IEnumerable<KeyValuePair<string, string>>> qualifiedNameAttributes, AttributeFilterOptions options)
	{
		mwd = element;
		mwe = new AttributeQuery(qualifiedNameAttributes, options, element.her().ᜏ().Add(PdfNamedAction.b("", 5)));
	}

	public override DomElement this[int index]
	{
		get
		{
			if (index < 0)
			{
				return null;
			}
			// Reading Count here walks every match once before the loop below starts over. With
			// three matches and index 3, the loop passes all three, and the fourth ᜋ() call
			// returns null while index is 0, so null comes back.
			if (index > Count)
			{
				return null;
			}
			using (DomNodeEnumerator enumerator = ((DomQueryEngine)mwd.her()).ᜁ(mwd, 1, mwe, false))
			{
				while (true)
				{
					DomElement element = enumerator.ᜋ();
					if (index == 0)
					{
						return element;
					}
					index--;
				}
			}
		}
	}

	public override int Count
	{
		get
		{
			int count = 0;
			using (DomNodeEnumerator enumerator = ((DomQueryEngine)mwd.her()).ᜁ(mwd, 1, mwe, false))
			{
				// ᜋ() yields null once the matches run out, which ends the count.
				while (enumerator.ᜋ() != null)
				{
					count++;
				}
			}
			return count;
		}
	}

	public override IEnumerator<DomElement> GetEnumerator()
	{
		// The enumerator is not disposed here; it passes to the adapter.
		DomNodeEnumerator enumerator = ((DomQueryEngine)mwd.her()).ᜁ(mwd, 1, mwe, false);
		return new DomNodeEnumeratorAdapter(enumerator);
	}

	public void Dispose()
	{
		// Only the two references are dropped; no enumerator outlives a Count or indexer call.
		mwd = null;
		mwe = null;
	}
}
