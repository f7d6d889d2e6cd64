/*
 * Reads and writes a 2-byte record holding one 16-bit value, exposed as Value. It does not
 * implement IRecordStorage, and it reports its size through DataLength and StoreSize overrides,
 * both 2.
 */
using System;
using MellaRio;
using MellaRio.Core.Parser.Biff_Records;

    [RecordType( TBIFFRecord.Iteration )]
	[CLSCompliant(false)]
	internal class IterationRecord : BiffRecordRaw
    {
        #region Consts

        private const int DEF_RECORD_SIZE = 2;

        #endregion

        #region Fields

        /// <summary>
        /// Starts at 0 for a record built without parsing.
        /// </summary>
        [FieldLayout( 0, 2 )]
        private ushort m_iIterationOption;

        #endregion

        #region Properties

        public ushort Value
        {
            get { return m_iIterationOption; }
            set { m_iIterationOption = value; }
        }

        public override int DataLength
        {
            get { return DEF_RECORD_SIZE; }
        }

        public override int StoreSize
        {
            get { return DEF_RECORD_SIZE; }
        }

        #endregion

        #region Constructor

        public IterationRecord() { }
        public IterationRecord( System.IO.Stream stream, out int iLength ) : base( stream, out iLength ) { }
        public IterationRecord( int iSize ) : base( iSize ) { }

        #endregion

        #region Methods

		public override void ParseStructure(DataProvider provider, int iOffset, int iSize, ExcelVersion version)
		{
            m_iIterationOption = provider.ReadUInt16( iOffset );
		}

		public override void InfillInternalData(DataProvider provider, int iOffset, ExcelVersion version)
		{
			// The length is set before the write, but because it is the constant 2 the order makes
			// no difference.
			m_iLength = DEF_RECORD_SIZE;
			provider.WriteUInt16(iOffset, m_iIterationOption);
		}

        #endregion
	}
