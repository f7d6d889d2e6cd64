using System;
using System.IO;
using System.Collections.Generic;
using MellaRio;
using MellaRio.Core.Parser.Biff_Records;

using MellaRio.Core.Parser;
using MellaRio.Core;

/// <summary>
/// Holds a record whose type the reader does not recognise, so its code and bytes can be written
/// back unchanged.
/// </summary>
[CLSCompliant(false)]
[RecordType(TBIFFRecord.Unknown)]
internal class RawBiffRecord : RawDataRecord, ICloneable
{
    /// <summary>
    /// One shared instance built in the static constructor; every call to DefaultRecord returns
    /// this same object.
    /// </summary>
    private static RawBiffRecord s_defaultRecord;
    private byte[] m_copiedData;

    static RawBiffRecord()
    {
        s_defaultRecord = new RawBiffRecord();
    }
    public static BiffRecordRaw DefaultRecord()
    {
        return s_defaultRecord;
    }
    public RawBiffRecord() : base() { }
    public RawBiffRecord(Stream sourceStream, out int DataSize)
        : base(sourceStream, out DataSize)
    { }
    /// <summary>
    /// Reads a 2-byte code and 2-byte length, then exactly that many data bytes; DataSize reports
    /// the length from the header.
    /// </summary>
    public RawBiffRecord(BinaryReader reader, out int DataSize)
    {
        m_iCode = reader.ReadInt16();
        m_iLength = reader.ReadInt16();
        Data = new byte[m_iLength];
        // Read is repeated until the data is filled or the stream ends.
        int read = 0;
        while (read < m_iLength)
        {
            int n = reader.BaseStream.Read(Data, read, m_iLength - read);
            if (n <= 0)
                break;
            read += n;
        }
        DataSize = m_iLength;
    }
    public RawBiffRecord(int A_0)
        : base(A_0)
    { }
#if MELLARIO_RAWBIFF_ISUNKNOWN_UNUSED // called by no file; no base declares IsUnknown
    public override bool IsUnknown()
    {
        return true;
    }
#endif
    public int ReadCode()
    {
        return RecordCode;
    }
    public void WriteCode(int code)
    {
        m_iCode = code;
    }
    public int DataLength()
    {
        return m_iLength;
    }
    public void SetDataLength(int length)
    {
        m_iLength = length;
    }
    public override void AfterDataLoaded()
    {
        m_copiedData = new byte[Data.Length];
        Data.CopyTo(m_copiedData, 0);
    }
    /// <summary>
    /// Raw bytes are kept as read, so there is nothing to convert between versions.
    /// </summary>
    public override void InfillInternalData(ExcelVersion version)
    {
        return;
    }
    /// <summary>
    /// The size is the stored length, not Data.Length, so SetDataLength changes what is reported.
    /// </summary>
    public override int GetStoreSize(ExcelVersion version)
    {
        return m_iLength;
    }
    #region ICloneable Members
    public object Clone()
    {
        // The copied bytes are cloned separately so the clone does not share m_copiedData with
        // this record.
        RawBiffRecord returnValue = (RawBiffRecord)base.Clone();
        if (m_copiedData != null)
            returnValue.m_copiedData = ArrayCloner.CloneByteArray(m_copiedData);
        return returnValue;
    }
    #endregion
}
[CLSCompliant(false)]
[RecordType(TBIFFRecord.ExternName)]
internal class ExternNameRecord : RawDataRecord
{
    #region ExternNameOptions
    [Flags]
    private enum OptionFlags
    {
        None = 0,
        BuiltIn = 1,
        WantAdvise = 2,
        WantPicture = 4,
        Ole = 16,
        OleLink = 32,
    }
    #endregion
    public ushort Options()
    {
        return (ushort)m_optFlags;
    }
    public void SetOptions(ushort value)
    {
        m_optFlags = (OptionFlags)value;
    }
    public ushort ReservedHigh()
    {
        return unknowShort1;
    }
    public ushort ReservedLow()
    {
        return unknownShort2;
    }
    public byte[] ExtraData()
    {
        return m_content;
    }
    public string Name()
    {
        return m_name;
    }
    public void SetName(string value)
    {
        m_name = value;
    }
    public override int MinimumRecordSize => GetParsedSize();
    public int GetParsedSize()
    {
        return 0;
    }
    public ushort DataSize()
    {
        return cce;
    }
    public void SetDataSize(ushort value)
    {
        cce = value;
    }
    /// <summary>
    /// User defined means any flag set other than BuiltIn alone; a record with no flags is not user
    /// defined.
    /// </summary>
#if MELLARIO_EXTERNNAME_ISUSERDEFINED_UNUSED // called by no file; no base declares IsUserDefined
    public override bool IsUserDefined()
    {
        if (m_optFlags != OptionFlags.None)
            return m_optFlags != OptionFlags.BuiltIn;
        return false;
    }
#endif
    #region Option Properties
    public bool IsBuiltIn()
    {
        return (m_optFlags & OptionFlags.BuiltIn) != 0;
    }
    public void SetBuiltIn(bool value)
    {
        SetOption(OptionFlags.BuiltIn, value);
    }
    public bool WantsAdvise()
    {
        return (m_optFlags & OptionFlags.WantAdvise) != 0;
    }
    public void SetWantsAdvise(bool value)
    {
        SetOption(OptionFlags.WantAdvise, value);
    }
    public bool WantsPicture()
    {
        return (m_optFlags & OptionFlags.WantPicture) != 0;
    }
    public void SetWantsPicture(bool value)
    {
        SetOption(OptionFlags.WantPicture, value);
    }
    public bool IsOle()
    {
        return (m_optFlags & OptionFlags.Ole) != 0;
    }
    public void SetIsOle(bool value)
    {
        SetOption(OptionFlags.Ole, value);
    }
    public bool IsOleLink()
    {
        return (m_optFlags & OptionFlags.OleLink) != 0;
    }
    public void SetIsOleLink(bool value)
    {
        SetOption(OptionFlags.OleLink, value);
    }
    #endregion
    private void SetOption(OptionFlags option, bool value)
    {
        if (value)
            m_optFlags |= option;
        else
            m_optFlags &= ~option;
    }
    public ExternNameRecord()
    {
        m_name = string.Empty;
    }
    public ExternNameRecord(int A_1) : base(A_1)
    {
        m_name = string.Empty;
    }
    /// <summary>
    /// Layout: options, two reserved words, a Unicode name with 2 bytes of overhead, an optional
    /// 2-byte size when BuiltIn, then trailing data.
    /// </summary>
    public override void AfterDataLoaded()
    {
        int iOffset = 0;//array offset
        m_optFlags = (OptionFlags)ReadUInt16(iOffset); iOffset += 2;
        unknowShort1 = ReadUInt16(iOffset); iOffset += 2;
        unknownShort2 = ReadUInt16(iOffset); iOffset += 2;
        int nameSize;
        m_name = ReadByteLengthString(iOffset, out nameSize);
        iOffset += nameSize + 2;

        if (IsBuiltIn())
        {
            cce = ReadUInt16(iOffset); iOffset += 2;
        }
        // Clamped to both the header length and the buffer, so a short or oversized header never
        // reads past Data.
        int available = Math.Min(m_iLength, Data.Length) - iOffset;
        if (available < 0)
            available = 0;
        // Without BuiltIn or OleLink there is no size field, so the rest of the record is taken as
        // data.
        if (!IsBuiltIn() && !IsOleLink())
        {
            //parse to end of record
            cce = (ushort)available;
        }
        // A stored size larger than the bytes left is cut down, e.g. size 10 with 4 bytes left
        // copies 4.
        if (cce > available)
            cce = (ushort)available;
        //get available data
        m_content = new byte[cce];
        Buffer.BlockCopy(Data, iOffset, m_content, 0, cce);
    }
    /// <summary>
    /// Only flags None or BuiltIn with a zero size are rewritten here; other flag combinations
    /// return and leave the buffer as it is.
    /// </summary>
    public override void InfillInternalData(ExcelVersion version)
    {
        // Records with neither BuiltIn nor OleLink take the WriteDefault path.
        if (!IsOleLink() && !IsBuiltIn())
        {
            WriteDefault();
            return;
        }
        if (m_optFlags != OptionFlags.None)
        {
            if (m_optFlags != OptionFlags.BuiltIn)
                return;
            if (cce != 0)
                return;
        }
        // Growth is switched on while writing and the caller's setting is restored afterwards.
        bool autoGrow = AutoGrowData;
        AutoGrowData = true;
        WriteUInt16(0, (ushort)m_optFlags);
        WriteUInt16(2, unknowShort1);
        WriteUInt16(4, unknownShort2);
        m_iLength = 6;
        m_iLength += WriteByteLengthString(m_iLength, m_name);
        if (m_optFlags == OptionFlags.None || m_optFlags == OptionFlags.BuiltIn)
        {
            WriteUInt16(m_iLength, cce);
            m_iLength += 2;
            if (cce > 0)
            {
                WriteBytes(m_iLength, m_content, 0, cce);
                m_iLength += cce;
            }
        }
        AutoGrowData = autoGrow;
    }
    private void WriteDefault()
    {
        bool autoGrow = AutoGrowData;
        AutoGrowData = true;
        m_iLength = 0;

        //write fixed size array
        WriteUInt16(m_iLength, (ushort)m_optFlags);
        m_iLength += 2;
        // The two reserved words are written back with the values read by Parse.
        WriteUInt16(m_iLength, unknowShort1);
        WriteUInt16(m_iLength + 2, unknownShort2);
        m_iLength += 4;
        //name
        m_iLength += WriteByteLengthString(m_iLength, m_name);
        if (m_content != null && m_content.Length > 0)
        {
            WriteByteArray(m_iLength, m_content);
            m_iLength += m_content.Length;
        }
        AutoGrowData = autoGrow;
    }
    private ushort unknowShort1;
    private ushort unknownShort2;
    private ushort cce;
    private string m_name;
    private OptionFlags m_optFlags;
    private byte[] m_content;
}
