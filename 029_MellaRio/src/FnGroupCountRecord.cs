/*
 * Reads and writes a 2-byte record holding one 16-bit count, GroupCount. Every size member and
 * GetStoreSize return 2, and ParseStructure and InfillInternalData copy the single word at the
 * record offset.
 */
using System;
using MellaRio;
using MellaRio.Core.Parser.Biff_Records;

    [RecordType( TBIFFRecord.FnGroupCount )]
	[CLSCompliant(false)]
	internal class FnGroupCountRecord : BiffRecordRaw, IRecordStorage
    {
        #region Consts

        private const int DEF_RECORD_SIZE = 2;

        #endregion

        #region Fields

        /// <summary>
        /// A record created without parsing starts with 14; ParseStructure replaces it with the
        /// value read from the data.
        /// </summary>
        [FieldLayout( 0, 2 )]
        private ushort m_iFunctionGroupCount = 14;

        #endregion

        #region Properties

        public ushort GroupCount
        {
            get { return m_iFunctionGroupCount; }
            set { m_iFunctionGroupCount = value; }
        }

        public override int MinimumRecordSize => DataLength;
        public int DataLength
        {
            get { return DEF_RECORD_SIZE; }
        }

        public override int MaximumRecordSize => RecordSize;
        public int RecordSize
        {
            get { return DEF_RECORD_SIZE; }
        }

        #endregion

        #region Constructor

        public FnGroupCountRecord() { }
        public FnGroupCountRecord( System.IO.Stream stream, out int iLength ) : base( stream, out iLength ) { }
        public FnGroupCountRecord( int iSize ) : base( iSize ) { }

        #endregion

        #region Methods

		public override void ParseStructure(DataProvider provider, int iOffset, int iSize, ExcelVersion version)
		{
            // iSize is not checked; exactly two bytes are read at iOffset.
            m_iFunctionGroupCount = provider.ReadUInt16( iOffset );
		}

		public override void InfillInternalData(DataProvider provider, int iOffset, ExcelVersion version)
		{
			provider.WriteUInt16(iOffset, m_iFunctionGroupCount);
			// m_iLength is set to the constant 2, matching GetStoreSize.
			m_iLength = DEF_RECORD_SIZE;
		}

		public override int GetStoreSize(ExcelVersion version)
		{
			return DEF_RECORD_SIZE;
		}

        #endregion
    }
