/*
 * Holds a list of formatting runs and moves it between this object and a DataProvider buffer; each
 * run pairs a first character index with a font index. ParseStructure reads a 2-byte count
 * followed by that many 4-byte runs. InfillInternalData writes the same layout back, and
 * GetStoreSize reports its length. Setting Entries replaces the array and brings the count in line
 * with it, while Clone gives the copy its own run array.
 */
using System;
using MellaRio;
using MellaRio.Core.Parser.Biff_Records;

[CLSCompliant(false)]
[RecordType(TBIFFRecord.ChartAlruns)]
internal class ChartAlrunsRecord : BiffRecordRaw, IRecordStorage, ICloneable
{
	#region Private

	[FieldLayout( 0, 2 )]
	private ushort m_numberOfFormatRuns;

	// each entry 4 bytes
	private LabelRun[] m_formattingRuns = new LabelRun[0];

	#endregion

	#region Public properties

	[CLSCompliant(false)]
	public ushort EntryCount
	{
		get{return m_numberOfFormatRuns;}
        // Changes only the count, not the array; the write loop indexes Entries with this count,
        // so it must not exceed Entries.Length.
        set
		{
			if( value != m_numberOfFormatRuns )
				m_numberOfFormatRuns = value;
		}
	}


	[CLSCompliant(false)]
	public LabelRun[] Entries
	{
		get{ return m_formattingRuns;}
		set
		{
			if( value == null)
				throw new System.ArgumentNullException("value");
			m_formattingRuns = value;
			// The count is cast from the array length, so an array of 65536 runs wraps it to 0.
			m_numberOfFormatRuns = (ushort)m_formattingRuns.Length;
		}
	}
	




	#endregion

	#region .ctor's

	public ChartAlrunsRecord(){}

	public ChartAlrunsRecord( System.IO.Stream iStream, out int iLength )
		: base( iStream, out iLength ){}

	public ChartAlrunsRecord( int iSize ) : base( iSize ){}

	#endregion

	#region Methods

	public override void ParseStructure( DataProvider iStream, int iOffset, int iItemSize, ExcelVersion version )
	{
		m_numberOfFormatRuns = iStream.ReadUInt16( iOffset );
		// The array is sized from the count just read; with a count of 0 the loop is skipped and
		// Entries is empty.
		m_formattingRuns = new LabelRun[m_numberOfFormatRuns];
        int iPos = iOffset + 2;
		for( int n0 = 0 ; n0 < m_numberOfFormatRuns ; ++n0 )
		{
			m_formattingRuns[n0] = new LabelRun( 
				iStream.ReadUInt16( iPos ),
				iStream.ReadUInt16( iPos + 2 ) );
            iPos += LabelRun.EntrySize;
		}
	}

	public override void InfillInternalData( DataProvider iStream, int iOffset, ExcelVersion version )
	{
		iStream.WriteUInt16( iOffset, m_numberOfFormatRuns );
        int iPos = iOffset + 2;
		for( int n0 = 0 ; n0 < m_numberOfFormatRuns ; ++n0 )
		{
			iStream.WriteUInt16( iPos, m_formattingRuns[n0].FirstCharIndex );
			iStream.WriteUInt16( iPos + 2, m_formattingRuns[n0].FontIndex );
            iPos += LabelRun.EntrySize;
		}
		// iPos is the end position and includes iOffset; with iOffset 0 and three runs it is 14,
		// which matches GetStoreSize.
		m_iLength = iPos;
	}

	[CLSCompliant(false)]
	public override int GetStoreSize(ExcelVersion version)
	{
		// Two bytes for the count plus four per run, so three runs give 2 + 3 * 4 = 14. This uses
		// the array length, while InfillInternalData loops over the stored count.
		return 2 + ( m_formattingRuns.Length * 4 );
	}

	public override object Clone()
	{
		ChartAlrunsRecord retVal = (ChartAlrunsRecord)base.Clone();
		if( m_formattingRuns != null )
		{
			int count;
			count = m_formattingRuns.Length;
			// A new array is made so the clone never shares the array with this record; each
			// element is copied into it through ArrayCloner.CloneObject.
			retVal.m_formattingRuns = new LabelRun[count];
			for( int i = 0 ; i < count ; ++i)
				retVal.m_formattingRuns[i] = (LabelRun)ArrayCloner.CloneObject( m_formattingRuns[i] );
		}
		return retVal;
	}

	#endregion

	#region LabelRun
	internal class LabelRun : ICloneable
	{
        internal const int EntrySize = 4;

		private ushort m_charIndex;
		private ushort m_fontIndex;

		[CLSCompliant(false)]
		public ushort FirstCharIndex
		{
			get { return m_charIndex; }
			set { m_charIndex = value; }
		}

		[CLSCompliant(false)]
		public ushort FontIndex
		{
			get { return m_fontIndex; }
			set { m_fontIndex = value; }
		}

		public LabelRun( ushort iCharIndex, ushort iFontIndex )
		{
			m_charIndex = iCharIndex;
			m_fontIndex = iFontIndex;
		}

		#region ICloneable Members

		public object Clone()
		{
			// Both fields are ushort values, so the member-wise copy shares nothing with the
			// original.
			return MemberwiseClone();
		}

		#endregion
	}
	#endregion
}
