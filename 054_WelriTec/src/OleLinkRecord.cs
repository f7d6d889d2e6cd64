/*
 * Reads and writes a binary link record. The record starts with four 32-bit fields (stream flag,
 * flags, update option, reserved), which may be followed by three length-prefixed path records, a
 * 16-byte header block and five more 32-bit fields. Deserialize parses that layout and stops early
 * when the flags or the buffer length leave no more to read, and Serialize writes the parsed
 * fields back in the same order. For a new record, the (type, link) constructor sets the leading
 * fields and WriteRecords streams them, adding relative and absolute path records through the
 * nested FileLinkPath for a link. LinkHeader is the shared 16-byte block used inside each path
 * record and for the class id field.
 */
using System;
using System.IO;
using System.Text;
using System.Runtime.InteropServices;
using WelriTec;
using WelriTec.Documents;

/// <summary>
/// Holds both parsed fields and the state for building a new record; which ones are set depends on
/// the constructor that ran.
/// </summary>
internal class OleLinkRecord : BinaryRecord
{
    /// <summary>
    /// Expected first field; Deserialize rejects any other value with InvalidDataException.
    /// </summary>
    private const int OLESTREAMFLAG = 0x02000001;
    private const int NORESERVED = 0;
    /// <summary>
    /// Byte length of the header buffers built by WriteHeader and WriteRecords: five 4-byte fields.
    /// </summary>
    private const int HEADERSIZE = 20;
    /// <summary>
    /// A class id indicator equal to -1 makes Deserialize throw instead of reading the 16-byte
    /// class id block.
    /// </summary>
    private const int CLSIDINDICATOR = -1;
    private const int EMBEDFLAGS = 8;
    private const int LINKFLAGS = 1;
    private const int UPDATEOPTION = 3;
    /// <summary>
    /// Length of the parsed buffer; Deserialize uses it as the bound for the optional reads.
    /// </summary>
    private int m_recordSize;
    private int m_olestreamflag;
    private int m_flags;
    private int m_updateOption;
    private int m_reserved1;
    private int m_reservedMonikerSize;
    private FileLinkPath m_reservedMoniker;
    private int m_relativeMonikerSize;
    private FileLinkPath m_relativeMoniker;
    private int m_absoluteMonikerSize;
    private FileLinkPath m_absoluteMoniker;
    private int m_clsidIndicator;
    private LinkHeader m_clsid;
    private int m_reservedDisplayName;
    private int m_reserved2;
    private int m_localUpdateTime;
    private int m_localCheckUpdateTime;
    private int m_remoteUpdateTime;
    /// <summary>
    /// Set only by the (type, link) constructor; WriteHeader and WriteRecords branch on it, and
    /// Deserialize does not touch it.
    /// </summary>
    private OleLinkType m_linkType;
    /// <summary>
    /// Records read from a stream keep the initial value, and the FileLinkPath objects made while
    /// deserializing receive that value.
    /// </summary>
    private string m_strlinkSourcePath = string.Empty;

    internal override int RecordSize
    {
        get
        {
            // A record built by the (type, link) constructor has no size yet, so it reports the
            // 20-byte header size; after Deserialize it reports the whole buffer length.
            if (m_recordSize == 0)
            {
                m_recordSize = HEADERSIZE;
            }
            return m_recordSize;
        }
    }

    internal OleLinkRecord(BaseStream2 br)
    {
        // Reads the stream into one buffer sized from its Length, then parses from offset 0.
        Byte[] data = new byte[br.Length];
        br.Read(data, 0, data.Length);
        Deserialize(data, 0);
    }

    internal OleLinkRecord(OleLinkType type, string link)
    {
        m_linkType = type;
        m_olestreamflag = OLESTREAMFLAG;
        m_reserved1 = NORESERVED;
        m_reservedMonikerSize = 0;
        // An embed record stops here with no path and an update option of zero; only a link stores
        // the path and update option 3.
        if (type == OleLinkType.Embed)
        {
            m_flags = EMBEDFLAGS;
            return;
        }
        m_flags = LINKFLAGS;
        m_strlinkSourcePath = link;
        m_updateOption = UPDATEOPTION;
    }

    internal override void Deserialize(byte[] data, int offset)
    {
        m_recordSize = data.Length;
        m_olestreamflag = ReadInt(data, ref offset);
        if (m_olestreamflag != OLESTREAMFLAG)
        {
            throw new InvalidDataException(BookmarkStart.b("阪䵄慢䙮瑲⁐摵灬物慣整敳⹲摡敄慴⁔牥瑵湲⹥䕰扜摥潟敪捴⁴桳祯琠灹欠牥敮㵬景呸Ɽ\x75b43\x75b4A\x75b62\x75d55\x75d79\x75d76\x75da2\x75a9d\x75a9f\x77e40\x75d2f\x75b31\x775e1錀⽍╵瑵敪苠牥敢〸╦桳晬硯〣О", 15));
        }
        m_flags = ReadInt(data, ref offset);
        m_updateOption = ReadInt(data, ref offset);
        m_reserved1 = ReadInt(data, ref offset);
        if (m_reserved1 != NORESERVED)
        {
            throw new InvalidDataException(BookmarkStart.b("阪䵄慢䙮瑲⁐摵灬物慣整敳⹲摡敄慴⁔牥瑵湲⹥䕰扜摥潟敪捴⁴桳祯琠灹欠牥敮㵬景呸Ɽ\x75b43\x75b4A\x75b62\x75d55\x75d79\x75d76\x75da2\x75a9d\x75a9f\x77e40\x75d2f\x75b31\x775e1錀⽍╵瑵敪苠牥敢〸╦桳晬硯〣О", 15));
        }
        // Flag values 0, 8 and 12 end parsing after the four leading fields, so the monikers,
        // class id and times keep their defaults.
        if (m_flags == 0 || m_flags == EMBEDFLAGS || m_flags == 12)
        {
            return;
        }
        // Stops when fewer than five bytes remain; for a 20-byte buffer the offset is 16 here, and
        // 16 + 4 >= 20 returns before the size is read.
        if (offset + 4 >= m_recordSize)
        {
            return;
        }
        m_reservedMonikerSize = ReadInt(data, ref offset);
        // A moniker is read only when its size is nonzero and its bytes end before the buffer end;
        // otherwise the size is kept but no bytes are consumed, so the next size is read from
        // where the moniker data would start.
        if (m_reservedMonikerSize != 0 && offset + m_reservedMonikerSize < m_recordSize)
        {
            byte[] reservedData = ReadByteArray(data, m_reservedMonikerSize, ref offset);
            // The moniker gets the stored path text, then parses its header and path bytes from
            // the extracted slice.
            m_reservedMoniker = new FileLinkPath(m_strlinkSourcePath);
            m_reservedMoniker.Deserialize(reservedData, 0);
        }
        m_relativeMonikerSize = ReadInt(data, ref offset);
        if (m_relativeMonikerSize != 0 && offset + m_relativeMonikerSize < m_recordSize)
        {
            byte[] relativeData = ReadByteArray(data, m_relativeMonikerSize, ref offset);
            m_relativeMoniker = new FileLinkPath(m_strlinkSourcePath);
            m_relativeMoniker.Deserialize(relativeData, 0);
        }
        m_absoluteMonikerSize = ReadInt(data, ref offset);
        // Unlike the two sizes above, a negative absolute size is also skipped here.
        if (m_absoluteMonikerSize > 0 && offset + m_absoluteMonikerSize < m_recordSize)
        {
            byte[] bydata = ReadByteArray(data, m_absoluteMonikerSize, ref offset);
            m_absoluteMoniker = new FileLinkPath(m_strlinkSourcePath);
            m_absoluteMoniker.Deserialize(bydata, 0);
        }
        m_clsidIndicator = ReadInt(data, ref offset);
        if (m_clsidIndicator == CLSIDINDICATOR)
        {
            throw new InvalidDataException(BookmarkStart.b("阪䵄慢䙮瑲⁐摵灬物慣整敳⹲摡敄慴⁔牥瑵湲⹥䕰扜摥潟敪捴⁴桳祯琠灹欠牥敮㵬景呸Ɽ\x75b43\x75b4A\x75b62\x75d55\x75d79\x75d76\x75da2\x75a9d\x75a9f\x77e40\x75d2f\x75b31\x775e1錀⽍╵瑵敪苠牥敢〸╦桳晬硯〣О", 15));
        }
        // The class id is a fixed 16-byte block parsed by LinkHeader.
        byte[] clsidData = ReadByteArray(data, LinkHeader.HeaderLength, ref offset);
        m_clsid = new LinkHeader();
        m_clsid.Deserialize(clsidData, 0);
        m_reservedDisplayName = ReadInt(data, ref offset);
        m_reserved2 = ReadInt(data, ref offset);
        m_localUpdateTime = ReadInt(data, ref offset);
        m_localCheckUpdateTime = ReadInt(data, ref offset);
        m_remoteUpdateTime = ReadInt(data, ref offset);
    }

    /// <summary>
    /// Writes fields in the order Deserialize reads them into a buffer the caller must size, and
    /// returns the buffer length rather than the count of bytes written.
    /// </summary>
    internal override int Serialize(byte[] data, int offset)
    {
        WriteInt(data, ref offset, m_olestreamflag);
        WriteInt(data, ref offset, m_flags);
        WriteInt(data, ref offset, m_updateOption);
        WriteInt(data, ref offset, m_reserved1);
        // Flags of 0 write only the four leading fields.
        if (m_flags == 0)
        {
            return data.Length;
        }
        WriteInt(data, ref offset, m_reservedMonikerSize);
        if (m_reservedMonikerSize != 0)
        {
            // A moniker's Serialize leaves the caller's offset as it was, so the offset is moved
            // by the moniker's RecordSize, which is its path bytes plus the 16-byte header.
            m_reservedMoniker.Serialize(data, offset);
            offset += m_reservedMoniker.RecordSize;
        }
        WriteInt(data, ref offset, m_relativeMonikerSize);
        if (m_relativeMonikerSize != 0)
        {
            m_relativeMoniker.Serialize(data, offset);
            offset += m_relativeMoniker.RecordSize;
        }
        WriteInt(data, ref offset, m_absoluteMonikerSize);
        m_absoluteMoniker.Serialize(data, offset);
        offset += m_absoluteMoniker.RecordSize;
        WriteInt(data, ref offset, m_clsidIndicator);
        m_clsid.Serialize(data, offset);
        offset += m_clsid.RecordSize;
        WriteInt(data, ref offset, m_reservedDisplayName);
        WriteInt(data, ref offset, m_reserved2);
        WriteInt(data, ref offset, m_localUpdateTime);
        WriteInt(data, ref offset, m_localCheckUpdateTime);
        WriteInt(data, ref offset, m_remoteUpdateTime);
        return data.Length;
    }

    /// <summary>
    /// Fills a 20-byte buffer with the four leading fields; the reserved moniker size and the write
    /// to the stream happen only for an embed record.
    /// </summary>
    internal void WriteHeader(BaseStream2 bw)
    {
        int offset = 0;
        byte[] data = new byte[HEADERSIZE];
        WriteInt(data, ref offset, m_olestreamflag);
        WriteInt(data, ref offset, m_flags);
        WriteInt(data, ref offset, m_updateOption);
        WriteInt(data, ref offset, m_reserved1);
        if (m_linkType != OleLinkType.Embed)
        {
            return;
        }
        WriteInt(data, ref offset, m_reservedMonikerSize);
        bw.Write(data, 0, data.Length);
    }

    /// <summary>
    /// Writes the 20-byte header for either type; only a link record goes on to write padding, the
    /// two path records and the zeroed trailing blocks.
    /// </summary>
    internal void WriteRecords(CompoundFileStream data)
    {
        int offset = 0;
        byte[] header = new byte[HEADERSIZE];
        WriteInt(header, ref offset, m_olestreamflag);
        WriteInt(header, ref offset, m_flags);
        WriteInt(header, ref offset, m_updateOption);
        WriteInt(header, ref offset, m_reserved1);
        WriteInt(header, ref offset, m_reservedMonikerSize);
        data.Write(header, 0, header.Length);
        if (m_linkType != OleLinkType.Link)
        {
            return;
        }
        // Four zero bytes follow the header, before the first path record.
        int size = 4;
        WritePadding(data, size);
        string sb = m_strlinkSourcePath;
        char[] spliter = new char[] { '\\' };
        // The relative path is the text after the last backslash, so dir\sub\book.xls gives
        // book.xls, and a path with no backslash is used whole.
        string[] dirs = sb.Split(spliter);
        string strName = dirs[dirs.Length - 1];
        m_relativeMoniker = new FileLinkPath(strName);
        m_relativeMoniker.WritePathRecord(data, false);
        m_absoluteMoniker = new FileLinkPath(sb);
        m_absoluteMoniker.WritePathRecord(data, true);
        // Trailing zero blocks: 16 bytes, then five 4-byte fields.
        WritePadding(data, 16);
        WritePadding(data, size);
        WritePadding(data, size);
        WritePadding(data, size);
        WritePadding(data, size);
        WritePadding(data, size);
    }

    /// <summary>
    /// Fresh C# byte arrays start zeroed, so this writes len zero bytes.
    /// </summary>
    private void WritePadding(CompoundFileStream data, int len)
    {
        byte[] array = new byte[len];
        data.Write(array, 0, len);
    }

    /// <summary>
    /// Path record: a 16-byte LinkHeader followed by path bytes, either parsed from a slice or
    /// written as a length-prefixed block built from text.
    /// </summary>
    private class FileLinkPath : BinaryRecord
    {
        /// <summary>
        /// Marker written between the ASCII and UTF-16 copies of the path.
        /// </summary>
        private const int UNICODE = unchecked((int)0xDEADFFFF);
        internal LinkHeader pathHeader;
        internal byte[] pathBytes;
        internal string pathText;

        /// <summary>
        /// Windows call that writes the short form of a path into the builder, up to the given
        /// capacity.
        /// </summary>
        [DllImport("kernel32.dll", EntryPoint = "GetShortPathName", CharSet = CharSet.Auto)]
        public static extern int GetShortPathName([MarshalAs(UnmanagedType.LPTStr)] string path, [MarshalAs(UnmanagedType.LPTStr)] StringBuilder shortPath, int shortPathLength);

        internal override int RecordSize
        {
            get
            {
                // Header plus path bytes, or 0 when nothing has been parsed; WritePathRecord never
                // sets pathBytes, so records it writes report 0.
                if (pathBytes != null)
                    return pathBytes.Length + 16;
                return 0;
            }
        }

        internal FileLinkPath(string fileName)
        {
            pathText = fileName;
        }

        internal override void Deserialize(byte[] data, int offset)
        {
            pathHeader = new LinkHeader();
            pathHeader.Deserialize(data, offset);
            offset += pathHeader.RecordSize;
            // Everything after the header counts as path bytes, so the slice length decides the
            // count; a 40-byte slice gives 24 path bytes.
            int wLength = data.Length - pathHeader.RecordSize;
            pathBytes = ReadByteArray(data, wLength, ref offset);
        }

        internal override int Serialize(byte[] data, int offset)
        {
            pathHeader.Serialize(data, offset);
            offset += pathHeader.RecordSize;
            WriteByteArray(data, ref offset, pathBytes);
            return 0;
        }

        internal void WritePathRecord(CompoundFileStream data, bool isAbs)
        {
            pathHeader = new LinkHeader();
            // A new LinkHeader with default fields is written into the 16-byte block.
            byte[] path = new byte[16];
            pathHeader.Serialize(path, 0);
            ASCIIEncoding ae = new ASCIIEncoding();
            UnicodeEncoding ue = new UnicodeEncoding();
            string ashStr = string.Empty;
            string unicodeStr = string.Empty;
            // A relative path is written as given, and an absolute one is first converted to its
            // short form; the ASCII and UTF-16 copies both use the same text.
            if (!isAbs)
            {
                ashStr = pathText;
                unicodeStr = pathText;
            }
            else
            {
                StringBuilder OutPath = new StringBuilder(255);
                GetShortPathName(pathText, OutPath, OutPath.Capacity);
                string temp = OutPath.ToString();
                ashStr = temp;
                unicodeStr = temp;
            }
            byte[] ehorString = ae.GetBytes(ashStr);
            byte[] sect2 = BitConverter.GetBytes(UNICODE);
            byte[] tail = ue.GetBytes(unicodeStr);
            // The 4-byte prefix counts the header, the ASCII bytes, the marker and the UTF-16
            // bytes, but not itself; a 6-character name gives 16 + 6 + 4 + 12 = 38.
            int length = path.Length + ehorString.Length + sect2.Length + tail.Length;
            int sizeLength = 4;
            data.Write(BitConverter.GetBytes(length), 0, sizeLength);
            data.Write(path, 0, path.Length);
            data.Write(ehorString, 0, ehorString.Length);
            data.Write(sect2, 0, sect2.Length);
            data.Write(tail, 0, tail.Length);
        }
    }

    /// <summary>
    /// Fixed 16-byte block: a 4-byte int, two 2-byte shorts and an 8-byte long, read and written in
    /// that order.
    /// </summary>
    private class LinkHeader : BinaryRecord
    {
        internal const int HeaderLength = 16;
        internal int fileFlags;
        internal short majorVersion;
        internal short minorVersion;
        internal long timestamp;

        internal override int RecordSize
        {
            get
            {
                return HeaderLength;
            }
        }

        internal LinkHeader()
        {
        }

        internal override void Deserialize(byte[] data, int offset)
        {
            fileFlags = ReadInt(data, ref offset);
            majorVersion = ReadShort(data, ref offset);
            minorVersion = ReadShort(data, ref offset);
            timestamp = ReadLong(data, ref offset);
        }

        internal override int Serialize(byte[] data, int offset)
        {
            WriteInt(data, ref offset, fileFlags);
            WriteShort(data, ref offset, majorVersion);
            WriteShort(data, ref offset, minorVersion);
            WriteLong(data, ref offset, timestamp);
            return HeaderLength;
        }
    }
}
