/*
 * Copies arrays, a sorted list, a dictionary and a stream into new instances, so a caller can
 * change the copy without changing the source. Most methods return null for null input, but the
 * dictionary copy throws instead. Elements that implement ICloneable are cloned in the
 * object-array and dictionary copies, and everything else is copied by reference.
 */
using System;
using System.Collections.Generic;
using System.IO;
using MellaRio.Core.Spreadsheet.Collections;


internal sealed class ArrayCloner2 {
	/// <summary>
	/// Copies element by element into a new array of the same length, so an empty source gives an
	/// empty array.
	/// </summary>
	public static int[] CloneIntArray(int[] source)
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

	public static ushort[] CloneUShortArray(ushort[] source)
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
	/// Strings are immutable, so sharing each reference still gives an independent array.
	/// </summary>
	public static string[] CloneStringArray(string[] source)
	{
		if (source == null)
		{
			return null;
		}
		int num = source.Length;
		string[] array = new string[num];
		int i = 0;
		while (i < num)
		{
			array[i] = source[i];
			i++;
		}
		return array;
	}

	/// <summary>
	/// How deep the copy goes depends on each element: ICloneable items get whatever their own
	/// Clone returns, and all other items, including null entries, are shared with the source.
	/// </summary>
	public static object[] CloneObjectArray(object[] source)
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
				array[i] = cloneable.Clone();
			}
			else
			{
				array[i] = obj;
			}
		}
		return array;
	}

	public static object CloneItem(ICloneable source)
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
		int count = source.Count;
		// The source keys are already unique and in ascending order, so each Add appends without
		// re-sorting and without a duplicate-key error.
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
		int num = source.Length;
		byte[] array = new byte[num];
		for (int i = 0; i < num; i++)
		{
			array[i] = source[i];
		}
		return array;
	}

	public static Dictionary<T0, T1> CloneDictionary<T0, T1>(Dictionary<T0, T1> source)
	{
		if (source == null)
		{
			// Unlike the other copy methods, a null dictionary throws here instead of returning
			// null.
			throw new ArgumentNullException(RecordTableEnumerator.b("乴书丠乢乤书乨乪乬乮买", 10));
		}
		int count = source.Count;
		// The new dictionary uses the default equality comparer for T0, not the source's comparer.
		Dictionary<T0, T1> dictionary = new Dictionary<T0, T1>(count);
		using (Dictionary<T0, T1>.Enumerator enumerator = source.GetEnumerator())
		{
			while (enumerator.MoveNext())
			{
				KeyValuePair<T0, T1> keyValuePair = enumerator.Current;
				T0 key = keyValuePair.Key;
				T1 t = keyValuePair.Value;
				object obj = t as ICloneable;
				if (obj != null)
				{
					t = (T1)((object)((ICloneable)obj).Clone());
				}
				object obj2 = key as ICloneable;
				if (obj2 != null)
				{
					// Keys are cloned as well as values, and if two cloned keys compare equal, Add
					// throws ArgumentException.
					key = (T0)((object)((ICloneable)obj2).Clone());
				}
				dictionary.Add(key, t);
			}
		}
		return dictionary;
	}

	public static Stream CloneStream(Stream source)
	{
		return ZipEntry.CopyToMemoryStream(source);
	}
}
