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
        anlt = new List<PageBreakEntry>();
    }

    public PageBreakRecord(int iIndex)
        : base(iIndex)
    {
        anlt = new List<PageBreakEntry>();
    }

    [SpecialName]
    public List<PageBreakEntry> Breaks()
    {
        return anlt;
    }

    public override void AfterDataLoaded()
    {
        int iPos = 0;

        while (iPos < m_iLength)
        {
            PageBreakEntry page = new PageBreakEntry();
            page.anlv = __n6b51d431df5d7f141cbececc(iPos);
            iPos += 2;
            page.anlw = __n6b51d431df5d7f141cbececc(iPos);
            iPos += 2;
            page.anlx = __n6b51d431df5d7f141cbececc(iPos);
            iPos += 2;

            anlt.Add(page);
        }
    }

    public override void InfillInternalData(ExcelVersion version)
    {
        int nCount = anlt.Count;

        m_iLength = 0;

        Data = new byte[nCount * 6];

        int iLen = 0;

        while (iLen < nCount)
        {
            PageBreakEntry after = anlt[iLen];

            __n5feceb66ffc86f38d952786c(m_iLength, after.anlv);
            m_iLength += 2;

            __n5feceb66ffc86f38d952786c(m_iLength, after.anlw);
            m_iLength += 2;

            __n5feceb66ffc86f38d952786c(m_iLength, after.anlx);
            m_iLength += 2;

            ++iLen;
        }
    }

    public override object Clone()
    {
        PageBreakRecord page = (PageBreakRecord)base.Clone();

        page.anlt = new List<PageBreakEntry>();

        int nIndex = 0;

        int nCount = anlt.Count;

        while (nIndex < nCount)
        {
            page.anlt.Add(anlt[nIndex].CloneEntry());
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
