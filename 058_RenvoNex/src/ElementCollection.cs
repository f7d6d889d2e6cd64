/*
 * Keeps an ordered list of CollectionItem objects on top of CollectionBase's untyped list, and
 * casts on each read so callers get typed items. Bulk loading either copies from an array or walks
 * another instance through its typed enumerator. ToArray copies the items back out by index.
 */
using System;
using System.Collections;

internal class ElementCollection : CollectionBase
{
	public CollectionItem[] ToArray()
	{

		// The array is sized from Count first, so a collection of three items fills indexes 0 to 2
		// in list order.
		CollectionItem[] array = new CollectionItem[Count];
		int i = 0;
		while ((i < array.Length))
		{
			array[i] = this[i];
			i++;
		}
		return (array);
	}
	public ElementCollection()
	{
	}
	public ElementCollection(CollectionItem[] items)
	{
		AddRange(items);
	}
	public ElementCollection(ElementCollection collection)
	{
		AddRange(collection);
	}
	public virtual void AddRange(CollectionItem[] items)
	{
		CollectionItem[] source = items;
		// A null array throws here before anything is added.
		foreach (CollectionItem item in source)
		{
			List.Add(item);
		}
	}
	public virtual void AddRange(ElementCollection collection)
	{
		// Items are appended in the source's enumeration order, after any items this instance
		// already holds.
		ElementEnumerator enumerator = collection.GetTypedEnumerator();
		try
		{
			while (enumerator.MoveNext())
			{
				List.Add(enumerator.CurrentElement());
			}
		}
		finally
		{
			IDisposable disposable = enumerator as IDisposable;
			if (disposable != null)
			{
				disposable.Dispose();
			}
		}
	}
	public virtual void Add(CollectionItem item)
	{
		List.Add(item);
	}
	public virtual bool Contains(CollectionItem item)
	{
		return (List.Contains(item));
	}
	public virtual int IndexOf(CollectionItem item)
	{
		return (List.IndexOf(item));
	}
	public virtual void Insert(int index, CollectionItem item)
	{
		List.Insert(index, item);
	}
	public virtual CollectionItem this[int index]
	{
		get
		{
			return ((CollectionItem)(List[index]));
		}
		set
		{
			List[index] = value;
		}
	}
	public virtual void Remove(CollectionItem item)
	{
		List.Remove(item);
	}
	public virtual ElementCollection.ElementEnumerator GetTypedEnumerator()
	{
		return new ElementEnumerator(this);
	}
	/// <summary>
	/// Wraps the list's own enumerator; MoveNext and Reset pass straight through, and
	/// CurrentElement hands back a CollectionItem so callers need no cast.
	/// </summary>
	internal class ElementEnumerator : IEnumerator
	{
		object IEnumerator.Current
		{
			get
			{
				// The cast runs before the value is returned as object, so an entry that is not a
				// CollectionItem fails here.
				return ((CollectionItem)(inner.Current));
			}
		}
		public bool MoveNext()
		{
			return inner.MoveNext();
		}
		public void Reset()
		{
			inner.Reset();
		}
		private IEnumerator inner;
		internal ElementEnumerator(ElementCollection collection)
		{
			inner = collection.GetEnumerator();
		}

		public CollectionItem CurrentElement()
		{
			return ((CollectionItem)(inner.Current));
		}
	}
}
