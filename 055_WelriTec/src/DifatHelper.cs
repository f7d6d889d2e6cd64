/*
 * Reads and writes the compound-file DIFAT, the list of FAT sector numbers. Up to 109 entries sit
 * in the header at byte 76, and the rest go in chained 512-byte sectors, each holding 127 entries
 * plus a 4-byte link to the next. ReadTable gathers both parts into a UIntTable, while WriteTable
 * records consecutive sector numbers and fills in the header's DIFAT start and count.
 */
using System;
using System.IO;
using System.Text;

internal class DifatHelper
{
   private DifatHelper()
   {
      
   }
   
   internal static UIntTable ReadTable(Stream stream, int headerCount, uint firstSector, int sectorCount)
   {
      MemoryStream table = new MemoryStream();
      byte[] buffer = new byte[512];
      stream.Position = 76L;
      int length = Math.Min(headerCount, 109) * 4;
      stream.Read(buffer, 0, length);
      table.Write(buffer, 0, length);
      uint sector = firstSector;
      int index = 0;
      while (true)
      {
         // Each chained sector adds all 127 slots (508 bytes), whether they are filled or not; for
         // example, headerCount 150 with one sector gives 436 + 508 bytes, or 236 entries.
         if (index < sectorCount)
         {
            stream.Position = SectorMath.GetSectorPosition(sector, true);
            stream.Read(buffer, 0, 512);
            int offset = 508;
            table.Write(buffer, 0, offset);
            sector = (uint)buffer[offset] | (uint)buffer[offset + 1] << 8 | (uint)buffer[offset + 2] << 16 | (uint)buffer[offset + 3] << 24;
            ++index;
         }
         else
            break;
      }
      return new UIntTable(table);
   }
   
   internal static void WriteTable(Stream stream, uint firstSector, int count, CompoundFileHeader header)
   {
      uint sector = firstSector;
      BinaryWriter writer = new BinaryWriter(stream, Encoding.Unicode);
      long position = stream.Position;
      stream.Position = 76L;
      int headerCount = Math.Min(count, 109);
      for (int index = 0; index < headerCount; ++index)
      {
         writer.Write(sector);
         ++sector;
      }
      SectorMath.PadToSector(writer);
      stream.Position = position;
      // Example: count 300 leaves 191 after the header, written as 127 and then 64 in two sectors,
      // with the first linking to the second.
      int remaining = count - headerCount;
      if (remaining <= 0)
      {
         header.FirstDifatSector = 4294967294u;
         header.DifatSectorCount = 0;
         return;
      }
      header.FirstDifatSector = SectorMath.GetSectorIndex(stream.Position, true);
      header.DifatSectorCount = 0;
      while (remaining > 0)
      {
         int chunk = Math.Min(remaining, 127);
         for (int index = 0; index < chunk; ++index)
         {
            writer.Write(sector);
            ++sector;
         }
         SectorMath.PadToSector(writer);
         remaining -= chunk;
         ++header.DifatSectorCount;
         // Steps back onto the sector's final four bytes to store the link, which names the next
         // sector index directly after this one.
         stream.Position -= 4L;
         if (remaining <= 0)
            writer.Write(4294967294u);
         else
            writer.Write(SectorMath.GetSectorIndex(stream.Position, true) + 1u);
      }
   }
}
