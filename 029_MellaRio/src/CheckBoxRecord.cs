/*
 * Holds the state byte of a checkbox sub-record. The byte is read from the first byte of the
 * record's data and written back inside a fixed 16-byte body.
 */
using System;
using MellaRio;
using MellaRio.Core.Parser.Biff_Records.ObjRecords;

[CLSCompliant(false)]
internal partial class CheckBoxRecord : ObjSubRecordBase
{
    /// <summary>
    /// The stored byte is cast to CheckState as it is, with no range check.
    /// </summary>
    public CheckState CheckedState
    {
        get
        {
            return (CheckState)ahcb;
        }
        set => ahcb = (byte)value;
    }

    public CheckBoxRecord() : base(TObjSubRecordType.ftCbls)
    {

    }
    public CheckBoxRecord(TObjSubRecordType type, ushort length, byte[] data)
        : base(type, length, data)
    {
       
    }

    protected override void ParseBits(byte[] data)
    {
        if (data == null)
            throw new ArgumentNullException("data");
        ahcb = data[0];
    }

    public override void WriteBody(MellaRio.Core.Parser.Biff_Records.DataProvider provider, int offset)
    {
        // The header is the type followed by the stored length minus the 4 header bytes
        // themselves.
        provider.WriteInt16(offset, (short)eqg());
        offset += 2;
        short num = (short)(__n5feceb66ffc86f38d952786c(MellaRio.ExcelVersion.Version97to2003) - 4);
        provider.WriteInt16(offset, num);
        offset += 2;
        provider.WriteByte(offset, ahcb);
        offset++;
        // After the state byte, the remaining 11 bytes are constants, which brings the body to the
        // 16 bytes that GetStoreSize reports.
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
        => 16;
}
