/*
 * Holds two lists of 8-byte cell addresses, each with a 16-bit count, and moves them between
 * objects and the record payload. The setters keep each count equal to its array's length.
 * ReadPayload and WritePayload walk the same layout: a leading 2-byte field, the range addresses,
 * the address count, then the addresses.
 */
using MellaRio;
using MellaRio.Core.Parser.Biff_Records;
using System;
using System.IO;

[CLSCompliant(false)]
[RecordType(TBIFFRecord.LabelRanges)]
internal partial class LabelRangesRecord : BiffRecordBase3
{
    public ushort GetRangeCount()
    {
        return this.rangeCount;
    }

    public TAddr[] GetRanges()
    {
        return this.ranges;
    }

    public void SetRanges(TAddr[] value)
    {
        this.ranges = value;
        // A null array is stored with a count of zero, so the loops in ReadPayload and
        // WritePayload run no times.
        this.rangeCount = value == null ? (ushort)0 : (ushort)value.Length;
    }

    public ushort GetAddressCount()
    {
        return this.addressCount;
    }

    public TAddr[] GetAddresses()
    {
        return this.addresses;
    }

    public void SetAddresses(TAddr[] value)
    {
        this.addresses = value;
        this.addressCount = value == null ? (ushort)0 : (ushort)value.Length;
    }

    public override int GetFixedSize()
    {
        // This is the size of a payload with both lists empty: the 2 bytes before the first list
        // plus the 2-byte address count.
        return 4;
    }

    public LabelRangesRecord()
    {
    }

    public LabelRangesRecord(Stream stream, out int itemSize) : base(stream, out itemSize)
    {
    }

    public LabelRangesRecord(int length) : base(length)
    {
    }

    public override void ReadPayload()
    {
        this.ProcessFields();
        // The range count must already be set by ProcessFields before the array is sized here.
        this.ranges = new TAddr[(int)this.rangeCount];
        int offset = 2;
        for (int i = 0; i < (int)this.rangeCount; i++)
        {
            this.ranges[i] = this.GetAddress(offset);
            offset += 8;
        }
        this.addressCount = this.GetUInt16(offset);
        this.addresses = new TAddr[(int)this.addressCount];
        offset += 2;
        for (int i = 0; i < (int)this.addressCount; i++)
        {
            this.addresses[i] = this.GetAddress(offset);
            offset += 8;
        }
        // Every byte must be used. For example, 1 range and 2 addresses give 2 + 8 + 2 + 16 = 28,
        // which must equal the record length.
        if (offset != this.m_iLength)
        {
            throw new RecordFormatException();
        }
    }

    public override void WritePayload(ExcelVersion version)
    {
        // The loops trust that each count matches its array, which SetRanges and SetAddresses
        // guarantee.
        this.ProcessFields();
        int offset = 2;
        for (int i = 0; i < (int)this.rangeCount; i++)
        {
            this.SetValue(offset, this.ranges[i]);
            offset += 8;
        }
        this.SetValue(offset, this.addressCount);
        offset += 2;
        for (int i = 0; i < (int)this.addressCount; i++)
        {
            this.SetValue(offset, this.addresses[i]);
            offset += 8;
        }
    }
}
