/// <summary>
/// Record tagged 513 that keeps its three 16-bit values in fields instead of the data buffer.
/// WriteTo emits the tag, size 6 and then the three values in that order.
/// </summary>
internal class TripletPacket : PacketBase
{
    internal TripletPacket(ushort A_0, ushort A_1, ushort A_2)
    {
        base.Tag(513);
        base.Size(6);
        this.first = A_0;
        this.second = A_1;
        this.third = A_2;
    }

    internal override void WriteTo(BinaryStreamWriter A_0)
    {
        A_0.Write(base.Tag());
        A_0.Write(base.Size());
        A_0.Write(this.first);
        A_0.Write(this.second);
        A_0.Write(this.third);
    }

    private ushort first;
    private ushort second;
    private ushort third;
};
