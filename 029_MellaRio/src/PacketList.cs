/*
 * Keeps an ordered list of raw byte-array packets that callers fill with fixed groups and read
 * back by index. The first two bytes of a packet act as its tag. Attributes finds the packet
 * tagged 0 then 2 and updates it in place, or inserts a new one before the 0,0xFF terminator.
 * IsHidden works through Attributes, so setting it creates that packet when it is missing.
 */
using System;
using System.Collections;
using System.Linq.Expressions;

internal class PacketList : System.Collections.CollectionBase
{
    internal void AddPacket(byte[] packet)
    {
        InnerList.Add(packet);
    }

    public byte[] this[int index]
    {
        get
        {
            return (byte[])InnerList[index];
        }
    }

    internal void AddRecordPackets(FormatDescriptor descriptor)
    {
        byte[] packet = null;
        System.DateTime LastEnteredDateTimeValue = default;
        // Adds three packets: a header whose bytes 2-5 take the first four bytes of the version, a
        // 24-byte packet with the refreshed date, and a closing 3,0xFF packet.
        packet = new byte[]{3, 0, 1, 0, 0, 0, 0, 0};
        System.Array.Copy(System.BitConverter.GetBytes(descriptor.Version), 0, packet, 2, 4);
        InnerList.Add(packet);
        packet = new byte[24];
        packet[0] = 3;
        packet[1] = 2;
        packet[8] = packet[9] = packet[10] = packet[11] = 0xFF;
        packet[12] = 2;
        LastEnteredDateTimeValue = descriptor.RefreshedDate;
        // The date lands in bytes 14-21 as the eight bytes produced from ToSerialDate.
        System.Array.Copy(System.BitConverter.GetBytes(DateConverter.ToSerialDate(LastEnteredDateTimeValue, false)), 0, packet, 14, 8);
        InnerList.Add(packet);
        packet = new byte[]{3, 0xFF, 0, 0, 0, 0, 0, 0};
        InnerList.Add(packet);
    }

    internal void AddNamePackets(ChunkInfo chunk)
    {
        byte[] packet = null;
        var Comment = chunk.GetText();
        // The text packet carries the character count twice, at bytes 2 and 8, and the string
        // bytes from 10 on. Its first two bytes stay zero, so the Attributes search skips it.
        var num = 10 + NameValidator.GetStringSize(Comment);
        packet = new byte[num];
        System.Array.Copy(System.BitConverter.GetBytes((short)Comment.Length), 0, packet, 2, 2);
        System.Array.Copy(System.BitConverter.GetBytes((short)Comment.Length), 0, packet, 8, 2);
        ArrayWriter.WriteString(packet, 10, Comment);
        InnerList.Add(packet);
        packet = new byte[]{0, 2, 0x01, 0x41, 0, 0, 0, 0};
        InnerList.Add(packet);
        packet = new byte[8];
        packet[1] = 0xFF;
        InnerList.Add(packet);
    }

    internal uint Attributes
    {
        get
        {
            foreach (byte[] numArray in InnerList)
            {
                if (numArray[0] != 0) continue;
                if (numArray[1] != 2) continue;
                return System.BitConverter.ToUInt32(numArray, 2);
            }
            // The fallback 16641 equals the little-endian value of the bytes 1, 0x41, 0, 0 that
            // AddNamePackets places in its attribute packet.
            return 16641;
        }
        set
        {
            var num = -1;
            byte[] packet = null;
            for (int i = 0; i < InnerList.Count; i++)
            {
                packet = (byte[])InnerList[i];
                if (packet[0] != 0) continue;
                if (packet[1] == 2)
                {
                    System.Array.Copy(System.BitConverter.GetBytes(value), 0, packet, 2, 4);
                    return;
                }
                if (packet[1] == 0xFF)
                {
                    // Keeps the index of the last 0,0xFF packet so that the new attribute packet
                    // goes just ahead of it.
                    num = i;
                }
            }
            packet = new byte[]{0, 2, 1, 0x41, 0, 0, 0, 0};
            System.Array.Copy(System.BitConverter.GetBytes(value), 0, packet, 2, 4);
            if (num != -1)
            {
                InnerList.Insert(num, packet);
                return;
            }
            InnerList.Add(packet);
            packet = new byte[8];
            packet[1] = 0xFF;
            InnerList.Add(packet);
        }
    }

    internal bool IsHidden
    {
        get
        {
            return !((Attributes & 256u) == 0u);
        }
        set
        {
            if (value)
            {
                Attributes = Attributes | 256u;
            }
            else
            {
                // The mask is the complement of 256, so only that bit is cleared.
                Attributes = Attributes & 4294967039u;
            }
        }
    }

    internal void AppendAll(PacketList source)
    {
        for (int i = 0; i < source.Count; i++)
        {
            var packet = source[i];
            // Each packet is cloned so that the two lists do not share buffers.
            var FormattingPlugin_DesignTimeController = new byte[packet.Length];
            System.Array.Copy(packet, FormattingPlugin_DesignTimeController, packet.Length);
            AddPacket(FormattingPlugin_DesignTimeController);
        }
    }
}
