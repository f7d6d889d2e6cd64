/*
 * Builds a 12-byte packet holding a first–last range, a scaled amount, a handle and two flag
 * bytes. WriteScaledRange allocates data on every call.
 */
using System;
using System.Text;

internal class ScaledValuePacket : PacketBase
{
    internal ScaledValuePacket()
    {
        Tag(125);
        Size(12);
    }

    internal void WriteScaledRange(AttributeValue attribute, int level, int offset, int first, int last)
    {
        data = new byte[Size()];
        Array.Copy(BitConverter.GetBytes(first), 0, data, 0, 2);
        Array.Copy(BitConverter.GetBytes(last), 0, data, 2, 2);
        double num = attribute.GetAmount();
        // The amount is capped at 255.
        if (num > 255.0)
        {
            num = 255.0;
        }
        // For example, amount 2 with offset 0 gives 2 × 256 + 0.5, stored as 512. Amount 0.5 with
        // offset 0 gives 128.5, stored as 128.
        int num3 = (num >= 1.0) ? (ushort)(num * 256.0 + offset + 0.5) : (ushort)(num * (256.0 + offset) + 0.5);
        Array.Copy(BitConverter.GetBytes(num3), 0, data, 4, 2);
        // A handle of -1 is stored as 15.
        int num4 = (attribute.GetHandle() == -1) ? 15 : attribute.GetHandle();
        Array.Copy(BitConverter.GetBytes(num4), 0, data, 6, 2);
        // Bit 2 of byte 8 is always set.
        byte b = 2;
        if (attribute.IsEnabled())
        {
            b |= 1;
        }
        if (attribute.IsHidden())
        {
            b |= 4;
        }
        data[8] = b;
        b = attribute.GetFlagNibble();
        if (attribute.IsLocked())
        {
            b |= 0x10;
        }
        data[9] = b;
    }
}
