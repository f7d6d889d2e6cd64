/*
 * Declares a record type that adds nothing to TwoStringRecord; each constructor passes its
 * arguments straight to the matching base constructor.
 */
using System;
using System.IO;
using MellaRio.Core.Parser.Biff_Records;

[CLSCompliant(false)]
[RecordType(MellaRio.Core.Parser.Biff_Records.TBIFFRecord.DCONNAME)]
internal class DConnameRecord : TwoStringRecord
{
	#region Constructors
	public DConnameRecord()
	{
	}

	public DConnameRecord( Stream stream, out int iSize )
		: base( stream, out iSize )
	{
	}

	public DConnameRecord( int id )
		: base( id )
	{
	}

	#endregion
}
