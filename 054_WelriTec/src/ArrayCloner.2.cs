/*
 * Makes independent copies of int, ushort, string, byte and object arrays, an int-keyed SortedList
 * and dictionaries, and passes streams on to a separate copier. The array, sorted-list and
 * ICloneable copiers return null for null input, while the two dictionary copiers throw
 * ArgumentNullException. Primitive and string elements are copied as values or references. The
 * object-array and generic-dictionary copiers call Clone on every element, key or value that
 * implements ICloneable. No state is shared, so the methods can be called in any order.
 */
using System;
using System.Collections.Generic;
using System.IO;
using WelriTec.Collections;

internal sealed class ArrayCloner
{
	/// <summary>
	/// Allocates an array of the same length and copies each element by index, so {4, 7} yields a
	/// distinct {4, 7} that can be changed without touching the source; an empty source gives an
	/// empty array, not null.
	/// </summary>
	public static int[] CloneIntArray(int[] source)
	{
		bool isNull = source == null;
		int[] result;
		if (isNull)
		{
			result = null;
		}
		else
		{
			int length = source.Length;
			int[] array = new int[length];
			for (int i = 0; i < length; i++)
			{
				array[i] = source[i];
			}
			result = array;
		}
		return result;
	}

	public static ushort[] CloneUShortArray(ushort[] source)
	{
		bool isNull = source == null;
		ushort[] result;
		if (isNull)
		{
			result = null;
		}
		else
		{
			int length = source.Length;
			ushort[] array = new ushort[length];
			for (int i = 0; i < length; i++)
			{
				array[i] = source[i];
			}
			result = array;
		}
		return result;
	}

	public static string[] CloneStringArray(string[] source)
	{
		bool isNull = source == null;
		string[] result;
		if (isNull)
		{
			result = null;
		}
		else
		{
			int length = source.Length;
			string[] array = new string[length];
			for (int i = 0; i < length; i++)
			{
				// Strings are copied by reference, which still isolates callers because .NET
				// strings are immutable.
				array[i] = source[i];
			}
			result = array;
		}
		return result;
	}

	public static object[] CloneObjectArray(object[] source)
	{
		bool isNull = source == null;
		object[] result;
		if (isNull)
		{
			result = null;
		}
		else
		{
			int length = source.Length;
			object[] array = new object[length];
			for (int i = 0; i < length; i++)
			{
				object item = source[i];
				// A null element fails the `as` test and is stored as null; other non-cloneable
				// elements keep the same reference, so changes through them show in both arrays.
				ICloneable cloneable = item as ICloneable;
				bool isNotCloneable = cloneable == null;
				if (isNotCloneable)
				{
					array[i] = item;
				}
				else
				{
					array[i] = cloneable.Clone();
				}
			}
			result = array;
		}
		return result;
	}

	/// <summary>
	/// How deep the copy goes depends entirely on the object's own Clone; null in gives null out.
	/// </summary>
	public static object CloneCloneable(ICloneable source)
	{
		bool isNull = source == null;
		object result;
		if (isNull)
		{
			result = null;
		}
		else
		{
			result = source.Clone();
		}
		return result;
	}

	public static SortedList<int, int> CloneSortedList(SortedList<int, int> source)
	{
		bool isNull = source == null;
		SortedList<int, int> result;
		if (isNull)
		{
			result = null;
		}
		else
		{
			int count = source.Count;
			// The capacity is set to the count so adding entries never grows the list. Keys and
			// Values share sorted index order, so {1:10, 3:30} is rebuilt as Add(1,10) then
			// Add(3,30).
			SortedList<int, int> sortedList = new SortedList<int, int>(count);
			IList<int> keys = source.Keys;
			IList<int> values = source.Values;
			for (int i = 0; i < count; i++)
			{
				sortedList.Add(keys[i], values[i]);
			}
			result = sortedList;
		}
		return result;
	}

	public static byte[] CloneByteArray(byte[] source)
	{
		bool isNull = source == null;
		byte[] result;
		if (isNull)
		{
			result = null;
		}
		else
		{
			int length = source.Length;
			byte[] array = new byte[length];
			for (int i = 0; i < length; i++)
			{
				array[i] = source[i];
			}
			result = array;
		}
		return result;
	}

	public static Dictionary<TKey, TValue> CloneGenericDictionary<TKey, TValue>(Dictionary<TKey, TValue> source)
	{
		bool isNull = source == null;
		if (isNull)
		{
			// The parameter name comes from ColumnCollection.b with an empty string and 5.
			string paramName = ColumnCollection.b("", 5);
			throw new ArgumentNullException(paramName);
		}
		int count = source.Count;
		Dictionary<TKey, TValue> dictionary = new Dictionary<TKey, TValue>(count);
		Dictionary<TKey, TValue>.Enumerator enumerator = source.GetEnumerator();
		try
		{
			while (enumerator.MoveNext())
			{
				KeyValuePair<TKey, TValue> current = enumerator.Current;
				TValue value = current.Value;
				// Boxing through object lets the ICloneable test run for any TValue; Clone must
				// return something castable to TValue or the cast throws.
				ICloneable cloneable = (object)value as ICloneable;
				bool isValueCloneable = cloneable != null;
				if (isValueCloneable)
				{
					value = (TValue)cloneable.Clone();
				}
				TKey key = current.Key;
				cloneable = (object)key as ICloneable;
				bool isKeyCloneable = cloneable != null;
				if (isKeyCloneable)
				{
					key = (TKey)cloneable.Clone();
				}
				dictionary.Add(key, value);
			}
		}
		finally
		{
			// Runs even when Clone, a cast or Add throws partway, so the enumerator is always
			// released.
			enumerator.Dispose();
		}
		return dictionary;
	}

	public static Dictionary<int, int> CloneIntDictionary(Dictionary<int, int> source)
	{
		bool isNull = source == null;
		if (isNull)
		{
			string paramName = ColumnCollection.b("", 3);
			throw new ArgumentNullException(paramName);
		}
		// Keys and values are ints and are copied by value; there is no capacity hint here.
		Dictionary<int, int> dictionary = new Dictionary<int, int>();
		Dictionary<int, int>.Enumerator enumerator = source.GetEnumerator();
		try
		{
			while (enumerator.MoveNext())
			{
				KeyValuePair<int, int> current = enumerator.Current;
				dictionary.Add(current.Key, current.Value);
			}
		}
		finally
		{
			enumerator.Dispose();
		}
		return dictionary;
	}

	public static Stream WrapStream(Stream source)
	{
		// The result is exactly what DocumentIoHelpers.CloneStream returns for this source.
		return DocumentIoHelpers.CloneStream(source);
	}
}
