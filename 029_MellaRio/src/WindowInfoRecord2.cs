/*
 * Builds the 18-byte record tagged 61 from the workbook's WorksheetOptions and two workbook
 * values, and lets callers patch single fields afterwards. Bytes 0-7 hold the four margin values,
 * bytes 10-11 and 12-13 the workbook's ffd() and fgh() results, bytes 16-17 the default row
 * height, and byte 8 a set of flag bits.
 */
using System;
using System.Text;
using System.Drawing.Imaging;
using MellaRio.Core;
using System.Windows.Forms;

internal class WindowInfoRecord2 : PacketBase
{
	internal WindowInfoRecord2( Workbook2 workbook )
	{
		Tag( (Int16)61 );
		Size( 18 );
		data = new byte[ 18 ];

		WorksheetOptions t_WindowOptions = workbook.fev().ahgo();

		Array.Copy( BitConverter.GetBytes( (UInt16)t_WindowOptions.BottomMargin() ), 0, data,  0, 2 );
		Array.Copy( BitConverter.GetBytes( (UInt16)t_WindowOptions.TopMargin() ), 0, data,  2, 2 );
		Array.Copy( BitConverter.GetBytes( (UInt16)t_WindowOptions.RightMargin() ), 0, data,  4, 2 );
		Array.Copy( BitConverter.GetBytes( (UInt16)t_WindowOptions.LeftMargin() ), 0, data,  6, 2 );

		// The 0x58 0x02 written to bytes 16-17 is always replaced by DefaultRowHeight below.
		data[ 14 ] = 0x01;
		data[ 16 ] = 0x58;
		data[ 17 ] = 0x02;

		Array.Copy( BitConverter.GetBytes( (UInt16)workbook.ffd() ), 0, data, 10, 2 );
		Array.Copy( BitConverter.GetBytes( (UInt16)workbook.fgh() ), 0, data, 12, 2 );
		Array.Copy( BitConverter.GetBytes( (UInt16)t_WindowOptions.DefaultRowHeight() ), 0, data, 16, 2 );

		if ( t_WindowOptions.IsRightToLeft() )
			data[  8 ] |= 0x01;

		if ( t_WindowOptions.IsInitialized() )
			data[  8 ] |= 0x02;

		if ( t_WindowOptions.ShowFormulas() )
			data[  8 ] |= 0x08;

		if ( t_WindowOptions.ShowGrid() )
			data[  8 ] |= 0x10;

		if ( t_WindowOptions.ShowHeaders() )
			data[  8 ] |= 0x20;

	}

	/// <summary>
	/// Overwrites bytes 10-11, which the constructor set from ffd().
	/// </summary>
	internal void SetStepWidth( UInt16 value )
	{
		Array.Copy( BitConverter.GetBytes( value ), 0, data, 10, 2 );
	}

	/// <summary>
	/// The setters share byte 8's bits with the constructor: 0x08 here is the ShowFormulas bit,
	/// 0x10 in SetLockFlag the ShowGrid bit and 0x20 in SetFrozenRow the ShowHeaders bit, so a
	/// later call overrides those options.
	/// </summary>
	internal void SetShowFlag( Boolean value )
	{
		if ( value )
			data[8] |= 0x8 ;
		else 
			data[8] &= 0xf7 ;
	}

	internal void SetLockFlag( Boolean value )
	{
		if ( value )
			data[8] |= 0x10 ;
		else 
			data[8] &= 0xef ;
	}

	/// <summary>
	/// Also replaces the fgh() value in bytes 12-13 with the first two bytes of row (its low 16
	/// bits on a little-endian machine), whether value is true or false.
	/// </summary>
	internal void SetFrozenRow( bool value, int row )
	{
		if (value)
			data[8] |= 0x20 ;
		else 
			data[8] &= 0xDF;

		Array.Copy(BitConverter.GetBytes(row), 0, data, 12, 2);
	}

}
