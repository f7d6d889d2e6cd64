/*
 * Reads and writes a table of 32-bit little-endian sector numbers: up to 109 entries sit in the
 * header at byte 76, and the rest sit in sectors linked through each sector's last four bytes.
 * ReadChain joins the entries into a UIntList; WriteChain writes consecutive numbers and records
 * the extra sectors in a StorageHeader.
 */
using System;
using System.Linq;
using System.Text;
using System.IO;

internal class SectorChain
{
    private SectorChain() { }

    internal static UIntList ReadChain(Stream dataStream, 
        int sectorSize, uint firstMiniSector, int miniSectorSize)
    {
        MemoryStream streamMer = new MemoryStream();
        byte[] buff512 = new byte[512];

        dataStream.Position = 76;

        // Use the DIFAT!
        int count = Math.Min(sectorSize, 109) * 4;
        // The header part is measured in bytes: 109 × 4 = 436 once sectorSize is 109 or more.
        dataStream.Read(buff512, 0, count);
        streamMer.Write(buff512, 0, count);

        uint s = firstMiniSector;
        // Follows exactly miniSectorSize links, and each sector adds 127 entries (508 bytes).
        for (int n = 0; n < miniSectorSize; n++)
        {
            dataStream.Position = SectorLayout.ToByteOffset(s, true);
            dataStream.Read(buff512, 0, 512);

            count = 512 - 4; // write the sector without its trailing link
            streamMer.Write(buff512, 0, count);

            // Takes the next sector number from the four dropped bytes, low byte first.
            s = (buff512[count] | ((uint)buff512[count + 1] << 8) |
                ((uint)buff512[count + 2] << 16) | ((uint)buff512[count + 3] << 24));
        }

        return new UIntList(streamMer);
    }

    internal static void WriteChain(Stream dataStream, uint firstSid, int streamSize, StorageHeader prop)
    {
        // Each MSAT can hold 127 sectors and link to the next MSAT.

        uint startSid = firstSid;

        BinaryWriter bw = new BinaryWriter(dataStream, System.Text.Encoding.Unicode);
        long pos = dataStream.Position;
        dataStream.Position = 76;
        // For example, streamSize 300 writes 109 header entries and leaves 191 for extra sectors
        // of 127 and 64.
        int count = Math.Min(streamSize, 109);
        int n = 0;

        while (n < count)
        {
            bw.Write(startSid);
            startSid++;
            n++;
        }

        SectorLayout.PadToSector(bw);

        // Restore position
        dataStream.Position = pos;

        int leftOvers = streamSize - count;

        if (leftOvers <= 0)
        {
            prop.DifatSectorCount = 0xFFFFFFFE;
            prop.DifatStartSector = 0;
            return;
        }

        // Index of the sector at the caller's restored position, where the extra sectors begin.
        prop.DifatSectorCount = SectorLayout.ToSectorIndex(dataStream.Position, true);
        prop.DifatStartSector = 0;

        while (leftOvers > 0)
        {
            int count2 = Math.Min(leftOvers, 127);
            int n2 = 0;

            while (n2 < count2)
            {
                bw.Write(startSid);
                startSid++;
                n2++;
            }

            SectorLayout.PadToSector(bw);

            leftOvers -= count2;
            prop.DifatStartSector++;

            // Step back to the link field of this sector
            dataStream.Position -= 4;

            // Padding leaves the position past the sector, so the four-byte step back lands on its
            // last slot, which 127 entries (508 bytes) leave free for this link.
            if (leftOvers > 0)
            {
                uint nextSect = SectorLayout.ToSectorIndex(dataStream.Position, true) + 1;
                bw.Write(nextSect);
            }
            else
            {
                // Write out end of chain link (need a single one only)
                bw.Write(0xFFFFFFFEu);
            }
        }
    }
}
