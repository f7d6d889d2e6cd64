/*
 * Stores one fixed 8-byte entry: a 32-bit stream position followed by two 16-bit words.
 * ParseStructure and InfillInternalData move the three fields at offsets 0, 4 and 6. Every size
 * member and GetStoreSize report 8 bytes, so the record's length never changes.
 */
using System;
using MellaRio;
using MellaRio.Core.Parser.Biff_Records;

    [RecordType(TBIFFRecord.ExtSSTInfoSub)]
	[CLSCompliant(false)]
	internal class ExtSstInfoSubRecord : BiffRecordRaw, IRecordStorage
	{
        #region Consts

        private const int DEF_RECORD_SIZE = 8;

        #endregion

        #region Fields

        /// <summary>
        /// The absolute stream position of the first string bucket in SST.
        /// </summary>
        [FieldLayout( 0, 4, true )]
        private int m_AbsoluteSSTPosition = 0;
        [FieldLayout( 4, 2 )]
        private ushort m_iBucketOffset = 0;
        [FieldLayout( 6, 2 )]
        private ushort m_iReserved = 0;
        #endregion

        #region Constructor

        public ExtSstInfoSubRecord() { }
        public ExtSstInfoSubRecord( System.IO.Stream stream, out int iLength ) : base( stream, out iLength ) { }
        public ExtSstInfoSubRecord( int iSize ) : base( iSize ) { }

        #endregion

        #region Properties
        /// <summary>
        /// Gets and sets the absolute stream position of the first string in the bucket.
		/// This can be used to find the SST record in the Excel file.
        /// </summary>
        public int StreamPosition
        {
			get{return m_AbsoluteSSTPosition;}
			set{m_AbsoluteSSTPosition = value;}
        }

        /// <summary>
        /// Reads and writes the 16-bit word stored at offset 4.
        /// </summary>
        public ushort RecordCount
		{
			get{return m_iBucketOffset;}
			set
			{
				// Values above DEF_RECORD_MAX_SIZE_WITH_HADER throw, and the stored word is left
				// unchanged.
				if(value > DEF_RECORD_MAX_SIZE_WITH_HADER)
					throw new ArgumentOutOfRangeException("count", "count");
                m_iBucketOffset = value;
			}
        }

        /// <summary>
        /// Read-only: it returns the word at offset 6, which only parsing changes; records built
        /// without parsing write 0 there.
        /// </summary>
        public ushort BucketOffset
        {
            get { return m_iReserved; }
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

        #region Methods
		public override int GetStoreSize(ExcelVersion version)
		{
			return DEF_RECORD_SIZE;
		}

		public override void ParseStructure(DataProvider provider, int iOffset, int iSize, ExcelVersion version)
		{
			// iSize is ignored; the three fields are read at fixed offsets matching their
			// FieldLayout attributes.
			m_AbsoluteSSTPosition = provider.ReadInt32(iOffset);
            m_iBucketOffset = provider.ReadUInt16(iOffset + 4);
            m_iReserved = provider.ReadUInt16(iOffset + 6);
		}

		public override void InfillInternalData(DataProvider provider, int iOffset, ExcelVersion version)
		{
			provider.WriteInt32(iOffset, m_AbsoluteSSTPosition);
			provider.WriteUInt16(iOffset + 4, m_iBucketOffset);
			provider.WriteUInt16(iOffset + 6, m_iReserved);
			// The length is a constant, so setting it after the writes rather than before does not
			// change what is written.
			m_iLength = DEF_RECORD_SIZE;
		}

		#endregion
	}
