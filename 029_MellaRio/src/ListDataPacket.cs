/*
 * Serializes one entry into a packet with tag 199: a fixed header of 16-bit fields followed by the
 * entry's text. The header holds flags adjusted from the entry's state, the arlt value, and
 * several counts chosen by which entry branch applies. The text takes Length bytes when
 * NameValidator.adkc returns true, otherwise twice that.
 */
using System;
using System.Linq;
using System.Text;

internal class ListDataPacket : PacketBase
{
    internal ListDataPacket(CellEntryRef entry)
    {
        base.Tag(199);
        int textLength;
        if (NameValidator.adkc(entry.arlm))
        {
            textLength = entry.arlm.Length;
        }
        else
        {
            textLength = entry.arlm.Length * 2;
        }
        // Sixteen bytes of fixed fields come before the text, which starts at offset 16 and is
        // given textLength + 1 bytes; for example, 5 characters at two bytes each make a 27-byte
        // buffer.
        base.Size((short) (textLength + 0x11));
        base.data = new byte[base.Size()];
        ushort flags = entry.arln;
        if (entry.armi() && !entry.armn())
        {
            flags = (ushort) (flags | 0x80);
        }
        if (entry.armo() && entry.armt())
        {
            // Masking with 0xfbff clears only bit 0x0400 and keeps every other bit.
            flags = (ushort) (flags & 0xfbff);
        }
        int offset = 0;
        Array.Copy(BitConverter.GetBytes(flags), 0, base.data, offset, 2);
        Array.Copy(BitConverter.GetBytes(entry.arlt), 0, base.data, 2, 2);
        // The same order, armr before arms, also picks the count at offset 6, so armr takes
        // precedence whenever both hold.
        if (entry.armr())
        {
            Array.Copy(BitConverter.GetBytes((Int16) entry.arna()), 0, base.data, offset + 4, 2);
        }
        else if (entry.arms())
        {
            Array.Copy(BitConverter.GetBytes((Int16) entry.arlu), 0, base.data, offset + 4, 2);
        }
        else
        {
            Array.Copy(BitConverter.GetBytes((Int16) 0), 0, base.data, offset + 4, 2);
        }
        offset += 6;
        if (entry.armr())
        {
            Array.Copy(BitConverter.GetBytes((UInt16) entry.arma().gjo()), 0, base.data, offset, 2);
        }
        else if (entry.arms() && entry.arlv.dxd != null)
        {
            Array.Copy(BitConverter.GetBytes((UInt16) entry.arlv.dxd.Count), 0, base.data, offset, 2);
        }
        else if (entry.arlo != null)
        {
            Array.Copy(BitConverter.GetBytes((UInt16) entry.arlo.Count), 0, base.data, offset, 2);
        }
        else
        {
            // When no list source is available, 30 is written as the count.
            Array.Copy(BitConverter.GetBytes((UInt16) 30), 0, base.data, offset, 2);
        }
        if (entry.arms() && entry.arlv.dxd != null)
        {
            Array.Copy(BitConverter.GetBytes((Int16) entry.arlv.dxd.Count), 0, base.data, offset + 2, 2);
        }
        else
        {
            Array.Copy(BitConverter.GetBytes((Int16) 0), 0, base.data, offset + 2, 2);
        }
        // Offset 10 is always written as zero.
        Array.Copy(BitConverter.GetBytes((Int16) 0), 0, base.data, offset + 4, 2);
        // Offset 12 takes arlw only when arms holds and arlw is nonzero, and otherwise takes
        // arlo's count; armr entries or a null arlo get zero.
        if (!entry.armr() && entry.arlo != null)
        {
            if (entry.arms() && entry.arlw != 0)
            {
                Array.Copy(BitConverter.GetBytes((UInt16) entry.arlw), 0, base.data, offset + 6, 2);
            }
            else
            {
                Array.Copy(BitConverter.GetBytes((UInt16) entry.arlo.Count), 0, base.data, offset + 6, 2);
            }
        }
        else
        {
            Array.Copy(BitConverter.GetBytes((Int16) 0), 0, base.data, offset + 6, 2);
        }
        offset += 8;
        // This is the character count, not textLength, so it differs from the byte count when two
        // bytes per character are used.
        Array.Copy(BitConverter.GetBytes((UInt16) entry.arlm.Length), 0, base.data, offset, 2);
        offset += 2;
        offset += ArrayWriter.xwb(base.data, offset, entry.arlm);
    }
}
