/*
 * Holds the entries of a page-item record, each stored in 6 bytes as three UInt16 values (Isxvi,
 * Isxvd, IdObj). AfterDataLoaded parses the raw data into Breaks, InfillInternalData rebuilds Data
 * and m_iLength from that list, and Clone copies every entry.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using MellaRio;
using MellaRio.Core.Parser.Biff_Records;

[CLSCompliant(false)]
[RecordType(TBIFFRecord.PageItem)]
internal partial class PageBreakRecord : RawDataRecord, ICloneable
{
    public PageBreakRecord()
        : base()
    {
        m_items = new List<PageBreakEntry>();
    }

    public PageBreakRecord(int iIndex)
        : base(iIndex)
    {
        m_items = new List<PageBreakEntry>();
    }

    [SpecialName]
    public List<PageBreakEntry> Breaks()
    {
        return m_items;
    }

    public override void AfterDataLoaded()
    {
        int iPos = 0;

        // Reads 6-byte groups until m_iLength is reached, appending to any entries already in the
        // list.
        while (iPos < m_iLength)
        {
            PageBreakEntry page = new PageBreakEntry();
            page.Isxvi = ReadUInt16(iPos);
            iPos += 2;
            page.Isxvd = ReadUInt16(iPos);
            iPos += 2;
            page.IdObj = ReadUInt16(iPos);
            iPos += 2;

            m_items.Add(page);
        }
    }

    public override void InfillInternalData(ExcelVersion version)
    {
        int nCount = m_items.Count;

        m_iLength = 0;

        // The buffer holds 6 bytes per entry: 3 entries give 18 bytes, and m_iLength ends at 18 as
        // each field is written.
        Data = new byte[nCount * 6];

        int iLen = 0;

        while (iLen < nCount)
        {
            PageBreakEntry after = m_items[iLen];

            WriteUInt16(m_iLength, after.Isxvi);
            m_iLength += 2;

            WriteUInt16(m_iLength, after.Isxvd);
            m_iLength += 2;

            WriteUInt16(m_iLength, after.IdObj);
            m_iLength += 2;

            ++iLen;
        }
    }

    public override object Clone()
    {
        PageBreakRecord page = (PageBreakRecord)base.Clone();

        page.m_items = new List<PageBreakEntry>();

        int nIndex = 0;

        int nCount = m_items.Count;

        while (nIndex < nCount)
        {
            // Each entry is copied with MemberwiseClone, so the clone's list can change without
            // touching this record's entries.
            page.m_items.Add(m_items[nIndex].CloneEntry());
            ++nIndex;
        }

        return page;
    }

    internal partial class PageBreakEntry
    {
        internal PageBreakEntry CloneEntry()
        {
            return (PageBreakEntry)this.MemberwiseClone();
        }
    }
}
