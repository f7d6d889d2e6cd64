using System;
using System.Collections;

internal interface IStrongDictionary
{
    object GetKey(int index);
    object GetByIndex(int index);
    void SetByIndex(int index, object value);
    SortedList List { get; }
}

namespace WelriTec.Collections
{
	/// <summary>
	///  Represents a collection of key/value pairs that are sorted by key based on the IComparable implementation of the key.  
	/// </summary>
	/// <typeparam name="TKey">The type of the keys in the collection.</typeparam>
	/// <typeparam name="TValue">The type of the values in the collection.</typeparam>
	/// <remarks>
	/// This class is only here to support generics.  Internally it is using a not-strongly typed SortedList class for storage.
	/// </remarks>
	public class TypedSortedListEx<TKey, TValue> : IStrongDictionary where TKey : IComparable
	{
		// Internal list used to contain the items
		SortedList _list = null;

		/// <summary>
		/// Constructor for TypedSortedListEx.
		/// </summary>
		public TypedSortedListEx()
		{
			// This untyped list holds every item. Keys are ordered by their IComparable
			// implementation.
			_list = new SortedList();
		}

		/// <summary>
		/// Two phase constructior.  Allows setting initial capacity prior to use.
		/// </summary>
		/// <param name="initialCapacity">Items contained in the collection.</param>
		public void SetInitialCapacity(int initialCapacity)
		{
			// Any items added before this call are discarded, so call it before filling the
			// collection.
			_list.Clear();
			_list = new SortedList(initialCapacity);
		}

		/// <summary>
		/// The list itself as a sort list.
		/// </summary>
		public SortedList List
		{
			// This exposes the untyped list directly. Items are added through it without key or
			// value type checks.
			get { return _list; }
		}

		/// <summary>
		/// Items contained in the collection.
		/// </summary>
		public TValue this[TKey key]
		{
			// A missing key gives IndexOfKey -1, and GetByIndex then throws, so the key must
			// already exist. A value of another type fails the cast.
			get { return (TValue)this.GetByIndex(_list.IndexOfKey(key)); }
			// The setter only replaces an existing entry and never adds a key. A missing key
			// throws.
			set { this.SetByIndex(_list.IndexOfKey(key), value); }
		}

		public object GetKey(int index)       { return _list.GetKey(index);            }
		public object GetByIndex(int index)   { return _list.GetByIndex(index);        }
		public void SetByIndex(int index, object value) { _list.SetByIndex(index, value); }
	}
}
