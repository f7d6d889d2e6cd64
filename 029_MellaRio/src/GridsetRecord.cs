/*
 * Reads and writes a 2-byte record with one 16-bit value, Flag. All size members and GetStoreSize
 * return 2, and parsing and writing copy the single word at the record offset.
 */
using System;
using MellaRio;
using MellaRio.Core.Parser.Biff_Records;

    [RecordType( TBIFFRecord.Gridset )]
	[CLSCompliant(false)]
	internal class GridsetRecord : BiffRecordRaw, IRecordStorage
	{
        #region Consts

        private const int DEF_RECORD_SIZE = 2;

        #endregion

        #region Fields

        /// <summary>
        /// A record built without parsing starts with 1, which InfillInternalData writes unless
        /// Flag is changed first.
        /// </summary>
        [FieldLayout( 0, 2 )]
		private ushort m_fGridSet = 1;

        #endregion

        #region Properties

        public ushort Flag
        {
            get { return m_fGridSet; }
			set{m_fGridSet = value;}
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

		public GridsetRecord() { }
		public GridsetRecord(System.IO.Stream stream, out int iLength) : base(stream, out iLength) { }
		public GridsetRecord(int iSize) : base(iSize) { }

		#endregion

		#region Methods

		public override int GetStoreSize(ExcelVersion version)
		{
			return DEF_RECORD_SIZE;
		}

		public override void ParseStructure(DataProvider provider, int iOffset, int iSize, ExcelVersion version)
		{
			// iSize is not checked; two bytes are read at iOffset.
			m_fGridSet = provider.ReadUInt16( iOffset );
		}

		public override void InfillInternalData(DataProvider provider, int iOffset, ExcelVersion version)
		{
			provider.WriteUInt16(iOffset, m_fGridSet);
			m_iLength = DEF_RECORD_SIZE;
		}

        #endregion
    }
