/*
 * Keeps an ordered list of primitive objects, each optionally paired with an ObjectId key, and
 * finds entries either by object identity or by key. Add and AddWithKey first unwrap a
 * ReferenceHolder to the object it holds, so lookups match the stored object rather than the
 * wrapper. A value can be stored first without a key and given its key later through AddOrUpdate,
 * which calls ListEntry.SetKey. Both FindIndex overloads scan from the end of the list, so the
 * most recently added matching entry wins. lastIndex records the index that Add, IndexOfKey and
 * AddOrUpdate last produced.
 */
using System;
using System.Collections.Generic;

using LanvoDex.Actions;
using LanvoDex.IO;

internal class ObjectCollection
{
	internal class ListEntry
	{
		private bool referenced;

		private IPrimitive value;

		private ObjectId key;

		/// <summary>
		/// True if the entry was flagged as referenced or if its value implements IChangeTracker
		/// and reports Changed.
		/// </summary>
		internal bool IsReferenced
		{
			get
			{
				bool result = referenced;
				IChangeTracker tracker = Value as IChangeTracker;
				if (tracker != null)
				{
					result |= tracker.Changed;
				}
				return result;
			}
		}

		internal ObjectId Key
		{
			get
			{
				return key;
			}
		}

		internal IPrimitive Value
		{
			get
			{
				return value;
			}
			set
			{
				int num = 2;
				if (value == null)
				{
					throw new ArgumentNullException(PdfNamedAction.GetString("", num));
				}
				this.value = value;
			}
		}

		/// <summary>
		/// An entry made without a key starts out referenced; the keyed constructor leaves
		/// referenced false until MarkReferenced is called.
		/// </summary>
		internal ListEntry(IPrimitive A_0)
		{
			int num = 11;
			if (A_0 == null)
			{
				throw new ArgumentNullException(PdfNamedAction.GetString("", num));
			}
			value = A_0;
			referenced = true;
		}

		internal ListEntry(IPrimitive A_0, ObjectId A_1)
		{
			int num = 11;
			if (A_0 == null)
			{
				throw new ArgumentNullException(PdfNamedAction.GetString("", num));
			}
			if (A_1 == null)
			{
				throw new ArgumentNullException(PdfNamedAction.GetString("", num));
			}
			value = A_0;
			key = A_1;
		}

		public void MarkReferenced()
		{
			referenced = true;
		}

		/// <summary>
		/// A key can be assigned only once: a second call throws ArgumentException, so an existing
		/// key is never overwritten.
		/// </summary>
		internal void SetKey(ObjectId A_0)
		{
			int num = 13;
			if (A_0 == null)
			{
				throw new ArgumentNullException(PdfNamedAction.GetString("", num));
			}
			if (key != null)
			{
				throw new ArgumentException(PdfNamedAction.GetString("", num), PdfNamedAction.GetString("", num));
			}
			key = A_0;
		}

		public override string ToString()
		{
			int num = 14;
			string empty;
			if (key != null)
			{
				empty = key.ToString();
			}
			else
			{
				empty = string.Empty;
			}
			return string.Concat(empty, PdfNamedAction.GetString("", num), Value.GetType().Name);
		}

		/// <summary>
		/// Static helpers that treat a null entry as unequal to anything, including null.
		/// </summary>
		public static bool IsEqual(ListEntry A_0, object A_1)
		{
			if ((object)A_0 == null)
			{
				return false;
			}
			return A_0.Equals(A_1);
		}

		public static bool NotEqual(ListEntry A_0, object A_1)
		{
			return !IsEqual(A_0, A_1);
		}

		/// <summary>
		/// Matches either a bare IPrimitive or another ListEntry by comparing the held values with
		/// ==; any other type of argument compares unequal.
		/// </summary>
		public override bool Equals(object A_0)
		{
			if (A_0 == null)
			{
				return false;
			}
			IPrimitive primitive = A_0 as IPrimitive;
			ListEntry entry = A_0 as ListEntry;
			if (primitive != null)
			{
				return Value == primitive;
			}
			if ((object)entry != null)
			{
				return entry.Value == Value;
			}
			return false;
		}
	}

	private int lastIndex;

	internal ListEntry this[int A_0]
	{
		get
		{
			int num = 19;
			if (A_0 < 0 || A_0 > entries.Count)
			{
				throw new ArgumentOutOfRangeException(PdfNamedAction.GetString("", num));
			}
			return entries[A_0];
		}
	}

	internal int Count
	{
		get
		{
			return entries.Count;
		}
	}

	private List<ListEntry> entries = new List<ListEntry>();

	internal ObjectCollection()
	{
	}

	/// <summary>
	/// Unlike AddWithKey, this marks the stored object's Status as Referenced and sets lastIndex to
	/// the new last position.
	/// </summary>
	internal void Add(IPrimitive A_0)
	{
		int num = 18;
		if (A_0 == null)
		{
			throw new ArgumentNullException(PdfNamedAction.GetString("", num));
		}
		if (A_0 is ReferenceHolder)
		{
			A_0 = (A_0 as ReferenceHolder).Object;
		}
		entries.Add(new ListEntry(A_0));
		lastIndex = entries.Count - 1;
		A_0.Status = PrimitiveStatus.Referenced;
	}

	internal void AddWithKey(IPrimitive A_0, ObjectId A_1)
	{
		int num = 19;
		if (A_0 == null)
		{
			throw new ArgumentNullException(PdfNamedAction.GetString("", num));
		}
		if (A_1 == null)
		{
			throw new ArgumentNullException(PdfNamedAction.GetString("", num));
		}
		if (A_0 is ReferenceHolder)
		{
			A_0 = (A_0 as ReferenceHolder).Object;
		}
		ListEntry item = new ListEntry(A_0, A_1);
		entries.Add(item);
	}

	internal bool Contains(IPrimitive A_0)
	{
		return FindIndex(A_0) >= 0;
	}

	internal bool ContainsKey(ObjectId A_0)
	{
		return FindIndex(A_0) >= 0;
	}

	internal ObjectId GetKey(int A_0)
	{
		ListEntry entry = entries[A_0];
		return entry.Key;
	}

	/// <summary>
	/// The out flag is true when the value is absent. When the value is present but has no key yet,
	/// the method returns null with the flag false.
	/// </summary>
	internal ObjectId FindKey(IPrimitive A_0, out bool A_1)
	{
		int num = FindIndex(A_0);
		if (num >= 0)
		{
			A_1 = false;
			ListEntry entry = entries[num];
			return entry.Key;
		}
		A_1 = true;
		return null;
	}

	internal IPrimitive GetValue(int A_0)
	{
		return entries[A_0].Value;
	}

	internal int IndexOfKey(ObjectId A_0)
	{
		lastIndex = -1;
		for (int num = entries.Count - 1; num >= 0; num--)
		{
			ListEntry entry = entries[num];
			if (entry.Key == A_0)
			{
				lastIndex = num;
				break;
			}
		}
		return lastIndex;
	}

	/// <summary>
	/// Returns true only when the value is found and had no key, in which case the key is attached.
	/// The out flag reports whether the value was found. For example, a value that is present with
	/// a key already returns false with the flag true, while a missing value returns false with the
	/// flag false.
	/// </summary>
	internal bool AddOrUpdate(IPrimitive A_0, ObjectId A_1, out bool A_2)
	{
		int num = 4;
		if (A_0 == null)
		{
			throw new ArgumentNullException(PdfNamedAction.GetString("", num));
		}
		if (A_1 == null)
		{
			throw new ArgumentNullException(PdfNamedAction.GetString("", num));
		}
		bool result = true;
		A_2 = true;
		lastIndex = FindIndex(A_0);
		if (lastIndex < 0 || lastIndex >= entries.Count)
		{
			result = false;
			A_2 = false;
			return result;
		}
		ListEntry entry = entries[lastIndex];
		if (entry.Key != null)
		{
			result = false;
			return result;
		}
		entry.SetKey(A_1);
		return result;
	}

	internal int IndexOf(IPrimitive A_0)
	{
		return FindIndex(A_0);
	}

	internal void SetValue(int A_0, IPrimitive A_1)
	{
		int num = 9;
		if (A_1 == null)
		{
			throw new ArgumentNullException(PdfNamedAction.GetString("", num));
		}
		if (A_0 < 0 || A_0 > Count)
		{
			throw new ArgumentOutOfRangeException(PdfNamedAction.GetString("", num));
		}
		ListEntry entry = entries[A_0];
		entry.Value = A_1;
	}

	/// <summary>
	/// Only the last entry holding the old object is updated, because IndexOf scans backward; its
	/// key and referenced flag are kept.
	/// </summary>
	internal void Replace(IPrimitive A_0, IPrimitive A_1)
	{
		int num = 3;
		if (A_0 == null)
		{
			throw new ArgumentNullException(PdfNamedAction.GetString("", num));
		}
		if (A_1 == null)
		{
			throw new ArgumentNullException(PdfNamedAction.GetString("", num));
		}
		int num2 = IndexOf(A_0);
		if (num2 < 0)
		{
			throw new ArgumentException(PdfNamedAction.GetString("", num), PdfNamedAction.GetString("", num));
		}
		SetValue(num2, A_1);
	}

	/// <summary>
	/// The cast to object makes this an identity comparison, so an equal but distinct primitive is
	/// not matched.
	/// </summary>
	private int FindIndex(IPrimitive A_0)
	{
		int num = -1;
		int num2 = Count - 1;
		while (num2 >= 0)
		{
			ListEntry entry = entries[num2];
			if ((object)entry.Value == A_0)
			{
				num = num2;
				break;
			}
			num2--;
		}
		return num;
	}

	/// <summary>
	/// Because the scan runs backward, a key stored more than once resolves to its newest entry.
	/// </summary>
	private int FindIndex(ObjectId A_0)
	{
		int num = -1;
		int num2 = Count - 1;
		while (num2 >= 0)
		{
			ListEntry entry = entries[num2];
			if (entry.Key == A_0)
			{
				num = num2;
				break;
			}
			num2--;
		}
		return num;
	}
}
