/*
 * Four-byte packet tagged 4146 with an option byte at offset 2; ApplyOption ORs 4 into byte 0 for
 * a hidden node.
 */
using System.Drawing;
internal class OptionPacket : PacketBase
{
    internal OptionPacket(byte option)
    {
        Tag(4146);
        Size(4);
        data = new byte[4];
        data[2] = option;
    }
    internal void ApplyOption(ViewNode node)
    {
        if (node.GetIsHidden())
        {
            data[0] |= 4;
        }
    }
}
