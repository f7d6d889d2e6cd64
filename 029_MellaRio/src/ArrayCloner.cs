/*
 * Makes copies of arrays, lists, sorted lists, dictionaries and streams so that a copy does not
 * share its containers with the source. Primitive and string arrays are copied element by element.
 * The generic helpers clone each element, key or value that implements ICloneable and keep the
 * rest as the same reference. The context variants pass a caller-supplied context through
 * ICloneParent.Clone, and the Escher variant passes a parent record. On null input the array,
 * list, object and stream helpers return null, while the dictionary and sorted-list helpers throw
 * ArgumentNullException.
 */
using System;
using System.Collections.Generic;
using System.IO;
using MellaRio.Core;
using MellaRio.Core.Parser.Biff_Records;
using MellaRio.Core.Parser.Biff_Records.Formula;
using MellaRio.Core.Spreadsheet.Collections;

internal sealed class ArrayCloner
{
	/// <summary>
	/// Copies element by element into a new array of the same length, so an empty input gives a new
	/// empty array rather than the source itself.
	/// </summary>
	public static int[] CloneInt32Array(int[] origInts)
	{
		if (origInts == null)
		{
			return null;
		}
		int num = origInts.Length;
		int[] array = new int[num];
		for (int i = 0; i < num; i++)
		{
			array[i] = origInts[i];
		}
		return array;
	}

	[System.CLSCompliant(false)]
	public static ushort[] CloneUInt16Array(ushort[] origValues)
	{
		if (origValues == null)
		{
			return null;
		}
		int num = origValues.Length;
		ushort[] array = new ushort[num];
		for (int i = 0; i < num; i++)
		{
			array[i] = origValues[i];
		}
		return array;
	}

	/// <summary>
	/// Strings are immutable, so copying the references gives an independent array without copying
	/// the strings.
	/// </summary>
	public static string[] CloneStringArray(string[] origStrs)
	{
		if (origStrs == null)
		{
			return null;
		}
		int num = origStrs.Length;
		string[] array = new string[num];
		for (int i = 0; i < num; i++)
		{
			array[i] = origStrs[i];
		}
		return array;
	}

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
			// An element that implements ICloneable is replaced by its Clone result; any other
			// element, including a null entry, is stored as the same reference.
			System.ICloneable cloneable = obj as System.ICloneable;
			if (cloneable != null)
			{
				obj = cloneable.Clone();
			}
			array[i] = obj;
		}
		return array;
	}

	public static List<T> CloneList<T>(List<T> origList)
	{
		if (origList == null)
		{
			return null;
		}
		int num = origList.Count;
		List<T> list = new List<T>(num);
		for (int i = 0; i < num; i++)
		{
			T item;
			// Boxing to object lets the ICloneable test work for any T, so value types and
			// non-cloneable references are added unchanged; the cast back to T requires Clone to
			// return a T.
			System.ICloneable cloneable = (object)origList[i] as System.ICloneable;
			if (cloneable != null)
			{
				item = (T)cloneable.Clone();
			}
			else
			{
				item = origList[i];
			}
			list.Add(item);
		}
		return list;
	}

	public static object CloneObject(System.ICloneable source)
	{
		if (source == null)
		{
			return null;
		}
		return source.Clone();
	}

	public static List<BiffRecordRaw> CloneBiffRecordList(List<BiffRecordRaw> source)
	{
		if (source == null)
		{
			return null;
		}
		int num = source.Count;
		List<BiffRecordRaw> list = new List<BiffRecordRaw>(num);
		for (int i = 0; i < num; i++)
		{
			System.ICloneable cloneable = source[i];
			// Going through CloneObject keeps a null entry as null, while a non-null record's
			// Clone result must be a BiffRecordRaw or the cast throws InvalidCastException.
			list.Add((BiffRecordRaw)CloneObject(cloneable));
		}
		return list;
	}

	public static List<RichTextString2> CloneRichTextList(List<RichTextString2> source)
	{
		if (source == null)
		{
			return null;
		}
		int num = source.Count;
		List<RichTextString2> list = new List<RichTextString2>(num);
		for (int i = 0; i < num; i++)
		{
			// Each entry is copied with ShallowCopy, so a null entry throws
			// NullReferenceException.
			RichTextString2 item = source[i].ShallowCopy();
			list.Add(item);
		}
		return list;
	}

	public static SortedList<int, int> CloneSortedIntList(SortedList<int, int> source)
	{
		if (source == null)
		{
			return null;
		}
		int count = source.Count;
		SortedList<int, int> sortedList = new SortedList<int, int>(count);
		// Keys and Values are index-aligned views in sorted order, so adding pair i for each index
		// rebuilds the same mapping; int keys and values need no cloning.
		IList<int> keys = source.Keys;
		IList<int> values = source.Values;
		for (int i = 0; i < count; i++)
		{
			sortedList.Add(keys[i], values[i]);
		}
		return sortedList;
	}

	public static SortedList<TKey, TValue> CloneSortedList<TKey, TValue>(SortedList<TKey, TValue> source) where TKey : System.IComparable
	{
		if (source == null)
		{
			// Unlike the list helpers, a null source is rejected here instead of returning null.
			throw new ArgumentNullException(RecordTableEnumerator.b("", 9));
		}
		int count = source.Count;
		SortedList<TKey, TValue> sortedList = new SortedList<TKey, TValue>(count);
		using (IEnumerator<KeyValuePair<TKey, TValue>> enumerator = source.GetEnumerator())
		{
			while (enumerator.MoveNext())
			{
				KeyValuePair<TKey, TValue> current = enumerator.Current;
				TValue value = current.Value;
				System.ICloneable cloneable = (object)value as System.ICloneable;
				if (cloneable != null)
				{
					value = (TValue)cloneable.Clone();
				}
				// Keys are cloned as well as values, so Add throws ArgumentException if two cloned
				// keys compare as equal.
				TKey key = current.Key;
				cloneable = (object)key as System.ICloneable;
				if (cloneable != null)
				{
					key = (TKey)cloneable.Clone();
				}
				sortedList.Add(key, value);
			}
		}
		return sortedList;
	}

	public static List<T> CloneListWithContext<T>(IList<T> source, object context)
	{
		if (source == null)
		{
			return null;
		}
		int num = source.Count;
		List<T> list = new List<T>(num);
		for (int i = 0; i < num; i++)
		{
			// The cast requires each non-null element to implement ICloneParent, or it throws
			// InvalidCastException; a null element stays null through CloneWithContext.
			ICloneParent cloneParent = (ICloneParent)(object)source[i];
			list.Add((T)CloneWithContext(cloneParent, context));
		}
		return list;
	}

	public static object CloneWithContext(ICloneParent cloneParent, object context)
	{
		if (cloneParent == null)
		{
			return null;
		}
		return cloneParent.Clone(context);
	}

	[System.CLSCompliant(false)]
	public static object CloneInContext(EscherRecord record, EscherRecord parent)
	{
		if (record == null)
		{
			return null;
		}
		// The parent is handed to the record's own CloneWithParent, which decides how the copy
		// relates to it.
		return record.CloneWithParent(parent);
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

	public static Ptg[] ClonePtgArray(Ptg[] origPtgs)
	{
		if (origPtgs == null)
		{
			return null;
		}
		int num = origPtgs.Length;
		Ptg[] array = new Ptg[num];
		for (int i = 0; i < num; i++)
		{
			// Each entry is cast to ICloneable directly, so a null entry throws rather than being
			// kept as null.
			array[i] = (Ptg)((System.ICloneable)origPtgs[i]).Clone();
		}
		return array;
	}

	[System.CLSCompliant(false)]
	public static ColumnInfoRecord[] CloneNodeArray(ColumnInfoRecord[] source)
	{
		if (source == null)
		{
			return null;
		}
		int num = source.Length;
		ColumnInfoRecord[] array = new ColumnInfoRecord[num];
		for (int i = 0; i < num; i++)
		{
			// Going through CloneObject keeps null entries as null; each clone must be a
			// ColumnInfoRecord for the cast to succeed.
			array[i] = (ColumnInfoRecord)CloneObject(source[i]);
		}
		return array;
	}

	public static Dictionary<TKey, TValue> CloneDictionary<TKey, TValue>(Dictionary<TKey, TValue> origDic)
	{
		if (origDic == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("", 17));
		}
		int count = origDic.Count;
		// The new dictionary uses the default equality comparer, not the source's comparer, so
		// keys that were distinct only under a custom comparer can collide and make Add throw.
		Dictionary<TKey, TValue> dictionary = new Dictionary<TKey, TValue>(count);
		using (Dictionary<TKey, TValue>.Enumerator enumerator = origDic.GetEnumerator())
		{
			while (enumerator.MoveNext())
			{
				KeyValuePair<TKey, TValue> current = enumerator.Current;
				TValue value = current.Value;
				System.ICloneable cloneable = (object)value as System.ICloneable;
				if (cloneable != null)
				{
					value = (TValue)cloneable.Clone();
				}
				TKey key = current.Key;
				cloneable = (object)key as System.ICloneable;
				if (cloneable != null)
				{
					key = (TKey)cloneable.Clone();
				}
				dictionary.Add(key, value);
			}
		}
		return dictionary;
	}

	public static Dictionary<RichTextString2, int> CloneRichTextKeyDictionary(Dictionary<RichTextString2, int> source)
	{
		if (source == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("", 0));
		}
		// Each key is replaced by its ShallowCopy while the int values are copied. The default
		// comparer applies here too.
		Dictionary<RichTextString2, int> dictionary = new Dictionary<RichTextString2, int>();
		using (Dictionary<RichTextString2, int>.Enumerator enumerator = source.GetEnumerator())
		{
			while (enumerator.MoveNext())
			{
				KeyValuePair<RichTextString2, int> keyValuePair = enumerator.Current;
				RichTextString2 key = keyValuePair.Key.ShallowCopy();
				dictionary.Add(key, keyValuePair.Value);
			}
		}
		return dictionary;
	}

	public static Dictionary<object, int> CloneObjectKeyDictionary(Dictionary<object, int> source)
	{
		if (source == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("", 14));
		}
		Dictionary<object, int> dictionary = new Dictionary<object, int>();
		using (Dictionary<object, int>.Enumerator enumerator = source.GetEnumerator())
		{
			while (enumerator.MoveNext())
			{
				KeyValuePair<object, int> keyValuePair = enumerator.Current;
				object key = keyValuePair.Key;
				// Only RichTextString2 keys are cloned, using Clone rather than ShallowCopy; all
				// other keys are shared with the source.
				RichTextString2 richText = key as RichTextString2;
				if (richText != null)
				{
					key = richText.Clone();
				}
				dictionary.Add(key, keyValuePair.Value);
			}
		}
		return dictionary;
	}

	public static Dictionary<int, int> CloneInt32Dictionary(Dictionary<int, int> origDictionary)
	{
		if (origDictionary == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("", 11));
		}
		// Ints are values, so copying the pairs is enough to give an independent dictionary.
		Dictionary<int, int> dictionary = new Dictionary<int, int>();
		using (Dictionary<int, int>.Enumerator enumerator = origDictionary.GetEnumerator())
		{
			while (enumerator.MoveNext())
			{
				KeyValuePair<int, int> keyValuePair = enumerator.Current;
				dictionary.Add(keyValuePair.Key, keyValuePair.Value);
			}
		}
		return dictionary;
	}

	public static Dictionary<TKey, TValue> CloneDictionaryWithContext<TKey, TValue>(Dictionary<TKey, TValue> source, object context)
	{
		if (source == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("", 18));
		}
		int count = source.Count;
		Dictionary<TKey, TValue> dictionary = new Dictionary<TKey, TValue>(count);
		using (Dictionary<TKey, TValue>.Enumerator enumerator = source.GetEnumerator())
		{
			while (enumerator.MoveNext())
			{
				KeyValuePair<TKey, TValue> keyValuePair = enumerator.Current;
				TValue val = keyValuePair.Value;
				// This works like CloneDictionary but tests for ICloneParent and passes the
				// context, so a value or key that implements only ICloneable is shared, not
				// cloned.
				ICloneParent cloneParent = (object)val as ICloneParent;
				if (cloneParent != null)
				{
					val = (TValue)cloneParent.Clone(context);
				}
				TKey key = keyValuePair.Key;
				cloneParent = (object)key as ICloneParent;
				if (cloneParent != null)
				{
					key = (TKey)cloneParent.Clone(context);
				}
				dictionary.Add(key, val);
			}
		}
		return dictionary;
	}

	public static Stream CloneStream(Stream inStream)
	{
		if (inStream == null)
		{
			return null;
		}
		// The caller's position is saved because the whole content is read from offset 0. It is
		// restored on both streams afterwards, so the source looks untouched and the copy reads
		// from the same point. For example, a 100000-byte stream at position 500 is read in chunks
		// of 32768, 32768, 32768 and 1696 bytes, and then both streams are set to 500. This
		// requires a seekable stream.
		long position = inStream.Position;
		// The length is only an initial capacity; the writes still extend the memory stream as
		// needed.
		MemoryStream memoryStream = new MemoryStream((int)inStream.Length);
		inStream.Position = 0L;
		byte[] array = new byte[32768];
		int num;
		while ((num = inStream.Read(array, 0, 32768)) != 0)
		{
			memoryStream.Write(array, 0, num);
		}
		inStream.Position = position;
		memoryStream.Position = position;
		return memoryStream;
	}

	public static bool[] CloneBoolArray(bool[] source)
	{
		bool[] array = null;
		if (source == null)
		{
			return array;
		}
		int num = source.Length;
		array = new bool[num];
		if (num > 0)
		{
			// Buffer.BlockCopy counts bytes, and each bool element takes one byte, so num bytes
			// covers every element.
			Buffer.BlockCopy(source, 0, array, 0, num);
		}
		return array;
	}
}
