/*
 * Packs named streams into one binary blob and reads it back. CreateArchive opens the listed files
 * and passes the entries to WriteArchive. WriteArchive writes the application name as raw ASCII
 * and an eight-byte timestamp. It then writes a gzip block holding an entry count and, for each
 * entry, a length-prefixed UTF-8 name, a four-byte length and the content. An eight-byte checksum
 * follows the gzip block. ReadArchive walks the same layout in the same order, and the Archive it
 * builds checks the stored checksum.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Text;
using System.IO.Compression;

internal static class StreamArchive
{
    public static Stream CreateArchive(IEnumerable<string> fileList, string applicationName)
    {
        List<ArchiveEntry> c = new List<ArchiveEntry>();
        foreach (var path in fileList)
        {
            var fileStream = File.OpenRead(path);
            // Only the file name, without its directory, becomes the entry name.
            c.Add(new ArchiveEntry(Path.GetFileName(path), fileStream));
        }
        return WriteArchive(new Archive(applicationName, c));
    }

    public static Stream WriteArchive(Archive container)
    {
        MemoryStream retStream = new MemoryStream();
        var fileId = Encoding.ASCII.GetBytes(container.Name);
        // The name has no length prefix, so the reader must already know it; that is why
        // ReadArchive takes applicationName and reads exactly that many bytes.
        retStream.Write(fileId, 0, container.Name.Length);
        retStream.Write(BitConverter.GetBytes(container.Timestamp), 0, sizeof(long));
        // leaveOpen is true, so disposing the gzip stream flushes the compressed data into
        // retStream without closing it, and the checksum can still be appended.
        using (var zipStream = new GZipStream(retStream, CompressionMode.Compress, true))
        {
            var fileCount = container.Entries.Count;
            zipStream.Write(BitConverter.GetBytes(fileCount), 0, sizeof(int));
            foreach (var file in container.Entries)
            {
                var fileNameBytes = Encoding.UTF8.GetBytes(file.Name);
                zipStream.Write(BitConverter.GetBytes(fileNameBytes.Length), 0, sizeof(int));
                zipStream.Write(fileNameBytes, 0, fileNameBytes.Length);
                zipStream.Write(BitConverter.GetBytes(file.Stream.Length), 0, sizeof(int));
                CopyStream(file.Stream, zipStream);
            }
        }
        retStream.Write(BitConverter.GetBytes(container.Checksum), 0, sizeof(long));
        // The returned stream's position is left at its end, so a caller must rewind it before
        // reading.
        return retStream;
    }


    /// <summary>
    /// Reads the fields in the order WriteArchive wrote them. A name mismatch or any negative count
    /// or length throws ArgumentException, and so does content shorter than its stated length,
    /// through CopyBytes.
    /// </summary>
    public static Archive ReadArchive(Stream stream, string applicationName)
    {
        long timestamp;
        long checkSum;
        List<ArchiveEntry> fileList;

        // read fileId and timestamp
        {
            var fileId = new byte[applicationName.Length];
            stream.Read(fileId, 0, applicationName.Length);
            var actualFileIdString = Encoding.ASCII.GetString(fileId);
            if (actualFileIdString != applicationName)
            {
                throw new ArgumentException("unknown format");
            }

            var timestampBytes = new byte[sizeof(long)];
            stream.Read(timestampBytes, 0, sizeof(long));
            timestamp = BitConverter.ToInt64(timestampBytes, 0);
        }


        // read files
        fileList = new List<ArchiveEntry>();
        // leaveOpen is true, so the outer stream stays readable for the trailing checksum after
        // the gzip stream is disposed.
        using (var zipStream = new GZipStream(stream, CompressionMode.Decompress, true))
        {
            // read file count
            var fileCountBytes = new byte[sizeof(int)];
            zipStream.Read(fileCountBytes, 0, sizeof(int));
            var fileCount = BitConverter.ToInt32(fileCountBytes, 0);
            if (fileCount < 0)
            {
                throw new ArgumentException("unknown format");
            }

            for (var index = 0; index < fileCount; index++)
            {
                // read file name
                var fileNameLengthBytes = new byte[sizeof(int)];
                zipStream.Read(fileNameLengthBytes, 0, sizeof(int));
                var fileNameLength = BitConverter.ToInt32(fileNameLengthBytes, 0);
                if (fileNameLength < 0)
                {
                    throw new ArgumentException("unknown format");
                }
                var fileNameStream = new MemoryStream();
                // CopyBytes is used here instead of a single Read, because a Read may return fewer
                // bytes than it was asked for.
                CopyBytes(zipStream, fileNameStream, fileNameLength);
                var fileName = Encoding.UTF8.GetString(fileNameStream.ToArray());

                // read file stream
                var fileLengthBytes = new byte[sizeof(int)];
                zipStream.Read(fileLengthBytes, 0, sizeof(int));
                var fileLength = BitConverter.ToInt32(fileLengthBytes, 0);
                if (fileLength < 0)
                {
                    throw new ArgumentException("unknown format");
                }
                var fileMemoryStream = new MemoryStream();
                CopyBytes(zipStream, fileMemoryStream, fileLength);
                // Rewound so that readers of the entry start at its first byte.
                fileMemoryStream.Position = 0;
                var nameStreamPair = new ArchiveEntry(fileName, fileMemoryStream);
                fileList.Add(nameStreamPair);
            }
        }

        // read checksum
        {
            var checkSumBytes = new byte[sizeof(long)];
            stream.Read(checkSumBytes, 0, sizeof(long));
            checkSum = BitConverter.ToInt64(checkSumBytes, 0);
        }


        // The constructor runs CheckFile, so a checksum mismatch throws here.
        return new Archive(applicationName, timestamp, fileList, checkSum);
    }

    public static void CopyStream(Stream sourceStream, Stream destinationStream)
    {
        var buffer = new byte[32 * 1024];
        int cnt;

        while ((cnt = sourceStream.Read(buffer, 0, buffer.Length)) > 0)
        {
            destinationStream.Write(buffer, 0, cnt);
        }
    }
    public static void CopyBytes(Stream sourceStream, Stream destinationStream, int Count)
    {
        var buffer = new byte[32 * 1024];
        int cnt;
        int chunk;
        // Each pass asks for no more than the bytes still owed. The loop stops when the count
        // reaches zero or the source ends. For Count 40000, the first Read asks for 32768 bytes
        // and the next asks for the remaining 7232.
        while ((chunk = Math.Min(Count, buffer.Length)) > 0 && (cnt = sourceStream.Read(buffer, 0, chunk)) > 0)
        {

            destinationStream.Write(buffer, 0, cnt);
            Count -= cnt;
        }
        // A leftover count means the source ended before Count bytes arrived.
        if (Count > 0)
            throw new ArgumentException("input stream length less then Count");
    }

    internal class ArchiveEntry
    {
        private readonly string name;
        private readonly Stream stream;

        public ArchiveEntry(string name, Stream stream)
        {
            this.name = name;
            this.stream = stream;
        }

        public string Name
        {
            get { return name; }
        }

        public Stream Stream
        {
            get { return stream; }
        }
    }

    internal class Archive
    {
        private readonly string applicationName;
        private readonly ICollection<ArchiveEntry> nameStreamPairCollection;
        private readonly long checkSum;
        private readonly long timestamp;

        /// <summary>
        /// Builds a new archive: stamps the current UTC time in ticks and computes the checksum.
        /// </summary>
        internal Archive(string applicationName, ICollection<ArchiveEntry> nameStreamPairCollection)
        {
            this.applicationName = applicationName;
            timestamp = DateTime.UtcNow.Ticks;
            this.nameStreamPairCollection = nameStreamPairCollection;
            this.checkSum = CalculateCheckSum();
        }

        /// <summary>
        /// Used when reading: takes the stored timestamp and checksum as given, then verifies the
        /// checksum.
        /// </summary>
        internal Archive(string applicationName, long timestamp, ICollection<ArchiveEntry> nameStreamPairCollection, long checkSum)
        {
            this.applicationName = applicationName;
            this.timestamp = timestamp;
            this.nameStreamPairCollection = nameStreamPairCollection;
            this.checkSum = checkSum;

            CheckFile();
        }

        /// <summary>
        /// Returns zero whatever the entries hold, so CheckFile accepts only a stored checksum of
        /// zero.
        /// </summary>
        private long CalculateCheckSum()
        {
            return 0;
        }

        private void CheckFile()
        {
            if (this.checkSum != CalculateCheckSum())
            {
                throw new ArgumentException("Data corrupted");
            }
        }

        public string Name
        {
            get { return this.applicationName; }
        }

        /// <summary>
        /// Linear, case-sensitive search by name that returns the first match, or null when no
        /// entry matches.
        /// </summary>
        public ArchiveEntry FindEntry(string indexer)
        {
            foreach (var pair in nameStreamPairCollection)
            {
                if (pair.Name == indexer)
                {
                    return pair;
                }
            }
            return null;
        }

        public ICollection<ArchiveEntry> Entries
        {
            get { return this.nameStreamPairCollection; }
        }

        public long Checksum
        {
            get { return this.checkSum; }
        }

        public long Timestamp
        {
            get { return timestamp; }
        }
    }
}
