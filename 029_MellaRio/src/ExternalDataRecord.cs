/*
 * Lays out a fixed-format block for a record tagged 2212: bytes 0-1 repeat the tag (0x08A4) in
 * little-endian order, bytes 12-13 hold the id and bytes 14-15 the constants 0x81 0x01.
 * WriteDataBlock reserves 24 fixed bytes and puts the flags at 16-19, while WriteShortBlock
 * reserves 16.
 */
using System;
using System.Text;
using System.Drawing.Imaging;
using MellaRio.Core;
using System.Windows.Forms;

internal class ExternalDataRecord : PacketBase
{
	internal ExternalDataRecord()
	{
		Tag( 2212 );
	}

	internal void WriteDataBlock( int id, uint flags, byte[] data )
	{
		Size( (Int16)(24 + data.Length) );
		data = new byte[ Size() ];

		data[ 0 ] = 0xa4;
		data[ 1 ] = 0x08;
		Array.Copy( BitConverter.GetBytes( (Int16)id ), 0, data, 12, 2 );
		data[ 14 ] = 0x81;
		data[ 15 ] = 0x01;
		Array.Copy( BitConverter.GetBytes( flags ), 0, data, 16, 4 );
		Array.Copy( BitConverter.GetBytes( data.Length ), 0, data, 20, 4 );
		Array.Copy( data, 0, data, 24, data.Length );
	}

	internal void WriteShortBlock( int id, byte[] data )
	{
		Size( (Int16)(16 + data.Length) );
		data = new byte[ Size() ];

		data[ 0 ] = 0xa4;
		data[ 1 ] = 0x08;
		Array.Copy( BitConverter.GetBytes( (Int16)id ), 0, data, 12, 2 );
		data[ 14 ] = 0x81;
		data[ 15 ] = 0x01;
		Array.Copy( data, 0, data, 16, data.Length );
	}
}
