/*
 * Keeps a checkbox sub-record's check state as one byte in anmi. The byte is loaded from the first
 * byte of the parsed data and written back inside a fixed 16-byte body of type, length, state and
 * constant filler bytes.
 */
using System;
using System.Runtime.CompilerServices;
using MellaRio;
using MellaRio.Core.Parser.Biff_Records;
using MellaRio.Core.Parser.Biff_Records.ObjRecords;
using MellaRio.Core.Spreadsheet.Collections;

[CLSCompliant(false)]
internal partial class CheckBoxSubRecord : ObjSubRecord
{
    [SpecialName]
    public CheckState CheckState()
    {
        // The stored byte is cast straight to CheckState, so a value with no matching member
        // passes through unchanged.
        return (CheckState)anmi;
    }

    [SpecialName]
    public void SetCheckState(CheckState value)
    {
        anmi = (byte)value;
    }

    public CheckBoxSubRecord()
        : base(TObjSubRecordType.ftCbls)
    {
    }

    public CheckBoxSubRecord(TObjSubRecordType type, ushort length, byte[] data)
        : base(type, length, data)
    {
    }

    protected override void ParseBits(byte[] data)
    {
        if (data == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("", 15));
        }

        // Only data[0] is used; an empty array throws IndexOutOfRangeException.
        anmi = data[0];
    }

    public override void WriteBody(DataProvider provider, int offset)
    {
        provider.WriteInt16(offset, (short)SubRecordType());
        offset += 2;

        // The length field excludes the 4 bytes of type and length written here.
        short length = (short)(__n5feceb66ffc86f38d952786c(ExcelVersion.Version97to2003) - 4);
        provider.WriteInt16(offset, length);
        offset += 2;

        provider.WriteByte(offset, anmi);
        ++offset;

        provider.WriteInt32(offset, 0);
        offset += 4;

        provider.WriteInt32(offset, 0);
        offset += 4;

        provider.WriteByte(offset, 0);
        ++offset;
        provider.WriteByte(offset, 3);
        ++offset;
        provider.WriteByte(offset, 0);
        ++offset;
    }

    public override int GetStoreSize(ExcelVersion version)
    {
        // Equals the bytes WriteBody emits: 2 + 2 + 1 + 4 + 4 + 3 = 16.
        return 16;
    }
}
