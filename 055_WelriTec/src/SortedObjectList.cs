/*
 * Stores objects under sorted integer keys and falls back to an inner list from GetInnerList for
 * keys it lacks. Copy and merge methods push entries into another list: they clone PropertyValue
 * entries, skip ignored ones and merge mergeable ones. ContentEquals walks two lists in key order
 * to compare them while leaving out listed keys.
 */
using System;
using WelriTec.Collections;
using WelriTec.Fields.Shape;

internal abstract class SortedObjectList : SortedIntegerList
{
	protected abstract SortedObjectList GetInnerList();

	public object GetValue(int key)
	{
		return this[key];
	}

	public bool HasValue(int key)
	{
		return this[key] != null;
	}

	internal object GetOrDefault(int key)
	{
		object value = GetValue(key);
		if (value == null)
		{
			// Falls back to the inner list, which throws when that list lacks the key too.
			return GetValueOrThrow(key);
		}
		return value;
	}

	public object GetValueOrThrow(int key)
	{
		SortedObjectList innerList = GetInnerList();
		int num = innerList.IndexOfKey(key);
		if (num < 0)
		{
			throw new InvalidOperationException(ColumnCollection.b("⣝負ꎢ颤郦章、㱨䧪怬腮肰虲粴蟶㝸檺ꪼ笾▀캂莄渆贈䦊⡌䃎㇐㷒⣔且滘⯚㑜䇞㥠攢毤Ｂ瞨㟪第腮為粲箴㯶沸檺꺼望パ莂突赆䦈㢊块泎ㇰ㧒ⷔ㣖ㇰ攚毜欲櫞幺絼⩾瑁！郂賄ꩆ肈耊玌罎ㇰ㋒ㇰ䍖䳘⯚଻胾矀秂賄଄斮㭰斲", 10));
		}
		return innerList.GetByIndex(num);
	}

	public void SetValue(int key, object val)
	{
		object[] array = new object[2];
		array[0] = key;
		array[1] = val;
		LogValues(array);
		this[key] = val;
		LogEvent(new object[2]
		{
			this,
			this
		});
	}

	public void SetValueOrRemove(int key, object val)
	{
		if (val != null)
		{
			SetValue(key, val);
		}
	}

	internal void SetNonEmptyText(int key, string str)
	{
		if (FlagChecker.IsNotEmpty(str))
		{
			SetValue(key, str);
		}
	}

	/// <summary>
	/// Sets the value when keyValue is true and removes the key otherwise, so the flag decides
	/// whether the key exists afterwards.
	/// </summary>
	protected void SetValueConditionally(int key, object val, bool keyValue)
	{
		if (keyValue)
		{
			SetValue(key, val);
			return;
		}
		Remove(key);
	}

	internal void MoveValueTo(int key, SortedObjectList otherList)
	{
		object value = GetValue(key);
		if (value != null)
		{
			// Removes the entry before setting it in the other list. A null value leaves both
			// lists unchanged.
			Remove(key);
			otherList.SetValue(key, value);
		}
	}

	internal void CopyValueTo(int key, SortedObjectList otherList)
	{
		object value = GetValue(key);
		if (value != null)
		{
			otherList.SetValue(key, value);
			return;
		}
		// Mirrors absence as well: a key missing here is removed from the other list.
		otherList.Remove(key);
	}

	public virtual void ClearAll()
	{
		Clear();
	}

	internal virtual SortedObjectList Clone()
	{
		// The cast requires CreateEmptyCopy to return a SortedObjectList.
		SortedObjectList copy = (SortedObjectList)CreateEmptyCopy();
		for (int i = 0; i < Count; i++)
		{
			int key = GetKey(i);
			object value = GetByIndex(i);
			// Ignored PropertyValue entries are dropped and other PropertyValue entries are
			// cloned. Any other value is shared by reference.
			if (value is PropertyValue)
			{
				PropertyValue propertyValue = (PropertyValue)value;
				if (propertyValue.IsIgnored())
				{
					continue;
				}
				value = propertyValue.Clone();
			}
			copy[key] = value;
		}
		return copy;
	}

	internal void CopyFrom(SortedObjectList otherList)
	{
		CopyWithCallback(otherList, null);
	}

	internal void CopyFromOptionally(SortedObjectList otherList, bool includeInner)
	{
		if (includeInner)
		{
			SortedObjectList innerList = GetInnerList();
			// The inner list's entries go in first, so where both lists share a key, this list's
			// entry is applied afterwards.
			innerList.CopyFrom(otherList);
		}
		CopyFrom(otherList);
	}

	internal void CopyWithCallback(SortedObjectList otherList, MergeCallback callback)
	{
		if (otherList == null)
		{
			throw new ArgumentNullException(ColumnCollection.b("", 0));
		}
		for (int i = 0; i < Count; i++)
		{
			int key = GetKey(i);
			object byIndex = GetByIndex(i);
			// Entries flow from this list into otherList, the reverse of MergeFromIndex.
			CopyEntry(otherList, key, byIndex, callback);
		}
	}

	private void CopyEntry(SortedObjectList otherList, int key, object value, MergeCallback callback)
	{
		object result;
		if (value is PropertyValue)
		{
			PropertyValue propertyValue = (PropertyValue)value;
			if (propertyValue.IsIgnored())
			{
				return;
			}
			if (value is MergeablePropertyValue)
			{
				// The target's current entry may be absent, and MergeWith receives whatever the
				// indexer gives for it.
				MergeablePropertyValue current = (MergeablePropertyValue)otherList[key];
				result = ((MergeablePropertyValue)value).MergeWith(current);
			}
			else
			{
				result = propertyValue.Clone();
			}
		}
		else if (value is DeferredPropertyValue)
		{
			// A deferred value works out its result from the target list and key.
			result = ((DeferredPropertyValue)value).Resolve(otherList, key);
		}
		else
		{
			result = value;
		}
		if (callback != null)
		{
			// When a callback is given, it receives the result instead of having it stored.
			callback.OnValueMerged(otherList, key, result);
			return;
		}
		otherList[key] = result;
	}

	internal void MergeFrom(SortedObjectList otherList)
	{
		// Passing -1 skips only a key equal to -1.
		MergeFromIndex(otherList, -1);
	}

	internal void MergeFromIndex(SortedObjectList otherList, int skipKey)
	{
		if (otherList == null)
		{
			throw new ArgumentNullException(ColumnCollection.b("", 17));
		}
		for (int i = 0; i < otherList.Count; i++)
		{
			int key = otherList.GetKey(i);
			if (key == skipKey)
			{
				continue;
			}
			int index = IndexOfKey(key);
			if (index < 0)
			{
				// A key this list lacks takes its start value from the inner list, which throws if
				// that list lacks it too; PropertyValue starts are cloned before combining.
				object value = GetValueOrThrow(key);
				if (value is PropertyValue)
				{
					value = ((PropertyValue)value).Clone();
					object otherValue = otherList.GetByIndex(i);
					Combine(value, otherValue);
				}
				this[key] = value;
			}
			else
			{
				object otherValue = otherList.GetByIndex(i);
				object ownValue = GetByIndex(index);
				// Equal values cancel out: the own entry is removed rather than kept.
				if (otherValue.Equals(ownValue))
				{
					RemoveAt(index);
				}
				else
				{
					Combine(ownValue, otherValue);
				}
			}
		}
	}

	internal bool ContainsAllKeys(SortedObjectList otherList, int[] properties)
	{
		// Delegates to ContentEquals: true only when both lists hold the same keys with equal
		// values once the keys in properties are left out.
		return ContentEquals(this, otherList, properties);
	}

	internal bool HasMatchingKeys(int[] properties)
	{
		for (int i = 0; i < Count; i++)
		{
			int key = GetKey(i);
			// properties must be sorted for Array.BinarySearch. The result is true as soon as an
			// unlisted key holds anything other than an ignored PropertyValue.
			if (Array.BinarySearch(properties, 0, properties.Length, key) >= 0)
			{
				continue;
			}
			object byIndex = GetByIndex(i);
			if (!(byIndex is PropertyValue) || !((PropertyValue)byIndex).IsIgnored())
			{
				return true;
			}
		}
		return false;
	}

	internal static bool ContentEquals(SortedObjectList rp, SortedObjectList otherList, int[] properties)
	{
		int pos1 = 0;
		int pos2 = 0;
		int key1 = 0;
		int key2 = 0;
		while (true)
		{
			bool hasFirst = FindNextKey(rp, ref pos1, ref key1, properties);
			bool hasSecond = FindNextKey(otherList, ref pos2, ref key2, properties);
			bool both = hasFirst && hasSecond;
			bool result;
			if (both)
			{
				// Both positions advance only after a match, so FindNextKey resumes at the next
				// unchecked entry. With keys {1,3,5} and {1,5} and properties {3}, key 3 is
				// skipped, 1 and 5 are compared, and both lists run out, giving true.
				result = key1 == key2 && rp.GetByIndex(pos1++).Equals(otherList.GetByIndex(pos2++));
			}
			else
			{
				// If one list runs out before the other, the lists differ; if both run out
				// together, they match.
				result = !hasFirst && !hasSecond;
			}
			if (!result || !both)
			{
				return result;
			}
		}
	}

	private static bool FindNextKey(SortedObjectList list, ref int pos, ref int key, int[] properties)
	{
		int count = list.Count;
		int length = (properties != null) ? properties.Length : 0;
		while (pos < count)
		{
			key = list.GetKey(pos);
			// A null properties array excludes no keys. The loop leaves pos on the found key, and
			// the caller moves past it.
			if (properties == null || Array.BinarySearch(properties, 0, length, key) < 0)
			{
				return true;
			}
			pos++;
		}
		return false;
	}

	private static void Combine(object target, object source)
	{
		// Only mergeable targets change, and the cast then needs source to be a
		// MergeablePropertyValue or null.
		if (target is MergeablePropertyValue)
		{
			((MergeablePropertyValue)target).ApplyFrom((MergeablePropertyValue)source);
		}
	}

	internal static void LogValues(params object[] args)
	{
	}

	internal static void LogEvent(params object[] args)
	{
	}

	protected SortedObjectList()
	{
	}
}
