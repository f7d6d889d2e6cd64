/// <summary>
/// Static helpers for setting and counting bits, for unsigned reads and writes through BinaryReader
/// and BinaryWriter, and for splitting integers into little-endian byte arrays. On read, unsigned
/// values are widened to the next larger signed type, and on write they are cut back to their
/// stored size.
/// </summary>
internal class ByteConverter
{
    internal enum ByteOrder
    {
        LittleEndian = 1,
        BigEndian = 2
    }

    /// <summary>
    /// Private, so the class is used only through its static members.
    /// </summary>
    private ByteConverter()
    {
    }

    public static int SetOrClearBits( int value, int mask, bool set )
    {
        if ( set )
        {
            return value | mask;
        }
        else
        {
            return value & ~mask;
        }
    }

    /// <summary>
    /// Counts one bits by adding neighbouring bit fields whose width doubles at each step; for
    /// example, 11 (binary 1011) gives 3.
    /// </summary>
    public static int CountSetBits( long value )
    {
        value = (value & 0x5555555555555555L) + (value >> 1 & 0x5555555555555555L);
        value = (value & 0x3333333333333333L) + (value >> 2 & 0x3333333333333333L);
        value = (value & 0x0f0f0f0f0f0f0f0fL) + (value >> 4 & 0x0f0f0f0f0f0f0f0fL);
        value = (value & 0x00ff00ff00ff00ffL) + (value >> 8 & 0x00ff00ff00ff00ffL);
        value = (value & 0x0000ffff0000ffffL) + (value >> 16 & 0x0000ffff0000ffffL);
        value = (value & 0x00000000ffffffffL) + (value >> 32 & 0x00000000ffffffffL);
        return (int)value;
    }

    public static long ReadUInt32( System.IO.BinaryReader reader )
    {
        // Masking the sign-extended value keeps only the low 32 bits, so the bytes FF FF FF FF
        // give 4294967295 instead of -1.
        return ((long)reader.ReadInt32()) & ((long)0xFFFFFFFF);
    }

    public static int ReadUInt16( System.IO.BinaryReader reader )
    {
        return (int)reader.ReadInt16() & 0xFFFF;
    }

    public static short ReadByte( System.IO.BinaryReader reader )
    {
        return (short)(reader.ReadByte() & (byte)0xFF);
    }

    public static void WriteUInt32( System.IO.BinaryWriter writer, long value )
    {
        // The cast keeps only the low 32 bits, which undoes the widening done by ReadUInt32.
        writer.Write( (int)value );
    }

    public static void WriteUInt16( System.IO.BinaryWriter writer, int value )
    {
        writer.Write( (short)value );
    }

    public static void WriteByte( System.IO.BinaryWriter writer, short value )
    {
        writer.Write( (byte)value );
    }

    public static byte[] UIntToBytes( uint value )
    {
        // The least significant byte comes first; for example, 0x12345678 becomes 78 56 34 12.
        return new byte[4] { (byte)(value & 0x00FF), (byte)((value >> 8) & 0x00FF), (byte)((value >> 16) & 0x00FF), (byte)((value >> 24) & 0x00FF) };
    }

    public static byte[] ShortToBytes( short value )
    {
        return new byte[2] { (byte)(value & 0x00FF), (byte)((value >> 8) & 0x00FF) };
    }

    public static byte[] FloatToBytes( float value )
    {
        uint _uTmp = ( uint )value;
        return UIntToBytes( _uTmp );
    }
}
