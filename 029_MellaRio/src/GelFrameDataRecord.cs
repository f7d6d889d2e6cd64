/*
 * Parses and rebuilds a chart frame record whose body is a four-byte header, a 32-bit size at byte
 * 4, a run of option entries, and then the payloads of complex entries in the same order. Reset
 * merges continue records and fills the entry list through ParseEntries. SplitRecords rebuilds the
 * bytes from that list with Write_Data and cuts them into records no larger than
 * DEF_RECORD_MAX_SIZE. NormalizeOptions and Clone work only on the entry list, so their changes
 * reach the bytes when SplitRecords runs.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.IO;
using MellaRio;
using MellaRio.Core.Parser.Biff_Records;
using MellaRio.Core.Parser.Biff_Records.MsoDrawing;

/// <summary>
/// Chart frame record holding a list of drawing fill options.
/// </summary>
[CLSCompliant(false)]
[RecordTypeAttribute(TBIFFRecord.ChartGelFrame)]
internal class GelFrameDataRecord : BiffRecordBase
{
    /// <summary>
    /// Written unchanged at the start of every rebuilt body; parsing skips these four bytes without
    /// checking them.
    /// </summary>
    private Byte[] HeaderData;
    /// <summary>
    /// Appended after all payloads by Write_Data and left out of the size field; both constructors
    /// make it empty.
    /// </summary>
    private Byte[] OptionalData;
    /// <summary>
    /// Option entries in stored order; that order also fixes the order of complex payloads in the
    /// written body.
    /// </summary>
    protected List<MsoOptionsList.OptionEntry> Memory_GradientFillProperties;

    /// <summary>
    /// Reports the record as complete in every case, whatever data it holds.
    /// </summary>
    public override bool IsComplete
    {
        get
        {
            return true;
        }
    }

    public List<MsoOptionsList.OptionEntry> Entries
    {
        get
        {
            return Memory_GradientFillProperties;
        }
        set
        {
            // Null is refused so ParseEntries, Write_Data and Clone can use the list without
            // checks.
            if (value == null)
                throw new ArgumentNullException(
                    "GradientFillProperties property cannot have null value.");
            Memory_GradientFillProperties = value;
        }
    }

    public GelFrameDataRecord()
    {
        this.HeaderData = new Byte[] { 0xE3, 0x01, 0x0B, 0xF0 };
        this.OptionalData = new Byte[] { };
        Memory_GradientFillProperties = new List<MsoOptionsList.OptionEntry>();
    }

    public GelFrameDataRecord(int RecordType)
        : base(RecordType)
    {
        this.HeaderData = new Byte[] { 0xE3, 0x01, 0x0B, 0xF0 };
        this.OptionalData = new Byte[] { };
        Memory_GradientFillProperties = new List<MsoOptionsList.OptionEntry>();
    }

    public override void Reset()
    {
        // Only a record that holds read data is parsed; CombineContinueRecords runs before parsing
        // and continue records are cleared only after it. Parsed entries are appended to the
        // current list, which is not emptied here.
        if (m_recordData != null)
        {
            CombineContinueRecords(TypeCode);
            base.Reset();
            ParseEntries();
            m_continueRecords.Clear();
        }
    }

    private void ParseEntries()
    {
        // The size field at byte 4 counts the bytes after the 8-byte start; end is clamped to the
        // buffer length so a too-large size cannot push reading past it.
        Int32 offset = 8;
        UInt32 size = BitConverter.ToUInt32(m_data, 4);
        Int64 end = Math.Min((Int64)size + offset, (Int64)m_data.Length);
        MsoOptionsList.OptionEntry gap;
        while (offset < end)
        {
            gap = new MsoOptionsList.OptionEntry(m_data, ref offset);
            Memory_GradientFillProperties.Add(gap);
            // A complex entry's Value is taken as its payload length, stored after all entries, so
            // end moves back by it: size 22 with two 6-byte entries, the first complex with Value
            // 10, gives end 30 - 10 = 20 and the loop stops after the second entry.
            if (gap.IsComplex)
                end -= (Int64)gap.Value;
        }

        // Payloads are then read in entry order from where the entries ended; ReadPayloadFrom is
        // called for every entry, complex or not.
        Int32 i = 0;
        Int32 count = Memory_GradientFillProperties.Count;
        while (i < count)
        {
            gap = Memory_GradientFillProperties[i];
            gap.ReadPayloadFrom(m_data, ref offset);
            ++i;
        }
    }

    private void Write_Data()
    {
        MsoOptionsList.OptionEntry gap;
        m_iLength = 0;
        // payloadOffset ends at 8 plus the total entry bytes, which is where the first payload is
        // written.
        Int32 payloadOffset = 8;
        Int32 i = 0;
        Int32 length = Memory_GradientFillProperties.Count;
        while (i < length)
        {
            gap = Memory_GradientFillProperties[i];
            m_iLength += gap.ToBytes().Length;
            payloadOffset += gap.ToBytes().Length;
            if (gap.Payload != null && gap.Payload.Length > 0)
                m_iLength += gap.Payload.Length;
            ++i;
        }

        // With two 6-byte entries and one 10-byte payload the total is 12 + 10 + 0 + 8 = 30, and
        // the size field written below is 30 - 8 - 0 = 22, which ParseEntries reads back.
        m_iLength += OptionalData.Length + 8;
        m_data = new Byte[m_iLength];
        HeaderData.CopyTo(m_data, 0);
        OptionalData.CopyTo(m_data, m_iLength - OptionalData.Length);
        Array.Copy(BitConverter.GetBytes(m_iLength - 8 - OptionalData.Length), 0, m_data, 4, 4);

        Int32 offset = 8;
        i = 0;
        length = Memory_GradientFillProperties.Count;
        while (i < length)
        {
            gap = Memory_GradientFillProperties[i];
            gap.ToBytes().CopyTo(m_data, offset);
            offset += gap.ToBytes().Length;
            if (gap.Payload != null && gap.Payload.Length > 0)
            {
                // Payloads go to the region after all entries, in entry order, matching the second
                // loop of ParseEntries.
                gap.Payload.CopyTo(m_data, payloadOffset);
                payloadOffset += gap.Payload.Length;
            }
            ++i;
        }
    }

    public override void ApplyVersion(ExcelVersion version)
    {
    }

    public List<BiffRecordRaw> SplitRecords()
    {
        // The body is rebuilt from the entry list before every split.
        Write_Data();

        List<BiffRecordRaw> records = new List<BiffRecordRaw>();
        Int32 recordSize = m_data.Length;
        BiffRecordBase2 shape = this;
        Int32 totalRead = 0, gcount = 0;
        // Strictly greater: a body exactly DEF_RECORD_MAX_SIZE long stays in one record.
        while (recordSize > DEF_RECORD_MAX_SIZE)
        {
            // The first two full chunks are typed ChartGelFrame and later ones Continue; each is a
            // new record from RecordFactory holding a copy of its slice.
            TBIFFRecord type = gcount < 2 ? TBIFFRecord.ChartGelFrame : TBIFFRecord.Continue;
            shape = (BiffRecordBase2)RecordFactory.Create(type);
            Byte[] data2 = new Byte[DEF_RECORD_MAX_SIZE];
            Array.Copy(m_data, totalRead, data2, 0, DEF_RECORD_MAX_SIZE);
            shape.SetData(data2);
            shape.Length = DEF_RECORD_MAX_SIZE;

            records.Add((BiffRecordRaw)shape);

            totalRead += DEF_RECORD_MAX_SIZE;
            gcount++;
            recordSize -= DEF_RECORD_MAX_SIZE;
        }

        // No split was needed, so this record itself is returned as the only item.
        if (totalRead == 0)
        {
            records.Add((BiffRecordRaw)shape);
            return records;
        }

        // The remainder follows the same rule: a body of 2.5 chunks gives two ChartGelFrame chunks
        // and a Continue remainder, while 1.5 chunks gives two ChartGelFrame records.
        TBIFFRecord lastType = gcount < 2 ? TBIFFRecord.ChartGelFrame : TBIFFRecord.Continue;
        shape = (BiffRecordBase2)RecordFactory.Create(lastType);
        Int32 surLength = m_data.Length - totalRead;
        Byte[] data = new Byte[surLength];
        Array.Copy(m_data, totalRead, data, 0, surLength);
        shape.SetData(data);
        shape.Length = surLength;
        records.Add((BiffRecordRaw)shape);
        return records;
    }

    public override object Clone()
    {
        GelFrameDataRecord gelFrame = (GelFrameDataRecord)base.Clone();
        // Each entry is cloned into a new list, so adding or removing entries on the copy leaves
        // this record's list unchanged.
        gelFrame.Memory_GradientFillProperties =
            new List<MsoOptionsList.OptionEntry>();
        Int32 i = 0, count = Memory_GradientFillProperties.Count;
        while (i < count)
        {
            MsoOptionsList.OptionEntry gap = Memory_GradientFillProperties[i];
            gelFrame.Memory_GradientFillProperties.Add((MsoOptionsList.OptionEntry)gap.Clone());
            ++i;
        }
        return gelFrame;
    }

    #region Set Gradient Shape

    /// <summary>
    /// Adds every missing fill option and the no-fill hit test option.
    /// </summary>
    public void NormalizeOptions()
    {
        Int32 index;
        m_iLength = -1;

        // Checks the 29 option ids 384 to 412 in turn; an id already present is kept as it is.
        for (Int32 id = 384; id <= 412; id++)
        {
            MsoOptions optionId = (MsoOptions)id;
            if (BeginsWithGradientShapeProperty(optionId, out index))
                continue;

            MsoOptionsList.OptionEntry property = new MsoOptionsList.OptionEntry();
            property.OptionId = optionId;
            // Only these three ids get a value here; other new entries keep what the OptionEntry
            // constructor gives them.
            if (property.OptionId == MsoOptions.Transparency
                || property.OptionId == MsoOptions.GradientTransparency)
                property.Value = 0xFFFF;
            if (property.OptionId == MsoOptions.GradientColorType)
                property.Value = 1;
            // When the id is absent index equals Count, so the new entry is appended at the end.
            Memory_GradientFillProperties.Insert(index, property);
        }

        // Set the Nofill hit test option of the shape.
        if (!BeginsWithGradientShapeProperty(MsoOptions.NoFillHitTest, out index))
        {
            MsoOptionsList.OptionEntry noFillProperty = new MsoOptionsList.OptionEntry();
            noFillProperty.OptionId = MsoOptions.NoFillHitTest;
            Memory_GradientFillProperties.Insert(index, noFillProperty);
        }
    }

    /// <summary>
    /// Searches the whole list: on a match it returns true with index at that entry, otherwise
    /// false with index equal to Count.
    /// </summary>
    private bool BeginsWithGradientShapeProperty(MsoOptions optionId, out Int32 index)
    {
        index = 0;
        Int32 count = Memory_GradientFillProperties.Count;
        while (index < count)
        {
            MsoOptionsList.OptionEntry property = Memory_GradientFillProperties[index];
            if (property.OptionId == optionId)
                return true;
            index++;
        }
        return index < Memory_GradientFillProperties.Count;
    }
    #endregion
}
