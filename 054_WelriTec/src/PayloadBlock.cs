/// <summary>
/// Holds a raw byte payload, taken from the constructor or filled by Read, and written back
/// unchanged by Write; with the length-only constructor, call Read before Write or Data.
/// </summary>
internal class PayloadBlock : WeightedNode
{
    private byte[] data;

    internal PayloadBlock(int type, int length)
        : base(type, length)
    {
    }

    internal PayloadBlock(int type, byte[] payload)
        : base(type, payload.Length)
    {
        data = payload;
    }

    internal override void Read(System.IO.BinaryReader reader)
    {
        // ReadBytes returns fewer bytes at end of stream, so data may be shorter than Weight().
        var value = reader.ReadBytes(Weight());
        data = value;
    }

    internal override void Write(System.IO.BinaryWriter writer)
    {
        writer.Write(data);
    }

    internal byte[] Data
    {
        get { return data; }
    }
}
