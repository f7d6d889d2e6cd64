/*
 * Parses and writes the radio-button data sub-record of an object record, keeping two single
 * bytes: a selection flag in firstItem and a style byte in nSel. ParseBits fills them from the
 * body bytes, and WriteBody emits a four-byte type-and-size header followed by the same two bytes
 * at the same relative positions.
 */
using System;
using MellaRio;
using MellaRio.Core;
using MellaRio.Core.Parser;
using MellaRio.Core.Parser.Biff_Records;
using MellaRio.Core.Parser.Biff_Records.ObjRecords;

internal class RadioButtonDataSubRecord : ObjSubRecord
{
    #region Fields
    private byte firstItem = 0;
    private byte nSel = 0; 
    #endregion

    #region Properties
    /// <summary>
    /// Only the exact value 1 reads as selected; any other stored byte reads as false.
    /// </summary>
    public bool GetIsSelected()
    {
        return firstItem == 1;
    }

    public void SetIsSelected(bool value)
    {
        firstItem = (byte)(value ? 1 : 0);
    }

    public byte GetStyle()
    {
        return nSel;
    }

    public void SetStyle(byte value)
    {
        nSel = value;
    }
    #endregion

    #region Constructors
    public RadioButtonDataSubRecord() : base(TObjSubRecordType.ftRboData)
    {
    }

    public RadioButtonDataSubRecord(ushort length, byte[] array) : base(TObjSubRecordType.ftRboData, length, array)
    {
    }
    #endregion

    protected override void ParseBits(byte[] array)
    {
        if (array == null)
            throw new ArgumentNullException(ParserResourceStrings.GetResourceString(6));
        // Body byte 0 goes to nSel and byte 2 to firstItem, and byte 1 is skipped; an array
        // shorter than three bytes makes the indexing throw.
        nSel = array[0];
        firstItem = array[2];
    }

    #region ISerializable Interface Implementation
    public override void WriteBody(DataProvider Record, int iArrayOffset)
    {
        Record.WriteInt16(iArrayOffset, (short)SubRecordType);
        iArrayOffset += 2;
        // The size field is the fixed store size minus the four header bytes, so 8 - 4 = 4.
        short iSize = (short)(this.GetStoreSize(ExcelVersion.Version97to2003) - 4);
        Record.WriteInt16(iArrayOffset, iSize);
        iArrayOffset += 2;
        Record.WriteByte(iArrayOffset, nSel);
        // Advancing by two skips one byte, so firstItem lands at body offset 2, matching where
        // ParseBits reads it.
        iArrayOffset += 2;
        Record.WriteByte(iArrayOffset, firstItem);
        iArrayOffset ++;
    }

    public override int GetStoreSize(ExcelVersion version)
    {
        return 0x08;
    } 
    #endregion  
}
