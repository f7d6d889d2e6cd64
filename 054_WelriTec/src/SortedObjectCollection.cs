/*
 * Keeps integer-keyed values in a sorted list and falls back to a second collection from
 * GetStorage for keys this one lacks. Values can be plain objects, IChainable items (advanced with
 * Next and skipped when empty), ValueItem instances that combine or assign into each other, or
 * ConnectionMode values that resolve against the target. Clone, CopyEntries and MergeEntries walk
 * entries by index and apply these rules per value type. ContentEquals and HasGaps compare key
 * sets while skipping listed keys, and both rely on those key arrays being sorted for binary
 * search.
 */
using System;
using WelriTec.Fields.Shape;

internal abstract class SortedObjectCollection : SortedIntegerList
{
	/// <summary>
	/// Supplies the fallback collection read by GetExistingValue and written by MergeFrom when
	/// includeStorage is set.
	/// </summary>
	protected abstract SortedObjectCollection GetStorage();

	public object GetValue(int key)
	{
		return this[key];
	}

	public bool HasValue(int key)
	{
		return this[key] != null;
	}

	/// <summary>
	/// A null entry here, whether missing or stored as null, defers to storage, which throws if the
	/// key is absent there too.
	/// </summary>
	internal object GetValueOrDefault(int key)
	{
		object obj = GetValue(key);
		if (obj == null)
		{
			return GetExistingValue(key);
		}
		return obj;
	}

	public object GetExistingValue(int key)
	{
		SortedObjectCollection storage = GetStorage();
		int index = storage.IndexOfKey(key);
		if (index < 0)
		{
			throw new InvalidOperationException("The key is not found");
		}
		return storage.GetByIndex(index);
	}

	/// <summary>
	/// The two surrounding calls have empty bodies, so only the indexer assignment takes effect.
	/// </summary>
	public void SetValue(int key, object value)
	{
		TraceNoOp(new object[2]
		{
			key,
			value
		});
		this[key] = value;
		ObserveNoOp(new object[2]
		{
			this,
			this
		});
	}

	public void SetNonNull(int key, object value)
	{
		if (value != null)
		{
			SetValue(key, value);
		}
	}

	/// <summary>
	/// Strings that fail TextHelper.HasText leave any existing entry for the key unchanged.
	/// </summary>
	internal void SetNonNull(int key, string value)
	{
		if (TextHelper.HasText(value))
		{
			SetValue(key, (object)value);
		}
	}

	protected void SetOrRemove(int key, object value, bool condition)
	{
		if (condition)
		{
			SetValue(key, value);
		}
		else
		{
			Remove(key);
		}
	}

	/// <summary>
	/// Nothing happens when the value is null, so the target keeps whatever it had under that key.
	/// </summary>
	internal void MoveValueTo(int key, SortedObjectCollection target)
	{
		object value = GetValue(key);
		if (value == null)
		{
			return;
		}
		Remove(key);
		target.SetValue(key, value);
	}

	/// <summary>
	/// Unlike MoveValueTo, a null source value removes the key from the target, so the target ends
	/// up mirroring this entry.
	/// </summary>
	internal void CopyValueTo(int key, SortedObjectCollection target)
	{
		object obj = GetValue(key);
		if (obj != null)
		{
			target.SetValue(key, obj);
		}
		else
		{
			target.Remove(key);
		}
	}

	public virtual void ResetItems()
	{
		Clear();
	}

	/// <summary>
	/// Empty IChainable values are dropped, and non-empty ones are replaced by Next(), so the copy
	/// holds advanced chain items rather than the originals.
	/// </summary>
	internal virtual SortedObjectCollection Clone()
	{
		SortedObjectCollection copy = (SortedObjectCollection)CreateEmptyCopy();
		for (int i = 0; i < Count; i++)
		{
			int key = GetKey(i);
			object value = GetByIndex(i);
			if (value is IChainable)
			{
				IChainable chain = (IChainable)value;
				if (chain.IsEmpty())
				{
					continue;
				}
				value = chain.Next();
			}
			copy[key] = value;
		}
		return copy;
	}

	internal void CopyFrom(SortedObjectCollection target)
	{
		CopyEntries(target, (IValueSetter)null);
	}

	internal void MergeFrom(SortedObjectCollection target, bool includeStorage)
	{
		if (includeStorage)
		{
			SortedObjectCollection storage = GetStorage();
			storage.CopyFrom(target);
		}
		CopyFrom(target);
	}

	internal void CopyEntries(SortedObjectCollection target, IValueSetter setter)
	{
		if (target == null)
		{
			throw new ArgumentNullException("fields");
		}
		for (int i = 0; i < Count; i++)
		{
			int key = GetKey(i);
			object value = GetByIndex(i);
			CopyEntry(target, key, value, setter);
		}
	}

	/// <summary>
	/// A ValueItem is combined with the target's current value under the same key, not copied over
	/// it. Other chainables contribute Next(), and a ConnectionMode resolves against the target
	/// itself.
	/// </summary>
	private void CopyEntry(SortedObjectCollection target, int key, object value, IValueSetter setter)
	{
		object result;
		if (value is IChainable)
		{
			IChainable chain = (IChainable)value;
			if (chain.IsEmpty())
			{
				return;
			}
			if ((object)chain is ValueItem)
			{
				ValueItem existing = (ValueItem)target[key];
				result = ((ValueItem)(object)chain).Combine(existing);
			}
			else
			{
				result = chain.Next();
			}
		}
		else if (value is ConnectionMode)
		{
			ConnectionMode mode = (ConnectionMode)value;
			result = mode.ResolveFrom(target, key);
		}
		else
		{
			result = value;
		}
		// A setter takes over the store completely, so the indexer is not used when one is given.
		if (setter != null)
		{
			setter.SetValue(target, key, result);
			return;
		}
		target[key] = result;
	}

	internal void MergeAll(SortedObjectCollection source)
	{
		// Passing -1 as the excluded key means only an entry keyed -1 would be skipped.
		MergeEntries(source, -1);
	}

	internal void MergeEntries(SortedObjectCollection source, int excludedKey)
	{
		if (source == null)
		{
			throw new ArgumentNullException("fields");
		}
		for (int i = 0; i < source.Count; i++)
		{
			int key = source.GetKey(i);
			if (key == excludedKey)
			{
				continue;
			}
			// A key missing here is filled from storage, which throws if storage lacks it. A
			// chainable found there is advanced, and then the source value is assigned into it.
			int index = IndexOfKey(key);
			if (index < 0)
			{
				object value = GetExistingValue(key);
				if (value is IChainable)
				{
					value = ((IChainable)value).Next();
					object sourceValue = source.GetByIndex(i);
					AssignValue(value, sourceValue);
				}
				this[key] = value;
				continue;
			}
			object incoming = source.GetByIndex(i);
			object current = GetByIndex(index);
			// An incoming value equal to the local one removes the local entry. Otherwise the
			// incoming value is assigned into the local one, which has an effect only for
			// ValueItem.
			if (incoming.Equals(current))
			{
				RemoveAt(index);
			}
			else
			{
				AssignValue(current, incoming);
			}
		}
	}

	internal bool MatchesKeys(SortedObjectCollection other, int[] ignoredKeys)
	{
		return ContentEquals(this, other, ignoredKeys);
	}

	internal bool HasGaps(int[] keys)
	{
		for (int i = 0; i < Count; i++)
		{
			int key = GetKey(i);
			// keys must be sorted ascending for BinarySearch. Listed keys and empty chainables do
			// not count, so any other entry makes the result true.
			if (ArrayUtil.BinarySearch(keys, 0, keys.Length, key) >= 0)
			{
				continue;
			}
			object obj = GetByIndex(i);
			if (obj is IChainable && ((IChainable)obj).IsEmpty())
			{
				continue;
			}
			return true;
		}
		return false;
	}

	/// <summary>
	/// A two-pointer walk over both sorted key lists, skipping ignored keys. The collections are
	/// equal only when every remaining key matches in order, every value pair is equal by Equals,
	/// and both lists run out together.
	/// </summary>
	internal static bool ContentEquals(SortedObjectCollection first, SortedObjectCollection second, int[] ignoredKeys)
	{
		int indexFirst = 0;
		int indexSecond = 0;
		int keyFirst = 0;
		int keySecond = 0;
		while (true)
		{
			bool hasFirst = MoveToNextKey(first, ref indexFirst, ref keyFirst, ignoredKeys);
			bool hasSecond = MoveToNextKey(second, ref indexSecond, ref keySecond, ignoredKeys);
			if (!hasFirst || !hasSecond)
			{
				return !hasFirst && !hasSecond;
			}
			if (keyFirst != keySecond)
			{
				return false;
			}
			if (!first.GetByIndex(indexFirst++).Equals(second.GetByIndex(indexSecond++)))
			{
				return false;
			}
		}
	}

	/// <summary>
	/// Advances index to the next key not in ignoredKeys and stores that key. It returns false once
	/// the collection is exhausted; ignoredKeys must be sorted.
	/// </summary>
	private static bool MoveToNextKey(SortedObjectCollection collection, ref int index, ref int key, int[] ignoredKeys)
	{
		int count = collection.Count;
		int ignoredCount = (ignoredKeys != null) ? ignoredKeys.Length : 0;
		while (index < count)
		{
			key = collection.GetKey(index);
			if (ignoredKeys == null)
			{
				return true;
			}
			if (ArrayUtil.BinarySearch(ignoredKeys, 0, ignoredCount, key) < 0)
			{
				return true;
			}
			index++;
		}
		return false;
	}

	/// <summary>
	/// Non-ValueItem targets are left untouched, so plain values are not updated by this call.
	/// </summary>
	private static void AssignValue(object target, object source)
	{
		if (target is ValueItem)
		{
			((ValueItem)target).Assign((ValueItem)source);
		}
	}

	internal static void TraceNoOp(params object[] args)
	{
	}

	internal static void ObserveNoOp(params object[] args)
	{
	}

	protected SortedObjectCollection()
	{
	}
}
