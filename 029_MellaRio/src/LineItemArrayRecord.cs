/*
 * Record holding a list of line items that reports itself as encrypted and needs a data array
 * while growable, which the constructor sets. ParseStructure and SetLength do nothing, so the
 * stored size is whatever m_iLength already holds. InfillInternalData only decides where a
 * continuation starts.
 */
using System;
using System.Collections.Generic;
using MellaRio;
using MellaRio.Core.Parser.Biff_Records;

[CLSCompliant(false)]
[RecordType(TBIFFRecord.LineItemArray)]
internal class LineItemArrayRecord : ContinuedRecordBase
{
    private List<LineItem> m_lineItems;
    private bool m_isGrowable;

    public LineItemArrayRecord()
    {
        m_isGrowable = true;
    }

    public List<LineItem> LineItems
    {
        get { return m_lineItems; }
        set
        {
            // Null is rejected here, but the field starts as null until first set, so the getter
            // can still return null.
            if (value == null)
            {
                throw new ArgumentNullException();
            }

            m_lineItems = value;
        }
    }

    public override bool NeedDataArray
    {
        get { return m_isGrowable; }
    }

    protected override bool IsEncrypted
    {
        get { return true; }
    }

    public override void ParseStructure()
    {
    }

    public void SetLength(int length)
    {
    }

    public override void InfillInternalData(ExcelVersion version)
    {
        // A continuation starts at the maximum record size only when the length exceeds it; a
        // shorter record gets -1, meaning no continuation.
        ContinueStart = (m_iLength > DEF_RECORD_MAX_SIZE) ? DEF_RECORD_MAX_SIZE : -1;
    }

    public override int GetStoreSize(ExcelVersion version)
    {
        return m_iLength;
    }

    public override object Clone()
    {
        LineItemArrayRecord record = (LineItemArrayRecord)base.Clone();
        record.m_lineItems = ArrayCloner.CloneList<LineItem>(m_lineItems);
        return record;
    }
}
