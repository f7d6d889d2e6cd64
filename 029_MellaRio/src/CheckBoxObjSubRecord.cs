/*
 * Holds a check box object's checked state and tri-state option, reading them from a sub-record
 * body and writing a fixed 12-byte sub-record back. ParseBits takes the checked value from body
 * byte 0 and the tri-state marker from body byte 6. WriteBody lays out those same bytes after a
 * 4-byte type and length header, so both methods must keep these positions in step.
 */
using System;
using MellaRio;
using MellaRio.Core.Parser.Biff_Records;
using MellaRio.Core.Parser.Biff_Records.ObjRecords;
using MellaRio.Core.Spreadsheet.Collections;

[CLSCompliant(false)]
internal class CheckBoxObjSubRecord : ObjSubRecord
{
    private byte checkedValue;
    private bool isTriState;

    public CheckState CheckedState
    {
        get
        {
            // The raw byte is cast to CheckState with no range check, so any stored value comes
            // back unchanged.
            return (CheckState)checkedValue;
        }
        set
        {
            checkedValue = (byte)value;
        }
    }

    public bool IsTriState
    {
        get
        {
            return isTriState;
        }
        set
        {
            isTriState = value;
        }
    }

    public CheckBoxObjSubRecord() : base(TObjSubRecordType.ftCblsData)
    {
    }

    public CheckBoxObjSubRecord(TObjSubRecordType type, ushort length, byte[] buffer) : base(type, length, buffer)
    {
    }

    protected override void ParseBits(byte[] data)
    {
        if (data == null)
            throw new ArgumentNullException(RecordTableEnumerator.b("", 11));
        checkedValue = data[0];
        // A marker of 3 means not tri-state; any other value, including the 2 that WriteBody
        // emits, counts as tri-state.
        isTriState = data[6] != 3;
    }

    public override void WriteBody(DataProvider provider, int offset)
    {
        provider.WriteInt16(offset, (short)SubRecordType);
        offset += 2;
        // The length field leaves out the 4-byte type and length header, so it is 12 - 4 = 8.
        short length = (short)(GetStoreSize(ExcelVersion.Version97to2003) - 4);
        provider.WriteInt16(offset, length);
        offset += 2;
        provider.WriteByte(offset, checkedValue);
        offset++;
        provider.WriteInt32(offset, 0);
        offset += 4;
        provider.WriteByte(offset, 0);
        offset++;
        byte triState = (byte)(isTriState ? 2 : 3);
        provider.WriteByte(offset, triState);
        offset++;
        provider.WriteByte(offset, 0);
        offset++;
    }

    public override int GetStoreSize(ExcelVersion version)
    {
        return 12;
    }
}
