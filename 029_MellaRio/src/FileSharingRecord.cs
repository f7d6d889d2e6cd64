// Class held by no folder: the BIFF8 FILESHARING record (read-only recommended, the write-protection password
// hash and the user who set it), written from the file format and the workbook's ReadOnlyRecommended and
// SetWriteProtectionPassword.
using System;
using MellaRio;
using MellaRio.Core.Parser.Biff_Records;

[CLSCompliant(false)]
[RecordType(TBIFFRecord.FileSharing)]
internal class FileSharingRecord : BiffRecordRaw
{
    private ushort recommendReadOnly;
    private ushort passwordHash;
    private string userName;

    public override int MinimumRecordSize => 4;

    // 1 when the file is recommended to be opened read-only.
    public ushort RecommendReadOnly
    {
        get { return recommendReadOnly; }
        set { recommendReadOnly = value; }
    }

    public ushort PasswordHash
    {
        get { return passwordHash; }
        set { passwordHash = value; }
    }

    public string UserName
    {
        get { return userName; }
        set { userName = value; }
    }

    public override void ParseStructure(DataProvider provider, int offset, int length, ExcelVersion version)
    {
        recommendReadOnly = provider.ReadUInt16(offset);
        passwordHash = provider.ReadUInt16(offset + 2);
        int byteCount;
        userName = length > 6 ? provider.ReadString16Bit(offset + 4, out byteCount) : null;
        m_iLength = length;
    }

    public override void InfillInternalData(DataProvider provider, int offset, ExcelVersion version)
    {
        provider.WriteUInt16(offset, recommendReadOnly);
        provider.WriteUInt16(offset + 2, passwordHash);
        provider.WriteString16Bit(offset + 4, userName ?? string.Empty);
        m_iLength = GetStoreSize(version);
    }

    // The two words, then the user name (length word, flag byte, UTF-16 characters).
    public override int GetStoreSize(ExcelVersion version)
    {
        return 7 + (userName ?? string.Empty).Length * 2;
    }
}
