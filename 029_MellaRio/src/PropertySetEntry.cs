/*
 * Holds one property of a property set (an id, an optional name, a type tag and a value) and
 * converts it to and from a byte stream. Read takes a 32-bit type tag, then either a counted
 * vector or a single value that ReadValue picks by type; Object values recurse through a nested
 * type tag. Write mirrors this through WriteValue and returns the byte count it produced, padding
 * all but AsciiString entries. The id, read through GetId, selects two special cases: id 0 is
 * written as an int-to-string dictionary, and id 10 keeps dates out of local/UTC conversion.
 */
using Spire.CompoundFile.XLS;
using Spire.CompoundFile.XLS.Net;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;

internal partial class PropertySetEntry : IPropertyData, IComparable
{
	/// <summary>
	/// Bit set on an id to flag a vector; GetBaseId removes it, so id 16777226 gives base id 10 and
	/// id 10 stays 10.
	/// </summary>
	private const int VectorIdFlag = 16777216;

	private const int DictionaryPropertyId = 0;

	/// <summary>
	/// Added to the stored 64-bit time on read to form DateTime ticks, and subtracted again on
	/// write.
	/// </summary>
	private const long FileTimeOffset = 504911232000000000L;

	/// <summary>
	/// Dates on this id are stored and returned without local/UTC conversion in either direction.
	/// </summary>
	private const int EditingTimeId = 10;

	private int id;

	private string name;

	public PropertyType propertyType;

	public object propertyValue;

	internal PropertySetEntry()
	{
	}

	public PropertySetEntry(int id)
	{
		SetId(id);
	}

	public bool HasVectorFlag()
	{
		return (GetId() & VectorIdFlag) != 0;
	}

	public int GetBaseId()
	{
		if (!HasVectorFlag())
		{
			return GetId();
		}
		return GetId() - VectorIdFlag;
	}

	int IPropertyData.Id
	{
		get
		{
			return id;
		}
		set
		{
			id = value;
		}
	}

	public void Read(Stream stream, int size)
	{
		byte[] buffer = new byte[4];
		propertyType = (PropertyType)BinaryStreamHelper.ReadInt32(stream, buffer);
		if ((propertyType & PropertyType.Vector) != 0)
		{
			propertyValue = ReadVector(stream, size);
		}
		else
		{
			propertyValue = ReadValue(propertyType, stream, size);
		}
	}

	private IList ReadVector(Stream stream, int size)
	{
		byte[] buffer = new byte[4];
		int count = BinaryStreamHelper.ReadInt32(stream, buffer);
		// The count is checked against the remaining bytes before allocating, so a corrupt count
		// throws instead of creating a huge array.
		if (count < 0 || count > stream.Length - stream.Position)
		{
			throw new Exception();
		}
		// Removing the Vector bit leaves the element type that each item is read as.
		PropertyType itemType = propertyType & ~PropertyType.Vector;
		IList list = CreateArray(itemType, count);
		for (int i = 0; i < count; i++)
		{
			// Each element gets the size less the 4 bytes of the count, which limits how far
			// string reads go.
			list[i] = ReadValue(itemType, stream, size - 4);
			// Vector elements of 16 bits are packed, without the padding of a single value.
			if (itemType == PropertyType.Int16)
			{
				// ReadValue skips 2 padding bytes after an Int16; rewinding them here makes vector
				// elements 2 bytes each.
				stream.Position -= 2L;
			}
		}
		return list;
	}

	/// <summary>
	/// Int and string vectors get typed arrays; every other element type is held as object[].
	/// </summary>
	private IList CreateArray(PropertyType type, int count)
	{
		switch (type)
		{
			case PropertyType.Int32:
			case PropertyType.Int:
				return new int[count];
			case PropertyType.AsciiString:
			case PropertyType.String:
				return new string[count];
			default:
				return new object[count];
		}
	}

	private object ReadValue(PropertyType type, Stream stream, int size)
	{
		// Eight bytes is enough for the widest fixed values read here, Double and DateTime.
		byte[] buffer = new byte[8];
		object value = null;
		switch (type)
		{
			case PropertyType.Empty:
			case PropertyType.Null:
				value = null;
				break;
			case PropertyType.Int16:
				value = BinaryStreamHelper.ReadInt16(stream, buffer);
				stream.Position += 2L;
				break;
			case PropertyType.Int32:
			case PropertyType.Int:
				value = BinaryStreamHelper.ReadInt32(stream, buffer);
				break;
			case PropertyType.Double:
				value = BinaryStreamHelper.ReadDouble(stream, buffer);
				break;
			case PropertyType.Bool:
				// Any nonzero 32-bit value reads as true.
				value = BinaryStreamHelper.ReadInt32(stream, buffer) != 0;
				break;
			case PropertyType.Object:
				// A variant carries its own type tag, and each nesting level removes those 4 bytes
				// from the size.
				value = ReadVariant(stream, size - 4);
				break;
			case PropertyType.UInt32:
				value = BinaryStreamHelper.ReadUInt32(stream, buffer);
				break;
			case PropertyType.AsciiString:
				value = BinaryStreamHelper.ReadAsciiString(stream, size - 4);
				break;
			case PropertyType.String:
				value = BinaryStreamHelper.ReadUnicodeString(stream, size - 4);
				break;
			case PropertyType.DateTime:
				value = ReadDateTime(stream, buffer);
				break;
			case PropertyType.Blob:
				value = ReadBlob(stream, buffer);
				break;
			case PropertyType.ClipboardData:
				value = ReadClipboardData(stream, buffer);
				break;
			default:
				throw new NotSupportedException();
		}
		return value;
	}

	private object ReadDateTime(Stream stream, byte[] buffer)
	{
		stream.Read(buffer, 0, 8);
		long ticks = BitConverter.ToInt64(buffer, 0) + FileTimeOffset;
		DateTime date = new DateTime(ticks);
		// Stored times are converted to local time, except for the editing-time id.
		if (GetId() != EditingTimeId)
		{
			date = date.ToLocalTime();
		}
		return date;
	}

	private object ReadBlob(Stream stream, byte[] buffer)
	{
		int length = BinaryStreamHelper.ReadInt32(stream, buffer);
		// The length is checked against the remaining bytes, and a short read below also throws,
		// so a truncated blob never returns partial data.
		if (length < 0 || length > stream.Length - stream.Position)
		{
			throw new Exception();
		}
		byte[] data = new byte[length];
		if (stream.Read(data, 0, length) != length)
		{
			throw new Exception();
		}
		return data;
	}

	private object ReadClipboardData(Stream stream, byte[] buffer)
	{
		ClipboardData clipboardData = new ClipboardData();
		clipboardData.Parse(stream);
		return clipboardData;
	}

	private object ReadVariant(Stream stream, int size)
	{
		byte[] buffer = new byte[4];
		PropertyType type = (PropertyType)BinaryStreamHelper.ReadInt32(stream, buffer);
		return ReadValue(type, stream, size - 4);
	}

	/// <summary>
	/// Chooses the tag from the runtime type (int, double, bool or string; anything else throws)
	/// and counts the 4 tag bytes in the returned size.
	/// </summary>
	private int WriteVariant(Stream stream, object value)
	{
		PropertyType type;
		if (value is int)
		{
			type = PropertyType.Int32;
		}
		else if (value is double)
		{
			type = PropertyType.Double;
		}
		else if (value is bool)
		{
			type = PropertyType.Bool;
		}
		else if (value is string)
		{
			type = PropertyType.String;
		}
		else
		{
			throw new NotSupportedException();
		}
		BinaryStreamHelper.WriteInt32(stream, (int)type);
		return WriteValue(stream, value, type) + 4;
	}

	public int Write(Stream stream)
	{
		int size = BinaryStreamHelper.WriteInt32(stream, (int)propertyType);
		if ((propertyType & PropertyType.Vector) == PropertyType.Vector)
		{
			size += WriteVector(stream, (IList)propertyValue);
		}
		else if (GetId() == DictionaryPropertyId)
		{
			// Rewinding over the type tag makes the dictionary count overwrite it, so a dictionary
			// entry is written without its own type tag.
			stream.Position -= 4L;
			size += WriteDictionary(stream, (Dictionary<int, string>)propertyValue);
		}
		else
		{
			size += WriteValue(stream, propertyValue, propertyType);
		}
		// WritePadding takes size by reference so that it can count any padding it adds;
		// AsciiString entries are left unpadded.
		if (propertyType != PropertyType.AsciiString)
		{
			BinaryStreamHelper.WritePadding(stream, ref size);
		}
		return size;
	}

	/// <summary>
	/// Writes the count, then each key as an int32 and its name in the same string form as
	/// AsciiString values, in the dictionary's enumeration order.
	/// </summary>
	private int WriteDictionary(Stream stream, Dictionary<int, string> dictionary)
	{
		int size = 0;
		int count = dictionary.Count;
		size += BinaryStreamHelper.WriteInt32(stream, count);
		foreach (KeyValuePair<int, string> pair in dictionary)
		{
			size += BinaryStreamHelper.WriteInt32(stream, pair.Key);
			size += BinaryStreamHelper.WriteString(stream, pair.Value, false);
		}
		return size;
	}

	private int WriteVector(Stream stream, IList list)
	{
		int count = list.Count;
		BinaryStreamHelper.WriteInt32(stream, count);
		// The count prefix is counted here as 4 bytes; elements are written one after another with
		// no padding between them.
		int size = 4;
		PropertyType itemType = propertyType & ~PropertyType.Vector;
		for (int i = 0; i < count; i++)
		{
			size += WriteValue(stream, list[i], itemType);
		}
		return size;
	}

	private int WriteValue(Stream stream, object value, PropertyType type)
	{
		int size = 0;
		switch (type)
		{
			case PropertyType.Empty:
			case PropertyType.Null:
				break;
			case PropertyType.Int16:
				size += BinaryStreamHelper.WriteInt16(stream, (short)value);
				break;
			case PropertyType.Int32:
			case PropertyType.Int:
				size += BinaryStreamHelper.WriteInt32(stream, (int)value);
				break;
			case PropertyType.Double:
				size += BinaryStreamHelper.WriteDouble(stream, (double)value);
				break;
			case PropertyType.Bool:
				size += BinaryStreamHelper.WriteInt32(stream, (bool)value ? 1 : 0);
				break;
			case PropertyType.Object:
				size += WriteVariant(stream, value);
				break;
			case PropertyType.UInt32:
				// In an unchecked context the cast keeps the bit pattern, so 4294967295 is written
				// as the bytes of -1.
				size += BinaryStreamHelper.WriteInt32(stream, (int)(uint)value);
				break;
			case PropertyType.AsciiString:
				size += BinaryStreamHelper.WriteString(stream, (string)value, false);
				break;
			case PropertyType.String:
				size += BinaryStreamHelper.WriteString(stream, (string)value);
				break;
			case PropertyType.DateTime:
			{
				DateTime date = (DateTime)value;
				// Mirrors ReadDateTime: dates are converted to UTC before the offset is removed,
				// except for the editing-time id.
				if (GetId() != EditingTimeId)
				{
					date = date.ToUniversalTime();
				}
				// BitConverter uses the machine's byte order for these eight bytes.
				ulong fileTime = (ulong)(date.Ticks - FileTimeOffset);
				byte[] bytes = BitConverter.GetBytes(fileTime);
				stream.Write(bytes, 0, bytes.Length);
				size += bytes.Length;
				break;
			}
			case PropertyType.Blob:
				size += WriteBlob(stream, (byte[])value);
				break;
			case PropertyType.ClipboardData:
				size += WriteClipboardData(stream, (ClipboardData)value);
				break;
			default:
				throw new NotSupportedException();
		}
		return size;
	}

	private int WriteClipboardData(Stream stream, ClipboardData clipboardData)
	{
		return clipboardData.Serialize(stream);
	}

	/// <summary>
	/// Writes a length prefix followed by the raw bytes, the layout that ReadBlob reads.
	/// </summary>
	private int WriteBlob(Stream stream, byte[] data)
	{
		int size = 0;
		int length = data.Length;
		size += BinaryStreamHelper.WriteInt32(stream, length);
		stream.Write(data, 0, length);
		size += length;
		return size;
	}

	public bool SetValue(object value, PropertyType type)
	{
		// Types listed here set both value and type and return true; any other type, ClipboardData
		// included, returns false and leaves the entry unchanged.
		switch (type)
		{
			case PropertyType.Empty:
			case PropertyType.Null:
			case PropertyType.Int16:
			case PropertyType.Int32:
			case PropertyType.Double:
			case PropertyType.Bool:
			case PropertyType.Object:
			case PropertyType.UInt32:
			case PropertyType.Int:
			case PropertyType.AsciiString:
			case PropertyType.String:
			case PropertyType.DateTime:
			case PropertyType.Blob:
			case PropertyType.Vector:
			case PropertyType.ObjectArray:
			case PropertyType.AsciiStringArray:
			case PropertyType.StringArray:
				SetValue(value);
				SetType((VarEnum)type);
				return true;
			default:
				return false;
		}
	}

	object IPropertyData.Value
	{
		get
		{
			return propertyValue;
		}
	}

	public void SetValue(object value)
	{
		propertyValue = value;
	}

	VarEnum IPropertyData.Type
	{
		get
		{
			return (VarEnum)propertyType;
		}
	}

	public void SetType(VarEnum type)
	{
		propertyType = (PropertyType)type;
	}

	string IPropertyData.Name
	{
		get
		{
			return name;
		}
	}

	public void SetName(string value)
	{
		name = value;
	}

	/// <summary>
	/// Sorting with this orders entries by ascending id with the vector bit included, so 16777226
	/// comes after 11; an argument that is not a PropertySetEntry makes the cast throw.
	/// </summary>
	public int CompareTo(object obj)
	{
		PropertySetEntry other = (PropertySetEntry)obj;
		return GetId().CompareTo(other.GetId());
	}
}
