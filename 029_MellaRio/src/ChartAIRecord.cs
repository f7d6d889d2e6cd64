// Record held by no folder: the chart series link record (BRAI, 0x1051) that RecordFactory makes for ChartAI, written
// from its callers (the chart series and error bars): which part of a series it links (title, values, categories,
// bubble sizes), how (by default, entered directly, from the worksheet), its flags and number format, and the formula.
// Layout from the BIFF8 file format: id (1 byte), rt (1 byte), grbit (2), ifmt (2), cce (2), then cce formula bytes.
using System;
using MellaRio;
using MellaRio.Core.Parser.Biff_Records;
using MellaRio.Core.Spreadsheet;
using Ptg = MellaRio.Core.Parser.Biff_Records.Formula.Ptg;

[RecordType(TBIFFRecord.ChartAI)]
[CLSCompliant(false)]
internal class ChartAIRecord : BiffRecordRaw
{
    internal enum LinkIndex
    {
        LinkToTitleOrText,
        LinkToValues,
        LinkToCategories,
        LinkToBubbles
    }

    internal enum ReferenceType
    {
        DefaultCategories,
        EnteredDirectly,
        Worksheet,
        NotUsed
    }

    private const int HeaderSize = 8;

    private LinkIndex m_linkIndex;

    private ReferenceType m_referenceType;

    private ushort m_flags;

    private ushort m_formatIndex;

    private Ptg[] m_tokens;

    public ChartAIRecord()
    {
    }

    public LinkIndex GetLinkType()
    {
        return m_linkIndex;
    }

    public void SetLinkType(LinkIndex value)
    {
        m_linkIndex = value;
    }

    public LinkIndex GetLinkIndex()
    {
        return m_linkIndex;
    }

    public void SetLinkIndex(LinkIndex value)
    {
        m_linkIndex = value;
    }

    public ReferenceType GetReferenceType()
    {
        return m_referenceType;
    }

    public ReferenceType rcj()
    {
        return m_referenceType;
    }

    public void SetReferenceType(ReferenceType value)
    {
        m_referenceType = value;
    }

    public void AddRecord(ReferenceType value)
    {
        m_referenceType = value;
    }

    public ReferenceType ReferenceTypeValue
    {
        get { return m_referenceType; }
        set { m_referenceType = value; }
    }

    public void SetFlags(ushort value)
    {
        m_flags = value;
    }

    public Ptg[] GetTokens()
    {
        return m_tokens;
    }

    public Ptg[] GetFormulaTokens()
    {
        return m_tokens;
    }

    public Ptg[] rco()
    {
        return m_tokens;
    }

    public void SetTokens(Ptg[] value)
    {
        m_tokens = value;
    }

    public void AddRecord(Ptg[] value)
    {
        m_tokens = value;
    }

    public void rci(Ptg[] value)
    {
        m_tokens = value;
    }

    public override int MinimumRecordSize => HeaderSize;

    public override void ParseStructure(DataProvider provider, int offset, int length, ExcelVersion version)
    {
        m_linkIndex = (LinkIndex)provider.ReadByte(offset);
        m_referenceType = (ReferenceType)provider.ReadByte(offset + 1);
        m_flags = provider.ReadUInt16(offset + 2);
        m_formatIndex = provider.ReadUInt16(offset + 4);
        int formulaSize = provider.ReadUInt16(offset + 6);
        int formulaEnd;
        m_tokens = formulaSize > 0
            ? FormulaUtil.ReadTokensWithOffset(provider, offset + HeaderSize, formulaSize, out formulaEnd, version)
            : null;
        m_iLength = length;
    }

    public override void InfillInternalData(DataProvider provider, int offset, ExcelVersion version)
    {
        byte[] formula = FormulaUtil.ToBytes(m_tokens, version);
        int formulaSize = formula != null ? formula.Length : 0;
        provider.WriteByte(offset, (byte)m_linkIndex);
        provider.WriteByte(offset + 1, (byte)m_referenceType);
        provider.WriteUInt16(offset + 2, m_flags);
        provider.WriteUInt16(offset + 4, m_formatIndex);
        provider.WriteUInt16(offset + 6, (ushort)formulaSize);
        if (formulaSize > 0)
        {
            provider.WriteBytes(offset + HeaderSize, formula, 0, formulaSize);
        }
        m_iLength = HeaderSize + formulaSize;
    }

    public override int GetStoreSize(ExcelVersion version)
    {
        byte[] formula = FormulaUtil.ToBytes(m_tokens, version);
        return HeaderSize + (formula != null ? formula.Length : 0);
    }

    public override object Clone()
    {
        ChartAIRecord record = (ChartAIRecord)base.Clone();
        record.m_tokens = ArrayCloner.ClonePtgArray(m_tokens);
        return record;
    }
}
