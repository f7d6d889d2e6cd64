/*
 * Represents a record that carries no data of its own. Parsing and the after-load hook do nothing,
 * and the minimum size is zero. Serialising sets the stored length to zero, so nothing but the
 * record itself is written. Each of the three constructors only passes its arguments to the base
 * record.
 */
using System;
using System.IO;
using MellaRio;
using MellaRio.Core.Parser.Biff_Records;

/// <summary>
/// BEGIN Record.
/// </summary>
[CLSCompliant(false), RecordType(TBIFFRecord.Begin)]
internal class EmptyStructureRecord : RawDataRecord
{
	/*** fields ***/

	/*** end fields ***/


	/*** constructors ***/
	#region Constructors

	public EmptyStructureRecord()
		: base()
	{
	}

	public EmptyStructureRecord(Stream stream, out int recordCode)
		: base(stream, out recordCode)
	{
	}

	public EmptyStructureRecord( int biffVersion ) : base( biffVersion ){}

	#endregion
	/*** end contructors ***/



	/*** properties ***/
	#region Properties


	public override int MinimumRecordSize
	{
		get { return 0; }
	}


	#endregion
	/*** end properties ***/




	/*** methods ***/
	#region Methods

	#region public
	#region override

	public override void ParseStructure(DataProvider provider, int offset, int length, ExcelVersion version )
	{
	}


	public override void AfterDataLoaded()
	{
	}


	public override void InfillInternalData( ExcelVersion version )
	{
		m_iLength = 0;
	}



	#endregion
	#endregion
	#endregion
	/*** end methods ***/
}
