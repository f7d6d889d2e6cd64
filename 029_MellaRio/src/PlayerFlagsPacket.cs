/// <summary>
/// Packet tagged 2151 whose constructor sets only the tag; BuildFlags creates the 23-byte payload
/// and can be called again to rebuild a fresh array. Bytes 0 and 1 hold 103 and 8, the tag in
/// little-endian order, and bytes 15 to 18 are set to 255. Each true flag on the entry ORs one bit
/// into byte 19 or byte 20. Byte 19 takes eight flags that together fill every bit. Byte 20 takes
/// seven, leaving its 128 bit clear.
/// </summary>
internal class PlayerFlagsPacket : PacketBase
{
    internal PlayerFlagsPacket()
    {
        Tag(2151);
    }
    internal void BuildFlags(EntryRecord entry)
    {
        Size(23);
        data = new byte[Size()];
        data[0] = 103;
        data[1] = 8;
        data[12] = 2;
        data[14] = 1;
        data[15] = 255;
        data[16] = 255;
        data[17] = 255;
        data[18] = 255;
        if (entry.GetIsFavorite())
        {
            data[20] |= 4;
        }
        if (entry.GetIsMarked())
        {
            data[20] |= 64;
        }
        if (entry.GetIsEnabled())
        {
            data[19] |= 1;
        }
        if (entry.GetIsPinned())
        {
            data[19] |= 2;
        }
        if (entry.GetIsSealed())
        {
            data[19] |= 4;
        }
        if (entry.GetIsLocked())
        {
            data[19] |= 8;
        }
        if (entry.GetIsHidden())
        {
            data[19] |= 16;
        }
        if (entry.GetIsArchived())
        {
            data[19] |= 32;
        }
        if (entry.GetIsTemporary())
        {
            data[19] |= 128;
        }
        if (entry.GetIsSystem())
        {
            data[19] |= 64;
        }
        if (entry.GetIsCompressed())
        {
            data[20] |= 1;
        }
        if (entry.GetIsEncrypted())
        {
            data[20] |= 2;
        }
        if (entry.GetIsDeleted())
        {
            data[20] |= 8;
        }
        if (entry.GetIsSigned())
        {
            data[20] |= 16;
        }
        if (entry.GetHasExtra())
        {
            data[20] |= 32;
        }
    }
}
