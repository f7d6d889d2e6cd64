/*
 * Holds two strings, a source and a range, stored one after the other in the record's data.
 * Loading decodes them in that order from offset 0, and each decode moves a shared position
 * forward. Serialising writes them in the same order, so the read order and the write order must
 * stay matched.
 */
using System;
using System.IO;
using MellaRio;
using MellaRio.Core.Parser.Biff_Records;

/// <summary>
/// DCONBIN Record.
/// </summary>
[CLSCompliant(false), RecordType(TBIFFRecord.DCONBIN)]
internal class TwoStringRecord : RawDataRecord
{
	/*** fields ***/
	private string m_strSource = string.Empty;
	private string m_strRange = string.Empty;
	/*** end fields ***/


	/*** constructors ***/
	#region Constructors

	public TwoStringRecord()
		: base()
	{
	}

	public TwoStringRecord(Stream stream, out int recordCode)
		: base(stream, out recordCode)
	{
	}

	public TwoStringRecord( int biffVersion ) : base( biffVersion ){}

	#endregion
	/*** end contructors ***/



	/*** properties ***/
	#region Properties


	public string Source
	{
		get { return m_strSource; }
		set
		{
			// Null is rejected, so both strings stay non-null for encoding; each starts out empty.
			if ( value == null ) throw new ArgumentNullException( "Source" );
			m_strSource = value;
		}
	}

	public string Range
	{
		get { return m_strRange; }
		set
		{
			if ( value == null ) throw new ArgumentNullException( "Range" );
			m_strRange = value;
		}
	}


	#endregion
	/*** end properties ***/




	/*** methods ***/
	#region Methods

	#region public
	#region override

	public override void AfterDataLoaded()
	{
		int pos = 0;
		m_strSource = decode( ref pos );
		m_strRange = decode( ref pos );
	}


	public override void InfillInternalData( ExcelVersion version )
	{
		AutoGrowData = true;
		bool truncate = IsCompressible( m_strSource );
		int pos = ParseVerString( 0, m_strSource, true, truncate );
		truncate = IsCompressible( m_strRange );
		// The range is written starting at the value returned for the source, and the length is
		// that value plus the value returned for the range.
		m_iLength = pos + ParseVerString( pos, m_strRange, false, truncate );
	}

	#endregion
	#endregion
	#endregion
	/*** end methods ***/
}
