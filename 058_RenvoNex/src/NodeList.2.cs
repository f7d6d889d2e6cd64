using System;
using Int = System.Int32;
using Hashtable = System.Collections.Hashtable;
using IEnumerable = System.Collections.IEnumerable;
using IEnumerator = System.Collections.IEnumerator;
using CollectionBase = System.Collections.CollectionBase;

/// <summary>
/// Typed wrapper over CollectionBase holding RangeBase items in insertion order.
/// </summary>
internal class NodeList : CollectionBase
{
	public NodeList()
	{
	}
	
	public NodeList(RangeBase[] items)
		: this()
	{
		AddRange(items);
	}
	
	public NodeList(NodeList items)
		: this()
	{
		AddRange(items);
	}

	public virtual void AddRange(RangeBase[] items)
	{
		RangeBase[] array = items;
		for (int i = 0; i < array.Length; i++)
		{
			RangeBase item = array[i];
			List.Add(item);
		}
	}

	public virtual void AddRange(NodeList items)
	{
		// Enumerates the source list while adding to this one, so passing a list to its own
		// AddRange fails when the enumerator sees the list change.
		NodeList.NodeEnumerator enumerator = items.GetNodeEnumerator();
		try
		{
			while (enumerator.MoveNext())
			{
				RangeBase item = enumerator.CurrentNode;
				List.Add(item);
			}
		}
		finally
		{
			IDisposable dispoable = enumerator as IDisposable;
			if (dispoable != null)
			{
				dispoable.Dispose();
			}
		}
	}

	/// <summary>
	/// Removes only the first matching item; an item not in the list is left as is, with no error.
	/// </summary>
	public virtual void Remove(RangeBase item)
	{
		List.Remove(item);
	}

	public virtual NodeList.NodeEnumerator GetNodeEnumerator()
	{
		return new NodeList.NodeEnumerator(this);
	}

	public virtual void Add(RangeBase item)
	{
		List.Add(item);
	}

	public virtual bool Contains(RangeBase item)
	{
		return List.Contains(item);
	}

	public virtual Int IndexOf(RangeBase item)
	{
		return List.IndexOf(item);
	}

	public virtual void Insert(Int index, RangeBase item)
	{
		List.Insert(index, item);
	}

	public virtual RangeBase this[Int index]
	{
		get { return (RangeBase)List[index]; }
		set { List[index] = value; }
	}

	/// <summary>
	/// Typed view over the list's enumerator; it becomes invalid if the list is changed during
	/// enumeration.
	/// </summary>
	internal class NodeEnumerator : System.Collections.IEnumerator
	{
		private IEnumerator enumerator;
		
		internal NodeEnumerator(NodeList mappings)
		{
			enumerator = mappings.GetEnumerator();
		}

		public RangeBase CurrentNode
		{
			get { return (RangeBase)enumerator.Current; }
		}
		
		object IEnumerator.Current
		{
			get
			{
				return (RangeBase)enumerator.Current;
			}
		}

		public bool MoveNext()
		{
			return enumerator.MoveNext();
		}

		public void Reset()
		{
			enumerator.Reset();
		}
	}
}
