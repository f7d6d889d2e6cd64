/*
 * Wraps a Hashtable that maps integer keys to ArrayLists of int values and exposes some keys as
 * named properties. The constructor keeps the caller's table, so Values and every setter act on
 * that same object. Getters return 0 when a key is absent. Setters create a zero-filled list of
 * the key's size on first write. Serialization is delegated to CffDictionaryCodec.WriteDictionary.
 */
using System.Collections;
using System.IO;

internal class PropertyTable
{
	internal const int HeightKey = 15;
	internal const int WidthKey = 16;
	internal const int DepthKey = 17;
	internal const int StrideKey = 18;
	internal const int CountKey = 19;
	internal const int ModeKey = 1230;
	internal const int OffsetKey = 1236;
	internal const int LengthKey = 1237;
	internal const int ReservedKey = 1220;

	private readonly Hashtable values;

	public PropertyTable(Hashtable values)
	{
		this.values = values;
	}

	public Hashtable Values
	{
		get { return values; }
	}

	public int Width
	{
		get { return GetValue(WidthKey, 0, 0); }
		set { SetValue(WidthKey, value); }
	}

	public int Height
	{
		get { return GetValue(HeightKey, 0, 0); }
		set { SetValue(HeightKey, value); }
	}

	public int Depth
	{
		get { return GetValue(DepthKey, 0, 0); }
		set { SetValue(DepthKey, value); }
	}

	/// <summary>
	/// SecondStride and Stride share StrideKey as a two-slot list, with Stride in slot 0 and
	/// SecondStride in slot 1. Setting only Stride = 5 stores [5, 0], so SecondStride then reads 0.
	/// </summary>
	public int SecondStride
	{
		get { return GetValue(StrideKey, 1, 0); }
		set { SetValue(StrideKey, value, 1, 2); }
	}

	public int Stride
	{
		get { return GetValue(StrideKey, 0, 0); }
		set { SetValue(StrideKey, value, 0, 2); }
	}

	/// <summary>
	/// Only checks that the key is present, because no property reads or writes the ModeKey value.
	/// </summary>
	public bool HasMode
	{
		get { return values.ContainsKey(ModeKey); }
	}

	public int Count
	{
		get { return GetValue(CountKey, 0, 0); }
		set { SetValue(CountKey, value); }
	}

	public int Offset
	{
		get { return GetValue(OffsetKey, 0, 0); }
		set { SetValue(OffsetKey, value); }
	}

	public int Length
	{
		get { return GetValue(LengthKey, 0, 0); }
		set { SetValue(LengthKey, value); }
	}

	/// <summary>
	/// Serializes the whole table just to measure it, so it costs as much as ToBytes.
	/// </summary>
	public int ByteSize()
	{
		return ToBytes().Length;
	}

	public byte[] ToBytes()
	{
		using (MemoryStream stream = new MemoryStream())
		{
			DataWriter writer = new DataWriter(stream);
			WriteTo(writer);
			return stream.ToArray();
		}
	}

	public void WriteTo(DataWriter writer)
	{
		CffDictionaryCodec.WriteDictionary(writer, this);
	}

	public void ClearWidth()
	{
		Remove(WidthKey);
	}

	public void ClearHeight()
	{
		Remove(HeightKey);
	}

	public void ClearStride()
	{
		Remove(StrideKey);
	}

	public void ClearCount()
	{
		Remove(CountKey);
	}

	/// <summary>
	/// The default applies only when the key is missing entirely. Otherwise the element at index is
	/// cast to int.
	/// </summary>
	private int GetValue(int key, int index, int defaultValue)
	{
		ArrayList arrayList = (ArrayList)values[key];
		if (arrayList == null)
		{
			return defaultValue;
		}
		return (int)arrayList[index];
	}

	private void CreateEntry(int key, int size)
	{
		// new int[size] fills the list with zeros, so unset slots read as 0.
		ArrayList value = new ArrayList(new int[size]);
		values[key] = value;
	}

	private void Remove(int key)
	{
		values.Remove(key);
	}

	private void SetValue(int key, int value, int index, int size)
	{
		// An existing list is reused unchanged, so its size comes from whoever created it, and
		// index must fall inside it.
		if (!values.ContainsKey(key))
		{
			CreateEntry(key, size);
		}

		ArrayList arrayList = (ArrayList)values[key];
		arrayList[index] = value;
	}

	private void SetValue(int key, int value)
	{
		// Single-value keys are stored as a one-element list holding the value in slot 0.
		SetValue(key, value, 0, 1);
	}
}
