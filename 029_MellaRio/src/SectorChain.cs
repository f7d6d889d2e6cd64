/*
 * Reads and writes a sector-index table split between a 109-slot area at byte 76 of the header and
 * a chain of 512-byte extension sectors. Each extension sector holds 127 four-byte entries
 * followed by the number of the next sector. Reading collects the header slots and then the chain
 * entries into one UIntList. Writing fills the same layout with consecutive sector numbers from
 * firstSector and records the chain start and length in the FileHeader.
 */
using System;
using System.IO;
using System.Text;

internal class SectorChain
{
    private SectorChain()
    {
    }

    internal static UIntList ReadSectorChain(Stream stream, int headerEntryCount, uint firstSector, int sectorCount)
    {
        MemoryStream memoryStream = new MemoryStream();
        byte[] array = new byte[512];
        stream.Position = 76L;
        int num = Math.Min(headerEntryCount, 109) * 4;
        stream.Read(array, 0, num);
        memoryStream.Write(array, 0, num);
        uint num2 = firstSector;
        int num3 = 0;
        while (num3 < sectorCount)
        {
            stream.Position = SectorAlignment.SectorToOffset(num2, true);
            stream.Read(array, 0, 512);
            // Keep the first 508 bytes; the last four name the next sector rather than an entry.
            int num4 = 512 - 4;
            memoryStream.Write(array, 0, num4);
            num2 = BitConverter.ToUInt32(array, num4);
            num3++;
        }
        return new UIntList(memoryStream);
    }

    internal static void WriteSectorChain(Stream stream, uint firstSector, int sectorCount, FileHeader header)
    {
        uint num = firstSector;
        BinaryWriter binaryWriter = new BinaryWriter(stream, Encoding.Unicode);
        long position = stream.Position;
        stream.Position = 76L;
        int num2 = Math.Min(sectorCount, 109);
        for (int i = 0; i < num2; i++)
        {
            binaryWriter.Write(num++);
        }
        SectorAlignment.PadToSector(binaryWriter);
        stream.Position = position;
        int num3 = sectorCount - num2;
        if (num3 > 0)
        {
            header.FirstDifatSector = SectorAlignment.OffsetToSector(stream.Position, true);
            header.DifatSectorCount = 0;
            int num4;
            while (num3 > 0)
            {
                num4 = Math.Min(num3, 127);
                for (int j = 0; j < num4; j++)
                {
                    binaryWriter.Write(num++);
                }
                SectorAlignment.PadToSector(binaryWriter);
                num3 -= num4;
                header.DifatSectorCount++;
                // Step back over the final slot so that it holds the link, either the next sector
                // or uint.MaxValue - 1 to end the chain. For 300 entries, 109 go in the header and
                // 191 fill two sectors of 127 and 64.
                stream.Position -= 4L;
                if (num3 > 0)
                {
                    uint num5 = SectorAlignment.OffsetToSector(stream.Position, true) + 1;
                    binaryWriter.Write(num5);
                }
                else
                {
                    binaryWriter.Write(uint.MaxValue - 1);
                }
            }
        }
        else
        {
            header.FirstDifatSector = uint.MaxValue - 1;
            header.DifatSectorCount = 0;
        }
    }
}
