using MellaRio;
using MellaRio.Core.Parser.Biff_Records;
using MellaRio.Core.Parser.Biff_Records.MsoDrawing;
using MellaRio.Core.Spreadsheet.Collections;
using System;
using System.Collections.Generic;

[RecordTypeAttribute(TBIFFRecord.ChartGelFrame)]
[CLSCompliant(false)]
internal partial class ChartGelFrameRecord : RecordTable3
{
    public bool IsFixedSize()
    {
        return true;
    }

    public List<OptionTable.OptionEntry> Entries
    {
        get
        {
            return this.options;
        }
        set
        {
            if (value == null)
                throw new ArgumentNullException(RecordTableEnumerator.b("", 17));
            this.options = value;
        }
    }

    public ChartGelFrameRecord()
    {
        this.headerBytes = new byte[4] { (byte)227, (byte)1, (byte)11, (byte)240 };
        this.trailingBytes = new byte[0];
        this.options = new List<OptionTable.OptionEntry>();
    }

    public ChartGelFrameRecord(int size)
      : base(size)
    {
        this.headerBytes = new byte[4] { (byte)227, (byte)1, (byte)11, (byte)240 };
        this.trailingBytes = new byte[0];
        this.options = new List<OptionTable.OptionEntry>();
    }

    public override void AfterDataLoaded()
    {
        if (this.Reader != null)
        {
            this.TrackRecordId(this.TypeCode);
            base.DecryptRecords();
            this.ParseEntries();
            this.RecordOffsets.Clear();
        }
    }

    private void ParseEntries()
    {
        int offset = 8;
        uint size = BitConverter.ToUInt32(this.Data, 4);
        uint available = (uint)(this.Data.Length - offset);
        if (size > available)
            size = available;
        uint end = size + (uint)offset;
        while (offset < end)
        {
            OptionTable.OptionEntry entry = new OptionTable.OptionEntry(this.Data, ref offset);
            this.options.Add(entry);
            if (entry.IsComplex)
            {
                uint complexSize = entry.Value;
                end = complexSize < end ? end - complexSize : 0U;
            }
        }
        int index = 0;
        int count = this.options.Count;
        while (index < count)
        {
            OptionTable.OptionEntry entry = this.options[index];
            entry.ReadFromBuffer(this.Data, ref offset);
            ++index;
        }
    }

    public override void InfillInternalData(ExcelVersion version)
    {
    }

    private void SerializeEntries()
    {
        this.m_iLength = 0;
        int dataOffset = 8;
        int index = 0;
        int count = this.options.Count;
        while (index < count)
        {
            OptionTable.OptionEntry entry = this.options[index];
            this.m_iLength += entry.Serialized.Length;
            dataOffset += entry.Serialized.Length;
            if (entry.Data != null && entry.Data.Length > 0)
                this.m_iLength += entry.Data.Length;
            ++index;
        }
        this.m_iLength += this.trailingBytes.Length + 8;
        this.Data = new byte[this.m_iLength];
        this.headerBytes.CopyTo(this.Data, 0);
        this.trailingBytes.CopyTo(this.Data, this.m_iLength - this.trailingBytes.Length);
        Array.Copy(BitConverter.GetBytes(this.m_iLength - 8 - this.trailingBytes.Length), 0, this.Data, 4, 4);
        int headerOffset = 8;
        index = 0;
        count = this.options.Count;
        while (index < count)
        {
            OptionTable.OptionEntry entry = this.options[index];
            entry.Serialized.CopyTo(this.Data, headerOffset);
            headerOffset += entry.Serialized.Length;
            if (entry.Data != null && entry.Data.Length > 0)
            {
                entry.Data.CopyTo(this.Data, dataOffset);
                dataOffset += entry.Data.Length;
            }
            ++index;
        }
    }

    public List<BiffRecordRaw> SplitIntoRecords()
    {
        this.SerializeEntries();
        List<BiffRecordRaw> biffRecordRawList = new List<BiffRecordRaw>();
        int length = this.Data.Length;
        RawDataRecord record = this;
        int offset = 0;
        int count = 0;
        for (; length > DEF_RECORD_MAX_SIZE; length -= DEF_RECORD_MAX_SIZE)
        {
            TBIFFRecord type = count < 2 ? TBIFFRecord.ChartGelFrame : TBIFFRecord.Continue;
            record = (RawDataRecord)RecordFactory.CreateRecord(type);
            byte[] chunk = new byte[DEF_RECORD_MAX_SIZE];
            Array.Copy(this.Data, offset, chunk, 0, DEF_RECORD_MAX_SIZE);
            record.SetRawData(chunk);
            record.Length = DEF_RECORD_MAX_SIZE;
            biffRecordRawList.Add(record);
            offset += DEF_RECORD_MAX_SIZE;
            ++count;
        }
        if (offset != 0)
        {
            TBIFFRecord lastType = count < 2 ? TBIFFRecord.ChartGelFrame : TBIFFRecord.Continue;
            record = (RawDataRecord)RecordFactory.CreateRecord(lastType);
            int rest = this.Data.Length - offset;
            byte[] lastChunk = new byte[rest];
            Array.Copy(this.Data, offset, lastChunk, 0, rest);
            record.SetRawData(lastChunk);
            record.Length = rest;
            biffRecordRawList.Add(record);
        }
        else
        {
            biffRecordRawList.Add(record);
        }
        return biffRecordRawList;
    }

    public override object Clone()
    {
        ChartGelFrameRecord gelFrame = (ChartGelFrameRecord)base.Clone();
        gelFrame.options = new List<OptionTable.OptionEntry>();
        int index = 0;
        int count = this.options.Count;
        while (index < count)
        {
            OptionTable.OptionEntry entry = this.options[index];
            gelFrame.options.Add((OptionTable.OptionEntry)entry.Clone());
            ++index;
        }
        return gelFrame;
    }

    // called by nothing built; the fill option id GradientColorType (set to 1) is named nowhere
#if MELLARIO_GELFRAME_OPTIONS_UNUSED
    public void EnsureRequiredOptions()
    {
        this.m_iLength = -1;
        int index;
        for (int id = 384; id <= 412; id++)
        {
            MsoOptions option = (MsoOptions)id;
            if (this.FindEntry(option, out index))
                continue;
            OptionTable.OptionEntry entry = new OptionTable.OptionEntry();
            entry.Id = option;
            if (entry.Id == MsoOptions.Transparency || entry.Id == MsoOptions.GradientTransparency)
                entry.Value = 65535U;
            if (entry.Id == MsoOptions.GradientColorType)
                entry.Value = 1U;
            this.options.Insert(index, entry);
        }
        if (!this.FindEntry(MsoOptions.NoFillHitTest, out index))
        {
            OptionTable.OptionEntry fillHitTest = new OptionTable.OptionEntry();
            fillHitTest.Id = MsoOptions.NoFillHitTest;
            this.options.Insert(index, fillHitTest);
        }
    }
#endif

    private bool FindEntry(MsoOptions option, out int index)
    {
        index = 0;
        int count = this.options.Count;
        while (index < count && this.options[index].Id != option)
            ++index;
        return index < this.options.Count;
    }
}
