/*
 * Keeps zip entries in an ordered list plus a name-keyed dictionary over the same objects, and
 * reads and writes them as a ZIP archive. AddEntry and Add normalise the path and insert into both
 * collections, and the remove and lookup methods keep the two in step. Writing emits every entry's
 * local header in list order, then every central header, then an end record that points back at
 * the central headers. Reading scans a seekable stream backwards for the end record, jumps to the
 * central directory it describes, builds entries from the central headers, and then has each entry
 * read its local data before it is registered by name. The Compressor delegate, bound in the
 * constructor, supplies the compression stream wrapper.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Text;
using System.Text.RegularExpressions;
using Spire.Compression;

internal partial class ZipArchive : IDisposable
{
    /// <summary>
    /// Returns the live dictionary itself, so changes made through it are not mirrored in the
    /// ordered entry list.
    /// </summary>
    internal Dictionary<string, ZipEntry> EntryMap()
    {
        return this.entryMap;
    }

    public ZipEntry GetEntry(int A_0)
    {
        if (A_0 < 0 || A_0 >= this.entries.Count)
        {
            throw new ArgumentOutOfRangeException("index");
        }
        return this.entries[A_0];
    }

    /// <summary>
    /// Returns null when no entry has that name, because TryGetValue leaves the out value at its
    /// default.
    /// </summary>
    public ZipEntry FindEntry(string A_0)
    {
        ZipEntry result;
        this.entryMap.TryGetValue(A_0, out result);
        return result;
    }

    public int Count()
    {
        if (this.entries == null)
        {
            return 0;
        }
        return this.entries.Count;
    }

    public ZipEntry[] GetEntries()
    {
        if (this.entries != null)
        {
            return this.entries.ToArray();
        }
        throw new ArgumentOutOfRangeException("Entries");
    }

    public INameTransformer PathNormalizer()
    {
        return this.pathNormalizer;
    }

    public void SetPathNormalizer(INameTransformer A_0)
    {
        this.pathNormalizer = A_0;
    }

    public CompressionLevel DefaultCompressionLevel()
    {
        return this.compressionLevel;
    }

    public void SetDefaultCompressionLevel(CompressionLevel A_0)
    {
        this.compressionLevel = A_0;
    }

    public bool UseCompression()
    {
        return this.useCompression;
    }

    public void SetUseCompression(bool A_0)
    {
        this.useCompression = A_0;
    }

    public bool UseZlib()
    {
        return this.useZlib;
    }

    public void SetUseZlib(bool A_0)
    {
        this.useZlib = A_0;
    }

    /// <summary>
    /// Scans backwards from near the end of the stream for the 4-byte value A_1, looking no further
    /// back than A_2 bytes from the end, and returns the position where it starts, or -1 if it is
    /// not found. For a 100-byte stream and A_2 of 65557, the lower bound is max(0, 100 - 65557) =
    /// 0, so the scan starts at position 95 and walks down to 0.
    /// </summary>
    [CLSCompliant(false)]
    public static long FindEndRecordOffset(Stream A_0, uint A_1, int A_2)
    {
        if (A_0 == null)
        {
            throw new ArgumentNullException("inStream");
        }
        if (!A_0.CanSeek || !A_0.CanRead)
        {
            throw new ArgumentOutOfRangeException("inStream", "Can't find End Of Central Directory: inStream can't be read, or doesn't support seeking");
        }
        long length = A_0.Length;
        if (length < 4L)
        {
            return -1L;
        }
        byte[] array = new byte[4];
        long num = Math.Max(0L, length - (long)A_2);
        long num2 = length - 1L - 4L;
        A_0.Position = num2;
        A_0.Read(array, 0, 4);
        // The four bytes at num2 are decoded with BitConverter, so num3 holds them in the
        // machine's byte order.
        uint num3 = BitConverter.ToUInt32(array, 0);
        bool found = num3 == A_1;
        while (!found && num2 > num)
        {
            // Shifting left by 8 drops the highest byte, and adding the byte at the new, one-lower
            // position makes num3 the value of the four bytes now starting at num2. No earlier
            // bytes are re-read.
            num3 <<= 8;
            num2 -= 1L;
            A_0.Position = num2;
            num3 += (uint)A_0.ReadByte();
            found = num3 == A_1;
        }
        if (found)
        {
            return num2;
        }
        return -1L;
    }

    /// <summary>
    /// Both readers share the one static 4-byte buffer. A short read throws ZipException rather
    /// than returning a partly filled value.
    /// </summary>
    public static int ReadInt32(Stream A_0)
    {
        if (A_0.Read(ZipArchive.buffer, 0, 4) != 4)
        {
            throw new ZipException("!Zip: End Of Central Directory truncated!");
        }
        return BitConverter.ToInt32(ZipArchive.buffer, 0);
    }

    public static short ReadInt16(Stream A_0)
    {
        if (A_0.Read(ZipArchive.buffer, 0, 2) != 2)
        {
            throw new ZipException("!Zip: End Of Central Directory truncated!");
        }
        return BitConverter.ToInt16(ZipArchive.buffer, 0);
    }

    private List<ZipEntry> entries = new List<ZipEntry>();

    private Dictionary<string, ZipEntry> entryMap = new Dictionary<string, ZipEntry>();

    private INameTransformer pathNormalizer;

    private bool useCompression = true;

    private bool useZlib;

    private CompressionLevel compressionLevel = CompressionLevel.Best;

    private static byte[] buffer;

    /// <summary>
    /// Public so callers can replace the factory. The constructor sets it to
    /// CreateCompressionStream on this instance.
    /// </summary>
    public ZipArchive.StreamFactory Compressor;

    public delegate Stream StreamFactory(Stream A_0);

    public ZipArchive()
    {
        this.Compressor = new ZipArchive.StreamFactory(this.CreateCompressionStream);
    }

    /// <summary>
    /// The zlib path always uses CompressionLevel.Best and ignores the compressionLevel field. The
    /// Deflate path passes leaveOpen true, so disposing the wrapper leaves A_0 open.
    /// </summary>
    private Stream CreateCompressionStream(Stream A_0)
    {
        if (this.useZlib)
        {
            return new ZlibStream(CompressionLevel.Best, A_0);
        }
        return new DeflateStream(A_0, CompressionMode.Compress, true);
    }

    public ZipEntry AddDirectory(string A_0)
    {
        if (A_0 == null || A_0.Length == 0)
        {
            throw new ArgumentOutOfRangeException("directoryname");
        }
        // Attributes are read from the real path before pathNormalizer rewrites it into the stored
        // entry name.
        DirectoryInfo directoryInfo = new DirectoryInfo(A_0);
        FileAttributes attributes = directoryInfo.Attributes;
        if (this.pathNormalizer != null)
        {
            A_0 = this.pathNormalizer.Transform(A_0);
        }
        return this.AddEntry(A_0, null, false, attributes);
    }

    public ZipEntry AddFile(string A_0)
    {
        // The open stream goes to the new entry together with true, and this method does not close
        // it.
        Stream stream = new FileStream(A_0, FileMode.Open, FileAccess.Read);
        FileInfo fileInfo = new FileInfo(A_0);
        FileAttributes attributes = fileInfo.Attributes;
        if (this.pathNormalizer != null)
        {
            A_0 = this.pathNormalizer.Transform(A_0);
        }
        return this.AddEntry(A_0, stream, true, attributes);
    }

    /// <summary>
    /// Normalises separators to '/' and allows at most one ':'. The colon check compares its first
    /// and last index, so "a:b:c" fails and "c:/x" passes. It also rejects a name already in the
    /// map before the entry is built and given the archive's default compression level.
    /// </summary>
    public ZipEntry AddEntry(string A_0, Stream A_1, bool A_2, FileAttributes A_3)
    {
        A_0 = A_0.Replace('\\', '/');
        if (A_0.IndexOf(':') != A_0.LastIndexOf(':'))
        {
            throw new ArgumentOutOfRangeException("file", "The colon may only appear once in a ZipFile path.");
        }
        if (this.entryMap.ContainsKey(A_0))
        {
            throw new ArgumentOutOfRangeException("file=" + A_0 + "!");
        }
        ZipEntry entry = new ZipEntry(this, A_0, A_1, A_2, A_3);
        entry.SetCompressionLevel(this.compressionLevel);
        return this.Add(entry);
    }

    /// <summary>
    /// Appends to the list, which fixes the write order, and indexes the entry by its Name().
    /// Dictionary.Add throws ArgumentException if that name is already present, and in that case
    /// the entry has already been added to the list.
    /// </summary>
    public ZipEntry Add(ZipEntry A_0)
    {
        if (A_0 == null)
        {
            throw new ArgumentNullException("entry");
        }
        this.entries.Add(A_0);
        this.entryMap.Add(A_0.Name(), A_0);
        return A_0;
    }

    /// <summary>
    /// Does nothing when the name is absent.
    /// </summary>
    public void Remove(string A_0)
    {
        int num = this.IndexOfName(A_0);
        if (num >= 0)
        {
            this.RemoveAt(num);
        }
    }

    public void RemoveAt(int A_0)
    {
        if (A_0 < 0)
        {
            throw new ArgumentOutOfRangeException("index");
        }
        if (A_0 >= this.entries.Count)
        {
            throw new ArgumentOutOfRangeException("index");
        }
        // The entry is fetched before it is removed from the list so its name can still be used to
        // drop the map key.
        ZipEntry entry = this.GetEntry(A_0);
        this.entries.RemoveAt(A_0);
        this.entryMap.Remove(entry.Name());
    }

    /// <summary>
    /// Removes each matching entry from both the list and the map by the same name, so the two
    /// collections stay aligned.
    /// </summary>
    public void RemoveMatching(Regex A_0)
    {
        int i = 0;
        int count = this.entries.Count;
        while (i < count)
        {
            ZipEntry entry = this.entries[i];
            string text = entry.Name();
            if (A_0.IsMatch(text))
            {
                this.entries.RemoveAt(i);
                this.entryMap.Remove(text);
                i--;
                count--;
            }
            else
            {
                i++;
            }
        }
    }

    /// <summary>
    /// Throws for an unknown name, unlike AddOrUpdate, which creates the entry instead.
    /// </summary>
    public void Update(string A_0, Stream A_1, bool A_2)
    {
        ZipEntry entry = this.FindEntry(A_0);
        if (entry == null)
        {
            throw new ArgumentOutOfRangeException("file", "Entry not found.");
        }
        entry.SetData(A_1, A_2);
    }

    public void AddOrUpdate(string A_0, Stream A_1, bool A_2, FileAttributes A_3)
    {
        ZipEntry entry = this.FindEntry(A_0);
        if (entry != null)
        {
            entry.SetData(A_1, A_2);
        }
        else
        {
            this.AddEntry(A_0, A_1, A_2, A_3);
        }
    }

    public void UpdateBytes(string A_0, byte[] A_1)
    {
        ZipEntry entry = this.FindEntry(A_0);
        if (entry == null)
        {
            throw new ArgumentOutOfRangeException("file", "Entry not found.");
        }
        // The byte array is wrapped in a MemoryStream and handed over with true, the same flag
        // AddFile passes for its file stream.
        MemoryStream memoryStream = new MemoryStream(A_1);
        entry.SetData(memoryStream, true);
    }

    /// <summary>
    /// Never creates missing directories, because it passes false to SaveFile.
    /// </summary>
    public void Save(string A_0)
    {
        if (A_0 == null)
        {
            throw new ArgumentOutOfRangeException("directoryPath");
        }
        if (A_0.Length == 0)
        {
            throw new ArgumentOutOfRangeException("directoryPath");
        }
        this.SaveFile(A_0, false);
    }

    public void SaveFile(string A_0, bool A_1)
    {
        if (A_0 == null)
        {
            throw new ArgumentOutOfRangeException("path");
        }
        if (A_0.Length == 0)
        {
            throw new ArgumentOutOfRangeException("path");
        }
        // With A_1 true, the parent directory of the full path is created when it does not exist.
        if (A_1)
        {
            string fullPath = Path.GetFullPath(A_0);
            string directoryName = Path.GetDirectoryName(fullPath);
            if (!Directory.Exists(directoryName))
            {
                Directory.CreateDirectory(directoryName);
            }
        }
        // FileMode.Create truncates an existing file. WriteTo2 is told not to close the stream,
        // and the finally block disposes it even if writing throws.
        FileStream fileStream = new FileStream(A_0, FileMode.Create, FileAccess.Write);
        try
        {
            this.WriteTo2(fileStream, false);
        }
        finally
        {
            if (fileStream != null)
            {
                fileStream.Dispose();
            }
        }
    }

    /// <summary>
    /// Needs a seekable target, because the end record stores positions. A non-seekable A_0 is
    /// first filled as an in-memory copy and then copied out in one go. A_1 true closes the
    /// caller's stream at the end.
    /// </summary>
    public void WriteTo2(Stream A_0, bool A_1)
    {
        if (A_0 == null)
        {
            throw new ArgumentNullException();
        }
        Stream stream = null;
        if (!A_0.CanSeek)
        {
            stream = A_0;
            A_0 = new MemoryStream();
        }
        int i = 0;
        int count = this.entries.Count;
        while (i < count)
        {
            ZipEntry entry = this.entries[i];
            entry.WriteLocalHeader(A_0);
            i++;
        }
        this.WriteCentralDirectory(A_0);
        if (stream != null)
        {
            A_0.Position = 0L;
            ((MemoryStream)A_0).WriteTo(stream);
            A_0.Close();
            // Switching A_0 back means the A_1 close below acts on the caller's stream, not on the
            // already closed buffer.
            A_0 = stream;
        }
        if (A_1)
        {
            A_0.Close();
        }
    }

    public void Load(string A_0)
    {
        if (A_0 == null)
        {
            throw new ArgumentOutOfRangeException("path");
        }
        if (A_0.Length == 0)
        {
            throw new ArgumentOutOfRangeException("path");
        }
        FileStream fileStream = new FileStream(A_0, FileMode.Open, FileAccess.Read);
        try
        {
            this.ReadFrom(fileStream, false);
        }
        finally
        {
            if (fileStream != null)
            {
                fileStream.Dispose();
            }
        }
    }

    /// <summary>
    /// Reads the end record, then takes the 4-byte value 12 bytes into it as the central directory
    /// size. The directory is taken to end exactly where the record starts, so with the record at
    /// 5000 and a size of 300, reading begins at 4700. A size below zero or larger than the record
    /// offset throws ZipException. Entries are appended to any already held.
    /// </summary>
    public void ReadFrom(Stream A_0, bool A_1)
    {
        if (A_0 == null)
        {
            throw new ArgumentNullException("inStream");
        }
        long num = ZipArchive.FindEndRecordOffset(A_0, 101010256U, 65557);
        if (num < 0L)
        {
            throw new ZipException("!Zip: End Of Central Directory record not found!");
        }
        A_0.Position = num + 12L;
        int num2 = ZipArchive.ReadInt32(A_0);
        if (num2 < 0 || (long)num2 > num)
        {
            throw new ZipException("!Zip: Central Directory size is out of range!");
        }
        long num3 = num - (long)num2;
        A_0.Position = num3;
        this.ReadCentralDirectory(A_0);
        this.ReadLocalEntries(A_0);
    }

    /// <summary>
    /// Closes every entry and empties both collections. It then sets entryMap to null, so map-based
    /// calls such as FindEntry, Add or IndexOfName fail until a new map is assigned.
    /// </summary>
    public void ClearEntries()
    {
        int i = 0;
        int count = this.entries.Count;
        while (i < count)
        {
            ZipEntry entry = this.entries[i];
            entry.Close();
            i++;
        }
        this.entries.Clear();
        this.entryMap.Clear();
        this.entryMap = null;
    }

    /// <summary>
    /// The dictionary lookup gives a fast -1 for unknown names. The list is then searched by
    /// reference to find the position.
    /// </summary>
    public int IndexOfName(string A_0)
    {
        ZipEntry entry;
        if (!this.entryMap.TryGetValue(A_0, out entry))
        {
            return -1;
        }
        int i = 0;
        int count = this.entries.Count;
        while (i < count)
        {
            if (this.entries[i] == entry)
            {
                return i;
            }
            i++;
        }
        return -1;
    }

    /// <summary>
    /// Returns the first match in list order, or -1.
    /// </summary>
    public int IndexOfMatch(Regex A_0)
    {
        int i = 0;
        int count = this.entries.Count;
        while (i < count)
        {
            if (A_0.IsMatch(this.entries[i].Name()))
            {
                return i;
            }
            i++;
        }
        return -1;
    }

    /// <summary>
    /// The position before the first central header becomes the directory offset in the end record.
    /// The bytes written from there up to the record become the directory size.
    /// </summary>
    private void WriteCentralDirectory(Stream A_0)
    {
        long position = A_0.Position;
        int i = 0;
        int count = this.entries.Count;
        while (i < count)
        {
            ZipEntry entry = this.entries[i];
            entry.WriteCentralHeader(A_0);
            i++;
        }
        this.WriteEndOfCentralDirectory(A_0, position);
    }

    private void WriteEndOfCentralDirectory(Stream A_0, long A_1)
    {
        if (A_0 == null)
        {
            throw new ArgumentNullException("outStream");
        }
        int num = (int)(A_0.Position - A_1);
        // The signature is followed by four zero bytes for the two 16-bit disk numbers, the entry
        // count written twice as a 16-bit value, the directory size, the directory offset and a
        // zero comment length. The casts keep only the low 16 bits of the count and the low 32
        // bits of the offset.
        A_0.Write(BitConverter.GetBytes(101010256), 0, 4);
        A_0.WriteByte(0);
        A_0.WriteByte(0);
        A_0.WriteByte(0);
        A_0.WriteByte(0);
        byte[] bytes = BitConverter.GetBytes((short)this.entries.Count);
        A_0.Write(bytes, 0, 2);
        A_0.Write(bytes, 0, 2);
        A_0.Write(BitConverter.GetBytes(num), 0, 4);
        A_0.Write(BitConverter.GetBytes((int)A_1), 0, 4);
        A_0.WriteByte(0);
        A_0.WriteByte(0);
    }

    private void ReadCentralDirectory(Stream A_0)
    {
        if (A_0 == null)
        {
            throw new ArgumentNullException("inStream");
        }
        // Each central record is expected to begin with this 4-byte value. The loop consumes the
        // first 4 bytes that do not match, normally the end record's signature. Running out of
        // data throws ZipException from ReadInt32.
        while (ZipArchive.ReadInt32(A_0) == 33639248)
        {
            ZipEntry entry = new ZipEntry(this);
            entry.ReadCentralHeader(A_0);
            // Entries are added to the list only. They go into the name map later, in
            // ReadLocalEntries, once their local data has been read.
            this.entries.Add(entry);
        }
    }

    private void ReadLocalEntries(Stream A_0)
    {
        if (A_0 == null)
        {
            throw new ArgumentNullException();
        }
        if (!A_0.CanSeek || !A_0.CanRead)
        {
            throw new ArgumentOutOfRangeException("inStream", "Can't read from inStream, or doesn't support seeking!");
        }
        int i = 0;
        int count = this.entries.Count;
        while (i < count)
        {
            ZipEntry entry = this.entries[i];
            // useCompression is passed to each entry as it reads its data. Dictionary.Add throws
            // ArgumentException if two entries share a name.
            entry.ReadLocalData(A_0, this.useCompression);
            this.entryMap.Add(entry.Name(), entry);
            i++;
        }
    }

    /// <summary>
    /// MemberwiseClone copies the settings fields by reference, including pathNormalizer and the
    /// Compressor delegate, which stays bound to this original instance. New collections are then
    /// filled with cloned entries through Add, so the list order is kept.
    /// </summary>
    public ZipArchive Clone()
    {
        ZipArchive archive = (ZipArchive)base.MemberwiseClone();
        archive.entries = new List<ZipEntry>();
        archive.entryMap = new Dictionary<string, ZipEntry>();
        int i = 0;
        int count = this.entries.Count;
        while (i < count)
        {
            ZipEntry entry = this.entries[i];
            entry = entry.Clone();
            archive.Add(entry);
            i++;
        }
        return archive;
    }

    /// <summary>
    /// Disposes every entry and suppresses finalization only when the entry list exists.
    /// </summary>
    public void Dispose()
    {
        if (this.entries != null)
        {
            int i = 0;
            int count = this.entries.Count;
            while (i < count)
            {
                ZipEntry entry = this.entries[i];
                entry.Dispose();
                i++;
            }
            GC.SuppressFinalize(this);
        }
    }

    ~ZipArchive()
    {
        if (this.entries != null)
        {
            this.Dispose();
        }
    }

    /// <summary>
    /// Allocates the shared 4-byte buffer used by ReadInt32 and ReadInt16.
    /// </summary>
    static ZipArchive()
    {
        ZipArchive.buffer = new byte[4];
    }
}
