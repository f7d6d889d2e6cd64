/*
 * Reads and writes one typed property value in a binary stream: a 4-byte type tag, then a scalar,
 * a counted vector, a nested variant or, on write, an id-to-name dictionary. The packed integer
 * acts as the property id, and bit 24 of it is a flag. The id also changes behaviour: dates under
 * id 10 skip local/UTC conversion, and a zero id with a non-null Value writes a dictionary.
 * ReadValue fills Type and Value from a stream, Write puts them back with padding, and CompareTo
 * sorts instances by packed value.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;
using Spire.CompoundFile.Doc;

internal class PropertyValue : PropertyBase, IComparable
{
	/// <summary>
	/// Bit 24 (0x1000000) of the packed value.
	/// </summary>
	private const int FlagBit = 16777216;
	private int packedValue;
	private string name;
	public PropertyType Type;
	public object Value;

	public bool IsFlagged()
	{
		return (GetPackedValue() & FlagBit) != 0;
	}

	/// <summary>
	/// Strips the flag bit. For example, a packed value of 16777221 is flagged and yields 5; an
	/// unflagged 5 stays 5.
	/// </summary>
	public int LogicalValue()
	{
		if (!IsFlagged())
		{
			return GetPackedValue();
		}
		return GetPackedValue() - FlagBit;
	}

	public int GetPackedValue()
	{
		return packedValue;
	}

	public void SetPackedValue(int value)
	{
		packedValue = value;
	}

	internal PropertyValue()
	{
	}

	public PropertyValue(int id)
	{
		SetPackedValue(id);
	}

	/// <summary>
	/// Reads the type tag, then a vector or a single value. The size includes the 4-byte tag, so
	/// nested reads get smaller sizes.
	/// </summary>
	public void ReadValue(Stream stream, int size)
	{
		byte[] buffer = new byte[4];
		Type = (PropertyType)StreamHelper.ReadInt32(stream, buffer);
		if ((Type & PropertyType.Vector) == 0)
		{
			Value = ReadSingleValue(Type, stream, size);
		}
		else
		{
			Value = ReadVector(stream, size);
		}
		// The AsciiString bits are replaced by String while other bits such as Vector are kept. A
		// string read as ANSI is therefore written back later through WriteUnicodeString.
		if ((Type & PropertyType.AsciiString) == PropertyType.AsciiString)
		{
			Type &= ~PropertyType.AsciiString;
			Type |= PropertyType.String;
		}
	}

	/// <summary>
	/// Reads an element count, checks it against the bytes left and reads that many items of the
	/// element type. Each item gets the size minus the 4-byte count.
	/// </summary>
	private IList ReadVector(Stream stream, int size)
	{
		byte[] buffer = new byte[4];
		int count = StreamHelper.ReadInt32(stream, buffer);
		CheckLength(stream, count);
		PropertyType itemType = Type & ~PropertyType.Vector;
		IList items = CreateArray(itemType, count);
		for (int i = 0; i < count; i++)
		{
			items[i] = ReadSingleValue(itemType, stream, size - 4);
			// 16-bit vector elements are packed with no per-element padding.
			if (itemType == PropertyType.Int16)
			{
				stream.Position -= 2L;
			}
		}
		return items;
	}

	/// <summary>
	/// Int and Int32 items go in an int[] and string types in a string[]. All other types, Int16
	/// included, are boxed in an object[].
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

	private object ReadSingleValue(PropertyType type, Stream stream, int size)
	{
		byte[] buffer = new byte[8];
		object result = null;
		switch (type)
		{
			case PropertyType.Empty:
			case PropertyType.Null:
				result = null;
				break;
			case PropertyType.Int16:
				result = StreamHelper.ReadInt16(stream, buffer);
				// A scalar Int16 takes 4 bytes, so the 2 padding bytes after the value are
				// skipped.
				stream.Position += 2L;
				break;
			case PropertyType.Int32:
			case PropertyType.Int:
				result = StreamHelper.ReadInt32(stream, buffer);
				break;
			case PropertyType.Double:
				result = StreamHelper.ReadDouble(stream, buffer);
				break;
			case PropertyType.Bool:
				result = StreamHelper.ReadInt32(stream, buffer) != 0;
				break;
			case PropertyType.Object:
				// A variant carries its own type tag, so its 4 bytes are taken out of the size
				// passed on.
				result = ReadVariant(stream, size - 4);
				break;
			case PropertyType.UInt32:
				result = (uint)StreamHelper.ReadInt32(stream, buffer);
				break;
			case PropertyType.AsciiString:
				result = StreamHelper.ReadAnsiString(stream, size - 4);
				break;
			case PropertyType.String:
				result = StreamHelper.ReadUnicodeString(stream, size - 4);
				break;
			case PropertyType.DateTime:
				result = ReadDateTime(stream, buffer);
				break;
			case PropertyType.Blob:
				result = ReadBlob(stream, buffer);
				break;
			case PropertyType.ClipboardData:
				result = ReadClipboardData(stream, buffer);
				break;
			default:
				throw new NotSupportedException();
		}
		return result;
	}

	/// <summary>
	/// Reads a 4-byte length and then exactly that many bytes. A short read throws.
	/// </summary>
	private object ReadBlob(Stream stream, byte[] buffer)
	{
		int length = StreamHelper.ReadInt32(stream, buffer);
		CheckLength(stream, length);
		byte[] data = new byte[length];
		if (stream.Read(data, 0, length) != length)
		{
			throw new Exception();
		}
		return data;
	}

	/// <summary>
	/// Throws on a negative length or one longer than the rest of the stream. With Length 100 and
	/// Position 90, a length of 20 throws and 10 passes.
	/// </summary>
	private static void CheckLength(Stream stream, int length)
	{
		if (length < 0 || length > stream.Length - stream.Position)
		{
			throw new Exception();
		}
	}

	private object ReadClipboardData(Stream stream, byte[] buffer)
	{
		ClipboardData data = new ClipboardData();
		data.Parse(stream);
		return data;
	}

	/// <summary>
	/// Reads 8 bytes as a 64-bit count and adds a fixed tick offset to make DateTime ticks. Only
	/// when the packed value is 10 is the date returned unconverted; otherwise it is turned into
	/// local time.
	/// </summary>
	private object ReadDateTime(Stream stream, byte[] buffer)
	{
		stream.Read(buffer, 0, 8);
		long ticks = BitConverter.ToInt64(buffer, 0) + 504911232000000000L;
		System.DateTime date = new System.DateTime(ticks);
		if (GetPackedValue() == 10)
		{
			return date;
		}
		date = date.ToLocalTime();
		return date;
	}

	private object ReadVariant(Stream stream, int size)
	{
		byte[] buffer = new byte[4];
		PropertyType type = (PropertyType)StreamHelper.ReadInt32(stream, buffer);
		return ReadSingleValue(type, stream, size - 4);
	}

	/// <summary>
	/// Picks the type tag from the value's runtime type: int, double, bool or string. Any other
	/// type throws. The tag is written first, so 4 is added to the size of the value.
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
		StreamHelper.WriteInt32(stream, (int)type);
		return WriteSingleValue(stream, value, type) + 4;
	}

	/// <summary>
	/// Returns the number of bytes written after padding.
	/// </summary>
	public int Write(Stream stream)
	{
		int size = StreamHelper.WriteInt32(stream, (int)Type);
		if ((Type & PropertyType.Vector) == PropertyType.Vector)
		{
			size += WriteVector(stream, (IList)Value);
		}
		else if (GetPackedValue() != 0)
		{
			size += WriteSingleValue(stream, Value, Type);
		}
		else if (Value != null)
		{
			// Steps back over the type tag just written, so the dictionary overwrites it. The size
			// is then reset to the dictionary's size alone.
			stream.Position -= 4L;
			size = WriteDictionary(stream, (Dictionary<int, string>)Value);
		}
		StreamHelper.WritePadding(stream, ref size);
		return size;
	}

	/// <summary>
	/// Writes the entry count, then each key followed by its ANSI string.
	/// </summary>
	private int WriteDictionary(Stream stream, Dictionary<int, string> dictionary)
	{
		int size = 0;
		int count = dictionary.Count;
		size += StreamHelper.WriteInt32(stream, count);
		foreach (KeyValuePair<int, string> entry in dictionary)
		{
			size += StreamHelper.WriteInt32(stream, entry.Key);
			size += StreamHelper.WriteAnsiString(stream, entry.Value);
		}
		return size;
	}

	/// <summary>
	/// The size starts at 4 to count the element count field. Elements are written back to back,
	/// using the type with the Vector bit cleared.
	/// </summary>
	private int WriteVector(Stream stream, IList items)
	{
		int count = items.Count;
		StreamHelper.WriteInt32(stream, count);
		int size = 4;
		PropertyType itemType = Type & ~PropertyType.Vector;
		for (int i = 0; i < count; i++)
		{
			size += WriteSingleValue(stream, items[i], itemType);
		}
		return size;
	}

	private int WriteSingleValue(Stream stream, object value, PropertyType type)
	{
		int size = 0;
		switch (type)
		{
			case PropertyType.Empty:
			case PropertyType.Null:
				break;
			case PropertyType.Int16:
				size += StreamHelper.WriteInt16(stream, (short)value);
				break;
			case PropertyType.Int32:
			case PropertyType.Int:
				size += StreamHelper.WriteInt32(stream, (int)value);
				break;
			case PropertyType.Double:
				size += StreamHelper.WriteDouble(stream, (double)value);
				break;
			case PropertyType.Bool:
				size += StreamHelper.WriteInt32(stream, (bool)value ? 1 : 0);
				break;
			case PropertyType.Object:
				size += WriteVariant(stream, value);
				break;
			case PropertyType.UInt32:
				size += StreamHelper.WriteInt32(stream, (int)(uint)value);
				break;
			case PropertyType.AsciiString:
				size += StreamHelper.WriteAnsiString(stream, (string)value);
				break;
			case PropertyType.String:
				size += StreamHelper.WriteUnicodeString(stream, (string)value);
				break;
			case PropertyType.DateTime:
			{
				System.DateTime date;
				// A TimeSpan is also accepted, and its ticks are read as a binary DateTime value.
				if (value is TimeSpan)
				{
					TimeSpan span = (TimeSpan)value;
					date = System.DateTime.FromBinary(span.Ticks);
				}
				else
				{
					date = (System.DateTime)value;
				}
				// This mirrors ReadDateTime: only id 10 skips conversion, and every other date is
				// stored as UTC.
				if (GetPackedValue() != 10)
				{
					date = date.ToUniversalTime();
				}
				// Subtracts the same tick offset that ReadDateTime adds, then writes the result as
				// 8 bytes.
				ulong fileTime = (ulong)(date.Ticks - 504911232000000000L);
				byte[] bytes = BitConverter.GetBytes(fileTime);
				stream.Write(bytes, 0, bytes.Length);
				size += bytes.Length;
				break;
			}
			case PropertyType.Blob:
				size += WriteBlob(stream, (byte[])value);
				break;
			default:
				throw new NotSupportedException();
		}
		return size;
	}

	private int WriteBlob(Stream stream, byte[] data)
	{
		int size = 0;
		int length = data.Length;
		size += StreamHelper.WriteInt32(stream, length);
		stream.Write(data, 0, length);
		size += length;
		return size;
	}

	/// <summary>
	/// For any listed type, this stores the value and sets the kind, then returns true. The value's
	/// runtime type is not checked. Other types return false and leave the object unchanged.
	/// </summary>
	public bool IsValueCompatible(object value, PropertyType type)
	{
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
				SetKind((VarEnum)type);
				return true;
			default:
				return false;
		}
	}

	public object GetValue()
	{
		return Value;
	}

	public void SetValue(object value)
	{
		Value = value;
	}

	public VarEnum GetKind()
	{
		return (VarEnum)Type;
	}

	public void SetKind(VarEnum kind)
	{
		Type = (PropertyType)kind;
	}

	public string GetName()
	{
		return name;
	}

	public void SetName(string value)
	{
		name = value;
	}

	/// <summary>
	/// Orders by the difference of packed values. A null or non-PropertyValue argument throws on
	/// the cast.
	/// </summary>
	public int CompareTo(object obj)
	{
		PropertyValue other = (PropertyValue)obj;
		return GetPackedValue() - other.GetPackedValue();
	}
}
