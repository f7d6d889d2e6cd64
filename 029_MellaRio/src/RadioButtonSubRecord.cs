/*
 * Reads and writes a radio-button object subrecord holding a kind byte and a selected flag.
 * ParseBits takes them from body offsets 0 and 2. WriteBody emits the 8 bytes that GetStoreSize
 * reports: 2-byte type, 2-byte length of 4, then the same two bytes at body offsets 0 and 2.
 */
using System;
using MellaRio;
using MellaRio.Core.Parser.Biff_Records;
using MellaRio.Core.Parser.Biff_Records.ObjRecords;

/// <summary>
/// Represents radio button data subrecord.
/// </summary>
internal class RadioButtonSubRecord : ObjSubRecord
{
    #region Fields
    private byte m_uiSelectedFlag;
    private byte m_uiValue;
    #endregion

    #region Accessors
    public bool GetSelected()
    {
        // Only an exact value of 1 counts as selected; any other nonzero byte read by ParseBits
        // reports false.
        return m_uiSelectedFlag == 0x0001;
    }

    public void SetSelected(bool value)
    {
        m_uiSelectedFlag = value ? (byte)0x0001 : (byte)0x0000;
    }

    public byte GetKind()
    {
        return m_uiValue;
    }

    public void SetKind(byte value)
    {
        m_uiValue = value;
    }
    #endregion

    #region Constructors
    public RadioButtonSubRecord() :
            base(TObjSubRecordType.ftRboData)
    {
    }

    public RadioButtonSubRecord(UInt16 uiLength,
        byte[] uData)
        : base(TObjSubRecordType.ftRboData, uiLength, uData)
    {
    }
    #endregion

    protected override void ParseBits(byte[] uData)
    {
        if (uData == null)
        {
            throw new ArgumentNullException("uData");
        }

        // The body must hold at least three bytes or indexing throws; byte 1 is skipped and not
        // kept.
        m_uiValue = uData[0];
        m_uiSelectedFlag = uData[2];
    }

    #region Overrides

    public override void WriteBody(DataProvider provider, int iOffset)
    {
        provider.WriteInt16(iOffset, (short)SubRecordType);
        iOffset += 2;
        Int16 length = (Int16)(GetStoreSize(ExcelVersion.Version97to2003) - 4);
        provider.WriteInt16(iOffset, length);
        iOffset += 2;
        provider.WriteByte(iOffset, m_uiValue);
        // Advancing two rather than one puts the flag at body offset 2, the position ParseBits
        // reads it from.
        iOffset += 2;
        provider.WriteByte(iOffset, m_uiSelectedFlag);
        iOffset++;
    }

    public override int GetStoreSize(ExcelVersion version)
    {
        return 8;
    }

    #endregion
}
