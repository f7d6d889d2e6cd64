/*
 * Makes independent copies of arrays, a sorted list, dictionaries and ICloneable objects. The
 * typed array helpers and CloneSortedList copy elements one by one, so any shared references stay
 * shared. CloneObjectArray and the generic CloneDictionary go one level deeper by calling Clone on
 * ICloneable items. Most helpers return null for null input, but both CloneDictionary overloads
 * throw ArgumentNullException instead.
 */
using System;
using System.Collections.Generic;
using System.IO;

internal sealed class CloneHelpers
{
	public static int[] CloneInt32Array(int[] source)
	{
		if (source == null)
		{
			return null;
		}
		int length = source.Length;
		int[] array = new int[length];
		for (int i = 0; i < length; i++)
		{
			array[i] = source[i];
		}
		return array;
	}

	public static ushort[] CloneUInt16Array(ushort[] source)
	{
		if (source == null)
		{
			return null;
		}
		int length = source.Length;
		ushort[] array = new ushort[length];
		for (int i = 0; i < length; i++)
		{
			array[i] = source[i];
		}
		return array;
	}

	public static string[] CloneStringArray(string[] source)
	{
		if (source == null)
		{
			return null;
		}
		int length = source.Length;
		string[] array = new string[length];
		for (int i = 0; i < length; i++)
		{
			array[i] = source[i];
		}
		return array;
	}

	/// <summary>
	/// Each element that implements ICloneable is replaced by its Clone result, one level deep
	/// only. Other elements are copied by reference, and null elements stay null.
	/// </summary>
	public static object[] CloneObjectArray(object[] source)
	{
		if (source == null)
		{
			return null;
		}
		int length = source.Length;
		object[] array = new object[length];
		for (int i = 0; i < length; i++)
		{
			object item = source[i];
			ICloneable cloneable = item as ICloneable;
			if (cloneable != null)
			{
				item = cloneable.Clone();
			}
			array[i] = item;
		}
		return array;
	}

	public static object CloneOrNull(ICloneable source)
	{
		if (source == null)
		{
			return null;
		}
		return source.Clone();
	}

	public static SortedList<int, int> CloneSortedList(SortedList<int, int> source)
	{
		if (source == null)
		{
			return null;
		}
		// Keys and Values are read in sorted key order, so each Add appends to the end of the new
		// list. The new list's capacity equals the source count.
		int count = source.Count;
		SortedList<int, int> sortedList = new SortedList<int, int>(count);
		IList<int> keys = source.Keys;
		IList<int> values = source.Values;
		for (int i = 0; i < count; i++)
		{
			sortedList.Add(keys[i], values[i]);
		}
		return sortedList;
	}

	public static byte[] CloneByteArray(byte[] source)
	{
		if (source == null)
		{
			return null;
		}
		int length = source.Length;
		byte[] array = new byte[length];
		for (int i = 0; i < length; i++)
		{
			array[i] = source[i];
		}
		return array;
	}

	/// <summary>
	/// Values and keys are each cloned when they implement ICloneable. The new dictionary uses the
	/// default equality comparer for TKey, not the source's comparer, so cloned keys that compare
	/// equal under that default comparer make Add throw ArgumentException.
	/// </summary>
	public static Dictionary<TKey, TValue> CloneDictionary<TKey, TValue>(Dictionary<TKey, TValue> source)
	{
		if (source == null)
		{
			throw new ArgumentNullException(WelriTec.BookmarkStart.b("", 6975));
		}
		Dictionary<TKey, TValue> dictionary = new Dictionary<TKey, TValue>(source.Count);
		foreach (KeyValuePair<TKey, TValue> item in source)
		{
			TValue value = item.Value;
			ICloneable cloneable = value as ICloneable;
			if (cloneable != null)
			{
				value = (TValue)cloneable.Clone();
			}
			TKey key = item.Key;
			cloneable = key as ICloneable;
			if (cloneable != null)
			{
				key = (TKey)cloneable.Clone();
			}
			dictionary.Add(key, value);
		}
		return dictionary;
	}

	/// <summary>
	/// When the argument is a Dictionary&lt;int, int&gt;, overload resolution picks this
	/// non-generic version, which copies the entries directly.
	/// </summary>
	public static Dictionary<int, int> CloneDictionary(Dictionary<int, int> source)
	{
		if (source == null)
		{
			throw new ArgumentNullException(WelriTec.BookmarkStart.b("", 6991));
		}
		Dictionary<int, int> dictionary = new Dictionary<int, int>();
		foreach (KeyValuePair<int, int> item in source)
		{
			dictionary.Add(item.Key, item.Value);
		}
		return dictionary;
	}

	public static Stream WrapStream(Stream source)
	{
		return StreamBufferHelper.ᜀ(source);
	}
}
