// Written from its callers: the allocation table (FAT) of the compound file CompoundDocument2
// (src/MellaRio/Core/Spreadsheet/CompoundDocument2.cs: new SectorTable(stream, header), ReadSectors, WriteSectors, Count, GetAt,
// and used as the UIntList of the main stream's sector chains). src/SectorTable.cs under the same name is another class (the
// DIFAT of the out EmbeddingArchive rendering, over CompoundHeader/IdAllocator held nowhere) and is out. The bodies follow the
// twin rendering's table (015 PageStreamWriter.ReadEntries/WriteObjects over its SectorChain) in this rendering's names
// (SectorChain, SectorAlignment, Utilities.CeilDivide; the header fields as FileHeader reads them, MS-CFB 2.2).
using System.IO;
using System.Text;

internal class SectorTable : UIntList
{
    private readonly FileHeader header;

    private readonly Stream stream;

    internal SectorTable(Stream stream, FileHeader header)
    {
        this.stream = stream;
        this.header = header;
    }

    // the FAT sectors the header's 109 slots and the DIFAT chain list, 128 entries each
    internal void ReadSectors()
    {
        UIntList chain = SectorChain.ReadSectorChain(stream, header.FatSectorCount, header.FirstDifatSector, header.DifatSectorCount);
        byte[] buffer = new byte[512];
        BinaryReader reader = new BinaryReader(new MemoryStream(buffer), Encoding.Unicode);
        for (uint i = 0u; i < header.FatSectorCount; i++)
        {
            stream.Position = SectorAlignment.SectorToOffset(chain[i], true);
            stream.Read(buffer, 0, 512);
            reader.BaseStream.Position = 0L;
            for (int j = 0; j < 128; j++)
            {
                Add(reader.ReadUInt32());
            }
        }
    }

    // writes the table at the stream's position, marks its own sectors (0xFFFFFFFD) and those of the DIFAT (0xFFFFFFFC),
    // and lists them in the header and the DIFAT chain
    internal void WriteSectors()
    {
        MemoryStream entries = ToStream();
        BinaryWriter writer = new BinaryWriter(stream, Encoding.Unicode);
        uint firstSector = SectorAlignment.OffsetToSector(stream.Position, true);
        int count = Count;
        int tableSectors = Utilities.CeilDivide(count, 128);
        tableSectors = Utilities.CeilDivide(count + tableSectors, 128);
        stream.Write(entries.GetBuffer(), 0, (int)entries.Length);
        for (int i = 0; i < tableSectors; i++)
        {
            writer.Write(4294967293u);
        }
        int sectorCount = Utilities.CeilDivide(count + tableSectors, 128);
        if (sectorCount > 109)
        {
            int chainSectors = Utilities.CeilDivide(sectorCount - 109, 127);
            for (int i = 0; i < chainSectors; i++)
            {
                writer.Write(4294967293u);
            }
            for (int i = 0; i < chainSectors; i++)
            {
                writer.Write(4294967292u);
            }
            sectorCount = Utilities.CeilDivide(count + tableSectors + chainSectors, 128);
        }
        header.FatSectorCount = sectorCount;
        SectorAlignment.PadToSector(writer);
        SectorChain.WriteSectorChain(stream, firstSector, sectorCount, header);
    }
}
