using System;
using System.IO;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using Spire.CompoundFile.Doc;

/// <summary>
/// PropertyIdentifier, type and value
/// </summary>
class OleProperty : IProperty, IComparable
{
	const int PROPERTY_HEADER = 0x1000000;
	const int PROPERTY_LINK = 0x0;

	/// <summary>
	/// 속성ID
	/// </summary>
	int prid;
	/// <summary>
	/// 속성이름
	/// </summary>
	string czid;
	/// <summary>
	/// 값의 형
	/// </summary>
	public PropertyType VarType;
	/// <summary>
	/// 속성값
	/// </summary>
	public object Value;

	#region Properties
	public bool IsVector
	{
		get
		{
			// The Vector flag is tested against the RawId here. An id with bit 0x1000000 set is
			// treated as a vector, and Id strips that bit.
			return ( this.RawId & PROPERTY_HEADER ) != PROPERTY_LINK;
		}
	}

	public int Id
	{
		get
		{
			if( !this.IsVector )
				return this.RawId;
			return this.RawId - PROPERTY_HEADER;
		}
	}

	public int RawId
	{
		get{ return this.prid; }
		set{ this.prid = value; }
	}

	int IProperty.Id
	{
		get{ return this.RawId; }
	}

	public object Value2
	{
		get{ return this.Value; }
		set{ this.Value = value; }
	}

	object IProperty.Value
	{
		get{ return this.Value2; }
	}

	/// <summary>
	/// returns the variant type
	/// </summary>
	public VarEnum VarType2
	{
		get{ return (VarEnum) VarType; }
		set{ VarType = (PropertyType) value; }
	}

	VarEnum IProperty.VarType
	{
		get{ return this.VarType2; }
	}

	public string Name
	{
		get{ return this.czid; }
		set{ this.czid = value; }
	}

	string IProperty.Name
	{
		get{ return this.Name; }
	}
	#endregion

	#region Constructor & Method
	internal OleProperty()
	{
	}
	public OleProperty( int id )
	{
		this.prid = id;
	}

	/// <summary>
	/// Suppose the Stream.Position is right ahead of VariantType
	/// </summary>
	/// <param name="stream"></param>
	/// <param name="len"></param>
	public void Read( Stream stream, int len )
	{
		byte[] dword = new byte[ 4 ];
		VarType = (PropertyType)StreamHelper.ReadInt32( stream, dword );

		if( ( VarType & PropertyType.Vector ) == 0 )
			this.Value = ReadValue( VarType, stream, len );
		else
			this.Value = ReadVector( stream, len );

		// strings are held as unicode strings once read
		if( ( VarType & PropertyType.AsciiString ) == PropertyType.AsciiString )
		{
			VarType &= ~ PropertyType.AsciiString;
			VarType |= PropertyType.String;
		}
	}

	IList ReadVector( Stream stream, int length )
	{
		// Nums of array count
		byte[] dword = new byte[ 4 ];

		int num = StreamHelper.ReadInt32( stream, dword );// = ArraySize
		// A count larger than the bytes left in the stream is rejected before the array is
		// allocated, since every element takes at least one byte. This guards against huge
		// allocations from corrupt input.
		if( num < 0 || num > stream.Length - stream.Position )
			throw new Exception();

		PropertyType nelementType;
		nelementType = VarType & ~ PropertyType.Vector;
		IList retArr = CreateArray( nelementType, num );

		int index = 0;
		while( true )
		{	
			if( index < num )
			{
				// Every element gets the same length budget, minus the 4-byte count. It is not
				// reduced as elements are consumed.
				retArr[ index ] = ReadValue( nelementType, stream, length-4 );
				// 16-bit vector elements are packed with no per-element padding.
				if( nelementType == PropertyType.Int16 )
					stream.Position -= 2;
				index ++;
			}
			else
				break;
		}
		return retArr;
	}

	/// <summary>
	/// inits an array due to the specified type and count
	/// </summary>
	/// <param name="type"></param>
	/// <param name="count"></param>
	/// <returns></returns>
	IList CreateArray( PropertyType type, int count )
	{
		switch( type )
		{
			case PropertyType.Int32:
			case PropertyType.Int:
				// Int32 and Int vectors get a typed int array, and string vectors get a string
				// array. All other types are boxed into an object array.
				return new int[ count ];
			case PropertyType.AsciiString:
			case PropertyType.String:
				return new string[ count ];
		}
		return new object[ count ];
	}

	/// <summary>
	/// Parses the content due to the type
	/// </summary>
	/// <param name="type"></param>
	/// <param name="stream"></param>
	/// <param name="len"></param>
	/// <returns></returns>
	object ReadValue( PropertyType type, Stream stream, int len )
	{
		byte[] dword = new byte[ 8 ];
		object val = null;

		switch( type )
		{
			case PropertyType.Empty:
			case PropertyType.Null:
				val = null;
				break;
			case PropertyType.Int16:
				val = StreamHelper.ReadInt16( stream, dword );
				// An Int16 takes four bytes in the stream. WriteValue writes only two and relies
				// on the final dword alignment in Write to restore them.
				stream.Position += 2;// swallow the undefined 2 bytes content.
				break;
			case PropertyType.Int32:
			case PropertyType.Int:
				val = StreamHelper.ReadInt32( stream, dword );
				break;
			case PropertyType.UInt32:
				// A full 32-bit value is read for UInt32, matching what WriteValue writes.
				val = (uint) StreamHelper.ReadInt32( stream, dword );
				break;
			case PropertyType.Double:
				val = StreamHelper.ReadDouble( stream, dword );
				break;
			case PropertyType.Bool:
				val = StreamHelper.ReadInt32( stream, dword ) != 0;
				break;
			case PropertyType.Object:
				// The nested variant carries its own 4-byte type, which is subtracted from the
				// remaining length.
				val = ReadVariant( stream, len - 4 );
				break;
			case PropertyType.AsciiString:
				val = StreamHelper.ReadAsciiString( stream, len - 4 );
				break;
			case PropertyType.String:
				val = StreamHelper.ReadUnicodeString( stream, len - 4 );
				break;
			case PropertyType.DateTime:
				val = ReadFileTime( stream, dword );
				break;
			case PropertyType.Blob:
				val = ReadBlob( stream, dword );
				break;
			case PropertyType.ClipboardData:
				val = ReadClipboardData( stream, dword );
				break;
			default:
				// Any type not listed here stops the whole read.
				throw new NotImplementedException();
		}
		return val;
	}

	/// <summary>
	/// reads a length-prefixed byte block
	/// </summary>
	/// <param name="stream"></param>
	/// <param name="dword"></param>
	/// <returns></returns>
	object ReadBlob( Stream stream, byte[] dword )
	{
		int bytLen = StreamHelper.ReadInt32( stream, dword );
		// The length is checked against the bytes left in the stream so that a corrupt prefix
		// cannot force a large allocation or a short read.
		if( bytLen < 0 || bytLen > stream.Length - stream.Position )
			throw new Exception();
		byte[] bytes = new byte[ bytLen ];
		if( stream.Read( bytes, 0, bytLen ) != bytLen )
			throw new Exception();

		return bytes;
	}
	
	/// <summary>
	/// reads clipboard data
	/// </summary>
	/// <param name="stream"></param>
	/// <param name="dword"></param>
	/// <returns></returns>
	object ReadClipboardData( Stream stream, byte[] dword )
	{
		ClipboardData o = new ClipboardData();
		o.Parse( stream );
		return o;
	}

	/// <summary>
	/// reads a FILETIME value
	/// </summary>
	/// <param name="stream"></param>
	/// <param name="dword"></param>
	/// <returns></returns>
	object ReadFileTime( Stream stream, byte[] dword )
	{
		// FILETIME
		stream.Read( dword, 0, 8 );
		long filetime = BitConverter.ToInt64( dword, 0 );

		// January 1, 1601 (UTC).  
		DateTime dt = new DateTime( filetime + 504911232000000000 );

		// Only property id 10 keeps the value as read. Every other date is turned into local time,
		// and WriteValue converts it back to UTC under the same id test.
		if( this.RawId != 10 )
			dt = dt.ToLocalTime();

		return dt;
	}

	/// <summary>
	/// reads a variant: the type followed by the value
	/// </summary>
	/// <param name="stream"></param>
	/// <param name="len"></param>
	/// <returns></returns>
	object ReadVariant( Stream stream, int len )
	{
		byte[] dword = new byte[ 4 ];
		PropertyType type = (PropertyType)StreamHelper.ReadInt32( stream, dword );
		return ReadValue( type, stream, len - 4 );
	}

	/// <summary>
	/// Writes the value as a variant, preceded by its PropertyType
	/// </summary>
	/// <param name="stream"></param>
	/// <param name="val"></param>
	/// <returns></returns>
	int WriteVariant( Stream stream, object val )
	{
		PropertyType valType = PropertyType.Empty;

		if( val is int )
			valType = PropertyType.Int32;
		else if( val is double )
			valType = PropertyType.Double;
		else if( val is bool )
			valType = PropertyType.Bool;
		else if( val is string )
			valType = PropertyType.String;
		else
			throw new NotImplementedException();

		StreamHelper.WriteInt32( stream, (int)valType );
		// The + 4 counts the type field written just above.
		return WriteValue( stream, val, valType ) + 4;
	}

	/// <summary>
	/// stores the property
	/// </summary>
	/// <param name="stream">The stream to destine the property to</param>
	/// <returns>the stored bytelength</returns>
	public int Write( Stream stream )
	{
		int num = StreamHelper.WriteInt32( stream, (int) VarType );

		if( ( VarType & PropertyType.Vector ) == PropertyType.Vector )
		{
			num += WriteVector( stream, (IList) Value );
		}
		else if( RawId != 0 )
		{
			num += WriteValue( stream, Value, VarType );
		}
		else if( Value != null )
		{
			// the dictionary is stored without a type field
			stream.Position -= 4;
			num = WriteDictionary( stream, (Dictionary<int,string>) Value );
		}

		/// Write padding bytes to align to 4 byte boundary
		StreamHelper.AlignToDword( stream, ref num );
		return num;
	}

	/// <summary>
	/// stores the dictionary of property names
	/// </summary>
	/// <param name="stream"></param>
	/// <param name="list"></param>
	/// <returns></returns>
	int WriteDictionary( Stream stream, Dictionary<int, string> list )
	{
		int num = 0;
		int count = list.Count;
		num += StreamHelper.WriteInt32( stream, count ); 
		// Dictionary order is the enumeration order of the Dictionary; entries are not sorted by
		// key.
		foreach( KeyValuePair<int,string> pair in list )
		{
			num += StreamHelper.WriteInt32( stream, pair.Key );
			num += StreamHelper.WriteAsciiString( stream, pair.Value );
		}
		return num;
	}

	/// <summary>
	/// specified IList-implemented array object in corresponding PropertyType
	/// </summary>
	/// <param name="stream"></param>
	/// <param name="val"></param>
	/// <returns></returns>
	int WriteVector( Stream stream, IList val )
	{
		int num = 0;
		int count = val.Count;

		/// Write count
		StreamHelper.WriteInt32( stream, count );
		num = 4;

		PropertyType elementType = VarType;
		elementType &= ~ PropertyType.Vector;

		int index = 0;

		/// write object per object.
		while( index < count )
		{
			num += WriteValue( stream, val[ index ], elementType );
			index ++;
		}
		return num;
	}

	/// <summary>
	/// writes a single value of the given type
	/// </summary>
	/// <param name="stream"></param>
	/// <param name="val"></param>
	/// <param name="type"></param>
	/// <returns></returns>
	int WriteValue( Stream stream, object val, PropertyType type )
	{
		int num = 0;
		switch( type )
		{
			case PropertyType.Empty:
			case PropertyType.Null:
				break;
			case PropertyType.Int16:
				num += StreamHelper.WriteInt16( stream, (short) val );
				break;
			case PropertyType.Int32:
			case PropertyType.Int:
				num += StreamHelper.WriteInt32( stream, (int) val );
				break;
			case PropertyType.UInt32:
				num += StreamHelper.WriteInt32( stream, (int)(uint) val );
				break;
			case PropertyType.Double:
				num += StreamHelper.WriteDouble( stream, (double) val );
				break;
			case PropertyType.Bool:
				num += StreamHelper.WriteInt32( stream, (bool) val ? 1 : 0 );
				break;
			case PropertyType.Object:
				num += WriteVariant( stream, val );
				break;
			case PropertyType.AsciiString:
				num += StreamHelper.WriteAsciiString( stream, (string) val );
				break;
			case PropertyType.String:
				num += StreamHelper.WriteUnicodeString( stream, (string) val );
				break;
			case PropertyType.DateTime:
				DateTime dt;
				// A TimeSpan is taken as a tick count from year 1 and is then written the same way
				// as a DateTime.
				if( val is TimeSpan )
					dt = DateTime.FromBinary( ((TimeSpan) val).Ticks );
				else
					dt = (DateTime) val;
				if( this.RawId != 10 )
					dt = dt.ToUniversalTime();
				// This subtracts the same 1601 offset that ReadFileTime adds. A date before 1601
				// makes the difference negative, and the ulong cast then wraps it.
				ulong l = (ulong)( dt.Ticks - 504911232000000000 );
				byte[] td = BitConverter.GetBytes( l );
				stream.Write( td, 0, td.Length );
				num += td.Length;
				break;
			case PropertyType.Blob:
				num += WriteBlob( stream, (byte[]) val );
				break;
			default:
				throw new NotImplementedException();
		}
		return num;
	}

	/// <summary>
	/// writes a length-prefixed byte block
	/// </summary>
	/// <param name="stream"></param>
	/// <param name="bytes"></param>
	/// <returns></returns>
	int WriteBlob( Stream stream, byte[] bytes )
	{
		int num = 0;
		int len = bytes.Length;
		num += StreamHelper.WriteInt32( stream, len );
		stream.Write( bytes, 0, len );
		num += len;
		return num;
	}

	/// <summary>
	/// Takes the value and type when the type is a supported one
	/// </summary>
	/// <param name="val"></param>
	/// <param name="type"></param>
	/// <returns></returns>
	public bool IsCompatible( object val, PropertyType type )
	{
		switch( type )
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
			// These types are accepted without checking that val matches them. A mismatch only
			// shows up later, when Write casts the value.
			case PropertyType.Vector:
			case PropertyType.ObjectArray:
			case PropertyType.AsciiStringArray:
			case PropertyType.StringArray:
				Value2 = val;
				VarType2 = (VarEnum) type;
				return true;
		}
		return false;
	}
	#endregion

	#region IComparable Members
	public int CompareTo(object obj)
	{
		OleProperty comp = (OleProperty)obj;
		// Subtraction orders properties by RawId. It assumes ids stay small enough that the
		// difference cannot overflow int.
		return RawId - comp.RawId;
	}
	#endregion
}
