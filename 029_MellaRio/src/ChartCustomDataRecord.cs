/*
 * Holds a chart record that is a 16-bit length followed by that many raw bytes. Parsing reads the
 * length and then fills a new array of that size. Writing puts the length and the array back and
 * sets the record length to the array size plus 2. Clone gives the copy its own array from
 * ArrayCloner instead of the base clone's reference.
 */
using System;
using System.IO;
using MellaRio;
using MellaRio.Core.Spreadsheet.Collections;
using MellaRio.Core.Parser.Biff_Records;

[CLSCompliant(false), RecordType(TBIFFRecord.ChartBoppCustom)]
internal class ChartCustomDataRecord : BiffRecordRaw, IRecordStorage, ICloneable
{
    [FieldLayout(0, 2)]
    private ushort dataLength;
    private byte[] data;

    public ushort DataLength
    {
        get
        {
            return this.dataLength;
        }
    }

    public byte[] Data
    {
        get
        {
            return this.data;
        }
        set
        {
            // Null is rejected here, and the length is updated with every new array, so DataLength
            // follows Data.
            if (value == null)
            {
                throw new ArgumentNullException(RecordTableEnumerator.b("Ü?þ>À;´?¤, Ë", 14));
            }
            this.data = value;
            this.dataLength = (ushort) value.Length;
        }
    }

    public ChartCustomDataRecord()
    {
    }

    public ChartCustomDataRecord(Stream stream, out int itemSize)
      : base(stream, out itemSize)
    {
    }

    public ChartCustomDataRecord(int recordLength)
      : base(recordLength)
    {
    }

    public override void ParseStructure(DataProvider provider, int offset, int length, ExcelVersion version)
    {
        this.dataLength = provider.ReadUInt16(offset);
        // A length of 0 gives an empty array, and nothing more is read.
        this.data = new byte[this.dataLength];
        provider.ReadArray(offset + 2, this.data);
    }

    public override void InfillInternalData(DataProvider provider, int offset, ExcelVersion version)
    {
        provider.WriteUInt16(offset, this.dataLength);
        provider.WriteBytes(offset + 2, this.data, 0, this.data.Length);
        // Uses the array's own length, so this agrees with GetStoreSize only while dataLength
        // matches data.Length, as the setter and the parser keep it.
        this.m_iLength = this.data.Length + 2;
    }

    public override int GetStoreSize(ExcelVersion version)
    {
        return (2 + this.dataLength);
    }

    public override object Clone()
    {
        ChartCustomDataRecord record = (ChartCustomDataRecord) base.Clone();
        record.data = ArrayCloner.Clone(this.data);
        return record;
    }
}
