/*
 * Reads and writes one typed property value as a type tag followed by its data, taking the tag
 * from the stream on read and from Type on write. ReadValue branches on the Vector bit: vectors
 * read a count and then each element through ReadScalar, while scalars go straight to ReadScalar,
 * which also handles Object variants by reading a nested tag. Write mirrors this through
 * WriteVector, WriteScalar and WriteVariant, and a value under raw id 0 is written as an
 * id-to-name dictionary instead. Each writer returns the number of bytes it wrote so callers can
 * add up sizes.
 */
using System;
using System.Runtime.InteropServices;
using Spire.CompoundFile.Doc;
using System.Collections;
using System.IO;
using System.Collections.Generic;

class PropertyValue : IVariantValue, System.IComparable
{
	/// <summary>
	/// Bit in the raw id that Id() removes: raw id 0x01000005 gives Id 5, and raw id 5 also gives
	/// Id 5.
	/// </summary>
	const int ExtendedFlag = 0x01000000;

	int rawId;
	string name;
	public Spire.CompoundFile.Doc.PropertyType Type;
	public object Value;

	public bool HasExtendedFlag() {return((RawId() & ExtendedFlag) != 0);}
	public int Id() {return(HasExtendedFlag() ? RawId() - ExtendedFlag : RawId());}
	public int RawId() {return(rawId);}
	public void SetRawId(int id) {rawId = id;}

	internal PropertyValue() {}
	public PropertyValue(int id) {SetRawId(id);}

	public void ReadValue(Stream stream, int size)
	{
		byte[] buf = new byte[4];

		Type = (Spire.CompoundFile.Doc.PropertyType)StreamHelper.ilf(stream, buf);
		if ((Type & Spire.CompoundFile.Doc.PropertyType.Vector) == Spire.CompoundFile.Doc.PropertyType.Vector)
		{
			// Has a length field
			Value = ReadVector(stream, size);
		}
		else
			Value = ReadScalar(Type, stream, size);

		// AsciiString values are read, then Type is relabelled as String, so a later Write uses
		// the String encoding for them, also for vector elements, since WriteVector derives the
		// element type from Type.
		if ((Type & PropertyType.AsciiString) == PropertyType.AsciiString)
		{
			Type &= ~PropertyType.AsciiString;
			Type |= PropertyType.String;
		}
	}

	IList ReadVector(System.IO.Stream stream, int size)
	{
		// First 4 bytes represent length
		byte[] buf = new byte[4];
		int len = StreamHelper.ilf(stream, buf);
		// The count is checked against the bytes left in the stream before any list is allocated,
		// so a negative or oversized count throws instead of allocating a huge array.
		if (len < 0 || len > stream.Length - stream.Position)
			throw new Exception();
		PropertyType ptr = Type & ~PropertyType.Vector;
		IList retval = CreateList(ptr, len);
		for (int p = 0; p < len; p++)
		{
			retval[p] = ReadScalar(ptr, stream, size - 4);
		}
		return(retval);
	}

	/// <summary>
	/// Int and string element types get typed arrays; every other element type gets an object array
	/// that can hold any boxed scalar, including null for Empty.
	/// </summary>
	IList CreateList(PropertyType elementType, int count)
	{
		switch (elementType)
		{
		case PropertyType.Int32: return(new int[count]);
		case PropertyType.Int: return(new int[count]);
		case PropertyType.AsciiString: return(new string[count]);
		case PropertyType.String: return(new string[count]);
		}

		return(new object[count]);
	}

	object ReadScalar(PropertyType type, Stream stream, int size)
	{
		var buf = new byte[8];
		object retval = null;
		switch(type)
		{
		case PropertyType.UInt32:
			retval = (uint)StreamHelper.ilf(stream, buf);
			break;
		case PropertyType.ClipboardData:
			retval = ReadClipboardData(stream, buf);
			break;
		case PropertyType.Empty:
		case PropertyType.Null:
			retval = null;
			break;
		case PropertyType.Blob:
			retval = ReadBlob(stream, buf);
			break;
		case PropertyType.Int16:
			retval = StreamHelper.ile(stream, buf);
			// Skips two more bytes after the 16-bit read, so the next value starts where a
			// four-byte slot would end.
			stream.Position += 2;
			break;
		case PropertyType.Int32:
		case PropertyType.Int:
			retval = StreamHelper.ilf(stream, buf);
			break;
		case PropertyType.Bool:
			retval = StreamHelper.ilf(stream, buf) != 0;
			break;
		case PropertyType.DateTime:
			retval = ReadDate(stream, buf);
			break;
		case PropertyType.AsciiString:
			retval = StreamHelper.ilf(stream, size - 4);
			break;
		case PropertyType.String:
			retval = StreamHelper.ilg(stream, size - 4);
			break;
		case PropertyType.Double:
			retval = StreamHelper.ilg(stream, buf);
			break;
		case PropertyType.Object:
			retval = ReadVariant(stream, size - 4);
			break;
		default:
			throw new NotSupportedException();
		}
		return(retval);
	}

	object ReadBlob(System.IO.Stream stream, byte[] buffer)
	{
		var varlen = StreamHelper.ilf(stream, buffer);
		// Like the vector count, the blob length is checked against the remaining bytes, and a
		// short read also throws, so a truncated blob never comes back partly filled.
		if (varlen < 0 || varlen > stream.Length - stream.Position)
			throw new Exception();
		var buf = new byte[varlen];
		if (stream.Read(buf, 0, varlen) != varlen)
			throw new Exception();
		return(buf);
	}

	object ReadClipboardData(Stream stream, byte[] buffer)
	{
		ClipboardData res = new ClipboardData();
		res.Parse(stream);
		return res;
	}

	object ReadDate(Stream stream, byte[] buffer)
	{
		stream.Read(buffer, 0, 8);
		// WriteScalar subtracts the same constant before writing, so a value read and written back
		// keeps its ticks.
		long utc = BitConverter.ToInt64(buffer, 0) + 504911232000000000;
		DateTime dt = new DateTime(utc);
		// Raw id 10 keeps the stored time as is; every other id is converted to local time here
		// and back to universal time in WriteScalar.
		if (RawId() != 10)
			dt = dt.ToLocalTime();
		return(dt);
	}

	object ReadVariant(Stream stream, int size)
	{
		var buf = new byte[4];
		// An Object value carries its own nested type tag, and the data that follows is read as
		// that scalar type.
		var vt = (PropertyType) StreamHelper.ilf(stream, buf);
		return(ReadScalar(vt, stream, size - 4));
	}

	/// <summary>
	/// Picks the tag from the runtime type: only int, double, bool and string are accepted, and
	/// anything else throws. The returned size adds 4 for the tag written before the data.
	/// </summary>
	int WriteVariant(Stream stream, object value)
	{
		PropertyType type = 0;
		if (value is System.Int32)
		{
			type = PropertyType.Int32;
		}
		else
			if (value is System.Double)
			{
				type = PropertyType.Double;
			}
			else
				if (value is System.Boolean)
				{
					type = PropertyType.Bool;
				}
				else
					if (value is string)
					{
						type = PropertyType.String;
					}
					else {
						throw new NotSupportedException();
					}

		StreamHelper.ile(stream, (int)type);
		return(WriteScalar(stream, value, type) + 4);
	}

	public int Write(Stream stream)
	{
		var written = 0;

		written = StreamHelper.ile(stream, (int) Type);

		// Vectors are tested first; among non-vectors, any nonzero raw id is written as a scalar,
		// and raw id 0 means a dictionary, with only the tag written when Value is null.
		if ((Type & PropertyType.Vector) == PropertyType.Vector)
		{
			written += WriteVector(stream, (IList) Value);
		}
		else
			if (RawId() != 0)
			{
				written += WriteScalar(stream, Value, Type);
			}
			else
				if (Value != null)
				{
					// Steps back over the type tag just written, so the dictionary's count
					// overwrites it; the dictionary's size already counts that count word.
					stream.Position -= 4;
					written = WriteDictionary(stream, (Dictionary<int, string>) Value);
				}
		StreamHelper.ilg(stream, ref written);
		return(written);
	}

	int WriteDictionary(Stream stream, Dictionary<int, string> dictionary)
	{
		var written = 0;
		var count = dictionary.Count;
		// The count word comes first, then each key followed by its name, so an empty dictionary
		// writes only the count.
		written += StreamHelper.ile(stream, count);
		foreach (var keyValuePair in dictionary)
		{
			written += StreamHelper.ile(stream, keyValuePair.Key);
			written += StreamHelper.ilf(stream, keyValuePair.Value);
		}
		return(written);
	}

	int WriteVector(Stream stream, IList list)
	{
		var count = list.Count;
		StreamHelper.ile(stream, count);
		// Starts at 4 to count the element count written just above.
		var retval = 4;
		var elementType = this.Type & ~PropertyType.Vector;
		var index = 0;
		while (index < count)
		{
			retval += this.WriteScalar(stream, list[index], elementType);
			index++;
		}
		return(retval);
	}

	int WriteScalar(Stream stream, object value, PropertyType type)
	{
		var written = 0;
		switch (type)
		{
		case PropertyType.Empty:
		case PropertyType.Null:
			break;
		case PropertyType.Int16:
			written += StreamHelper.ilg(stream, (short)value);
			break;
		case PropertyType.Int32:
		case PropertyType.Int:
			written += StreamHelper.ile(stream, (int)value);
			break;
		case PropertyType.UInt32:
			written += StreamHelper.ile(stream, (int)(uint)value);
			break;
		case PropertyType.Double:
			written += StreamHelper.ilg(stream, (double)value);
			break;
		case PropertyType.Bool:
			written += StreamHelper.ile(stream, ((bool)value) ? 1 : 0);
			break;
		case PropertyType.Object:
			written += WriteVariant(stream, value);
			break;
		case PropertyType.AsciiString:
			written += StreamHelper.ilf(stream, (string)value);
			break;
		case PropertyType.String:
			written += StreamHelper.ilg(stream, (string)value);
			break;
		case PropertyType.DateTime:
		{
			DateTime date;
			// A TimeSpan is accepted too, and its ticks are turned into a DateTime through
			// FromBinary before the same conversion as a DateTime.
			if (value is System.TimeSpan)
				date = DateTime.FromBinary(((TimeSpan)value).Ticks);
			else
				date = (DateTime)value;
			if (RawId() != 10)
				date = date.ToUniversalTime();
			var bytes = BitConverter.GetBytes((ulong)(date.Ticks - 504911232000000000));
			stream.Write(bytes, 0, bytes.Length);
			written += bytes.Length;
			break;
		}
		case PropertyType.Blob:
			written += WriteBlob(stream, (byte[])value);
			break;
		default:
			throw new NotSupportedException();
		}
		return written;
	}

	int WriteBlob(Stream stream, byte[] data)
	{
		var written = 0;
		var len = data.Length;
		written += StreamHelper.ile(stream, len);
		stream.Write(data, 0, len);
		written += len;
		return(written);
	}

	/// <summary>
	/// Never inspects value: for any listed type it stores value and type and returns true, and for
	/// any other type it changes nothing and returns false.
	/// </summary>
	public bool IsCompatible(object value, PropertyType type)
	{
		var compatible = false;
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
			SetVarType((VarEnum)type);
			compatible = true;
			break;
		}
		return compatible;
	}

	public object GetValue() {return(Value);}
	public void SetValue(object value) {Value = value;}

	public VarEnum VarType() {return((VarEnum) Type);}
	public void SetVarType(VarEnum varType) {Type = (PropertyType) varType;}

	public string Name() {return(name);}
	public void SetName(string value) {name = value;}

	/// <summary>
	/// Orders by raw id with the extended flag bit included, so a flagged id sorts after every
	/// unflagged id with a smaller raw value.
	/// </summary>
	public int CompareTo(object obj)
	{
		var o = (PropertyValue)obj;
		return(this.RawId() - o.RawId());
	}
}
