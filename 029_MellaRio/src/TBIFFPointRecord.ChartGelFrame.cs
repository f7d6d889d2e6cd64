/*
 * A container record that keeps shape option properties both as a list and as a raw byte block.
 * After loading, ParseOptions splits the raw bytes into fixed property entries followed by their
 * complex data. SplitRecords first calls SerializeOptions to rebuild the bytes from the list in
 * that same layout, then cuts them into records of at most DEF_RECORD_MAX_SIZE bytes.
 * NormalizeOptions adds missing options with defaults, and Clone gives the copy its own property
 * clones.
 */
using System;
using System.Collections.Generic;
using MellaRio;
using MellaRio.Core.Parser.Biff_Records;
using MellaRio.Core.Parser.Biff_Records.MsoDrawing;
using MellaRio.Core.Spreadsheet.Collections;

[CLSCompliant(false)]
[RecordType(TBIFFRecord.ChartGelFrame)]
internal class ShapeOptionsRecord : EncryptedRecordBase
{
    /// <summary>
    /// Header bytes copied to the start of the serialized data; bytes 4 to 7 are then overwritten
    /// with the option data size.
    /// </summary>
    byte[] _definedData;
    /// <summary>
    /// Both constructors start this empty; its bytes go at the very end of the serialized data and
    /// are left out of the size stored at offset 4.
    /// </summary>
    byte[] _undefinedData;
    List<MsoOptRecord.OptionProperty> _list;

    public override bool IsContainer
    {
        get { return true; }
    }

    public List<MsoOptRecord.OptionProperty> Entries
    {
        get { return this._list; }
        set
        {
            int iParamNameId = 12;
            if (value == null)
            {
                throw new ArgumentNullException(RecordTableEnumerator.GetString("", iParamNameId));
            }
            this._list = value;
        }
    }

    public ShapeOptionsRecord()
    {
        this._definedData = new byte[] { 0xE3, 1, 0xB, 0xF0 };
        this._undefinedData = new byte[] { };
        this._list = new List<MsoOptRecord.OptionProperty>();
    }

    public ShapeOptionsRecord(int Length)
        : base(Length)
    {
        this._definedData = new byte[] { 0xE3, 1, 0xB, 0xF0 };
        this._undefinedData = new byte[] { };
        this._list = new List<MsoOptRecord.OptionProperty>();
    }

    /// <summary>
    /// This returns early when Records is null. Otherwise ParseOptions fills the list only after
    /// the base load step, and the record offsets are cleared afterwards.
    /// </summary>
    public override void AfterDataLoaded()
    {
        if (this.Records == null)
        {
            return;
        }
        this.InitializeData(this.TypeCode);
        base.AfterDataLoaded();
        this.ParseOptions();
        this.RecordOffsets.Clear();
    }

    /// <summary>
    /// The uint at offset 4 is the size of the option data, which starts at offset 8. Fixed entries
    /// are read until the end mark, and each complex entry lowers that mark by its value. For
    /// example, size 30 with one complex entry of value 12 stops at 8+30-12=26. A second pass reads
    /// each entry's complex data in list order from there.
    /// </summary>
    private void ParseOptions()
    {
        int offset = 8;
        uint size = BitConverter.ToUInt32(this._rawData, 4);
        uint end = size + (uint)offset;
        while (offset < end)
        {
            MsoOptRecord.OptionProperty property = new MsoOptRecord.OptionProperty(this._rawData, ref offset);
            this._list.Add(property);
            if (property.GetIsComplex())
            {
                end -= property.GetValue();
            }
        }
        int count = this._list.Count;
        for (int i = 0; i < count; i++)
        {
            MsoOptRecord.OptionProperty property = this._list[i];
            property.ReadFromBytes(this._rawData, ref offset);
        }
    }

    public override void InfillInternalData(ExcelVersion version)
    {
    }

    /// <summary>
    /// The first pass sums fixed and complex lengths and moves complexOffset past all fixed
    /// entries, so complex data follows them in list order, as ParseOptions expects. For example,
    /// two 6-byte entries plus 10 complex bytes give 6+6+10+8=30, a stored size of 22 and complex
    /// data at 20.
    /// </summary>
    private void SerializeOptions()
    {
        m_iLength = 0;
        int complexOffset = 8;
        int count = this._list.Count;
        for (int i = 0; i < count; i++)
        {
            MsoOptRecord.OptionProperty property = this._list[i];
            m_iLength += property.ToBytes().Length;
            complexOffset += property.ToBytes().Length;
            if (property.GetComplexData() != null && property.GetComplexData().Length > 0)
            {
                m_iLength += property.GetComplexData().Length;
            }
        }

        m_iLength += this._undefinedData.Length + 8;
        this._rawData = new byte[m_iLength];
        this._definedData.CopyTo(this._rawData, 0);
        this._undefinedData.CopyTo(this._rawData, m_iLength - this._undefinedData.Length);
        Array.Copy(BitConverter.GetBytes(m_iLength - 8 - this._undefinedData.Length), 0, this._rawData, 4, 4);

        int fixedOffset = 8;
        count = this._list.Count;
        for (int i = 0; i < count; i++)
        {
            MsoOptRecord.OptionProperty property = this._list[i];
            property.ToBytes().CopyTo(this._rawData, fixedOffset);
            fixedOffset += property.ToBytes().Length;
            if (property.GetComplexData() != null && property.GetComplexData().Length > 0)
            {
                property.GetComplexData().CopyTo(this._rawData, complexOffset);
                complexOffset += property.GetComplexData().Length;
            }
        }
    }

    /// <summary>
    /// Data that fits in DEF_RECORD_MAX_SIZE returns this record alone. Otherwise the first two
    /// full chunks get this record's type and later chunks become Continue records, followed by a
    /// final record holding the rest. For 2.5 times the maximum, two chunks of this type are
    /// followed by a Continue tail. The tail is never empty.
    /// </summary>
    public List<BiffRecordRaw> SplitRecords()
    {
        this.SerializeOptions();
        List<BiffRecordRaw> records = new List<BiffRecordRaw>();
        int remaining = this._rawData.Length;
        BiffRecordBase3 record = this;
        int offset = 0;
        int chunkCount = 0;

        while (remaining > DEF_RECORD_MAX_SIZE)
        {
            TBIFFRecord code = (chunkCount < 2) ? TBIFFRecord.ChartGelFrame : TBIFFRecord.Continue;
            record = (BiffRecordBase3)RecordFactory2.CreateRecord(code);
            byte[] chunk = new byte[DEF_RECORD_MAX_SIZE];
            Array.Copy(this._rawData, offset, chunk, 0, DEF_RECORD_MAX_SIZE);
            record.SetData(chunk);
            record.Length = DEF_RECORD_MAX_SIZE;
            records.Add((BiffRecordRaw)record);
            offset += DEF_RECORD_MAX_SIZE;
            chunkCount++;
            remaining -= DEF_RECORD_MAX_SIZE;
        }

        if (offset == 0)
        {
            records.Add((BiffRecordRaw)record);
            return records;
        }

        TBIFFRecord lastCode = (chunkCount < 2) ? TBIFFRecord.ChartGelFrame : TBIFFRecord.Continue;
        record = (BiffRecordBase3)RecordFactory2.CreateRecord(lastCode);
        int length = this._rawData.Length - offset;
        byte[] tail = new byte[length];
        Array.Copy(this._rawData, offset, tail, 0, length);
        record.SetData(tail);
        record.Length = length;
        records.Add((BiffRecordRaw)record);
        return records;
    }

    public override object Clone()
    {
        ShapeOptionsRecord record = (ShapeOptionsRecord)base.Clone();
        record._list = new List<MsoOptRecord.OptionProperty>();
        int count = this._list.Count;
        for (int i = 0; i < count; i++)
        {
            MsoOptRecord.OptionProperty property = this._list[i];
            record._list.Add((MsoOptRecord.OptionProperty)property.Clone());
        }
        return record;
    }

    /// <summary>
    /// Each option id from 384 to 412 that is missing is appended, and existing entries keep their
    /// values. New Transparency and GradientTransparency entries get 65535, and GradientColorType
    /// gets 1. NoFillHitTest is appended last if it is missing.
    /// </summary>
    public void NormalizeOptions()
    {
        int index;
        m_iLength = -1;
        for (int id = 384; id <= 412; id++)
        {
            MsoOptions option = (MsoOptions)id;
            if (this.FindOption(option, out index))
            {
                continue;
            }
            MsoOptRecord.OptionProperty property = new MsoOptRecord.OptionProperty();
            property.SetOptionId(option);
            if (property.GetOptionId() == MsoOptions.Transparency || property.GetOptionId() == MsoOptions.GradientTransparency)
            {
                property.SetValue(65535u);
            }
            if (property.GetOptionId() == MsoOptions.GradientColorType)
            {
                property.SetValue(1u);
            }
            this._list.Insert(index, property);
        }

        if (!this.FindOption(MsoOptions.NoFillHitTest, out index))
        {
            MsoOptRecord.OptionProperty hitTest = new MsoOptRecord.OptionProperty();
            hitTest.SetOptionId(MsoOptions.NoFillHitTest);
            this._list.Insert(index, hitTest);
        }
    }

    /// <summary>
    /// A linear search in which index ends at the first match, or at the list count when there is
    /// none. Because of that, callers append by inserting at index.
    /// </summary>
    private bool FindOption(MsoOptions option, out int index)
    {
        int count = this._list.Count;
        for (index = 0; index < count; index++)
        {
            if (this._list[index].GetOptionId() == option)
            {
                break;
            }
        }
        return index < this._list.Count;
    }
}
