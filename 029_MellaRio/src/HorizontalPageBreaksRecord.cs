/*
 * Parses and writes a horizontal page break list: a 16-bit count followed by one 6-byte entry per
 * break holding row, first column and last column. AfterDataLoaded builds PageBreak objects from
 * Data and requires the length to match exactly. InfillInternalData writes the array back in the
 * same layout, and GetStoreSize gives the matching size. SetBreaks keeps m_count equal to the
 * array length.
 */
using System;
using System.IO;

using MellaRio;
using MellaRio.Core.Parser.Biff_Records;

[CLSCompliant(false)]
[RecordType(TBIFFRecord.HorizontalPageBreaks)]
internal class HorizontalPageBreaksRecord : RawDataRecord
{

    #region nested class PageBreak

    internal class PageBreak : ICloneable
    {
        private ushort m_row;
        private ushort m_colFirst;
        private ushort m_colLast;

        #region ICloneable Members

        /// <summary>
        /// All fields are value types, so the memberwise copy shares nothing with the original.
        /// </summary>
        public object Clone()
        {
            return MemberwiseClone();
        }

        #endregion

        public PageBreak()
        {
        }

        public PageBreak(ushort tRow, ushort tColStart, ushort tColEnd)
        {
            m_row = tRow;
            m_colFirst = tColStart;
            m_colLast = tColEnd;
        }

        #region Properties

        public ushort GetRow()
        {
            return m_row;
        }

        public void SetRow(ushort value)
        {
            m_row = value;
        }

        public ushort GetColumnFirst()
        {
            return m_colFirst;
        }

        public void SetColumnFirst(ushort value)
        {
            m_colFirst = value;
        }

        public ushort GetColumnLast()
        {
            return m_colLast;
        }

        public void SetColumnLast(ushort value)
        {
            m_colLast = value;
        }

        #endregion
    }


    #endregion

    private ushort m_count;
    private PageBreak[] m_breaks;

    #region Properties

    public PageBreak[] GetBreaks()
    {
        return m_breaks;
    }

    public void SetBreaks(PageBreak[] value)
    {
        m_breaks = value;
        // A null array gives a count of 0, so writing emits only the count field; a length above
        // 65535 wraps when cast to ushort.
        m_count = (ushort)((value == null) ? 0 : value.Length);
    }

    /// <summary>
    /// Returns the size of the count field alone, whatever the number of breaks.
    /// </summary>
    public int GetDataSize()
    {
        return 2;
    }
    #endregion

    public HorizontalPageBreaksRecord() { }

    public HorizontalPageBreaksRecord(Stream stream, out int iSize)
        : base(stream, out iSize)
    {
    }

    public HorizontalPageBreaksRecord(int id)
        : base(id)
    {
    }

    /// <summary>
    /// Entry i starts at offset 2 + 6i; with a count of 3 the record must be exactly 20 bytes, and
    /// any other length throws.
    /// </summary>
    public override void AfterDataLoaded()
    {
        m_count = ReadUInt16(0);
        m_breaks = new PageBreak[m_count];
        int pos = 2;
        int index = 0;
        while (index < m_count)
        {
            ushort row = ReadUInt16(pos);
            ushort colFirst = ReadUInt16(pos + 2);
            ushort colLast = ReadUInt16(pos + 4);

            m_breaks[index] = new PageBreak(row, colFirst, colLast);
            ++index;
            pos += 6;
        }
        if (pos != m_iLength)
        {
            throw new RecordFormatException();
        }
    }

    public override void InfillInternalData(ExcelVersion valueOf97To2003)
    {
        // The buffer is sized for the 97-2003 layout whatever version is passed, and m_iLength
        // ends equal to that size.
        Data = new byte[GetStoreSize(ExcelVersion.Version97to2003)];

        WriteUInt16(0, m_count);
        m_iLength = 2;
        int i = 0;
        while (i < m_count)
        {
            WriteUInt16(m_iLength, m_breaks[i].GetRow());
            WriteUInt16(m_iLength + 2, m_breaks[i].GetColumnFirst());
            WriteUInt16(m_iLength + 4, m_breaks[i].GetColumnLast());
            ++i;
            m_iLength += 6;
        }
    }

    public override int GetStoreSize(ExcelVersion ver)
    {
        return 2 + 6 * m_count;
    }
}
