/*
 * Holds a live, filtered view of the elements under one root element. Each constructor builds one
 * filter from a tag name, tag list, attribute pair or attribute set, with or without attribute
 * options. The filter is kept and never changed. Nothing is cached: the indexer, Count and
 * GetEnumerator each ask the owner, cast to QueryEngine, for a new cursor, so every read sees the
 * tree as it is at that moment.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using LanvoDex.General.Paper.Dom.Iterator;

internal partial class ElementSelection : NodeCollectionBase, IDisposable
{
	/// <summary>
	/// With no filter, _filter stays null and is passed unchanged to the query engine on every
	/// pass.
	/// </summary>
	public ElementSelection(RootElement root)
	{
		_root = root;
		_filter = null;
	}

	/// <summary>
	/// The tag name is upper-cased before it is stored in the filter, so "div" is kept as "DIV".
	/// </summary>
	public ElementSelection(RootElement root, string tagName)
	{
		_root = root;
		_filter = new SimpleFilter(tagName.ToUpper(), root.GetOwner().GetNameTable().Add(""));
	}

	/// <summary>
	/// Same as the tag-only form, but the filter also carries the attribute pairs and the options
	/// that govern how they are matched.
	/// </summary>
	public ElementSelection(RootElement root, string tagName, IEnumerable<KeyValuePair<string, string>> attributes, AttributeFilterOptions options)
	{
		_root = root;
		_filter = new AttributeFilter(tagName.ToUpper(), attributes, options, root.GetOwner().GetNameTable().Add(""));
	}

	public ElementSelection(RootElement root, IEnumerable<string> tags)
	{
		_root = root;
		_filter = new SimpleFilter(tags, root.GetOwner().GetNameTable().Add(""));
	}

	public ElementSelection(RootElement root, IDictionary<string, IEnumerable<KeyValuePair<string, string>>> tags, AttributeFilterOptions options)
	{
		_root = root;
		_filter = new AttributeFilter(tags, options, root.GetOwner().GetNameTable().Add(""));
	}

	public ElementSelection(RootElement root, string attributeName, string attributeValue)
	{
		_root = root;
		_filter = new SimpleFilter(attributeName, attributeValue, root.GetOwner().GetNameTable().Add(""));
	}

	public ElementSelection(RootElement root, string attributeName, string attributeValue, IEnumerable<KeyValuePair<string, string>> attributes, AttributeFilterOptions options)
	{
		_root = root;
		_filter = new AttributeFilter(attributeName, attributeValue, attributes, options, root.GetOwner().GetNameTable().Add(""));
	}

	public ElementSelection(RootElement root, IEnumerable<KeyValuePair<string, string>> attributes)
	{
		_root = root;
		_filter = new SimpleFilter(attributes, root.GetOwner().GetNameTable().Add(""));
	}

	public ElementSelection(RootElement root, IDictionary<KeyValuePair<string, string>, IEnumerable<KeyValuePair<string, string>>> attributes, AttributeFilterOptions options)
	{
		_root = root;
		_filter = new AttributeFilter(attributes, options, root.GetOwner().GetNameTable().Add(""));
	}

	#region NodeCollectionBase

	public override RootElement this[int index]
	{
		get
		{
			// The bound check reads Count, which walks the whole selection, so one indexed read
			// costs that walk plus a second walk up to the index.
			if (index > -1 && index <= Count)
			{
				NodeCursor cursor = ((QueryEngine)_root.GetOwner()).GetElementsByIterator(_root, 1, _filter, false);
				try
				{
					while (true)
					{
						RootElement root = cursor.Next();
						// The index counts down once per element taken from the cursor. For
						// example, index 2 returns the third element.
						if (index == 0)
							return root;
						--index;
					}
				}
				finally
				{
					// The finally block runs on every exit, including the early return above, so
					// the cursor is always disposed.
					if (cursor != null)
						cursor.Dispose();
				}
			}
			return null;
		}
	}

	public override int Count
	{
		get
		{
			int count = 0;
			NodeCursor cursor = ((QueryEngine)_root.GetOwner()).GetElementsByIterator(_root, 1, _filter, false);
			try
			{
				// The loop counts elements until the cursor returns null, so the cost grows with
				// the size of the selection.
				while (true)
				{
					if (cursor.Next() == null)
						break;
					++count;
				}
			}
			finally
			{
				if (cursor != null)
					cursor.Dispose();
			}
			return count;
		}
	}

	public override IEnumerator<RootElement> GetEnumerator()
	{
		// The enumerator takes ownership of the new cursor. This method does not dispose it.
		NodeCursor cursor = ((QueryEngine)_root.GetOwner()).GetElementsByIterator(_root, 1, _filter, false);
		return new ElementEnumerator(cursor);
	}

	#endregion NodeCollectionBase

	#region IDisposable

	/// <summary>
	/// Dispose only drops the references. Any later member call dereferences the null _root and
	/// throws NullReferenceException.
	/// </summary>
	public void Dispose()
	{
		_root = null;
		_filter = null;
	}

	#endregion IDisposable
}
