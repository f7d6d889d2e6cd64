/*
 * Represents an object sub-record of type ftRbo that carries no parsed fields. Parsing only checks
 * that the buffer exists, and writing emits a fixed body made of the type, a length and constant
 * bytes.
 */
using System;
using MellaRio.Core.Parser.Biff_Records.ObjRecords;

internal class RboSubRecord : ObjSubRecordBase
{
    public RboSubRecord()
        : base(TObjSubRecordType.ftRbo)
    {
    }
    public RboSubRecord(ushort length, byte[] buffer)
        : base(TObjSubRecordType.ftRbo, length, buffer)
    {
    }
    protected override void ParseBits(byte[] buffer)
    {
        int key = 0;
        // Only null is rejected; the contents of the buffer are never read.
        if (buffer == null)
        {
            throw new ArgumentNullException(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("f`ua,ifg+w$`c/vw1p", key));
        }
    }
    public override void WriteBody(MellaRio.Core.Parser.Biff_Records.DataProvider provider, int offset)
    {
        provider.WriteInt16(offset, (short)SubRecordType);
        offset += 2;
        // The length excludes the 2-byte type and 2-byte length fields, so it is 10 − 4 = 6.
        short length = (short)(GetStoreSize(MellaRio.ExcelVersion.Version97to2003) - 4);
        provider.WriteInt16(offset, length);
        offset += 2;
        // After the header come constant values: one zero byte, two zero 32-bit integers, then the
        // bytes 0, 3 and 0.
        provider.WriteByte(offset, 0);
        offset++;
        provider.WriteInt32(offset, 0);
        offset += 4;
        provider.WriteInt32(offset, 0);
        offset += 4;
        provider.WriteByte(offset, 0);
        offset++;
        provider.WriteByte(offset, 3);
        offset++;
        provider.WriteByte(offset, 0);
        offset++;
    }
    public override int GetStoreSize(MellaRio.ExcelVersion version)
    {
        return 10;
    }
}
