using System;
using System.Text;
using System.Drawing.Imaging;
using MellaRio.Core;
using System.Windows.Forms;

internal class ExternalDataRecord : PacketBase
{
	internal ExternalDataRecord()
	{
		ftx( (Int16)2212 );
	}

	internal void WriteDataBlock( int id, uint flags, byte[] data )
	{
		ftt( (Int16)(24 + data.Length) );
		ftp = new byte[ fts() ];

		ftp[ 0 ] = 0xa4;
		ftp[ 1 ] = 0x08;
		Array.Copy( BitConverter.GetBytes( (Int16)id ), 0, ftp, 12, 2 );
		ftp[ 14 ] = 0x81;
		ftp[ 15 ] = 0x01;
		Array.Copy( BitConverter.GetBytes( flags ), 0, ftp, 16, 4 );
		Array.Copy( BitConverter.GetBytes( data.Length ), 0, ftp, 20, 4 );
		Array.Copy( data, 0, ftp, 24, data.Length );
	}

	internal void WriteShortBlock( int id, byte[] data )
	{
		ftt( (Int16)(16 + data.Length) );
		ftp = new byte[ fts() ];

		ftp[ 0 ] = 0xa4;
		ftp[ 1 ] = 0x08;
		Array.Copy( BitConverter.GetBytes( (Int16)id ), 0, ftp, 12, 2 );
		ftp[ 14 ] = 0x81;
		ftp[ 15 ] = 0x01;
		Array.Copy( data, 0, ftp, 16, data.Length );
	}
}
