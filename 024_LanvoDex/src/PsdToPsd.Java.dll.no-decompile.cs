/// <summary>
/// Decodes a block by wiring a ChunkStream to an InflateStream2 over data[offset..offset+count].
/// When block.ᜂ() has positive ogu and ogt, it reads ogt bytes at ogu through a SymbolReader. Then,
/// if block.ᜁ().Offset differs from its long.MinValue default, PayloadDecoder reads a table into
/// block.ᜃ(). Both decoders share one BinaryStreamReader, so every Seek moves the position each
/// reads from.
/// </summary>
internal class PayloadDecoder2
{
    private BinaryStreamReader reader;

    private sprỽ glyphMap;

    private PayloadDecoder payloadDecoder;

    public PayloadDecoder2(sprỽ map, BinaryStreamReader streamReader)
    {
        reader = streamReader;
        glyphMap = map;
        payloadDecoder = new PayloadDecoder(streamReader);
    }

    internal void DecodeBlock(sprᬀ block, byte[] data, int offset, int count)
    {
        ChunkStream chunkStream = new ChunkStream();
        InflateStream2 inflateStream = new InflateStream2(chunkStream, block.ᜂ(), false);
        chunkStream.ᜀ((OperatorBase)inflateStream);
        chunkStream.ᜁ(new spr᪻(data, offset, count));
        if (block.ᜂ().ogu > 0 && block.ᜂ().ogt > 0)
        {
            // Seek before reading, because the same reader is used elsewhere and its position is
            // not otherwise known here.
            reader.Seek(block.ᜂ().ogu);
            byte[] array = new byte[block.ᜂ().ogt];
            int i;
            for (i = 0; i < array.Length; i++)
            {
                array[i] = reader.ReadByte();
            }
            PostScriptObjectHandler handler = new PostScriptObjectHandler();
            SymbolReader symbolReader = new SymbolReader(handler, block.ᜁ());
            handler.ᜀ((OperatorBase)symbolReader);
            handler.ᜁ(new spr᪻(array));
            if (block.ᜁ().Offset != long.MinValue)
            {
                // The offset is relative to ogu; for example, ogu 1000 and Offset 40 seek to 1040.
                reader.Seek(block.ᜂ().ogu + block.ᜁ().Offset);
                payloadDecoder.DecodeTable(block.ᜃ());
            }
        }
        // This runs whether or not a table was decoded above.
        block.ᜀ().ᜀ(glyphMap.ᜀ((ushort)block.ᜃ().ᜅ()));
    }
}
internal class PayloadDecoder
{
    private BinaryStreamReader reader;

    public PayloadDecoder(BinaryStreamReader streamReader)
    {
        reader = streamReader;
    }

    internal void DecodeTable(Counter2 table)
    {
        table.ᜁ(reader.Position());
        table.ᜀ((int)reader.ReadUInt16Secondary());
        // A count of zero skips the offsets and data, leaving only the start and end positions.
        if (table.ᜅ() > 0)
        {
            table.ᜀ(reader.ReadByteStrict());
            table.ᜀ(new int[table.ᜅ() + 1]);
            int i;
            // Uses <= so count+1 offsets are read, each ᜄ() bytes wide.
            for (i = 0; i <= table.ᜅ(); i++)
            {
                table.ᜃ()[i] = reader.ReadBytesAsInt((int)table.ᜄ());
            }
            int num = table.ᜃ()[table.ᜃ().Length - 1];
            // The data length is the last offset minus one; for example, a last offset of 11 reads
            // 10 bytes.
            int num2 = num - 1;
            table.ᜀ(new byte[num2]);
            for (int j = 0; j < table.ᜀ().Length; j++)
            {
                table.ᜀ()[j] = reader.ReadByte();
            }
        }
        // Stores the position of the last byte read, which is one before the current position.
        table.ᜀ(reader.Position() - 1L);
    }
}
internal class Registry2
{
    public double Start;

    public double End;

    public long Offset;

    public Registry2()
    {
        // long.MinValue marks Offset as unset, and PayloadDecoder2 checks for it before seeking.
        Offset = long.MinValue;
    }
}
