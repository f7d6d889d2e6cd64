/*
 * Holds a record's payload as an array of unsigned 16-bit values and converts between that array
 * and the raw byte buffer drx. AfterDataLoaded unpacks drx once its bytes are loaded.
 * InfillInternalData rebuilds drx from lwg before writing, so edits made through PageIndexes reach
 * the bytes only at that point.
 */
using System;

[System.CLSCompliant(false)]
[RecordTypeAttribute(MellaRio.Core.Parser.Biff_Records.TBIFFRecord.PageItemIndexes)]
internal partial class PageItemIndexRecord : RawDataRecord
{
    public PageItemIndexRecord()
        : base()
    {
    }
    public PageItemIndexRecord(System.IO.Stream stream, out int itemSize)
        : base(stream, out itemSize)
    {
    }
    public PageItemIndexRecord(int size)
        : base(size)
    {
    }
    /// <summary>
    /// Gets or sets UInt16 array.
    /// </summary>
    public ushort[] PageIndexes
    {
        get
        {
            return this.lwg;
        }
        set
        {
            if (value == null)
                throw new ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("\x1b3d\x1a3e\x1a3f\x1b3c\x1b23\x1b28\x1b2d\x1b20\x1b39\x1b30", 7));
            this.lwg = value;
        }
    }
    public override void AfterDataLoaded()
    {
        // Each entry takes two bytes, so an m_iLength of 6 gives 3 entries. Buffer.BlockCopy
        // copies raw memory, so the values keep the platform's byte order.
        int capacity = this.m_iLength >> 1;
        this.lwg = new ushort[capacity];
        Buffer.BlockCopy(this.drx, 0, this.lwg, 0, this.m_iLength);
    }
    public override void InfillInternalData(MellaRio.ExcelVersion version)
    {
        int byteLength = this.lwg.Length << 1;
        this.drx = new byte[byteLength];
        Buffer.BlockCopy(this.lwg, 0, this.drx, 0, byteLength);
    }
}
