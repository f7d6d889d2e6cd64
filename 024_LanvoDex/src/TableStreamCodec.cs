/// <summary>
/// Reads and writes a table of 32-bit sector entries held in the inherited StreamChain, using the
/// header and a seekable stream. ReadTable finds each table sector through a chain built from the
/// header's counts and passes all 128 values of every 512-byte sector to kck. WriteTable writes the
/// bytes from kcm, appends marker entries for the sectors the table itself needs, updates
/// header.FatSectorCount and hands the start offset to StreamHelper.atqq.
/// </summary>
class TableStreamCodec : StreamChain
{
    readonly CompoundFileHeader header;
    readonly global::System.IO.Stream stream;

    internal TableStreamCodec(global::System.IO.Stream stream_, CompoundFileHeader header_)
    {
        stream = stream_;
        header = header_;
    }

    internal void ReadTable()
    {
        StreamChain fatChain = StreamHelper.atqq(stream, header.FatSectorCount, header.FirstDifatSector, header.DifatSectorCount);
        byte[] buffer = new byte[512];
        global::System.IO.BinaryReader br = new global::System.IO.BinaryReader(new global::System.IO.MemoryStream(buffer), global::System.Text.Encoding.Unicode);
        uint sectorIndex = 0;
        while (sectorIndex < header.FatSectorCount)
        {
            // Seeks to the offset ahwr derives from the chain entry for this index, so sectors
            // need not be contiguous.
            stream.Position = OffsetHelper.ahwr(fatChain.kcj(sectorIndex), true);
            stream.Read(buffer, 0, 512);
            // The buffer is reused per sector, so the reader must rewind before parsing it.
            br.BaseStream.Position = 0;
            for (int pos = 0; pos < 128; pos++)
            {
                kck(br.ReadUInt32());
            }
            sectorIndex++;
        }
    }

    /// <summary>
    /// Calls to this method are removed unless DEBUG is defined.
    /// </summary>
    [global::System.Diagnostics.Conditional("DEBUG")]
    internal void WriteDebugDump()
    {
        using (global::System.IO.StreamWriter sw = new global::System.IO.StreamWriter(LanvoDex.Actions.PdfNamedAction.b("24* `da|u6c(,`/ 2(12bh4", 13)))
        {
            for (uint sectorIndex = 0; (long)(ulong)sectorIndex < kcl(); sectorIndex++)
            {
                sw.WriteLine(string.Format(LanvoDex.Actions.PdfNamedAction.b("3,<+!i,$!i,$!i", 13), sectorIndex, kcj(sectorIndex), kcj(sectorIndex)));
            }
        }
    }

    internal void WriteTable()
    {
        global::System.IO.MemoryStream buffMem = kcm();
        global::System.IO.BinaryWriter buffWriter = new global::System.IO.BinaryWriter(stream, global::System.Text.Encoding.Unicode);
        // Captured before anything is written, so it marks where the table starts.
        uint bufferOffset = OffsetHelper.ahwr(stream.Position, true);
        int sectorNumber = kcl();
        int extraFatSectors = GeneralUtils.DivideExact((long)sectorNumber, 128);
        // Recomputed with the first result added, so the count also covers entries for the table's
        // own sectors.
        extraFatSectors = GeneralUtils.DivideExact((long)(sectorNumber + extraFatSectors), 128);
        // GetBuffer with Length writes only the used bytes, not the spare capacity.
        stream.Write(buffMem.GetBuffer(), 0, (int)buffMem.Length);
        for (int index = 0; index < extraFatSectors; index++)
        {
            buffWriter.Write(4294967293u);
        }
        int daisySectorNumber = GeneralUtils.DivideExact((long)(sectorNumber + extraFatSectors), 128);
        // Past 109 sectors, extra ones are counted per 127 and the total is recomputed to include
        // them.
        if (daisySectorNumber > 109)
        {
            int cyclicCount = GeneralUtils.DivideExact((long)(daisySectorNumber - 109), 127);
            for (int cycleIndex = 0; cycleIndex < cyclicCount; cycleIndex++)
            {
                buffWriter.Write(4294967293u);
            }
            for (int cycleIndex = 0; cycleIndex < cyclicCount; cycleIndex++)
            {
                buffWriter.Write(4294967292u);
            }
            daisySectorNumber = GeneralUtils.DivideExact((long)(sectorNumber + extraFatSectors + cyclicCount), 128);
        }
        // Set before atqq runs, which also receives the header.
        header.FatSectorCount = daisySectorNumber;
        OffsetHelper.ahwr(buffWriter);
        StreamHelper.atqq(stream, bufferOffset, daisySectorNumber, header);
    }
}
