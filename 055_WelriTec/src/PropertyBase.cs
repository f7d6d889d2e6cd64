using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;
using Spire.CompoundFile.Doc;

/// <summary>
/// Base class for <see cref="DocumentProperty"/> realization.
/// </summary>
internal class PropertyBase : PropertyTarget, IComparable
{
	/// <summary>
	/// Defines special value of property ID that defines user property.
	/// </summary>
	private const int DOP_USER = 0x01000000;

	/// <summary>
	/// Defines special value of property ID that defines empty property.
	/// </summary>
	private const int DOP_EMPTY = 0x00000000;

	/// <summary>
	/// Stores ID of the property.
	/// </summary>
	private int m_id;

	/// <summary>
	/// Stores name of the property.
	/// </summary>
	private string m_name;

	/// <summary>
	/// Stores type of the property.
	/// </summary>
	public PropertyType valueType;

	/// <summary>
	/// Stores value of the property.
	/// </summary>
	public object boxedValue;

	/// <summary>
	/// Gets whether current property is user property.
	/// </summary>
	public bool IsUserProperty
	{
		// IsUserProperty tests for the 0x01000000 bit anywhere in the ID.
		get { return ((Id & DOP_USER) != DOP_EMPTY); }
	}

	/// <summary>
	/// Gets ID of the property without the user property flag.
	/// </summary>
	public int IdInternal
	{
		get
		{
			if (this.IsUserProperty == true)
			{
				// Subtracting the flag is the same as clearing it, because it is set whenever this
				// branch runs.
				return this.Id - DOP_USER;
			}
			return this.Id;
		}
	}

	/// <summary>
	/// Gets/sets ID of the property.
	/// </summary>
	public int Id
	{
		get { return m_id; }
		set { m_id = value; }
	}

	int PropertyTarget.Id
	{
		get { return Id; }
	}

	/// <summary>
	/// Gets/sets value of the property.
	/// </summary>
	public object Value
	{
		get { return boxedValue; }
		set { boxedValue = value; }
	}

	object PropertyTarget.Value
	{
		get { return Value; }
	}

	/// <summary>
	/// Gets/sets variant type of the property.
	/// </summary>
	public VarEnum VariantType
	{
		get { return (VarEnum)valueType; }
		set { valueType = (PropertyType)value; }
	}

	VarEnum PropertyTarget.VariantType
	{
		get { return VariantType; }
	}

	/// <summary>
	/// Gets/sets name of the property.
	/// </summary>
	public string Name
	{
		get { return m_name; }
		set { m_name = value; }
	}

	string PropertyTarget.Name
	{
		get { return Name; }
	}

	/// <summary>
	/// Initializes a new instance of the <see cref="PropertyBase"/> class.
	/// </summary>
	/// <remarks>This constructor is used ONLY in descendands classes.</remarks>
	internal PropertyBase()
	{ }

	/// <summary>
	/// Initializes a new instance of the <see cref="PropertyBase"/> class.
	/// </summary>
	/// <param name="id">ID of the property.</param>
	public PropertyBase(int id)
	{
		Id = id;
	}

	/// <summary>
	/// Reads property from current offset of the stream.
	/// </summary>
	/// <param name="stmProperty">Property storage stream.</param>
	/// <param name="nRemainSize">Size of the property data.</param>
	public void Read(Stream stmProperty, int nRemainSize)
	{
		// Read property type
		byte[] bTypeBuffer = new byte[4];
		valueType = (PropertyType)Helper.ReadInt32(stmProperty, bTypeBuffer);

		if ((valueType & PropertyType.Vector) != 0)
			boxedValue = ReadVector(stmProperty, nRemainSize);
		else
			boxedValue = ReadObject(valueType, stmProperty, nRemainSize);

		// ASCII strings are read in their own encoding but then reported as wide strings, so a
		// later Write stores them as String. The Vector bit is kept, because only the AsciiString
		// bits are cleared.
		if ((valueType & PropertyType.AsciiString) == PropertyType.AsciiString)
		{
			valueType &= ~PropertyType.AsciiString;
			valueType |= PropertyType.String;
		}
	}

	/// <summary>
	/// Reads vector from the stream.
	/// </summary>
	/// <param name="stmProperty">Property storage stream.</param>
	/// <returns>Object obtained from stream.</returns>
	private System.Collections.IList ReadVector(Stream stmProperty, int nSize)
	{
		// Get vector size
		byte[] bTypeBuffer = new byte[4];
		int nVectorSize = Helper.ReadInt32(stmProperty, bTypeBuffer);
		// The element count is rejected if it is negative or larger than the remaining bytes,
		// since each element takes at least one byte. This stops a corrupt count from forcing a
		// huge allocation.
		if (nVectorSize < 0 || nVectorSize > stmProperty.Length - stmProperty.Position)
			throw new Exception();

		// Get type of the array element
		PropertyType arrayType = this.valueType & ~PropertyType.Vector;
		System.Collections.IList arrVector = CreateVectorArray(arrayType, nVectorSize);
		for (int i = 0; i < nVectorSize; i++)
			arrVector[i] = ReadObject(arrayType, stmProperty, nSize - 4);

		return arrVector;
	}

	/// <summary>
	/// Creates typed vector array.
	/// </summary>
	/// <param name="vectorType">Type of vector element.</param>
	/// <param name="nVectorSize">Size of the vector array.</param>
	/// <returns>Typed <see cref="Array"/>.</returns>
	private System.Collections.IList CreateVectorArray(PropertyType vectorType, int nVectorSize)
	{
		// String and integer vectors get typed arrays so that callers can cast them; every other
		// element type is kept in an object array.
		switch (vectorType)
		{
			case PropertyType.String:
			case PropertyType.AsciiString:
				return new String[nVectorSize];
			case PropertyType.Int32:
			case PropertyType.Int:
				return new int[nVectorSize];
			default:
				return new Object[nVectorSize];
		}
	}

	/// <summary>
	/// Reads object from the stream.
	/// </summary>
	/// <param name="type">Type of the object.</param>
	/// <param name="stmProperty">Property storage stream.</param>
	/// <returns>Object obtained from stream.</returns>
	private object ReadObject(PropertyType type, Stream stmProperty, int nSize)
	{
		byte[] bTemp = new byte[8];
		object retValue = null;

		switch (type)
		{
			case PropertyType.Int32:
				retValue = Helper.ReadInt32(stmProperty, bTemp);
				break;
			case PropertyType.Int:
				retValue = Helper.ReadInt32(stmProperty, bTemp);
				break;
			case PropertyType.UInt32:
				retValue = (uint)Helper.ReadInt32(stmProperty, bTemp);
				break;
			case PropertyType.Double:
				retValue = Helper.ReadDouble(stmProperty, bTemp);
				break;
			case PropertyType.DateTime:
				retValue = ReadDateTime(stmProperty, bTemp);
				break;
			case PropertyType.Int16:
				retValue = Helper.ReadInt16(stmProperty, bTemp);
				// An Int16 takes up a 4-byte slot, so the two padding bytes are skipped to keep
				// the stream aligned for the next value.
				stmProperty.Position += 2;
				break;
			case PropertyType.ClipboardData:
				retValue = ReadClipboardData(stmProperty, bTemp);
				break;
			case PropertyType.AsciiString:
				// The 4 subtracted here is the type word that has already been read.
				retValue = Helper.ReadASCIIString(stmProperty, nSize - 4);
				break;
			case PropertyType.String:
				retValue = Helper.ReadWideString(stmProperty, nSize - 4);
				break;
			case PropertyType.Bool:
				retValue = (Helper.ReadInt32(stmProperty, bTemp) != 0);
				break;
			case PropertyType.Blob:
				retValue = ReadShortBlob(stmProperty, bTemp);
				break;
			case PropertyType.Empty:
			case PropertyType.Null:
				retValue = null;
				break;
			case PropertyType.Object:
				// A typed value begins with its own 4-byte type word, which ReadTypedProperty
				// reads before it reads the value itself.
				retValue = ReadTypedProperty(stmProperty, nSize - 4);
				break;
			default:
				throw new NotSupportedException();
		}

		return retValue;
	}

	/// <summary>
	/// Reads short blob (size is less than 64K) from the stream.
	/// </summary>
	/// <param name="stmProperty">Property storage stream.</param>
	/// <param name="bTemp">Temporary buffer.</param>
	/// <returns>Blob obtained from the stream.</returns>
	private object ReadShortBlob(Stream stmProperty, byte[] bTemp)
	{
		int nSize = Helper.ReadInt32(stmProperty, bTemp);
		// The length is checked against the remaining stream before allocating, so a bad length
		// throws instead of allocating past the data.
		if (nSize < 0 || nSize > stmProperty.Length - stmProperty.Position)
			throw new Exception();

		byte[] blob = new byte[nSize];
		if (stmProperty.Read(blob, 0, nSize) != nSize)
			throw new Exception();

		return blob;
	}

	/// <summary>
	/// Reads clipboard data from the stream.
	/// </summary>
	/// <param name="stmProperty">Property storage stream.</param>
	/// <returns>Clipboard data read from the stream.</returns>
	private object ReadClipboardData(Stream stmProperty, byte[] bTemp)
	{
		ClipboardData value = new ClipboardData();
		value.Parse(stmProperty);
		return value;
	}

	/// <summary>
	/// Reads date and time object from the stream.
	/// </summary>
	/// <param name="stmProperty">Property storage stream.</param>
	/// <param name="bTemp">Temporary buffer.</param>
	/// <returns>Date and time object represented by <see cref="System.DateTime"/></returns>
	private object ReadDateTime(Stream stmProperty, byte[] bTemp)
	{
		stmProperty.Read(bTemp, 0, 8);
		// File time counts 100-nanosecond ticks from 1601-01-01, while DateTime ticks count from
		// 0001-01-01, so the 1601 epoch's ticks are added to convert. For example, a stored value
		// of 0 becomes midnight, 1 January 1601.
		long llFileTime = BitConverter.ToInt64(bTemp, 0) + (long)new DateTime(1601, 1, 1).Ticks;
		DateTime time = new DateTime(llFileTime);

		// Property ID 10 is kept as read with no local-time conversion; every other date is turned
		// from UTC into local time. The write path skips ID 10 the same way, so reading and
		// writing stay symmetric.
		if (Id != 10)
			time = time.ToLocalTime();

		return time;
	}

	/// <summary>
	/// Reads typed property from the stream.
	/// </summary>
	/// <param name="stmProperty">Property storage stream.</param>
	/// <returns>Object contained by returned propery.</returns>
	private object ReadTypedProperty(Stream stmProperty, int nSize)
	{
		byte[] bTypeBuffer = new byte[4];
		PropertyType type = (PropertyType)Helper.ReadInt32(stmProperty, bTypeBuffer);

		return ReadObject(type, stmProperty, nSize - 4);
	}

	/// <summary>
	/// Writes generic object together with its type to the stream.
	/// </summary>
	/// <param name="stmProperty">Stream to write object to.</param>
	/// <param name="oValue">Object to write.</param>
	/// <returns>The size of written data.</returns>
	private int SerializeObject(Stream stmProperty, object oValue)
	{
		PropertyType type;
		// Only int, double, bool and string are accepted; any other type throws. The size returned
		// adds 4 for the type word.
		if (oValue is int)
			type = PropertyType.Int32;
		else if (oValue is double)
			type = PropertyType.Double;
		else if (oValue is bool)
			type = PropertyType.Bool;
		else if (oValue is string)
			type = PropertyType.String;
		else
			throw new NotSupportedException();

		Helper.WriteInt32(stmProperty, (int)type);
		return Write(stmProperty, oValue, type) + 4;
	}

	/// <summary>
	/// Writes the property to the stream.
	/// </summary>
	/// <param name="stmPropertyStorage">Stream of the property storage.</param>
	/// <returns>Size of the property stored in stream.</returns>
	public int Write(Stream stmPropertyStorage)
	{
		int nSize = Helper.WriteInt32(stmPropertyStorage, (int)valueType);

		// Vector properties are written first, then any non-zero ID as a scalar. ID 0 with a null
		// value writes only the type word.
		if ((valueType & PropertyType.Vector) == PropertyType.Vector)
			nSize += WriteVector(stmPropertyStorage, (System.Collections.IList)boxedValue);
		else if (Id != 0)
			nSize += Write(stmPropertyStorage, boxedValue, valueType);
		else if (boxedValue != null)
		{
			// The type word was already written; stepping back four bytes lets the dictionary's
			// entry count take its place, so a name dictionary (ID 0) is stored with no type
			// prefix.
			stmPropertyStorage.Position -= 4;
			nSize += WriteDictionary(stmPropertyStorage, (Dictionary<int, string>)boxedValue);
		}

		// Passed by ref so the helper can round the total; the returned size is whatever value
		// nSize holds after this call, not only the bytes counted above.
		Helper.WriteInt32(stmPropertyStorage, ref nSize);
		return nSize;
	}

	/// <summary>
	/// Writes dictionary of property names to the stream.
	/// </summary>
	/// <param name="stmProperty">Property storage stream.</param>
	/// <param name="dictionary">Property names by property ID.</param>
	/// <returns>The size of written data.</returns>
	private int WriteDictionary(Stream stmProperty, Dictionary<int, string> dictionary)
	{
		int nSize = 0;
		int nCount = dictionary.Count;
		nSize += Helper.WriteInt32(stmProperty, nCount);

		foreach (KeyValuePair<int, string> entry in dictionary)
		{
			nSize += Helper.WriteInt32(stmProperty, entry.Key);
			// Names are always written as ASCII, whatever types the other properties use.
			nSize += Helper.WriteASCIIString(stmProperty, entry.Value);
		}

		return nSize;
	}

	/// <summary>
	/// Writes vector to the stream.
	/// </summary>
	/// <param name="stmProperty">Property storage stream.</param>
	/// <returns>Size of <see cref="System.Collections.IList"/> written to stream.</returns>
	private int WriteVector(Stream stmProperty, System.Collections.IList vector)
	{
		int nVectorSize;
		// Get vector size
		nVectorSize = vector.Count;
		Helper.WriteInt32(stmProperty, nVectorSize);

		// The 4 bytes here are the element count written just above.
		int nSize = 4;
		PropertyType vectorType = this.valueType & ~PropertyType.Vector;
		foreach (object o in vector)
			nSize += Write(stmProperty, o, vectorType);

		return nSize;
	}

	/// <summary>
	/// Serializes property value (writes it to stream).
	/// </summary>
	/// <param name="stmProperty">Stream to write property to.</param>
	/// <param name="oValue">Object to write.</param>
	/// <param name="type">Object type.</param>
	/// <returns>Size of serialized property.</returns>
	private int Write(Stream stmProperty, object oValue, PropertyType type)
	{
		int nSize = 0;
		DateTime time;

		switch (type)
		{
			case PropertyType.Int32:
				nSize += Helper.WriteInt32(stmProperty, (int)oValue);
				break;
			case PropertyType.Int:
				nSize += Helper.WriteInt32(stmProperty, (int)oValue);
				break;
			case PropertyType.UInt32:
				nSize += Helper.WriteInt32(stmProperty, (int)(uint)oValue);
				break;
			case PropertyType.Double:
				nSize += Helper.WriteDouble(stmProperty, (double)oValue);
				break;
			case PropertyType.DateTime:
				// A TimeSpan is accepted here and its ticks are reused as a DateTime value before
				// the same epoch shift is applied.
				if (oValue is TimeSpan)
					time = DateTime.FromBinary(((TimeSpan)oValue).Ticks);
				else
					time = (DateTime)oValue;

				// Mirrors the read path: every ID except 10 is turned back into UTC before it is
				// stored as file time.
				if (Id != 10)
					time = time.ToUniversalTime();

				// A time earlier than 1601 gives a negative difference, which wraps to a very
				// large value when cast to ulong.
				ulong ulongDate = (ulong)(time.Ticks - new DateTime(1601, 1, 1).Ticks);
				byte[] buffer = BitConverter.GetBytes(ulongDate);
				stmProperty.Write(buffer, 0, buffer.Length);
				nSize += buffer.Length;
				break;
			case PropertyType.Int16:
				nSize += Helper.WriteInt16(stmProperty, (short)oValue);
				break;
			case PropertyType.AsciiString:
				nSize += Helper.WriteASCIIString(stmProperty, (string)oValue);
				break;
			case PropertyType.String:
				nSize += Helper.WriteWideString(stmProperty, (string)oValue);
				break;
			case PropertyType.Empty:
			case PropertyType.Null:
				break;
			case PropertyType.Bool:
				nSize += Helper.WriteInt32(stmProperty, ((bool)oValue) ? 1 : 0);
				break;
			case PropertyType.Blob:
				nSize += WriteSmallBlob(stmProperty, (byte[])oValue);
				break;
			case PropertyType.Object:
				nSize += SerializeObject(stmProperty, oValue);
				break;
			default:
				throw new NotSupportedException();
		}
		return nSize;
	}

	/// <summary>
	/// Writes short blob (size is less than 64K) to the stream.
	/// </summary>
	/// <param name="stmProperty">Property storage stream.</param>
	/// <param name="blob">Blob to write.</param>
	/// <returns>The size of written data.</returns>
	private int WriteSmallBlob(Stream stmProperty, byte[] blob)
	{
		int nSize = 0;

		int blobSize = blob.Length;
		nSize += Helper.WriteInt32(stmProperty, blobSize);
		// Unlike the read path, there is no length check here; a null blob throws on .Length.
		stmProperty.Write(blob, 0, blobSize);
		return nSize + blobSize;
	}

	/// <summary>
	/// Sets value and type of the property if the type is supported.
	/// </summary>
	/// <param name="value">Property value.</param>
	/// <param name="type">Property type.</param>
	/// <returns>True if the type is supported and the value was set.</returns>
	public bool TrySetValue(object value, PropertyType type)
	{
		bool result = false;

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
			// Bare Vector and the array combinations are accepted without checking the value; a
			// value that does not match fails only later, when it is written.
			case PropertyType.Vector:
			case PropertyType.ObjectArray:
			case PropertyType.AsciiStringArray:
			case PropertyType.StringArray:
				Value = value;
				VariantType = (VarEnum)type;
				result = true;
				break;
		}

		return result;
	}

	#region IComparable Members

	/// <summary>
	/// Compare current object to specified one.
	/// </summary>
	/// <param name="obj">Object to compare this object with.</param>
	/// <returns>Index showing the comparison result of two objects.</returns>
	public int CompareTo(object obj)
	{
		PropertyBase prop = (PropertyBase)obj;
		// IDs are compared as signed integers, so IDs of opposite signs keep their order.
		return Id.CompareTo(prop.Id);
	}

	#endregion
}
