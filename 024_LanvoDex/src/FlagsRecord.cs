/// <summary>
/// Unpacks a 16-bit word into thirteen one-bit booleans and a 3-bit remainder, then packs them into
/// the same layout on write, so every bit that was read survives a round trip. Only bits 1, 8 and 9
/// are exposed as properties; the others are carried through unchanged.
/// </summary>
internal class FlagsRecord : PieceData
{
    private bool bit0;
    private bool bit1;
    private bool bit2;
    private bool bit3;
    private bool bit4;
    private bool bit5;
    private bool bit6;
    private bool bit7;
    private bool bit8;
    private bool bit9;
    private bool bit10;
    private bool bit11;
    private bool bit12;
    /// <summary>
    /// Holds the top three bits (13 to 15), in the range 0 to 7.
    /// </summary>
    private short highBits;
    public bool Flag1
    {
        get
        {
            return bit1;
        }
        set
        {
            bit1 = value;
        }
    }
    public bool Flag8
    {
        get
        {
            return bit8;
        }
        set
        {
            bit8 = value;
        }
    }
    public bool Flag9
    {
        get
        {
            return bit9;
        }
        set
        {
            bit9 = value;
        }
    }
    #region PieceData 成员

    protected override void Read( System.IO.BinaryReader reader )
    {
        ushort _uFlag = reader.ReadUInt16();
        // Each flag is bit n of the word; for example, 0x0302 sets bit1, bit8 and bit9 and leaves
        // the other flags false.
        bit0 = (_uFlag & 0x0001) == 1;
        bit1 = ((_uFlag >> 1) & 0x0001) == 1;
        bit2 = ((_uFlag >> 2) & 0x0001) == 1;
        bit3 = ((_uFlag >> 3) & 0x0001) == 1;
        bit4 = ((_uFlag >> 4) & 0x0001) == 1;
        bit5 = ((_uFlag >> 5) & 0x0001) == 1;
        bit6 = ((_uFlag >> 6) & 0x0001) == 1;
        bit7 = ((_uFlag >> 7) & 0x0001) == 1;
        bit8 = ((_uFlag >> 8) & 0x0001) == 1;
        bit9 = ((_uFlag >> 9) & 0x0001) == 1;
        bit10 = ((_uFlag >> 10) & 0x0001) == 1;
        bit11 = ((_uFlag >> 11) & 0x0001) == 1;
        bit12 = ((_uFlag >> 12) & 0x0001) == 1;
        highBits = ( short )( _uFlag >> 13 );
    }

    protected override void Write( System.IO.BinaryWriter writer )
    {
        // Rebuilds the word by shifting each flag back to its bit position and putting highBits in
        // bits 13 to 15.
        ushort _uValue = ( ushort )( ( bit0 ? 1 : 0 ) | ( ( bit1 ? 1 : 0 ) << 1 ) | ( ( bit2 ? 1 : 0 ) << 2 ) | ( ( bit3 ? 1 : 0 ) << 3 ) | ( ( bit4 ? 1 : 0 ) << 4 ) | ( ( bit5 ? 1 : 0 ) << 5 ) | ( ( bit6 ? 1 : 0 ) << 6 ) | ( ( bit7 ? 1 : 0 ) << 7 ) | ( ( bit8 ? 1 : 0 ) << 8 ) | ( ( bit9 ? 1 : 0 ) << 9 ) | ( ( bit10 ? 1 : 0 ) << 10 ) | ( ( bit11 ? 1 : 0 ) << 11 ) | ( ( bit12 ? 1 : 0 ) << 12 ) | ( highBits << 13 ) );
        writer.Write( _uValue );
    }

    #endregion
}
