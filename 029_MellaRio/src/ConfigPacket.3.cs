/// <summary>
/// Builds a two-byte record of type 4159 whose first byte starts at 1; ApplyFlags zeroes it for
/// plain kinds, then sets bit value 2 when selected.
/// </summary>
internal class ConfigPacket : PacketBase
{
    internal ConfigPacket()
    {
        SetRecordType((short)4159);
        SetLength(2);
        Data = new byte[2];
        Data[0] = 1;
    }

    internal void ApplyFlags(CellChar kind, ShapeFormat format)
    {
        if (kind == CellChar.Plain || kind == CellChar.PlainFilled)
        {
            Data[0] = 0;
        }
        if (format.IsSelected())
        {
            Data[0] |= 2;
        }
    }
}
