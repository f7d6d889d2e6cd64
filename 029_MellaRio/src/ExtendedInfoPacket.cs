/// <summary>
/// Writes a border-style entry as the 0x33-byte body of record 0x2E. Byte 0 holds flags: 2 for
/// inner, 1 for outline. Slots spaced 10 bytes apart follow for top, bottom, left and right at
/// offsets 1, 11, 21 and 31. Each slot is a kind code byte, then the name from the slot's third
/// byte.
/// </summary>
internal class ExtendedInfoPacket : RecordBase2
{
    internal ExtendedInfoPacket()
    {
        this.Code = 0x2E;
    }

    internal void WriteFlags(BorderTableEntry style)
    {
        int num = 0;
        if (style.HasInner)
        {
            num = num | 2;
        }
        if (style.IsOutline)
        {
            num = num | 1;
        }

        this.Data = new byte[0x33];
        this.Data[0] = (byte)num;
        this.WriteEntry(1, style.TopFormat);
        this.WriteEntry(11, style.BottomFormat);
        this.WriteEntry(0x15, style.LeftFormat);
        this.WriteEntry(0x1f, style.RightFormat);
        // The fifth slot at offset 41 is written only when either flag is set; otherwise it stays
        // zero.
        if (style.HasInner || style.IsOutline)
        {
            this.WriteEntry(0x29, style.InnerFormat);
        }
    }


    private void WriteEntry(int offset, AddressInfo info)
    {
        this.Data[offset] = (byte)ValueConverter2.ToCode(info.Kind);
        this.WriteText(this.Data, offset + 2, info.Name, 0x40);
    }

}
