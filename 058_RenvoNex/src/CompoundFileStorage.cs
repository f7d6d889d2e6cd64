/// <summary>
/// Holds a list of 32-bit entries that ReadDirectory fills from the stream and WriteDirectory
/// writes back, with both working from the same header object. ReadDirectory gets a page list from
/// StreamLoader.mvt using the header's NextPageOffset, FreeSpace and ReservedCount. It then reads
/// NextPageOffset pages of GetActiveSize() bytes each and appends GetUnitCount() uints per page.
/// WriteDirectory writes the entries at the current stream position, appends marker words and sets
/// NextPageOffset. It then has StreamLoader.mvt set FreeSpace and ReservedCount through out
/// parameters.
/// </summary>
internal sealed class CompoundFileStorage : EntryList2
{
    private System.IO.Stream stream;

    private PstHeader header;

    internal CompoundFileStorage(System.IO.Stream stream, PstHeader header)
    {
        this.stream = stream;
        this.header = header;
    }

    internal void ReadDirectory()
    {
        EntryList2 pageList = StreamLoader.mvt(this.stream, this.header.NextPageOffset, this.header.FreeSpace, this.header.ReservedCount);
        byte[] array = new byte[BlockSizing.GetActiveSize()];
        System.IO.BinaryReader binaryReader = new System.IO.BinaryReader(new System.IO.MemoryStream(array), System.Text.Encoding.Unicode);
        uint num = 0u;
        while ((long)((ulong)num) < this.header.NextPageOffset)
        {
            // The value pageList gives for page num is turned into a byte position by
            // ToFileOffset, so pages need not be contiguous in the file.
            this.stream.Position = BlockSizing.ToFileOffset(pageList.fbm(num), true);
            this.stream.Read(array, 0, BlockSizing.GetActiveSize());
            // The buffer is reused for every page, so the reader must return to offset 0 or it
            // would run past the buffer end after the first page.
            binaryReader.BaseStream.Position = 0L;
            for (int i = 0; i < BlockSizing.GetUnitCount(); i++)
            {
                base.Add(binaryReader.ReadUInt32());
            }
            num += 1u;
        }
    }

    internal void DumpEntriesToLog()
    {
        using (System.IO.StreamWriter streamWriter = new System.IO.StreamWriter("D:\\x.log"))
        {
            for (int i = 0; i < this.Count; i++)
            {
                streamWriter.WriteLine(string.Format("{0} {1} 0x{2:X8}", i, this[i], this[i]));
            }
        }
    }

    internal void WriteDirectory()
    {
        System.IO.MemoryStream memoryStream = this.fbn();
        System.IO.BinaryWriter binaryWriter = new System.IO.BinaryWriter(this.stream, System.Text.Encoding.Unicode);
        uint startBlock = BlockSizing.ToBlockIndex(this.stream.Position, true);
        int count = base.Count;
        int num = ArgumentGuard.kog((long)count, BlockSizing.GetUnitCount());
        // The second call adds the first result to count, so the words appended below are counted
        // among the slots they need.
        num = ArgumentGuard.kog((long)(count + num), BlockSizing.GetUnitCount());
        this.stream.Write(memoryStream.GetBuffer(), 0, (int)memoryStream.Length);
        for (int j = 0; j < num; j++)
        {
            binaryWriter.Write(4294967293u);
        }
        int num2 = ArgumentGuard.kog((long)(count + num), BlockSizing.GetUnitCount());
        // Above 109, extra words are appended and num2 is recomputed so those extra words are
        // counted too.
        if (num2 > 109)
        {
            int num3 = ArgumentGuard.kog((long)(num2 - 109), BlockSizing.GetMaxIndex());
            for (int i = 0; i < num3; i++)
            {
                binaryWriter.Write(4294967293u);
            }
            for (int k = 0; k < num3; k++)
            {
                binaryWriter.Write(4294967292u);
            }
            num2 = ArgumentGuard.kog((long)(count + num + num3), BlockSizing.GetUnitCount());
        }
        this.header.NextPageOffset = num2;
        BlockSizing.PadToBoundary(binaryWriter);
        StreamLoader.mvt(this.stream, startBlock, num2, out this.header.FreeSpace, out this.header.ReservedCount);
    }
}
