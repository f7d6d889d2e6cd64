using System;
using System.Text;
using System.Drawing.Imaging;
using MellaRio.Core;
using System.Windows.Forms;

internal class WindowInfoRecord2 : PacketBase
{
	internal WindowInfoRecord2( Workbook2 workbook )
	{
		ftx( (Int16)61 );
		ftt( 18 );
		ftp = new byte[ 18 ];

		WorksheetOptions t_WindowOptions = workbook.fev().ahgo();

		Array.Copy( BitConverter.GetBytes( (UInt16)t_WindowOptions.BottomMargin() ), 0, ftp,  0, 2 );
		Array.Copy( BitConverter.GetBytes( (UInt16)t_WindowOptions.TopMargin() ), 0, ftp,  2, 2 );
		Array.Copy( BitConverter.GetBytes( (UInt16)t_WindowOptions.RightMargin() ), 0, ftp,  4, 2 );
		Array.Copy( BitConverter.GetBytes( (UInt16)t_WindowOptions.LeftMargin() ), 0, ftp,  6, 2 );

		ftp[ 14 ] = 0x01;
		ftp[ 16 ] = 0x58;
		ftp[ 17 ] = 0x02;

		Array.Copy( BitConverter.GetBytes( (UInt16)workbook.ffd() ), 0, ftp, 10, 2 );
		Array.Copy( BitConverter.GetBytes( (UInt16)workbook.fgh() ), 0, ftp, 12, 2 );
		Array.Copy( BitConverter.GetBytes( (UInt16)t_WindowOptions.DefaultRowHeight() ), 0, ftp, 16, 2 );

		if ( t_WindowOptions.IsRightToLeft() )
			ftp[  8 ] |= 0x01;

		if ( t_WindowOptions.IsInitialized() )
			ftp[  8 ] |= 0x02;

		if ( t_WindowOptions.ShowFormulas() )
			ftp[  8 ] |= 0x08;

		if ( t_WindowOptions.ShowGrid() )
			ftp[  8 ] |= 0x10;

		if ( t_WindowOptions.ShowHeaders() )
			ftp[  8 ] |= 0x20;

	}

	internal void SetStepWidth( UInt16 value )
	{
		Array.Copy( BitConverter.GetBytes( value ), 0, ftp, 10, 2 );
	}

	internal void SetShowFlag( Boolean value )
	{
		if ( value )
			ftp[8] |= 0x8 ;
		else 
			ftp[8] &= 0xf7 ;
	}

	internal void SetLockFlag( Boolean value )
	{
		if ( value )
			ftp[8] |= 0x10 ;
		else 
			ftp[8] &= 0xef ;
	}

	internal void SetFrozenRow( bool value, int row )
	{
		if (value)
			ftp[8] |= 0x20 ;
		else 
			ftp[8] &= 0xDF;

		Array.Copy(BitConverter.GetBytes(row), 0, ftp, 12, 2);
	}

}
