/*
 * Packs a run of numeric cells in one row into a record tagged 189, each value compressed to four
 * bytes by EncodeRkValue. Layout: row in bytes 0-1, first column in byte 2, then six bytes per
 * cell (2-byte style index, 4-byte encoded value), then the last column; e.g. three cells give
 * Size 24 with lastColumn at byte 22.
 */
using System;
using System.Linq;
using System.Text;
using System.Drawing.Imaging;
using MellaRio.Core;
using System.Collections;
using System.Windows.Forms;

internal class MultipleRkRecord : PacketBase
{
	public	MultipleRkRecord( UInt16 row, Byte firstColumn, Byte lastColumn, ArrayList styleIndexes, ArrayList values )
	{
		Tag( 189 );
		Size( (Int16)(6 + 6 * styleIndexes.Count) );
		data = new byte[ Size() ];

		Array.Copy( BitConverter.GetBytes( row ), data, 2 );
		data[ 2 ] = firstColumn;

		int data_pos = 4;
		for( int i=0; i<styleIndexes.Count; i++ )
		{
			// Unboxing casts: elements must be boxed UInt16 and double exactly, and values needs
			// at least as many items as styleIndexes, or an exception is thrown.
			UInt16 t_RowIndx = (UInt16)styleIndexes[i];
			double t_Val = (double)values[i];
			
			Array.Copy( BitConverter.GetBytes( t_RowIndx ), 0, data, data_pos, 2 );
			data_pos+=2;

			Array.Copy( EncodeRkValue( t_Val ), 0, data, data_pos, 4 );
			data_pos+=4;
		}	
		data[ data_pos ] = lastColumn;
	}

	/// <summary>
	/// Tries four 30-bit forms and stores the form in the low two bits. Form 0 takes the double's
	/// top four bytes when its low 34 bits are zero (1.0 gives 00 00 F0 3F on a little-endian
	/// machine), form 2 stores an integer shifted left by 2 (2097153 gives 06 00 80 00), and forms
	/// 1 and 3 repeat those two on value * 100. The low two bits are zero in each case, so adding
	/// the flag never carries.
	/// </summary>
	internal static byte[] EncodeRkValue( double value )
	{
		byte[] t_Val = new byte[4];
		byte[] t_Res = BitConverter.GetBytes( (double) value );
		
		if ( ( t_Res[ 4 ] & 0x03 ) == 0 && t_Res[ 0 ] == 0 && t_Res[ 1 ] == 0 && t_Res[ 2 ] == 0 && t_Res[ 3 ] == 0 )
		{
			t_Val[ 0 ] = t_Res[ 4 ];
			t_Val[ 1 ] = t_Res[ 5 ];
			t_Val[ 2 ] = t_Res[ 6 ];
			t_Val[ 3 ] = t_Res[ 7 ];
		}
		else if ( Math.Abs ( value - (int) value ) < double.Epsilon && Math.Abs ( (int) value ) < 536870911 )
		{
			Int32 t_Ar = (int) value << 2;
			t_Res = BitConverter.GetBytes( t_Ar );
			t_Val[ 0 ] = (byte)( t_Res[ 0 ] + 2 );
			t_Val[ 1 ] = t_Res[ 1 ];
			t_Val[ 2 ] = t_Res[ 2 ];
			t_Val[ 3 ] = t_Res[ 3 ];
		}
		else
		{
			double t_Ar = (double) ( value * 100 );
			t_Res = BitConverter.GetBytes( t_Ar );
			
			if ( ( t_Res[ 4 ] & 0x03 ) == 0 && t_Res[ 0 ] == 0 && t_Res[ 1 ] == 0 && t_Res[ 2 ] == 0 && t_Res[ 3 ] == 0 )
			{
				t_Val[ 0 ] = (byte)( t_Res[ 4 ] + 1 );
				t_Val[ 1 ] = t_Res[ 5 ];
				t_Val[ 2 ] = t_Res[ 6 ];
				t_Val[ 3 ] = t_Res[ 7 ];
			}
			else
			{
				// This last form keeps only the integer part of value * 100.
				t_Res = BitConverter.GetBytes( (int) t_Ar << 2 );
				t_Val[ 0 ] = (byte)( t_Res[ 0 ] + 3 );
				t_Val[ 1 ] = t_Res[ 1 ];
				t_Val[ 2 ] = t_Res[ 2 ];
				t_Val[ 3 ] = t_Res[ 3 ];
			}
		}
		return t_Val;
	}
}
