/*
 * Reads and writes a table of 32-bit sector numbers held by the class itself, through a stream and
 * a CompoundFileHeader shared with the caller. LoadIndex gets from ChunkStreamer the sectors
 * holding the table and parses each 512-byte sector as 128 values. SaveIndex writes the table at
 * the current stream position, adds marker entries for the sectors the table will occupy, updates
 * header.LastDirectorySector, pads, and passes the start sector and count to ChunkStreamer.
 */
using System.Diagnostics;
using System.Text;
using System.IO;

using LanvoDex.Implementation.Exporting.PdfToHtml.Html;

internal class CrossRefStreamCodec : UIntTable
{
    private readonly CompoundFileHeader header;
    private readonly Stream stream;

    internal CrossRefStreamCodec(Stream source, CompoundFileHeader fileHeader)
    {
        stream = source;
        header = fileHeader;
    }

    internal void LoadIndex()
    {
        UIntTable v = ChunkStreamer.ReadChunks(stream, header.LastDirectorySector, header.DifatSectorCount, header.TrailerOffset);

        // One 512-byte buffer is reused for every sector, and the reader over it is rewound before
        // each parse, so each pass appends exactly 128 values.
        byte[] v2 = new byte[512];
        BinaryReader rt = new BinaryReader(new MemoryStream(v2), System.Text.Encoding.Unicode);

        for (uint j = 0; j < header.LastDirectorySector; j++)
        {
            stream.Position = SectorHelper.ToPosition(v.GetValue(j), true);
            stream.Read(v2, 0, 512);

            rt.BaseStream.Position = 0;
            for (int n = 0; n < 128; n++)
            {
                Add(rt.ReadUInt32());
            }
        }
    }

    /// <summary>
    /// The Conditional attribute removes calls to this method from builds without DEBUG defined.
    /// </summary>
    [Conditional("DEBUG")]
    internal void DumpDebugInfo()
    {
        using (StreamWriter writer = new StreamWriter("data/stream.map"))
        {
            for (uint i = 0; i < Count(); ++i)
            {
                writer.WriteLine(string.Format("\t{0}\t{1}\t{2}", i, GetValue(i), GetValue(i)));
            }
        }
    }

    internal void SaveIndex()
    {
        MemoryStream fs = ToStream();

        BinaryWriter w = new BinaryWriter(stream, System.Text.Encoding.Unicode);
        // The sector where the table starts is taken before anything is written, and it is what
        // WriteChunks later records.
        uint fillBlocksCount = SectorHelper.ToSector(stream.Position, true);

        int len = Count();
        int fillBlockSize = CommonUtils.CeilingDivide(len, 128);
        // The second pass counts sectors once the marker entries are included: 255 entries fit in
        // 2 sectors, but 255 plus 2 markers is 257, which needs 3.
        fillBlockSize = CommonUtils.CeilingDivide((len + fillBlockSize), 128);
        stream.Write(fs.GetBuffer(), 0, (int)fs.Length);

        for (int i = 0; i < fillBlockSize; ++i)
        {
            w.Write(0xFFFFFFFD);
        }

        int sectorCount = CommonUtils.CeilingDivide(len + fillBlockSize, 128);

        if (sectorCount > 109)
        {
            int count2 = CommonUtils.CeilingDivide(sectorCount - 109, 127);
            for (int i = 0; i < count2; ++i)
            {
                w.Write(0xFFFFFFFD);
            }

            for (int j = 0; j < count2; ++j)
            {
                w.Write(0xFFFFFFFC);
            }

            sectorCount = CommonUtils.CeilingDivide(len + fillBlockSize + count2, 128);
        }

        header.LastDirectorySector = sectorCount;
        SectorHelper.PadToSector(w);
        ChunkStreamer.WriteChunks(stream, fillBlocksCount, sectorCount, header);
    }
}
