/*
 * Reads a ResourceTable from the start of a seekable input, transforms its Trailer according to
 * bits in Reserved1, and writes the result to output.
 */
using System.IO;

internal class XorStreamFilter
{
    public void Apply(Stream input, Stream output)
    {
        input.Position = 0L;
        BinaryReader binaryReader = new BinaryReader(input);
        BinaryWriter binaryWriter = new BinaryWriter(output);
        ResourceTable table = new ResourceTable();
        table.ReadFrom(binaryReader);
        if ((table.Reserved1 & 268435456u) == 268435456u)
        {
            for (int i = 0; i < table.Trailer.Length; i++)
            {
                table.Trailer[i] = (byte)(table.Trailer[i] ^ 80);
            }
        }
        // The XOR runs first, so when both bits are set ParseBlocks receives the XORed bytes.
        if ((table.Reserved1 & 4u) == 4u)
        {
            table.Trailer = BlobParser.ParseBlocks(table.Trailer);
        }
        binaryWriter.Write(table.Trailer);
        // Output is flushed but not closed, so the caller keeps ownership.
        output.Flush();
    }
}
