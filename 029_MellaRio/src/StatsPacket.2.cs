/*
 * Builds a 12-byte packet with tag 290: at offset 0, a double that DateConverter.anfe produces
 * from descriptor.git; at offset 8, the count of giw, which is zero when giw is null.
 */
using System;
using System.Text;

internal partial class StatsPacket : PacketBase
{
    internal StatsPacket(FormatDescriptor descriptor)
    {
        base.Tag(290);
        base.Size(12);
        base.data = new byte[12];
        double num = DateConverter.anfe(descriptor.git, false);
        Array.Copy(BitConverter.GetBytes(num), 0, base.data, 0, 8);
        int count;
        if (descriptor.giw == null)
        {
            count = 0;
        }
        else
        {
            count = descriptor.giw.Count;
        }
        // count is an int, so its four bytes fill offsets 8 to 11.
        Array.Copy(BitConverter.GetBytes(count), 0, base.data, 8, 4);
    }
}
