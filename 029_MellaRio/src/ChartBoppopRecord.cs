/*
 * Maps an 18-byte binary chart record onto typed fields: a byte, a flag byte, five 16-bit words, a
 * signed 32-bit value and a trailing 16-bit word. Two single-bit flags overlay bit 0 of byte 1 and
 * bit 0 of the word at offset 16. ParseStructure reads every field at a fixed offset from a
 * DataProvider, and the properties expose them. InfillInternalData writes them back in the same
 * layout, first trimming the overlaid fields to bit 0, and reports 18 as the stored length, the
 * same size GetStoreSize returns.
 */
using System;

using MellaRio;
using MellaRio.Core.Parser.Biff_Records;

    [CLSCompliant(false)]
    [RecordType(TBIFFRecord.ChartBoppop)]
    class ChartBoppopRecord : BiffRecordRaw, IRecordStorage
    {
        private const int ChunkSize = 18;

        [FieldLayout(0, 1)]
        private byte m_clo;

        [FieldLayout(1, 1)]
        private byte m_bSep;

        /// <summary>
        /// Overlays bit 0 of byte 1, the byte that m_bSep also holds whole, so the two fields are
        /// two views of one byte.
        /// </summary>
        [FieldLayout(1, 0, TFieldType.Bit)]
        private bool m_bP1;

        [FieldLayout(2, 2)]
        private ushort m_wSplit;

        [FieldLayout(4, 2)]
        private ushort m_wSizeIns;

        [FieldLayout(6, 2)]
        private ushort m_wSizeOth;

        [FieldLayout(8, 2)]
        private ushort m_wSizeSec;

        [FieldLayout(10, 2)]
        private ushort m_wPctSold;

        /// <summary>
        /// Signed 32-bit value at bytes 12 to 15. With the 2-byte word at offset 16 it brings the
        /// layout to ChunkSize: 1+1+2+2+2+2+2+4+2 = 18 bytes.
        /// </summary>
        [FieldLayout(12, 4, true)]
        private int m_iAngle;

        [FieldLayout(16, 2)]
        private ushort m_wReserved;

        /// <summary>
        /// Overlays bit 0 of the word at offset 16, which m_wReserved also holds.
        /// </summary>
        [FieldLayout(16, 0, TFieldType.Bit)]
        private bool m_IsAutoSize;

        /// <summary>
        /// Neither parsing nor writing touches this field; only the IsDirty property reads or sets
        /// it.
        /// </summary>
        private bool m_isParsed = false;

        /// <summary>
        /// Reinterprets the raw byte at offset 0 as ChartPieType, and any byte value is accepted
        /// whether or not it is a defined member.
        /// </summary>
        public ChartPieType PieType
        {
            get { return (ChartPieType)m_clo; }
            set { m_clo = (byte)value; }
        }

        public bool IsEnabled
        {
            get { return m_bP1; }
            set { m_bP1 = value; }
        }

        public SplitType SplitMode
        {
            get { return (SplitType)m_wSplit; }
            set { m_wSplit = (ushort)value; }
        }

        public ushort XPosition
        {
            get { return m_wSizeIns; }
            set
            {
                if (m_wSizeIns != value)
                {
                    m_wSizeIns = value;
                }
            }
        }

        public ushort YPosition
        {
            get { return m_wSizeOth; }
            set
            {
                if (value != m_wSizeOth)
                {
                    m_wSizeOth = value;
                }
            }
        }

        public ushort Width
        {
            get { return m_wSizeSec; }
            set
            {
                if (m_wSizeSec != value)
                {
                    m_wSizeSec = value;
                }
            }
        }

        public ushort Height
        {
            get { return m_wPctSold; }
            set
            {
                if (value != m_wPctSold)
                {
                    m_wPctSold = value;
                }
            }
        }

        public int Delta
        {
            get { return m_iAngle; }
            set
            {
                if (value != m_iAngle)
                {
                    m_iAngle = value;
                }
            }
        }

        public bool IsLocked
        {
            get { return m_IsAutoSize; }
            set { m_IsAutoSize = value; }
        }

        public bool IsDirty
        {
            get { return m_isParsed; }
            set { m_isParsed = value; }
        }

        public ChartBoppopRecord()
            : base()
        {
        }

        public ChartBoppopRecord(System.IO.Stream stream, out int recordsize)
            : base(stream, out recordsize)
        {
        }

        public ChartBoppopRecord(int nOption)
            : base(nOption)
        {
        }


        #region Overrides

        public override void ParseStructure(DataProvider arrayData, int iOffset, int iLength, ExcelVersion version)
        {
            m_clo = arrayData.ReadByte(iOffset);
            m_bSep = arrayData.ReadByte(iOffset + 1);
            // Reads the same byte again as a single bit, so m_bSep keeps all eight bits while
            // m_bP1 holds only bit 0.
            m_bP1 = arrayData.ReadBit(iOffset + 1, 0);
            m_wSplit = arrayData.ReadUInt16(iOffset + 2);
            m_wSizeIns = arrayData.ReadUInt16(iOffset + 4);
            m_wSizeOth = arrayData.ReadUInt16(iOffset + 6);
            m_wSizeSec = arrayData.ReadUInt16(iOffset + 8);
            m_wPctSold = arrayData.ReadUInt16(iOffset + 10);
            m_iAngle = arrayData.ReadInt32(iOffset + 12);
            m_wReserved = arrayData.ReadUInt16(iOffset + 16);
            m_IsAutoSize = arrayData.ReadBit(iOffset + 16, 0);
        }

        public override void InfillInternalData(DataProvider arrayData, int iOffset, ExcelVersion version)
        {
            // Both masks change the stored fields, so after any write m_bSep and m_wReserved keep
            // only bit 0; for example, an m_bSep of 0x05 becomes 0x01.
            m_wReserved &= 1;
            m_bSep &= 1;
            arrayData.WriteByte(iOffset, m_clo);
            arrayData.WriteByte(iOffset + 1, m_bSep);
            // The flag is written after the whole byte, so it, not the bit left in m_bSep, sets
            // bit 0. The same order is used at offset 16 with m_IsAutoSize.
            arrayData.WriteBit(iOffset + 1, m_bP1, 0);
            arrayData.WriteUInt16(iOffset + 2, m_wSplit);
            arrayData.WriteUInt16(iOffset + 4, m_wSizeIns);
            arrayData.WriteUInt16(iOffset + 6, m_wSizeOth);
            arrayData.WriteUInt16(iOffset + 8, m_wSizeSec);
            arrayData.WriteUInt16(iOffset + 10, m_wPctSold);
            arrayData.WriteInt32(iOffset + 12, m_iAngle);
            arrayData.WriteUInt16(iOffset + 16, m_wReserved);
            arrayData.WriteBit(iOffset + 16, m_IsAutoSize, 0);
            // The fixed 18 bytes are reported here and in GetStoreSize, whatever the version.
            this.m_iLength = ChunkSize;
        }

        public override int GetStoreSize(ExcelVersion version)
        {
            return ChunkSize;
        }

        #endregion


    }
