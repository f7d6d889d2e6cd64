/*
 * Holds a run of raw bytes as a sized data block. ReadFrom fills it from a BinaryReader using the
 * block's Length, and WriteTo writes the whole array back.
 */
using System.IO;

internal class ByteDataBlock : SizedDataBlock
{
    private byte[] data;

    internal ByteDataBlock(int elementType, int length)
        : base(elementType, length)
    {
    }

    internal ByteDataBlock(int elementType, byte[] data)
        : base(elementType, data.Length)
    {
        this.data = data;
    }

    internal override void ReadFrom(BinaryReader reader)
    {
        // ReadBytes returns fewer than Length bytes if the stream ends early, so data can end up
        // shorter than Length.
        data = reader.ReadBytes(Length);
    }

    internal override void WriteTo(BinaryWriter writer)
    {
        writer.Write(data);
    }

    /// <summary>
    /// Raw bytes of the block.
    /// </summary>
    internal byte[] Data
    {
        get { return data; }
    }
}
