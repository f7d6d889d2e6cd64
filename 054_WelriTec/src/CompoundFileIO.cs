/*
 * Reads and writes the list of FAT sector numbers. The first 109 entries at most are stored in the
 * header at byte 76, and the rest go in chained 512-byte sectors holding 127 entries plus a 4-byte
 * link to the next sector. ReadStreamChain collects every entry into one MemoryStream wrapped in
 * spr5725. WriteStreamChain writes consecutive numbers from firstFatSector and updates the
 * header's DIFAT start and count. Sector numbers and stream positions are converted through
 * spr450.abmf.
 */
using System;
using System.IO;

internal class CompoundFileIO
{
    private CompoundFileIO()
    {
    }

    internal static spr5725 ReadStreamChain(Stream stream, int fatSectorCount, uint firstDifatSector, int difatSectorCount)
    {
        MemoryStream memoryStream = new MemoryStream();
        byte[] buffer = new byte[512];
        stream.Position = 76L;
        // The count is clamped to 0..109 entries of 4 bytes, e.g. 200 FAT sectors read 436 bytes,
        // a negative count reads none.
        int byteCount = Math.Max(0, Math.Min(fatSectorCount, 109)) * 4;
        stream.Read(buffer, 0, byteCount);
        memoryStream.Write(buffer, 0, byteCount);
        uint sector = firstDifatSector;
        long maxSectorCount = stream.Length / 512;
        // Bounded by the stream's 512-byte sector count too, so a corrupt count cannot drive
        // unlimited reads.
        for (int i = 0; i < difatSectorCount && i < maxSectorCount; i++)
        {
            // Values from 4294967290 up end the chain.
            if (sector >= 4294967290u)
            {
                break;
            }
            long sectorPosition = spr450.abmf(sector, true);
            if (sectorPosition < 0 || sectorPosition + 512 > stream.Length)
            {
                break;
            }
            stream.Position = sectorPosition;
            stream.Read(buffer, 0, 512);
            // Only the first 508 bytes (127 entries) are kept; the last four hold the next sector,
            // decoded little-endian below.
            int nextOffset = 508;
            memoryStream.Write(buffer, 0, nextOffset);
            sector = (uint)((buffer[nextOffset] | (buffer[nextOffset + 1] << 8) | (buffer[nextOffset + 2] << 16) | (buffer[nextOffset + 3] << 24)) & -1);
        }
        return new spr5725(memoryStream);
    }

    internal static void WriteStreamChain(Stream stream, uint firstFatSector, int fatSectorCount, CompoundFileHeader header)
    {
        uint sector = firstFatSector;
        BinaryWriter binaryWriter = new BinaryWriter(stream, System.Text.Encoding.Unicode);
        // The caller's position is saved so that, after the header slots at 76 are filled,
        // overflow sectors are written where the caller was.
        long position = stream.Position;
        stream.Position = 76L;
        int headerCount = Math.Min(fatSectorCount, 109);
        for (int i = 0; i < headerCount; i++)
        {
            binaryWriter.Write(sector);
            sector++;
        }
        spr450.abmf(binaryWriter);
        stream.Position = position;
        // E.g. 300 FAT sectors: 109 go in the header, leaving 191 for two overflow sectors of 127
        // and 64.
        int remaining = fatSectorCount - headerCount;
        if (remaining <= 0)
        {
            // Without overflow the chain start gets the end value and the count is zero.
            header.FirstDifatSector = 4294967294u;
            header.DifatSectorCount = 0;
            return;
        }
        header.FirstDifatSector = spr450.abmf(stream.Position, true);
        header.DifatSectorCount = 0;
        while (remaining > 0)
        {
            int count = Math.Min(remaining, 127);
            for (int j = 0; j < count; j++)
            {
                binaryWriter.Write(sector);
                sector++;
            }
            spr450.abmf(binaryWriter);
            remaining -= count;
            header.DifatSectorCount++;
            // Steps back 4 bytes so the link overwrites the last slot just written: the end value
            // for the final sector, else the following sector, since sectors are written one after
            // another.
            stream.Position = stream.Position - 4;
            if (remaining <= 0)
            {
                binaryWriter.Write(4294967294u);
            }
            else
            {
                uint nextSector = spr450.abmf(stream.Position, true) + 1;
                binaryWriter.Write(nextSector);
            }
        }
    }
}
