/*
 * Unpacks a version-3 container whose header holds two absolute end offsets, followed by three
 * compressed chunks. Each chunk is decompressed with LzDecoder in order, and the three results are
 * passed to ChunkMerger.Merge.
 */
using System;
using System.IO;
using LanvoDex.Actions;

internal class ChunkSplitter {
    public static byte[] SplitChunks(byte[] data) {
        byte[] result;

        using (MemoryStream memoryStream = new MemoryStream(data)) {
            ChunkReader reader = new ChunkReader(memoryStream);
            short version = reader.ReadInt16();

            if (version != 3) {
                throw new InvalidOperationException(PdfNamedAction.DecodeString("", 1));
            }

            // This Int32 is read only to move past it; its value is not used.
            reader.ReadInt32();
            int firstEnd = reader.ReadInt32();
            int secondEnd = reader.ReadInt32();

            if (firstEnd > secondEnd || secondEnd >= data.Length) {
                throw new InvalidOperationException(PdfNamedAction.DecodeString("", 1));
            }

            // Each chunk runs from the stream's current Position up to the next absolute offset.
            // For example, Position 14 and firstEnd 40 read 26 bytes.
            byte[] first = LzDecoder.Decompress(reader.ReadBytes(firstEnd - (Int32)memoryStream.Position));
            byte[] second = LzDecoder.Decompress(reader.ReadBytes(secondEnd - (Int32)memoryStream.Position));
            // The third chunk takes all remaining bytes up to the end of data.
            byte[] third = LzDecoder.Decompress(reader.ReadBytes(data.Length - (Int32)memoryStream.Position));
            result = ChunkMerger.Merge(first, second, third);
        }

        return result;
    }
}
