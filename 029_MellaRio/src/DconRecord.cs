/*
 * Holds a fixed 8-byte record of four 16-bit words at offsets 0, 2, 4 and 6, exposed as one number
 * and three flags. ParseStructure and InfillInternalData move the words in the same order and at
 * the same positions their FieldLayout attributes give.
 */
using System;
using MellaRio;
using MellaRio.Core.Parser.Biff_Records;

	[RecordType(TBIFFRecord.DCON)]
	[CLSCompliant(false)]
    internal class DconRecord : BiffRecordRaw
    {

        #region Consts

        private const int DEF_RECORD_SIZE = 8;

        #endregion

        #region Fields

        [FieldLayout( 0, 2, true )]
        private Int16 m_iReference;
        [FieldLayout( 2, 2, true )]
        private Int16 m_iInclude;
        [FieldLayout(4, 2, true)]
        private Int16 m_iEqualSign;
        [FieldLayout( 6, 2,true )]
        private Int16 m_iName;

        #endregion

        #region Constructor

        public DconRecord() { }
        public DconRecord( System.IO.Stream stream, out int iLength ) : base( stream, out iLength ) { }
        public DconRecord(int iSize) : base(iSize) { }

        #endregion

        #region Properties
        public Int16 DataRow
        {
            get { return m_iReference; }
            set { m_iReference = value; }
        }

        public bool RowFlag
        {
            // A flag reads true only when the stored word is exactly 1, so any other nonzero value
            // parsed from a file reads as false; the setters always store 1 or 0.
            get { return m_iInclude == 1; }
            set { m_iInclude = (Int16)(value ? 1 : 0); }
        }

        public bool ColumnFlag
        {
            get { return m_iEqualSign == 1; }
            set { m_iEqualSign = (Int16)(value ? 1 : 0); }
        }

        public bool LinkFlag
        {
            get { return m_iName == 1; }
            set { m_iName = (Int16)(value ? 1 : 0); }
        }

        #endregion

        #region Methods

		/// <summary>
		/// The minimum and maximum record sizes both report the same 8 bytes.
		/// </summary>
		public override int MinimumRecordSize => StoreSize;
		public int StoreSize
		{
			get { return DEF_RECORD_SIZE; }
		}

		public override int MaximumRecordSize => DataLength;
		public int DataLength
		{
			get { return DEF_RECORD_SIZE; }
		}

		public override void ParseStructure(DataProvider provider, int iOffset, int iSize, ExcelVersion version)
		{
			// iSize is not consulted; the four words are always read at fixed offsets from
			// iOffset.
			m_iReference = provider.ReadInt16(iOffset);
			m_iInclude = provider.ReadInt16(iOffset + 2);
			m_iEqualSign = provider.ReadInt16(iOffset + 4);
			m_iName = provider.ReadInt16(iOffset + 6);
		}

		public override void InfillInternalData(DataProvider provider, int iOffset, ExcelVersion version)
		{
			m_iLength = GetStoreSize(version);
			provider.WriteInt16(iOffset, m_iReference);
			provider.WriteInt16(iOffset + 2, m_iInclude);
			provider.WriteInt16(iOffset + 4, m_iEqualSign);
			provider.WriteInt16(iOffset + 6, m_iName);
		}

        #endregion
    }
