/*
 * Rewrites an archive from one stream into another. It reads and checks the header and entry
 * records, sorts the entries by Hash, and gives each one a four-byte-aligned address after a new
 * 12-byte header and a directory of 16 bytes per entry. It then writes the header, the directory
 * and the entry bodies in that order. Bodies whose UnpackedSize exceeds PackedSize are inflated on
 * the way.
 */
using System;
using System.Collections;
using System.IO;

internal class ResourceArchiveWriter
{
    /// <summary>
    /// Rounds up to a multiple of four: 13 gives 16, and 16 stays 16.
    /// </summary>
    private static int AlignToFour(int value)
    {
        return (value + 3) & -4;
    }

    /// <summary>
    /// Finds the smallest exponent whose power of two reaches value, then subtracts one. So 10
    /// gives 3 (since 2^4 = 16), and 8 gives 2.
    /// </summary>
    private static int GetSelector(int value)
    {
        int exponent = 0;
        while (Math.Pow(2, exponent) < value)
        {
            exponent++;
        }

        return exponent - 1;
    }

    public void WriteArchive(Stream input, Stream output)
    {
        DataReader reader = new DataReader(input);
        BinaryWriter writer = new BinaryWriter(output);
        ArchiveHeader header = new ArchiveHeader();
        header.ReadHeader(reader);

        long streamLength = reader.yji().Length;
        ArchiveEntry[] entries = new ArchiveEntry[header.EntryCount];
        for (int index = 0; index < entries.Length; index++)
        {
            ArchiveEntry entry = new ArchiveEntry();
            entry.Read(reader);
            // An entry whose stored bytes would run past the end of the input is rejected before
            // anything is written.
            if ((long)entry.Offset + entry.PackedSize > streamLength)
            {
                throw new InvalidDataException();
            }

            entries[index] = entry;
        }

        Array.Sort(entries, new EntryComparer());

        // The new header is 12 bytes and each directory record is four uints, so with two entries
        // the first body starts at 44.
        int position = 12 + header.EntryCount * 16;
        // Capping at int.MaxValue − 3 keeps position + 3 in AlignToFour from overflowing.
        // DirectoryOffset from the header bounds the total laid-out size.
        long sizeLimit = Math.Min((long)header.DirectoryOffset, (long)(int.MaxValue - 3));
        foreach (ArchiveEntry entry in entries)
        {
            position = AlignToFour(position);
            if ((long)position + entry.UnpackedSize > sizeLimit)
            {
                throw new InvalidDataException();
            }

            entry.Address = (uint)position;
            // For example, an entry at 44 with UnpackedSize 10 moves position to 54, which the
            // next pass aligns to 56.
            position += (int)entry.UnpackedSize;
        }

        writer.Write(EndianConverter.yjb(header.FileSize));
        ushort entryCount = header.EntryCount;
        writer.Write(EndianConverter.yjb(entryCount));
        // With 10 entries, the selector is 3, the search range is 48, and the last field is 10·16
        // − 48 = 112.
        ushort selector = (ushort)GetSelector(entryCount);
        ushort searchRange = (ushort)(selector * 16);
        writer.Write(EndianConverter.yjb(searchRange));
        writer.Write(EndianConverter.yjb(selector));
        writer.Write(EndianConverter.yjb((ushort)(entryCount * 16 - searchRange)));

        foreach (ArchiveEntry entry in entries)
        {
            writer.Write(EndianConverter.yjb(entry.Hash));
            writer.Write(EndianConverter.yjb(entry.Checksum));
            writer.Write(EndianConverter.yjb(entry.Address));
            writer.Write(EndianConverter.yjb(entry.UnpackedSize));
        }

        foreach (ArchiveEntry entry in entries)
        {
            // Addresses were laid out counting from position 0, so the gap is measured against the
            // output stream's own position and filled with zero bytes.
            int padding = (int)((long)entry.Address - writer.BaseStream.Position);
            if (padding > 0)
            {
                writer.Write(new byte[padding]);
            }

            writer.Write(ReadEntryData(reader, entry));
        }

        output.Flush();
    }

    /// <summary>
    /// Reads PackedSize bytes at Offset. When the entry is larger unpacked, those bytes are
    /// inflated into a buffer of UnpackedSize. The loop is needed because one Read may return fewer
    /// bytes; it stops early if the stream ends, leaving the tail zero.
    /// </summary>
    private static byte[] ReadEntryData(DataReader reader, ArchiveEntry entry)
    {
        reader.yji().Seek(entry.Offset, SeekOrigin.Begin);
        byte[] data = reader.yjo((int)entry.PackedSize);
        if (entry.UnpackedSize > entry.PackedSize)
        {
            DeflateDecompressor decompressor = new DeflateDecompressor(new MemoryStream(data), LanvoDex.General.Paper.Base.Zip.CompressionMode.Decompress);
            byte[] buffer = new byte[entry.UnpackedSize];
            int total = 0;
            int read;
            while (total < buffer.Length && (read = decompressor.Read(buffer, total, buffer.Length - total)) > 0)
            {
                total += read;
            }
            data = buffer;
        }

        return data;
    }

    /// <summary>
    /// Address is not read from input; WriteArchive assigns it during layout.
    /// </summary>
    private class ArchiveEntry
    {
        internal uint Hash;
        internal uint Offset;
        internal uint PackedSize;
        internal uint UnpackedSize;
        internal uint Checksum;
        internal uint Address;

        internal void Read(DataReader reader)
        {
            Hash = reader.yjl();
            Offset = reader.yjl();
            PackedSize = reader.yjl();
            UnpackedSize = reader.yjl();
            Checksum = reader.yjl();
        }
    }

    private class EntryComparer : IComparer
    {
        public int Compare(object x, object y)
        {
            ArchiveEntry first = x as ArchiveEntry;
            ArchiveEntry second = y as ArchiveEntry;
            return first.Hash.CompareTo(second.Hash);
        }
    }

    private class ArchiveHeader
    {
        internal uint Signature;
        internal uint FileSize;
        internal uint HeaderSize;
        internal ushort EntryCount;
        internal uint DirectoryOffset;
        internal ushort Flags;
        internal ushort Reserved;
        internal uint TableOffset;
        internal uint TableSize;
        internal uint Checksum;
        internal uint DataOffset;
        internal uint DataSize;

        /// <summary>
        /// Fields are read in a fixed order after the signature check. The 16-bit value after
        /// EntryCount is read and dropped.
        /// </summary>
        internal void ReadHeader(DataReader reader)
        {
            int key = 13;
            Signature = reader.yjl();
            if (Signature != 2001684038u)
            {
                throw new NotSupportedException(LanvoDex.Actions.PdfNamedAction.b("", key));
            }

            FileSize = reader.yjl();
            HeaderSize = reader.yjl();
            EntryCount = reader.yjn();
            reader.yjn();
            DirectoryOffset = reader.yjl();
            Flags = reader.yjn();
            Reserved = reader.yjn();
            TableOffset = reader.yjl();
            TableSize = reader.yjl();
            Checksum = reader.yjl();
            DataOffset = reader.yjl();
            DataSize = reader.yjl();
        }
    }
}
