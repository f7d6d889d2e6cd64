using System;
using System.Collections;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using System.IO;

using Spire.Compression;
using WelriTec;

internal class ArchiveFile :
    IDisposable, IEnumerable
{
    public ArchiveFile() 
    {
        StreamFactory = new StreamWrapper(CreateCompressionStream);
    }

    static ArchiveFile()
    {
        scratchBuffer = new byte[4];
    }

    private List<ZipEntry> files = new List<ZipEntry>();
    private Dictionary<string, ZipEntry> lookup = new Dictionary<string, ZipEntry>();
    private bool deflate = true;
    private NameTransformer _codepage;
    private bool _useDeflate64;
    private CompressionLevel _compLevel = CompressionLevel.Best;

    /// <summary>
    /// Creates the stream that compresses entry data
    /// </summary>
    public StreamWrapper StreamFactory;

    public delegate Stream StreamWrapper(Stream stream);

    private Stream CreateCompressionStream(Stream stream)
    {
        if (_useDeflate64)
        {
            return new LevelDeflateStream(CompressionLevel.Best, stream);
        }
        return new System.IO.Compression.DeflateStream(stream, System.IO.Compression.CompressionMode.Compress, true);
    }

    /// <summary>
    /// Zip archive item
    /// </summary>
    /// <param name="index">Index</param>
    /// <returns>Item at index</returns>
    public ZipEntry this[int index]
    {
        get
        {
            if (((index >= 0) && (index < this.files.Count)))
            {
                return this.files[index];
            }
            throw new ArgumentOutOfRangeException(BookmarkStart.b(14147));
        }
    }

    /// <summary>
    /// Zip archive file entry
    /// </summary>
    /// <param name="fileName">Filename</param>
    public ZipEntry this[string fileName]
    {
        get
        {
            ZipEntry ret;
            lookup.TryGetValue(fileName, out ret);
            return ret;
        }
    }

    /// <summary>
    /// File count in the current zip instance
    /// </summary>
    public int Count
    {
        get
        {
            if(files == null)
            {
                return 0;
            }
            return files.Count;
        }
    }
    /// <summary>
    /// Transformer applied to the names of added files and directories
    /// </summary>
    public NameTransformer PathTransform
    {
        get
        {
            return this._codepage;
        }
        set
        {
            this._codepage = value;
        }
    }
    /// <summary>
    /// Default compression level
    /// </summary>
    public CompressionLevel Compression
    {
        get
        {
            return this._compLevel;
        }
        set
        {
            _compLevel = value;
        }
    }
    public bool UseCompression
    {
        get
        {
            return this.deflate;
        }
        set
        {
            this.deflate = value;
        }
    }
    public bool UseLegacyDeflate
    {
        get
        {
            return this._useDeflate64;
        }
        set
        {
            _useDeflate64 = value;
        }
    }
    /// <summary>
    /// Helper function to isolate stream position
    /// </summary>
    /// <param name="stream">Input stream</param>
    /// <param name="signature">Magic word</param>
    /// <param name="probeSize">Probe size</param>
    /// <returns>Absolute magic block position</returns>
    [CLSCompliant(false)]
    public static long FindEndOfCentralDirectory(Stream stream, uint signature, int probeSize)
    {
        if (stream == null)
        {
            throw new ArgumentNullException(BookmarkStart.b(14174));
        }
        if (!stream.CanSeek || !stream.CanRead)
        {
            throw new ArgumentOutOfRangeException(BookmarkStart.b(14174));
        }
        long streamLength = stream.Length;
        if (streamLength < 4)
        {
            return -1;
        }
        byte[] hexBytes = new byte[4];
        long lowerLimit = Math.Max(0, streamLength - probeSize);
        long blockStart = streamLength - 1 - 4;
        stream.Position = blockStart;
        stream.Read(hexBytes, 0, 4);
        uint tst = BitConverter.ToUInt32(hexBytes, 0);
        bool matched = (tst == signature);
        while (!matched && (blockStart > lowerLimit))
        {
            tst = tst << 8;
            blockStart--;
            stream.Position = blockStart;
            tst += (uint)stream.ReadByte();
            matched = (tst == signature);
        }
        if (!matched)
        {
            return -1;
        }
        return blockStart;
    }
    /// <summary>
    /// Helper function to assist Int32 and Int16 readings from stream
    /// </summary>
    /// <param name="stream">Input stream</param>
    /// <returns>Signed Int32</returns>
    public static int ReadInt32(Stream stream)
    {
        EnsureScratchBuffer();
        if (stream.Read(scratchBuffer, 0, 4) != 4)
        {
            throw new ArchiveException(BookmarkStart.b(14206));
        }
        return BitConverter.ToInt32(scratchBuffer, 0);
    }
    /// <summary>
    /// Helper function to assist Int32 and Int16 readings from stream
    /// </summary>
    /// <param name="stream">Input stream</param>
    /// <returns>Signed Int16</returns>
    public static short ReadInt16(Stream stream)
    {
        EnsureScratchBuffer();
        if (stream.Read(scratchBuffer, 0, 2) != 2)
        {
            throw new ArchiveException(BookmarkStart.b(14273));
        }
        return BitConverter.ToInt16(scratchBuffer, 0);
    }

    [ThreadStatic]
    private static byte[] scratchBuffer;

    public static void EnsureScratchBuffer()
    {
        if (scratchBuffer == null)
        {
            scratchBuffer = new byte[4];
        }
    }

    /// <summary>
    /// Create a new directory entry in the archive
    /// </summary>
    /// <param name="path">Directory relative to working directory</param>
    /// <returns>ZipEntry handling the rest of the entry's data</returns>
    public ZipEntry AddDirectory(string path)
    {
        if (path == null || path.Length == 0)
        {
            throw new ArgumentOutOfRangeException(BookmarkStart.b(14142));
        }
        DirectoryInfo dirInfo = new DirectoryInfo(path);
        FileAttributes attr = dirInfo.Attributes;
        if (_codepage != null)
        {
            path = _codepage.GetString(path);
        }
        return this.AddEntry(
            path,
            null,
            false,
            attr
            );
    }
    /// <summary>
    /// Create a new file entry in the archive
    /// </summary>
    /// <param name="path">Filename with directory relative to working directory</param>
    /// <returns>ZipEntry handling the rest of the file entry's data</returns>
    public ZipEntry AddFile(string path)
    {
        FileStream fileStream = new FileStream(path, FileMode.Open, FileAccess.Read);
        FileInfo fileInfo = new FileInfo(path);
        FileAttributes attr = fileInfo.Attributes;
        if (_codepage != null)
        {
            path = _codepage.GetString(path);
        }
        return this.AddEntry(
            path,
            fileStream,
            true,
            attr
            );
    }
    /// <summary>
    /// Create a new file entry in the archive
    /// </summary>
    /// <param name="fileName">Filename with directory relative to working directory</param>
    /// <param name="data">Entry data</param>
    /// <param name="ownsStream">Take ownership of stream if true</param>
    /// <param name="attributes">File attributes</param>
    /// <returns>ZipEntry handling the rest of the file entry's data</returns>
    public ZipEntry AddEntry(string fileName, Stream data, bool ownsStream, FileAttributes attributes)
    {
        fileName = fileName.Replace('\\', '/');
        if (fileName.IndexOf(':') != fileName.LastIndexOf(':'))
        {
            throw new ArgumentOutOfRangeException(BookmarkStart.b(14362), BookmarkStart.b(14418));
        }
        if (this.lookup.ContainsKey(fileName))
        {
            throw new ArgumentOutOfRangeException(
                BookmarkStart.b(14355) + fileName + BookmarkStart.b(14357)
            );
        }
        ZipEntry file = new ZipEntry(
            this,
            fileName,
            data,
            ownsStream,
            attributes
            );
        file.CompressionLevel = _compLevel;
        return this.AppendEntry(file);
    }
    /// <summary>
    /// Create a new file entry in the archive
    /// </summary>
    /// <param name="fileName">Filename with directory relative to working directory</param>
    /// <param name="data">Entry data</param>
    /// <returns>ZipEntry handling the rest of the file entry's data</returns>
    public ZipEntry AddBytes(string fileName, byte[] data)
    {
        MemoryStream memoryStream = new MemoryStream(data);
        return AddEntry(fileName, memoryStream, false, FileAttributes.Archive);
    }
    /// <summary>
    /// Add file entry to zip archive
    /// </summary>
    /// <param name="entry">Entry to add</param>
    public ZipEntry AppendEntry(ZipEntry entry)
    {
        if (entry == null)
        {
            throw new ArgumentNullException(BookmarkStart.b(14358));
        }
        files.Add(entry);
        lookup.Add(entry.FileName, entry);
        return entry;
    }
    /// <summary>
    /// Remove a file entry from the current zip archive instance
    /// </summary>
    /// <param name="fileName">Filename inside the zip</param>
    public void RemoveEntry(string fileName)
    {
        int index = IndexOf(fileName);
        if (index >= 0)
        {
            RemoveEntryAt(index);
        }
    }

    /// <summary>
    /// Remove a file entry from the current zip archive instance
    /// </summary>
    /// <param name="index">Index in the archive (zero-based)</param>
    public void RemoveEntryAt(int index)
    {
        if (((index < 0) || (index >= this.files.Count)))
        {
            throw new ArgumentOutOfRangeException(BookmarkStart.b(14362));
        }
        ZipEntry file = this[index];
        files.RemoveAt(index);
        lookup.Remove(file.FileName);
    }
    public void RemoveMatching(Regex pattern)
    {
        ZipEntry file;
        for (int i = 0; i < files.Count; i++)
        {
            file = files[i];
            string fileName = file.FileName;
            if (pattern.IsMatch(fileName))
            {
                files.RemoveAt(i);
                lookup.Remove(fileName);
                i--;
            }
        }
    }
    #region File I/O

    /// <summary>
    /// Update existing data
    /// </summary>
    /// <param name="fileName">Original file name</param>
    /// <param name="data">New input stream</param>
    /// <param name="ownsStream">Take ownership of stream if true</param>
    public void SetEntryStream(string fileName, Stream data, bool ownsStream)
    {
        ZipEntry file = this[fileName];
        if (file == null)
        {
            throw new ArgumentOutOfRangeException(BookmarkStart.b(14142), BookmarkStart.b(14439));
        }
        file.SetDataStream(data, ownsStream);
    }
    /// <summary>
    /// Update existing data, or add a new entry if none exists
    /// </summary>
    /// <param name="fileName">Original file name</param>
    /// <param name="data">New input stream</param>
    /// <param name="ownsStream">Take ownership of stream if true</param>
    /// <param name="attributes">File attributes for a new entry</param>
    public void UpdateEntry(string fileName, Stream data, bool ownsStream, FileAttributes attributes)
    {
        ZipEntry file = this[fileName];
        if (file != null)
        {
            file.SetDataStream(data, ownsStream);
        }
        else
        {
            AddEntry(fileName, data, ownsStream, attributes);
        }
    }
    /// <summary>
    /// Update existing data
    /// </summary>
    /// <param name="fileName">Original file name</param>
    /// <param name="data">New input</param>
    public void SetEntryBytes(string fileName, byte[] data)
    {
        ZipEntry file = this[fileName];
        if (file == null)
        {
            throw new ArgumentOutOfRangeException(BookmarkStart.b(14142), BookmarkStart.b(14445));
        }
        MemoryStream memoryStream = new MemoryStream(data);
        file.SetDataStream(memoryStream, true);
    }
    /// <summary>
    /// Save the archive to a file on disk
    /// </summary>
    /// <param name="path">Target file path</param>
    public void ExtractEntry(string path)
    {
        if (path == null || path.Length == 0)
        {
            throw new ArgumentOutOfRangeException(BookmarkStart.b(14142));
        }
        ExtractToFile(path, false);
    }
    /// <summary>
    /// Save the archive to a file on disk
    /// </summary>
    /// <param name="path">Target file path</param>
    /// <param name="createDirectory">Create the target directory if it is missing</param>
    public void ExtractToFile(string path, bool createDirectory)
    {
        if (path == null || path.Length == 0)
        {
            throw new ArgumentOutOfRangeException(BookmarkStart.b(14142));
        }
        if (createDirectory)
        {
            string fullPath = Path.GetFullPath(path);
            string dirName = Path.GetDirectoryName(fullPath);
            if (!Directory.Exists(dirName))
            {
                Directory.CreateDirectory(dirName);
            }
        }
        using (FileStream fs = new FileStream(path, FileMode.Create, FileAccess.Write))
        {
            this.SaveToStream(fs, false);
        }
    }
    /// <summary>
    /// Write the zip archive to an output stream
    /// </summary>
    /// <param name="output">Output stream</param>
    /// <param name="closeStream">Close stream if true</param>
    public void SaveToStream(Stream output, bool closeStream)
    {
        if ((output == null))
        {
            throw new ArgumentNullException();
        }
        Stream realStream = null;
        if (!(output.CanSeek))
        {
            realStream = output;
            output = new MemoryStream();
        }
        for (int i = 0; (i < this.files.Count); i++)
        {
            ZipEntry file = this.files[i];
            file.WriteEntry(output);
        }
        WriteCentralDirectory(output);
        if (realStream != null)
        {
            output.Position = 0;
            ((MemoryStream)output).WriteTo(realStream);
            output.Close();
            output = realStream;
        }
        if (closeStream)
        {
            output.Close();
        }

    }

    private void WriteCentralDirectory(Stream output)
    {
        long offset = output.Position;
        for (int i = 0; (i < this.files.Count); i++)
        {
            ZipEntry file = this.files[i];
            file.WriteCentralHeader(output);
        }
        WriteEndOfCentralDirectory(output, offset);
    }

    private void WriteEndOfCentralDirectory(Stream output, long offset)
    {
        if (output == null)
        {
            throw new ArgumentNullException(BookmarkStart.b(14142));
        }
        int globalSize = (int)(output.Position - offset);

        byte[] info = BitConverter.GetBytes(0x06054b50);
        output.Write(info, 0, 4);
        output.WriteByte(0);
        output.WriteByte(0);
        output.WriteByte(0);
        output.WriteByte(0);

        info = BitConverter.GetBytes((short)this.files.Count);
        output.Write(info, 0, 2);
        output.Write(info, 0, 2);

        output.Write(BitConverter.GetBytes(globalSize), 0, 4);

        output.Write(BitConverter.GetBytes((int)offset), 0, 4);

        output.WriteByte(0);
        output.WriteByte(0);
    }

    private void ReadCentralDirectory(Stream input)
    {
        if (input == null)
        {
            throw new ArgumentNullException(BookmarkStart.b(14142));
        }
        while (ReadInt32(input) == 0x02014b50)
        {
            var file = new ZipEntry(this);
            file.ReadCentralHeader(input);
            files.Add(file);
        }
    }

    private void ReadEntries(Stream input)
    {
        if (input == null )
        {
            throw new ArgumentNullException();
        }
        if (!input.CanSeek)
        {
            throw new ArgumentOutOfRangeException(BookmarkStart.b(14174), BookmarkStart.b(14174));
        }
        if (!input.CanRead)
        {
            throw new ArgumentOutOfRangeException(BookmarkStart.b(14174), BookmarkStart.b(14174));
        }
        for (int i = 0; i < this.files.Count; i++)
        {
            ZipEntry file = this.files[i];
            file.ReadFromStream(input, this.deflate);
            this.lookup.Add(file.FileName, file);
        }
    }

    /// <summary>
    /// Open and read a zip archive from a file
    /// </summary>
    /// <param name="path">File path</param>
    public void LoadFromFile(string path)
    {
        if (path == null || path.Length == 0)
        {
            throw new ArgumentOutOfRangeException(BookmarkStart.b(14142));
        }
        using (Stream fs = new FileStream(path, FileMode.Open, FileAccess.Read))
        {
            ReadArchive(fs, false);
        }
    }
    /// <summary>
    /// Open and read a zip archive from an input stream
    /// </summary>
    /// <param name="input">Input stream that can be seeked</param>
    /// <param name="ownsStream">Take ownership of the stream if true</param>
    public void ReadArchive(Stream input, bool ownsStream)
    {
        long endPos = -1L;
        if (input == null)
        {
            throw new ArgumentNullException(BookmarkStart.b(14142));
        }
        endPos = FindEndOfCentralDirectory(input, 0x06054b50, 22 + 65535);
        if (endPos < 0)
        {
            throw new ArchiveException(BookmarkStart.b(14174));
        }
        input.Position = (endPos + 12);
        int centralDirSize = ReadInt32(input);
        long startDir = endPos - centralDirSize;
        input.Position = startDir;
        ReadCentralDirectory(input);
        ReadEntries(input);
    }
    /// <summary>
    /// Close all file entries
    /// </summary>
    public void CloseEntries()
    {
        for (int i = 0; i < this.files.Count; i++)
        {
            ZipEntry file = this.files[i];
            file.ReleaseStream();
        }
        files.Clear();
        lookup.Clear();
        lookup = null;
    }
    #endregion File I/O
    #region Utility

    /// <summary>
    /// Get the index of specified filename
    /// </summary>
    /// <param name="fileName">Filename inside the zip</param>
    /// <returns>Filename index in case filename found, otherwise -1</returns>
    public int IndexOf(string fileName)
    {
        ZipEntry file;
        if (lookup.TryGetValue(fileName, out file))
        {
            int i = 0;
            while ((i < this.files.Count))
            {
                if ((ReferenceEquals(this.files[i], file)))
                {
                    return i;
                }
                i++;
            }
        }
        return -1;
    }
    /// <summary>
    /// Get the index of filename using regex
    /// </summary>
    /// <param name="pattern">Regular expression</param>
    /// <returns>Index to file in zip, else -1 if not found</returns>
    public int FindIndex(Regex pattern)
    {
        int ret = -1, i = 0, bound = files.Count;
        while ((i < bound))
        {
            ZipEntry file = files[i];
            string name = file.FileName;
            if ((pattern.IsMatch(name)))
            {
                ret = i;
                break;
            }
            i++;
        }
        return ret;
    }
    #endregion Utility

    /// <summary>
    /// Deep clone from zip archive
    /// </summary>
    /// <returns>Cloned archive</returns>
    public ArchiveFile Clone()
    {
        ArchiveFile ret = (ArchiveFile)MemberwiseClone();
        ret.files = new List<ZipEntry>();
        ret.lookup = new Dictionary<string, ZipEntry>();
        int i = 0, bound = files.Count;
        while ((i < bound))
        {
            ZipEntry file = files[i];
            file = file.CloneEntry();
            ret.AppendEntry(file);
            i++;
        }
        return ret;
    }

    public void Dispose()
    {
        if (files == null)
        {
            return;
        }
        for (int i = 0, bound = files.Count; i < bound; i++)
        {
            ZipEntry file = files[i];
            file.Dispose();
        }
        GC.SuppressFinalize(this);
    }

    ~ArchiveFile()
    {
        if (files != null)
        {
            Dispose();
        }
    }
    System.Collections.IEnumerator IEnumerable.GetEnumerator()
    {
        return files.GetEnumerator();
    }
}
