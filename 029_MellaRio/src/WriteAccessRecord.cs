/*
 * Reads and writes a record holding a user name that defaults to "User". The record is always
 * written as a fixed 112-byte block padded with 0x20 bytes.
 */
using System;

using MellaRio;
using MellaRio.Core;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Parser;
using MellaRio.Core.Parser.Biff_Records;

[CLSCompliant(false), RecordType(TBIFFRecord.WriteAccess)]
internal class WriteAccessRecord : BiffRecordRaw
{
    #region Fields & constants
    private const string DefaultUserName = "User";
    private const int InternalBuffer = 112;
    private const int InternalLength = 112;
    private const byte fWriteAccessEmptyByte = 0x20;

    private string user;
    #endregion
    #region Constructors
    public WriteAccessRecord()
    {
        user = DefaultUserName;
    }

    public WriteAccessRecord(int data)
        : base(data)
    {
        user = DefaultUserName;
    }
    #endregion
    #region Methods
    public override void ParseStructure(DataProvider data, int index, int record, ExcelVersion version)
    {
        int length;
        // The name is read only when its 16-bit length prefix is smaller than the record size.
        // Otherwise the current name, normally the default, is kept.
        uint userLength = data.ReadUInt16(index);

        if (userLength >= record)
            return;

        user = data.ReadString16Bit(index, out length);
    }

    public override void InfillInternalData(DataProvider data, int position, ExcelVersion version)
    {
        // m_iLength briefly holds the start offset, so position - m_iLength gives the bytes
        // written so far.
        m_iLength = position;

        if (user == null)
            user = DefaultUserName;

        data.WriteUInt16(position, (ushort)user.Length);
        position += 2;

        data.WriteStringNoLenUpdateOffset(ref position, user, false);

        // For example, if the prefix and name took 12 bytes, 100 padding bytes follow. A block
        // already at 112 bytes or more gets no padding.
        if (position - m_iLength < InternalLength)
        {
            int iPadCount = InternalLength - (position - m_iLength);
            for (int i = 0; i < iPadCount; i++)
            {
                data.WriteByte(position, fWriteAccessEmptyByte);
                position++;
            }
        }

        // The reported length is 112 whatever was actually written.
        m_iLength = InternalLength;
    }
    #endregion
    #region Properties
    public string GetUserName()
    {
        return user;
    }

    public void SetUserName(string value)
    {
        user = value;
    }

    /// <summary>
    /// The maximum and minimum sizes both resolve to 112, and NeedDataArray is always true.
    /// </summary>
    public override int MaximumRecordSize => MaxRecordSize;
    public int MaxRecordSize
    {
        get { return InternalBuffer; }
    }

    public override int MinimumRecordSize => GetRecordSize();
    public int GetRecordSize()
    {
        return InternalLength;
    }

    public override bool NeedDataArray => ShouldWriteData();
    public bool ShouldWriteData()
    {
        return true;
    }
    #endregion
}
