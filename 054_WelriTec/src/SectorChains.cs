/*
 * Reads and writes the DIFAT list of a compound file. The first 109 entries live in the header at
 * offset 76, and the rest sit in chained 512-byte sectors whose last four bytes link to the next.
 * OpenStream gathers every entry into one memory stream, and WriteStreamSectors lays out
 * consecutive sector numbers and updates the header's DIFAT fields.
 */
using System;
using System.IO;
using System.Text;

internal class SectorChains
{
    private SectorChains()
    {
    }

    internal static SectorStream OpenStream(Stream stream, int entryCount, uint firstSector, int sectorCount)
    {
        MemoryStream memoryStream = new MemoryStream();
        byte[] buffer = new byte[512];
        stream.Position = 76L;
        // For 300 entries this copies 436 bytes from the header and leaves 191 entries for the
        // chained sectors.
        int headerBytes = Math.Min(entryCount, 109) * 4;
        stream.Read(buffer, 0, headerBytes);
        memoryStream.Write(buffer, 0, headerBytes);
        // A chain longer than the file's sector count is rejected before any seek.
        if (sectorCount > stream.Length / 512)
        {
            throw new InvalidDataException();
        }
        uint sector = firstSector;
        int index = 0;
        while (index < sectorCount)
        {
            stream.Position = SectorHelper.abnc(sector, true);
            stream.Read(buffer, 0, 512);
            // Bytes 0 to 507 hold 127 entries, and the little-endian uint at 508 is the next
            // sector number.
            int nextOffset = 508;
            memoryStream.Write(buffer, 0, nextOffset);
            sector = buffer[nextOffset] | (uint)buffer[nextOffset + 1] << 8 | (uint)buffer[nextOffset + 2] << 16 | (uint)buffer[nextOffset + 3] << 24;
            index++;
        }
        return new SectorStream(memoryStream);
    }

    internal static void WriteStreamSectors(Stream stream, uint firstSector, int sectorCount, CompoundFileHeader header)
    {
        uint sector = firstSector;
        BinaryWriter binaryWriter = new BinaryWriter(stream, Encoding.Unicode);
        long position = stream.Position;
        stream.Position = 76L;
        int headerCount = Math.Min(sectorCount, 109);
        int index = 0;
        while (index < headerCount)
        {
            binaryWriter.Write(sector);
            sector += 1u;
            index++;
        }
        SectorHelper.abnc(binaryWriter);
        stream.Position = position;
        int remaining = sectorCount - headerCount;
        if (remaining <= 0)
        {
            // With 109 or fewer entries no DIFAT sector is needed, so the header gets the
            // 4294967294 end marker.
            header.FirstDifatSector = 4294967294u;
            header.DifatSectorCount = 0;
            return;
        }
        header.FirstDifatSector = SectorHelper.abnc(stream.Position, true);
        header.DifatSectorCount = 0;
        while (remaining > 0)
        {
            int count = Math.Min(remaining, 127);
            int written = 0;
            while (written < count)
            {
                binaryWriter.Write(sector);
                sector += 1u;
                written++;
            }
            SectorHelper.abnc(binaryWriter);
            remaining -= count;
            header.DifatSectorCount++;
            // Steps back four bytes so the final slot gets either the end marker or the next DIFAT
            // sector's number. For example, 300 sectors leave 191 entries after the header,
            // written as 127 and then 64, with a count of 2.
            stream.Position -= 4L;
            if (remaining <= 0)
            {
                binaryWriter.Write(4294967294u);
            }
            else
            {
                uint value = SectorHelper.abnc(stream.Position, true) + 1u;
                binaryWriter.Write(value);
            }
        }
    }
}
