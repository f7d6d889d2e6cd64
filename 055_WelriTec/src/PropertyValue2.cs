/*
 * Holds one typed property value and moves it to and from a stream. ReadValue reads a type tag and
 * then either a vector or a single value, with each type case choosing its own decoding. Serialize
 * writes the tag and mirrors the same cases through WriteVector, WriteValue, WriteTypedValue and
 * WriteDictionary, adding up the byte counts they return. The type flags are kept apart from Type:
 * they carry an element count with an array bit, decide whether Serialize writes a value or a
 * dictionary, and control local-time conversion of dates. Instances sort by their type flags.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;
using Spire.CompoundFile.Doc;

internal class PropertyValue2 : IProperty, IComparable
{
	public int GetTypeFlags()
	{
		return typeFlags;
	}
	int IProperty.ᜃ() { return GetTypeFlags(); }

	public void SetTypeFlags(int flags)
	{
		typeFlags = flags;
	}
	/// <summary>
	/// Bit that marks the flags as an array; GetElementCount removes it to get the count.
	/// </summary>
	private const int ArrayFlag = 0x1000000;
	private const int NoFlags = 0x0;
	private int typeFlags;
	private string name;
	/// <summary>
	/// Set from the stream tag, or by CanStore and SetVarType; it selects every read and write
	/// case.
	/// </summary>
	public PropertyType Type;
	public object Value;
	internal PropertyValue2()
	{ }
	public PropertyValue2(int flags)
	{
		SetTypeFlags(flags);
	}

	public bool IsArray()
	{ return (GetTypeFlags() & ArrayFlag) != 0; }

	public int GetElementCount()
	{ return IsArray() ? GetTypeFlags() - ArrayFlag : GetTypeFlags(); }

	public void ReadValue(Stream stream, int size)
	{
		byte[] bytes = new byte[4];
		Type = (PropertyType)spr⃰.ᜁ(stream, bytes);

		// Vector is tested as a bit, so the remaining bits give the element type in ReadVector.
		if ((Type & PropertyType.Vector) != 0)
		{
			Value = ReadVector(stream, size);
		}
		else
		{
			Value = ReadSingleValue(Type, stream, size);
		}
		// After reading, the AsciiString bits are swapped for String, so a later Serialize writes
		// this value with the String case.
		if ((Type & PropertyType.AsciiString) == PropertyType.AsciiString)
		{
			Type &= ~PropertyType.AsciiString;
			Type |= PropertyType.String;
		}
	}

	private IList ReadVector(Stream stream, int size)
	{
		byte[] bytes = new byte[4];
		var count = spr⃰.ᜁ(stream, bytes);
		// Bounds the element count by the bytes left in the stream before the array is allocated.
		EnsureAvailable(stream, count);

		var type = Type & ~PropertyType.Vector;
		// Int and string element types get typed arrays; any other element type gets an object
		// array.
		var ret = CreateArray(type, count);
		for (var i = 0; i < count; i++)
			ret[i] = ReadSingleValue(type, stream, size - 4);
		return ret;
	}

	private IList CreateArray(PropertyType elementType, int count)
	{
		var type = elementType;
		switch (type)
		{
			case PropertyType.Int: case PropertyType.Int32: return new int[count];
			case PropertyType.AsciiString: case PropertyType.String: return new string[count];
			default: return new object[count];
		}
	}

	private object ReadSingleValue(PropertyType valueType, Stream stream, int size)
	{
		var bytes = new byte[8];
		var type = valueType;
		switch (type)
		{
			case PropertyType.Empty: return null;
			case PropertyType.Null: return null;
			case PropertyType.Int16:
				object shortValue = spr⃰.ᜂ(stream, bytes);
				// Advances two more bytes past the value, so an Int16 takes up four bytes in the
				// stream.
				stream.Position += 2;
				return shortValue;
			case PropertyType.Int: case PropertyType.Int32: return spr⃰.ᜁ(stream, bytes);
			case PropertyType.UInt32: return (uint)spr⃰.ᜂ(stream, bytes);
			case PropertyType.Double:
				return spr⃰.ᜀ(stream, bytes);
			case PropertyType.Bool:
				return spr⃰.ᜁ(stream, bytes) != 0;
			// Object values carry their own type tag, read by ReadTypedValue.
			case PropertyType.Object: return ReadTypedValue(stream, size - 4);
			case PropertyType.AsciiString: return spr⃰.ᜁ(stream, size - 4);
			case PropertyType.String: return spr⃰.ᜀ(stream, size - 4);
			case PropertyType.DateTime: return ReadDateTime(stream, bytes);
			case PropertyType.Blob: return ReadBlob(stream, bytes);
			case PropertyType.ClipboardData: return ReadClipboardData(stream, bytes);
			default: throw new NotImplementedException();
		}
	}

	private object ReadBlob(Stream stream, byte[] buffer)
	{
		int length = spr⃰.ᜁ(stream, buffer);
		EnsureAvailable(stream, length);
		byte[] ret = new byte[length];
		if (stream.Read(ret, 0, length) != length)
			throw new Exception();
		return ret;
	}

	private static void EnsureAvailable(Stream stream, long count)
	{
		// Rejects negative lengths and lengths beyond the remaining bytes; for example, a length
		// of 100 with 40 bytes left throws.
		if (count < 0 || count > stream.Length - stream.Position)
			throw new Exception();
	}

	private object ReadClipboardData(Stream stream, byte[] buffer)
	{
		var ret = new ClipboardData();
		ret.Parse(stream);
		return ret;
	}

	private object ReadDateTime(Stream stream, byte[] buffer)
	{
		stream.Read(buffer, 0, 8);
		long l = BitConverter.ToInt64(buffer, 0);
		// The same constant is subtracted in WriteValue, so reading and writing stay symmetric.
		DateTime ret = new DateTime(l + 504911232000000000L);
		// Flags of exactly 0x000A leave the time as it is; any other flags convert it to local
		// time, matching the UTC conversion on write.
		if (GetTypeFlags() != 0x000A)
			ret = ret.ToLocalTime();
		return ret;
	}

	private object ReadTypedValue(Stream stream, int size)
	{
		var bytes = new byte[4];
		PropertyType type = (PropertyType)spr⃰.ᜁ(stream, bytes);
		return ReadSingleValue(type, stream, size - 4);
	}

	private int WriteTypedValue(Stream stream, object value)
	{
		// The tag is chosen from the runtime type of the value; only int, bool, double and string
		// are accepted.
		var objType = default(PropertyType);
		if (value is int) objType = PropertyType.Int32;
		else if (value is bool) objType = PropertyType.Bool;
		else if (value is double) objType = PropertyType.Double;
		else if (value is string) objType = PropertyType.String;
		else throw new NotImplementedException();
		spr⃰.ᜂ(stream, (int)objType);
		// The 4 is added for the type tag written just before the value.
		return WriteValue(stream, value, objType) + 4;
	}

	public int Serialize(Stream stream)
	{
		var size = 0;
		size += spr⃰.ᜂ(stream, (int)Type);
		// Vectors are checked first; otherwise nonzero flags mean a plain value, and zero flags
		// with a non-null Value mean a dictionary.
		if ((Type & PropertyType.Vector) == PropertyType.Vector)
			size += WriteVector(stream, (IList)Value);
		else if (GetTypeFlags() != 0)
			size += WriteValue(stream, Value, Type);
		else if (Value != null)
		{
			// Steps back over the tag that was just written, so the dictionary starts where the
			// tag began.
			stream.Position -= 4;
			size += WriteDictionary(stream, (Dictionary<int, string>)Value);
		}
		spr⃰.ᜀ(stream, ref size);
		return size;
	}

	private int WriteDictionary(Stream stream, Dictionary<int, string> dictionary)
	{
		var result = 0;
		var count = dictionary.Count;
		// The count is written first, followed by each key and its string in the dictionary's
		// enumeration order.
		result += spr⃰.ᜂ(stream, count);
		foreach (var kv in dictionary)
		{
			result += spr⃰.ᜂ(stream, kv.Key);
			result += spr⃰.ᜁ(stream, kv.Value);
		}
		return result;
	}

	private int WriteVector(Stream stream, IList list)
	{
		var result = 0;
		var count = list.Count;
		spr⃰.ᜂ(stream, count);
		// Counts the 4 bytes of the element count, which is written without using the call's
		// return value.
		result += 4;
		var type = Type & ~PropertyType.Vector;
		for (var i = 0; i < count; i++)
		{
			result += WriteValue(stream, list[i], type);
		}
		return result;
	}

	private int WriteValue(Stream stream, object value, PropertyType valueType)
	{
		int ret = 0;
		var objType = valueType;
		switch (objType)
		{
			case PropertyType.Int32: case PropertyType.Int: ret += spr⃰.ᜂ(stream, (int)value); break;
			case PropertyType.UInt32: ret += spr⃰.ᜂ(stream, (int)(uint)value); break;
			case PropertyType.Double: ret += spr⃰.ᜀ(stream, (double)value); break;
			case PropertyType.String: ret += spr⃰.ᜀ(stream, (string)value); break;
			case PropertyType.AsciiString: ret += spr⃰.ᜁ(stream, (string)value); break;
			case PropertyType.DateTime:
				DateTime dt;
				if (value is TimeSpan)
				{
					var ts = (TimeSpan)value;
					// A TimeSpan is turned into a DateTime from its tick count before the same
					// encoding is applied.
					dt = DateTime.FromBinary(ts.Ticks);
				}
				else
					dt = (DateTime)value;
				if (GetTypeFlags() != 0x000A)
					dt = dt.ToUniversalTime();
				var ttl = (ulong)(dt.Ticks - 504911232000000000);
				var buffer = BitConverter.GetBytes(ttl);
				stream.Write(buffer, 0, buffer.Length);
				// Every DateTime adds 8 bytes to the total.
				ret += buffer.Length;
				break;
			case PropertyType.Bool:
				var b = (bool)value;
				ret += spr⃰.ᜂ(stream, (b) ? 1 : 0);
				break;
			case PropertyType.Blob:
				var bytes = (byte[])value;
				ret += WriteBlob(stream, bytes);
				break;
			case PropertyType.Object: ret += WriteTypedValue(stream, value); break;
			case PropertyType.Empty: break;
			case PropertyType.Null: break;
			case PropertyType.Int16: ret += spr⃰.ᜀ(stream, (Int16)value); break;
			default: throw new NotImplementedException();
		}
		return ret;
	}

	private int WriteBlob(Stream stream, byte[] data)
	{
		int ret = 0;
		int len = data.Length;
		// A length prefix is written before the bytes; the total is the prefix size plus the data
		// length.
		ret += spr⃰.ᜂ(stream, len);
		stream.Write(data, 0, len);
		ret += len;

		return ret;
	}

	/// <summary>
	/// For each listed type this stores the value and the type and returns true, without checking
	/// that the value matches the type; for other types nothing changes and it returns false.
	/// </summary>
	public bool CanStore(object value, PropertyType type)
	{
		switch (type)
		{
			case PropertyType.Int32:
			case PropertyType.Int:
			case PropertyType.UInt32:
			case PropertyType.Double:
			case PropertyType.String:
			case PropertyType.AsciiString:
			case PropertyType.DateTime:
			case PropertyType.Bool:
			case PropertyType.Blob:
			case PropertyType.Object:
			case PropertyType.Empty:
			case PropertyType.Null:
			case PropertyType.Int16:
			case PropertyType.ObjectArray:
			case PropertyType.StringArray:
			case PropertyType.AsciiStringArray:
			case PropertyType.Vector:
				SetValue(value);
				SetVarType((VarEnum)type);
				return true;
			default:
				return false;
		}
	}

	public object GetValue()
	{
		return Value;
	}
	object IProperty.ᜀ() { return GetValue(); }

	public void SetValue(object value)
	{
		Value = value;
	}
	public VarEnum GetVarType()
	{
		return (VarEnum)Type;
	}
	VarEnum IProperty.ᜁ() { return GetVarType(); }

	public void SetVarType(VarEnum varType)
	{
		Type = (PropertyType)varType;
	}
	public string GetName()
	{
		return name;
	}
	string IProperty.ᜂ() { return GetName(); }

	public void SetName(string value)
	{
		name = value;
	}
	public int CompareTo(object obj)
	{
		PropertyValue2 other = (PropertyValue2)obj;
		// Orders by the difference of the flags; for example, flags 2 against 5 give -3.
		return GetTypeFlags() - other.GetTypeFlags();
	}
}
