/*
 * Reads, rebuilds and writes a 512-byte block laid out as count+1 uint values from the start, then
 * one 13-byte header per entry, with each entry's chunk at a byte offset its header gives in
 * two-byte units. The constructor splits a BlockData into three parallel arrays. BuildBlock and
 * WriteTo reverse that, packing chunks downward from the block's end, and ReadBlock copies
 * BuildBlock's result into a caller's buffer. StateFlags only holds a short mode and an on/off
 * flag.
 */
using System;
using WelriTec;

internal class StateFlags
{
    private short mode;
    internal short Mode
    {
        get { return mode; }
        set { this.mode = value; }
    }
    private bool enabled;
    internal bool Enabled
    {
        get { return this.enabled; }
        set { this.enabled = value; }
    }
}
[CLSCompliant(false)]
internal class WordBlockStream : BitHelper
{
    private const int FcMax = 4;
    /// <summary>
    /// Holds one more element than rgchpx and grpchpx; BlockCount's setter keeps the three arrays
    /// sized together.
    /// </summary>
    private uint[] rgfc;
    private BlockHeader[] grpchpx;
    private BlockCodec[] rgchpx;
    internal uint[] GetWordBuffer
    {
        get { return this.rgfc; }
    }
    internal BlockHeader[] GetRecords
    {
        get { return this.grpchpx; }
    }
    internal BlockCodec[] GetChunks
    {
        get { return this.rgchpx; }
    }
    internal int BlockCount
    {
        get
        {
            if (this.rgchpx == null)
                return 0;
            else
                return this.rgchpx.Length;
        }
        set
        {
            // Setting the current count keeps the existing arrays and their contents. Any other
            // value replaces all three with empty arrays, so existing entries are dropped. Setting
            // 0 on a fresh instance leaves them null.
            if (this.BlockCount == value)
                return;
            if (value < 0)
                throw new ArgumentOutOfRangeException("");
            this.rgchpx = new BlockCodec[value];
            this.rgfc = new uint[value + 1];
            this.grpchpx = new BlockHeader[value];
        }
    }
    internal override int BlockSize
    {
        get { return 512; }
    }
    /// <summary>
    /// Конструктор по умолчанию
    /// </summary>
    internal WordBlockStream()
    {
    }
    internal WordBlockStream(BlockData source)
    {
        int lcb;
        byte[] buffer = source.gxa();
        this.rgfc = new uint[source.gxb() + 1];
        // Byte length of the uint array: with 3 entries, 4 values take 16 bytes, so the headers
        // follow at 16, 29 and 42.
        lcb = (source.gxb() + 1) * 4;
        System.Buffer.BlockCopy(buffer, 0, this.rgfc, 0, lcb);
        this.rgchpx = new BlockCodec[source.gxb()];
        this.grpchpx = new BlockHeader[source.gxb()];
        int fcStart = lcb;
        int index = 0;
        for ( ; index < source.gxb(); index++)
        {
            this.grpchpx[index] = new BlockHeader();
            this.grpchpx[index].__n6b86b273ff34fce19d6b804e(buffer, lcb);
            lcb += 13;
        }
        index = 0;
        for ( ; index < source.gxb(); index++)
        {
            // The header value is counted in two-byte units, so it is doubled to get the chunk's
            // byte offset inside the block.
            fcStart = this.grpchpx[index].kte() * 2;
            this.rgchpx[index] = new BlockCodec();
            this.rgchpx[index].lyw(buffer, fcStart);
        }
    }
    internal BlockData BuildBlock()
    {
        BlockData retDict = new BlockData();
        int count = this.BlockCount;
        int lcb = this.rgfc.Length * 4;
        retDict.gxc((byte)(count));
        System.Buffer.BlockCopy(this.rgfc, 0, retDict.gxa(), 0, lcb);
        int offsetInDict = lcb;
        // Chunks are packed downward from the end of the block. The header offset starts at 255
        // two-byte units and drops by half of each chunk's size, so a first chunk of 10 bytes gets
        // 250, which is byte offset 500. The byte subtraction wraps if the chunks total more than
        // 510 bytes.
        byte overrideFinalOffset = 255;
        for (int index = 0; index < count; index++)
        {
            // A null chunk is skipped without taking a header slot, so later headers move up to
            // fill the gap.
            if (this.rgchpx[index] == null)
                continue;
            if (this.grpchpx[index] == null)
            {
                this.grpchpx[index] = new BlockHeader();
            }
            overrideFinalOffset -= (byte)(this.rgchpx[index].BlockSize / 2);

            this.grpchpx[index].ktf(overrideFinalOffset);
            this.grpchpx[index].__n5feceb66ffc86f38d952786c(retDict.gxa(), offsetInDict);
            offsetInDict += 13;
            this.rgchpx[index].ckp(retDict.gxa(), this.grpchpx[index].kte() * 2);
        }
        return retDict;
    }
    /// <summary>
    /// Записывает данные в буфер в соответствии с форматом
    /// </summary>
    /// <param name="buffer">Буфер, в который записываются данные</param>
    /// <param name="offset">Позиция в буфере, с которой будет производиться запись. </param>
    internal override int ReadBlock(byte[] buffer, int offset)
    {
        if (buffer == null)
            throw new ArgumentNullException("");
        // A full 512 bytes must fit from offset onward, since the whole block is copied.
        if ((offset < 0) || ((offset + 512 > buffer.Length)))
            throw new ArgumentOutOfRangeException("");
        BlockData retDict = BuildBlock();
        retDict.__n5feceb66ffc86f38d952786c(buffer, offset);
        return 512;
    }
    /// <summary>
    /// Записывает данные в поток, связанный с буфером в соответствии с форматом.
    /// </summary>
    internal void WriteTo(System.IO.BinaryWriter writer, System.IO.Stream inputStream)
    {
        long startPos = inputStream.Position;
        int count = this.BlockCount;
        int lcb = this.rgfc.Length * 4;
        int offsetInDict = lcb;
        byte overrideFinalOffset = 255;
        int index = 0;
        for (; index < this.rgfc.Length; index++)
        {
            writer.Write(this.rgfc[index]);
        }
        for (int i = 0; i < count; i++)
        {
            if (this.rgchpx[i] == null)
                continue;
            if (this.grpchpx[i] == null)
            {
                this.grpchpx[i] = new BlockHeader();
            }
            overrideFinalOffset -= (byte)(this.rgchpx[i].BlockSize / 2);

            this.grpchpx[i].ktf(overrideFinalOffset);
            // Positions are set on inputStream while bytes go through writer, so the layout holds
            // only if writer writes to that same stream.
            inputStream.Position = startPos + offsetInDict;
            this.grpchpx[i].ktf(writer);
            offsetInDict += 13;

            inputStream.Position = startPos + (this.grpchpx[i].kte() * 2);
            this.rgchpx[i].lyv(writer, inputStream);
        }
        // The entry count goes in the block's final byte, and the cast keeps only its low eight
        // bits.
        inputStream.Position = startPos + 511;
        inputStream.WriteByte(((byte)(count)));
    }

}
