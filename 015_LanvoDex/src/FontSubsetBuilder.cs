/*
 * Converts an sfnt font read from input into a WOFF-layout byte array. The table directory is read
 * and sorted, and each table is zlib-compressed when that makes it smaller. A 44-byte header,
 * 20-byte directory entries and 4-byte-aligned payloads are then written to a memory stream. While
 * reading, each entry keeps its input offset in Length and its original length in Extra; Value and
 * Attributes later get the output offset and the stored length.
 */
using System;
using System.IO;

internal class FontSubsetBuilder
{
    internal static byte[] BuildFontFile(Stream input)
    {
        byte[] result = null;
        uint headerSize = 0x2c;
        uint entrySize = 20;
        uint sfntHeaderSize = 12;
        uint sfntEntrySize = 0x10;
        DocumentHeader header = new DocumentHeader();
        header.SetDefaults();
        BigEndianReader3 reader = new BigEndianReader3(input);
        // The table count sits at byte 4 of the sfnt header; skipping six bytes after it lands on
        // the first 16-byte directory entry at byte 12.
        reader.BaseStream.Seek(4L, SeekOrigin.Begin);
        header.Major = reader.ReadBigEndianUInt16();
        reader.BaseStream.Seek(6L, SeekOrigin.Current);
        WoffTableEntry[] array = new WoffTableEntry[header.Major];
        int index = 0;
        while (index < array.Length)
        {
            WoffTableEntry entry = new WoffTableEntry();
            entry.SortKey = reader.ReadBigEndianUInt32();
            entry.Checksum = reader.ReadBigEndianUInt32();
            entry.Length = reader.ReadBigEndianUInt32();
            entry.Extra = reader.ReadBigEndianUInt32();
            array[index] = entry;
            index++;
        }
        // Offsets are assigned only after sorting, so payloads appear in the same order as the
        // directory entries.
        Array.Sort(array, new WoffTableEntryComparer());
        // Payloads start after the header and directory, and sfntSize starts with the sfnt header
        // and directory; with 10 tables these are 244 and 172.
        uint dataOffset = headerSize + (header.Major * entrySize);
        uint sfntSize = sfntHeaderSize + (header.Major * sfntEntrySize);
        for (int i = 0; i < array.Length; i++)
        {
            WoffTableEntry entry = array[i];
            entry.Value = dataOffset;
            reader.BaseStream.Position = entry.Length;
            byte[] srcBytes = reader.ReadBytes((int) entry.Extra);
            byte[] compressed = ZlibCompressStream.ConvertBytes(srcBytes);
            byte[] buffer;
            // Compressed data is kept only when it is strictly smaller, so a stored length equal
            // to the original length marks an uncompressed table. FontWriter.ReadTableBytes leaves
            // such a table uninflated.
            if (compressed.Length >= srcBytes.Length)
            {
                // Rounds up to a multiple of four and zero-pads, so 13 bytes become 16.
                buffer = new byte[(srcBytes.Length + 3) & -4];
                Array.Copy(srcBytes, 0, buffer, 0, srcBytes.Length);
                entry.Payload = buffer;
                entry.Attributes = (uint) srcBytes.Length;
            }
            else
            {
                buffer = new byte[(compressed.Length + 3) & -4];
                Array.Copy(compressed, 0, buffer, 0, compressed.Length);
                entry.Payload = buffer;
                entry.Attributes = (uint) compressed.Length;
            }
            // Both running totals grow by padded sizes, so every later offset stays 4-byte
            // aligned.
            dataOffset += (entry.Attributes + 3) & 0xfffffffc;
            sfntSize += (entry.Extra + 3) & 0xfffffffc;
        }
        header.Size = sfntSize;
        header.Reserved = dataOffset;
        using (MemoryStream stream = new MemoryStream())
        {
            BigEndianWriter2 writer = new BigEndianWriter2(stream);
            writer.WriteBigEndianUInt32(header.Magic);
            writer.WriteBigEndianUInt32(header.Version);
            writer.WriteBigEndianUInt32(header.Reserved);
            writer.WriteBigEndianUInt16(header.Major);
            writer.WriteBigEndianUInt16(header.Minor);
            writer.WriteBigEndianUInt32(header.Size);
            writer.WriteBigEndianUInt16(header.Count);
            writer.WriteBigEndianUInt16(header.Stride);
            writer.WriteBigEndianUInt32(header.Offset);
            writer.WriteBigEndianUInt32(header.Flags);
            writer.WriteBigEndianUInt32(header.Mask);
            writer.WriteBigEndianUInt32(header.Limit);
            writer.WriteBigEndianUInt32(header.Extra);

            foreach (WoffTableEntry entry in array)
            {
                writer.WriteBigEndianUInt32(entry.SortKey);
                writer.WriteBigEndianUInt32(entry.Value);
                writer.WriteBigEndianUInt32(entry.Attributes);
                writer.WriteBigEndianUInt32(entry.Extra);
                writer.WriteBigEndianUInt32(entry.Checksum);
                // Each payload is written at its own offset and the position is then restored, so
                // directory entries stay contiguous; MemoryStream zero-fills any gap a later write
                // leaves.
                long position = writer.BaseStream.Position;
                writer.BaseStream.Seek(entry.Value, SeekOrigin.Begin);
                writer.WriteBytes(entry.Payload);
                writer.BaseStream.Seek(position, SeekOrigin.Begin);
            }
            result = stream.ToArray();
        }
        reader.Close();
        return result;
    }
}
