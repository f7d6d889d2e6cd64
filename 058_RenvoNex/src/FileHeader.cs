/*
 * Holds the fields of a PST or OST file header, and several setters reject unexpected values by
 * throwing MimeFormatException with the same message. The version code picks one of two layouts,
 * with 32-bit or 64-bit keys, and every offset method reads that choice through GetFormatKind. The
 * store kind is worked out inside ClientVersion from the header marker already stored, so
 * HeaderMarker must be set before ClientVersion. VerifyChecksum re-reads the header bytes from a
 * stream and compares their CRCs with the stored values.
 */
using System;
using System.IO;

internal class FileHeader
{
    /// <summary>
    /// IsKnownClientVersion admits only these values, 12, 11 and 19; IsOstVersion also treats 11
    /// and 12 as OST versions.
    /// </summary>
    private enum ClientFileFormatVersion
    {
        OstVersion = 12,
        OstVersion55 = 11,
        PstVersion = 19
    }

    /// <summary>
    /// PlatformCreate accepts only these values, 1 and 2; the second member takes 2 implicitly.
    /// </summary>
    private enum PlatformCreateVersion
    {
        NdbPlatformNt = 1,
        NdbPlatformChi
    }

    /// <summary>
    /// PlatformAccess accepts only 1, 2 and 3.
    /// </summary>
    private enum PlatformAccessVersion
    {
        NdbPlatformNt = 1,
        NdbPlatformChi,
        NdbPlatformNt1 = 3
    }

    /// <summary>
    /// VersionCode accepts only 23, 15 and 14; 15 and 14 select the 32-bit key layout, and anything
    /// else selects the 64-bit one.
    /// </summary>
    private const ushort UnicodeVersion = 23;

    /// <summary>
    /// Signature accepts only this value.
    /// </summary>
    private const byte SentinelValue = 128;

    /// <summary>
    /// MagicNumber rejects any value other than this one.
    /// </summary>
    private const uint MagicValue = 1313096225u;

    private const ushort AnsiVersion = 15;

    private const ushort AnsiVersionOld = 14;

    /// <summary>
    /// Either client magic is accepted, but only the OST one combined with an OST client version
    /// gives an OST store kind.
    /// </summary>
    private const ushort PstClientMagic = 19795;

    private const ushort OstClientMagic = 20307;

    /// <summary>
    /// The Unicode and Ansi offsets pair with the 64-bit and 32-bit branches of the offset methods
    /// below, which return the same numbers as literals.
    /// </summary>
    private const int UnicodeCrcOffset = 516;

    private const int AnsiCrcOffset = 24;

    private const int UnicodeTrailerOffset = 32;

    private const int AnsiTrailerOffset = 28;

    private const int UnicodeHeaderOffset = 44;

    private const int AnsiHeaderOffset = 36;

    private const int UnicodeTableMapOffset = 248;

    private const int UnicodeRootMapOffset = 200;

    private const int UnicodePageMapOffset = 232;

    private const int UnicodeNodeMapOffset = 192;

    private const int UnicodeBlockMapOffset = 216;

    private const int UnicodeAltMapOffset = 184;

    private const int AnsiBlockMapOffset = 184;

    private const int AnsiAltMapOffset = 168;

    private const int AnsiPageMapOffset = 192;

    private const int AnsiNodeMapOffset = 172;

    private const int AnsiTableMapOffset = 200;

    private const int AnsiRootMapOffset = 176;

    private const int UnicodeItemMapOffset = 208;

    private const int AnsiItemMapOffset = 180;

    /// <summary>
    /// Copies versionCode once VersionCode is called; until then it is 0, which GetFormatKind
    /// treats as the 64-bit layout.
    /// </summary>
    private int versionKind;

    /// <summary>
    /// Computed by ClientVersion and never assigned directly.
    /// </summary>
    private ReplyMode2 storeKind;

    private uint magicNumber;

    private uint checksum;

    private ushort headerMarker;

    private ushort versionCode;

    private ushort clientVersion;

    private byte platformCreate;

    private byte platformAccess;

    private ulong bidNext;

    private ulong nextBlock;

    private uint rootSize;

    private uint[] blockTable;

    private ulong fileEofOffset;

    private PageInfo rootInfo;

    private uint appleFlags;

    private byte signature;

    private byte fileKind;

    private uint headerCrc;

    public uint HeaderCrc()
    {
        return headerCrc;
    }

    public void HeaderCrc(uint value)
    {
        headerCrc = value;
    }

    /// <summary>
    /// The kind is stored as a byte, so the enum value goes through an 8-bit cast in both
    /// directions.
    /// </summary>
    public DisplayMode2 FileKind()
    {
        return (DisplayMode2)fileKind;
    }

    public void FileKind(DisplayMode2 value)
    {
        fileKind = (byte)value;
    }

    public byte Signature()
    {
        return signature;
    }

    public void Signature(byte value)
    {
        if (value != 128)
        {
            throw new MimeFormatException("The file is not in PST format");
        }
        signature = value;
    }

    public uint AppleFlags()
    {
        return appleFlags;
    }

    public void AppleFlags(uint value)
    {
        appleFlags = value;
    }

    public PageInfo RootInfo()
    {
        return rootInfo;
    }

    public void RootInfo(PageInfo value)
    {
        rootInfo = value;
    }

    public ulong FileEofOffset()
    {
        return fileEofOffset;
    }

    public void FileEofOffset(ulong value)
    {
        fileEofOffset = value;
    }

    public uint[] BlockTable()
    {
        return blockTable;
    }

    public void BlockTable(uint[] value)
    {
        blockTable = value;
    }

    public uint RootSize()
    {
        return rootSize;
    }

    public void RootSize(uint value)
    {
        rootSize = value;
    }

    public ulong NextBlock()
    {
        return nextBlock;
    }

    public void NextBlock(ulong value)
    {
        nextBlock = value;
    }

    public ulong BidNext()
    {
        return bidNext;
    }

    public void BidNext(ulong value)
    {
        bidNext = value;
    }

    public byte PlatformAccess()
    {
        return platformAccess;
    }

    /// <summary>
    /// The byte widens to ushort for IsKnownPlatformAccess, and only 1, 2 or 3 pass.
    /// </summary>
    public void PlatformAccess(byte value)
    {
        if (!IsKnownPlatformAccess(value))
        {
            throw new MimeFormatException("The file is not in PST format");
        }
        platformAccess = value;
    }

    public byte PlatformCreate()
    {
        return platformCreate;
    }

    public void PlatformCreate(byte value)
    {
        if (!IsKnownPlatformCreate(value))
        {
            throw new MimeFormatException("The file is not in PST format");
        }
        platformCreate = value;
    }

    public ushort ClientVersion()
    {
        return clientVersion;
    }

    /// <summary>
    /// Example: with headerMarker 20307 and value 12 the store kind becomes Ost, but with marker
    /// 19795, or with value 19, it becomes Pst. Calling this before HeaderMarker leaves
    /// headerMarker at 0, which always yields Pst.
    /// </summary>
    public void ClientVersion(ushort value)
    {
        if (!IsKnownClientVersion(value))
        {
            throw new MimeFormatException("The file is not in PST format");
        }
        clientVersion = value;
        if (headerMarker == 20307 && IsOstVersion(clientVersion))
        {
            storeKind = ReplyMode2.Ost;
        }
        else
        {
            storeKind = ReplyMode2.Pst;
        }
    }

    public ushort VersionCode()
    {
        return versionCode;
    }

    public void VersionCode(ushort value)
    {
        if (value != 15 && value != 14 && value != 23)
        {
            throw new MimeFormatException("The file is not in PST format");
        }
        versionCode = value;
        // The check above lets only 15, 14 or 23 through, so versionKind ends up equal to
        // versionCode.
        versionKind = (versionCode != 15 && versionCode != 14 && versionCode != 23) ? 23 : versionCode;
    }

    public ushort HeaderMarker()
    {
        return headerMarker;
    }

    public void HeaderMarker(ushort value)
    {
        if (!IsValidClientMagic(value))
        {
            throw new MimeFormatException("The file is not in PST format");
        }
        headerMarker = value;
    }

    public uint Checksum()
    {
        return checksum;
    }

    public void Checksum(uint value)
    {
        checksum = value;
    }

    public uint MagicNumber()
    {
        return magicNumber;
    }

    public void MagicNumber(uint value)
    {
        if (value != MagicValue)
        {
            throw new MimeFormatException("The file is not in PST format");
        }
        magicNumber = value;
    }

    /// <summary>
    /// Example: version code 14 or 15 gives the 32-bit key layout, and 23 gives the 64-bit one.
    /// </summary>
    public VisibilityLevel GetFormatKind()
    {
        if (versionKind == 15 || versionKind == 14)
        {
            return VisibilityLevel.UsePst32BitKey;
        }
        return VisibilityLevel.UsePst64BitKey;
    }

    public ReplyMode2 StoreKind()
    {
        return storeKind;
    }

    /// <summary>
    /// Each offset method returns its 32-bit value unless GetFormatKind reports the 64-bit layout;
    /// for example, RootMapOffset gives 176 for version 14 and 200 for version 23.
    /// </summary>
    public int RootMapOffset()
    {
        if (GetFormatKind() == VisibilityLevel.UsePst64BitKey)
        {
            return 200;
        }
        return 176;
    }

    public int ItemMapOffset()
    {
        return (GetFormatKind() != VisibilityLevel.UsePst64BitKey) ? 180 : 208;
    }

    public int AltMapOffset()
    {
        return (GetFormatKind() != VisibilityLevel.UsePst64BitKey) ? 168 : 184;
    }

    public int NodeMapOffset()
    {
        return (GetFormatKind() != VisibilityLevel.UsePst64BitKey) ? 172 : 192;
    }

    public int BlockMapOffset()
    {
        return (GetFormatKind() != VisibilityLevel.UsePst64BitKey) ? 184 : 216;
    }

    public int PageMapOffset()
    {
        return (GetFormatKind() != VisibilityLevel.UsePst64BitKey) ? 192 : 232;
    }

    public int TableMapOffset()
    {
        return (GetFormatKind() != VisibilityLevel.UsePst64BitKey) ? 200 : 248;
    }

    public int HeaderOffset()
    {
        return (GetFormatKind() != VisibilityLevel.UsePst64BitKey) ? 36 : 44;
    }

    public int TrailerOffset()
    {
        return (GetFormatKind() != VisibilityLevel.UsePst64BitKey) ? 28 : 32;
    }

    public int CrcOffset()
    {
        return (GetFormatKind() != VisibilityLevel.UsePst64BitKey) ? 24 : 516;
    }

    /// <summary>
    /// The first CRC covers 471 bytes starting at offset 8 and must equal checksum in either
    /// layout, and the 32-bit layout stops there. The 64-bit layout also needs a CRC over 516 bytes
    /// from offset 8 to equal headerCrc.
    /// </summary>
    internal bool VerifyChecksum(BinaryReader reader)
    {
        // The explicit seek makes the reader's earlier position irrelevant, but the call leaves
        // the stream moved past the bytes it read.
        reader.BaseStream.Seek(8L, SeekOrigin.Begin);
        byte[] headerBytes = reader.ReadBytes(471);
        uint crc = ByteUtil.ComputeCrc(headerBytes);
        if (crc != checksum)
        {
            return false;
        }
        if (GetFormatKind() != VisibilityLevel.UsePst64BitKey)
        {
            return true;
        }
        // The stream must go back to offset 8 because the first read advanced the position by 471
        // bytes.
        reader.BaseStream.Seek(8L, SeekOrigin.Begin);
        headerBytes = reader.ReadBytes(516);
        crc = ByteUtil.ComputeCrc(headerBytes);
        return crc == headerCrc;
    }

    private bool IsValidClientMagic(ushort value)
    {
        if (value != 19795)
        {
            return value == 20307;
        }
        return true;
    }

    /// <summary>
    /// Enum.IsDefined matches the number against the declared members, so 13 fails, for example,
    /// even though it lies between accepted values.
    /// </summary>
    private bool IsKnownClientVersion(ushort value)
    {
        return Enum.IsDefined(typeof(ClientFileFormatVersion), (ClientFileFormatVersion)value);
    }

    private bool IsKnownPlatformCreate(ushort value)
    {
        return Enum.IsDefined(typeof(PlatformCreateVersion), (PlatformCreateVersion)value);
    }

    private bool IsKnownPlatformAccess(ushort value)
    {
        return Enum.IsDefined(typeof(PlatformAccessVersion), (PlatformAccessVersion)value);
    }

    private bool IsOstVersion(ushort value)
    {
        if (value != 12)
        {
            return value == 11;
        }
        return true;
    }
}
