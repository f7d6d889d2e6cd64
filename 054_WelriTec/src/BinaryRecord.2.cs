/*
 * Wraps a text value as a sized record whose size is the codec's byte count for the string, so
 * reading consumes exactly that many bytes.
 */
using System;
using System.IO;

internal class BinaryRecord : SizedRecord
{
	private String text;

	#region Constructor
	/// <summary>
	/// The text stays null until Read fills it from the stream.
	/// </summary>
	internal BinaryRecord( int recordType, int size ) : base( recordType, size )
	{
	}

	internal BinaryRecord( int recordType, String value ) : base( recordType, StringCodec2.GetByteCount( value ) )
	{
		text = value;
	}
	#endregion



	internal override void Read( BinaryReader reader )
	{
		text = StringCodec2.Read( reader, Size() );
	}

	internal override void Write( BinaryWriter writer )
	{
		StringCodec2.Write( text, writer );
	}

	#region Properties

	internal String Value
	{
		get { return text; }
	}
	#endregion
}
