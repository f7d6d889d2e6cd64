/*
 * Reads and writes a table of 32-bit block numbers stored in 512-byte blocks of a stream, keeping
 * the values through inherited methods. ReadRecords gets a block map from StreamCodec, seeks to
 * each of settings.ᜇ blocks through PositionEncoder and passes the 128 values of each block to ᜁ.
 * WriteRecords writes the inherited buffer at the current position, follows it with marker entries
 * sized for the table, stores the resulting block count in settings.ᜇ and hands the start block
 * and count to StreamCodec.
 */
using System.Diagnostics;
using System.IO;
using System.Text;

internal class StreamSectionWriter : sprᵮ
{
    private readonly StreamSettings settings;
    private readonly Stream stream;

    internal StreamSectionWriter(Stream stream, StreamSettings metaData)
    {
        this.stream = stream;
        this.settings = metaData;
    }

    internal void ReadRecords()
    {
        sprᵮ bat =
            StreamCodec.ᜀ(stream, settings.ᜇ, settings.ᜍ, settings.ᜅ);

        // 512 bytes hold exactly 128 UInt32 values, which is why the inner loop reads 128 per
        // block.
        byte[] buffer = new byte[512];

        BinaryReader reader =
            new BinaryReader(new MemoryStream(buffer), Encoding.Unicode);

        for (uint blockIndex = 0; blockIndex < settings.ᜇ; blockIndex++)
        {
            stream.Position = PositionEncoder.ᜀ(bat.ᜀ(blockIndex), true);
            stream.Read(buffer, 0, 512);
            // The reader wraps this same buffer, so it must be rewound after every block is read
            // into it.
            reader.BaseStream.Position = 0;

            for (int count = 0; count < 128; count++)
            {
                ᜁ(reader.ReadUInt32());
            }
        }

    }

    [Conditional("DEBUG")]
    internal void WriteDebugDump()
    {
        using (StreamWriter logger = new StreamWriter(
                   @"%USERPROFILE%\temp\cs-out-xx.log"))
        {
            for (uint i = 0; i < ᜃ(); i++)
            {
                logger.WriteLine(
                    string.Format("i: {0,3} guid: {1} name: {2}",
                                  i, ᜀ(i), ᜀ(i)));
            }
        }
    }

    internal void WriteRecords()
    {
        MemoryStream buffer = ᜄ();
        BinaryWriter writer =
            new BinaryWriter(stream, Encoding.Unicode);
        // startBlock is taken before anything is written, so the caller must position the stream
        // where the table should begin.
        uint startBlock = PositionEncoder.ᜀ(stream.Position, true);

        int count = ᜃ();
        int batCount = StringChecks.ᜁ(count, 128);
        // The count is computed a second time from count plus the first result, so the entries
        // describing the table blocks themselves are included.
        batCount = StringChecks.ᜁ(count + batCount, 128);

        stream.Write(buffer.GetBuffer(), 0, (int)buffer.Length);

        for (int index = 0; index < batCount; index++)
        {
            writer.Write(0xFFFFFFFDu);
        }

        int blockCount = StringChecks.ᜁ(count + batCount, 128);
        // Past 109 blocks an extra group is sized at 127 per block, its marker entries are
        // written, and blockCount is recomputed to include them.
        if (blockCount > 109)
        {
            int xbatCount = StringChecks.ᜁ(blockCount - 109, 127);

            for (int index = 0; index < xbatCount; index++)
            {
                writer.Write(0xFFFFFFFDu);
            }

            for (int index = 0; index < xbatCount; index++)
            {
                writer.Write(0xFFFFFFFCu);
            }

            blockCount = StringChecks.ᜁ(count + batCount + xbatCount, 128);
        }

        // The new count replaces settings.ᜇ, which ReadRecords uses as its block loop bound.
        settings.ᜇ = blockCount;

        PositionEncoder.ᜀ(writer);

        StreamCodec.ᜀ(
            stream, startBlock, blockCount, settings);
    }
}
