/*
 * Writes a byte payload as one record tagged 77 when it fits, or as a record tagged 77 followed by
 * records tagged 60 when it does not, keeping each body at or under 8224 bytes.
 */
using System;
using System.Text;
using System.Drawing.Imaging;
using MellaRio.Core;
using System.Windows.Forms;

internal class ContinueRecord : PacketBase
{
	internal ContinueRecord()
	{
		Tag( (Int16)77 );
	}

	internal void SetPayload( byte[] data )
	{
		data = data;
	}

	/// <summary>
	/// The first body carries two zero bytes (header bytes 4-5) before the payload, hence the + 2.
	/// Example: a 10000-byte payload writes 8222 bytes under tag 77 with size 8224, then the
	/// remaining 1778 bytes under tag 60.
	/// </summary>
	internal override void WriteTo( BinaryStreamWriter writer )
	{
		byte[] t_Data;

		if ( data.Length + 2 > 8224 )
		{
			int t_Counter;
			t_Data = new byte[6];
			t_Data[ 0 ] = (byte)77;

			Array.Copy( BitConverter.GetBytes( (Int16)8224 ), 0, t_Data, 2, 2 );
			writer.Write( t_Data );
			writer.Write( data, 0, 8224 - 2 );
			t_Counter = 8224 - 2;

			t_Data = new byte[4];
			t_Data[ 0 ] = (byte)60;

			while ( t_Counter < data.Length )
			{
				var t_CONTINUEdataSize = data.Length - t_Counter;
				if ( t_CONTINUEdataSize > 8224 )
				{
					Array.Copy( BitConverter.GetBytes( (Int16)8224 ), 0, t_Data, 2, 2 );
					writer.Write( t_Data );
					writer.Write( data, t_Counter, 8224 );
					t_Counter += 8224;
					continue;
				}

				Array.Copy( BitConverter.GetBytes( (Int16)t_CONTINUEdataSize ), 0, t_Data, 2, 2 );
				writer.Write( t_Data );
				writer.Write( data, t_Counter, t_CONTINUEdataSize );
				t_Counter += t_CONTINUEdataSize;
			}
		}
		else
		{
			t_Data = new byte[6];
			t_Data[ 0 ] = (byte)77;
			Array.Copy( BitConverter.GetBytes( data.Length + 2 ), 0, t_Data, 2, 2 );
			writer.Write( t_Data );
			writer.Write( data );
		}
	}
}
