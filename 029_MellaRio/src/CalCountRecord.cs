/*
 * Holds one unsigned 16-bit value for a record whose payload is always exactly two bytes.
 * ParseStructure reads the value from a DataProvider at the given offset, and InfillInternalData
 * writes it back and sets the length to two. Until a parse overwrites it, the value is 100.
 */
using System;
using System.IO;

using MellaRio;
using MellaRio.Core.Parser.Biff_Records;

    [CLSCompliant(false)]
    [RecordType(TBIFFRecord.CalCount)]
    class CalCountRecord : BiffRecordRaw
    {
        #region Const

        private const int DEF_RECORD_SIZE = 2;

        #region Override
        /// <summary>
        /// Minimum and maximum both come from DEF_RECORD_SIZE, so two bytes is the only payload
        /// length the record accepts.
        /// </summary>
        public override int MinimumRecordSize => GetRecordSize;
        public int GetRecordSize
        {
            get { return DEF_RECORD_SIZE; }
        }
        public override int MaximumRecordSize => GetDataSize;
        public int GetDataSize
        {
            get { return DEF_RECORD_SIZE; }
        }
        #endregion
        #endregion

        [FieldLayout(0, 2)]
        private ushort m_value = 100;

        #region Properties
        public ushort CalcCount
        {
            get { return m_value; }
            set { m_value = value; }
        }
        #endregion


        #region Constructors
        public CalCountRecord()
            : base()
        {
        }

        public CalCountRecord(Stream stream, out int iRecordSize)
            : base(stream, out iRecordSize)
        {
        }

        public CalCountRecord(int nOption)
            : base(nOption)
        {
        }
        #endregion


        #region Methods
        public override void ParseStructure(DataProvider arrayData, int iOffset, int iLength, ExcelVersion version)
        {
            // iLength is not consulted: exactly two bytes are read at iOffset.
            m_value = arrayData.ReadUInt16(iOffset);
        }

        public override void InfillInternalData(DataProvider arrayData, int iOffset, ExcelVersion version)
        {
            // The length is reset to two on every write, whatever was read before.
            m_iLength = DEF_RECORD_SIZE;
            arrayData.WriteUInt16(iOffset, m_value);
        }
        #endregion
    }
