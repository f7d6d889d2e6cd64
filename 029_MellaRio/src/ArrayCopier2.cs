/*
 * Builds new collections from a given one. Primitive and string arrays are copied element by
 * element. Object arrays and generic dictionaries clone each element, key or value that implements
 * ICloneable. The int SortedList and the int dictionary copy their entries directly. Array and
 * sorted-list copiers return null for null input, while both dictionary copiers throw
 * ArgumentNullException; WrapStream passes the stream to ZipEntry.ToMemoryStream.
 */
using System;
using System.Collections.Generic;
using System.IO;

internal sealed class ArrayCopier2
{
	public static int[] CopyInts(int[] source)
	{
		if (source == null)
		{
			return null;
		}
		int num = source.Length;
		int[] array = new int[num];
		for (int i = 0; i < num; i++)
		{
			array[i] = source[i];
		}
		return array;
	}

	public static ushort[] CopyUInt16s(ushort[] source)
	{
		if (source == null)
		{
			return null;
		}
		int num = source.Length;
		ushort[] array = new ushort[num];
		for (int i = 0; i < num; i++)
		{
			array[i] = source[i];
		}
		return array;
	}

	/// <summary>
	/// Only the array is new; both arrays hold the same string references.
	/// </summary>
	public static string[] CopyStrings(string[] source)
	{
		if (source == null)
		{
			return null;
		}
		int num = source.Length;
		string[] array = new string[num];
		for (int i = 0; i < num; i++)
		{
			array[i] = source[i];
		}
		return array;
	}

	/// <summary>
	/// An element that implements ICloneable is replaced by its Clone() result. Any other element,
	/// including null, keeps the same reference, so how deep the copy goes depends on each
	/// element's own Clone.
	/// </summary>
	public static object[] CopyObjects(object[] source)
	{
		if (source == null)
		{
			return null;
		}
		int num = source.Length;
		object[] array = new object[num];
		for (int i = 0; i < num; i++)
		{
			object obj = source[i];
			ICloneable cloneable = obj as ICloneable;
			if (cloneable != null)
			{
				obj = cloneable.Clone();
			}
			array[i] = obj;
		}
		return array;
	}

	public static object CloneValue(ICloneable source)
	{
		if (source == null)
		{
			return null;
		}
		return source.Clone();
	}

	/// <summary>
	/// Keys and Values are both in key order, so index i pairs each key with its value. Adding keys
	/// in ascending order fills the presized list from the end.
	/// </summary>
	public static SortedList<int, int> CopySortedList(SortedList<int, int> source)
	{
		if (source == null)
		{
			return null;
		}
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

	public static byte[] CopyBytes(byte[] source)
	{
		if (source == null)
		{
			return null;
		}
		int num = source.Length;
		byte[] array = new byte[num];
		for (int i = 0; i < num; i++)
		{
			array[i] = source[i];
		}
		return array;
	}

	/// <summary>
	/// Each value is cloned before its key, and each Clone result is cast back to TValue or TKey,
	/// so a Clone returning another type throws InvalidCastException. The copy uses the default key
	/// comparer, not the source's comparer.
	/// </summary>
	public static Dictionary<TKey, TValue> CopyDictionary<TKey, TValue>(Dictionary<TKey, TValue> source)
	{
		if (source == null)
		{
			throw new ArgumentNullException("source");
		}
		int count = source.Count;
		Dictionary<TKey, TValue> dictionary = new Dictionary<TKey, TValue>(count);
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

	public static Dictionary<int, int> CopyDictionary(Dictionary<int, int> source)
	{
		if (source == null)
		{
			throw new ArgumentNullException("source");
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
		return ZipEntry.ToMemoryStream(source);
	}
}
