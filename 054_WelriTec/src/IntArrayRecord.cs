/// <summary>
/// Keeps an array of 32-bit integers and copies it raw to and from byte arrays, four bytes per
/// value in the machine's byte order. LoadFrom sizes the array from its input, and WriteTo writes
/// the whole array at a given offset.
/// </summary>
internal class IntArrayRecord
{
    protected int[] values = new int[0];
    private const int BytesPerValue = 4;
    internal void Resize( int A_0 )
    {
        if( A_0 < 0 )
        {
            throw new System.ArgumentOutOfRangeException( Spire.CompoundFile.Doc.ClipboardData.DecodeString("\x56b7\x1b74\x2b4c\x11d9\xb775\xc69f\xa01\x3beb\x5b0c\x2bb0\x126a\xb86b\xc51d\x70d\x5b29\x2bfa\x125c\xb877\xc5b0\x72a\x5ba7\x2bf4\x1178\xb17e\xc590\x78b\x5b2f\x2ba2\x1179", 5 ) );
        }
        if( A_0 == values.Length )
        {
            return;
        }
        // A new, zero-filled array replaces the old one, so earlier values are lost. A matching
        // length keeps the existing array and its contents.
        values = new int[ A_0 ];
    }
    internal virtual void LoadFrom( byte[] A_0 )
    {
        if( A_0 == null )
        {
            throw new System.ArgumentNullException( Spire.CompoundFile.Doc.ClipboardData.DecodeString("\x56b7\x1b75\x2b6b\x11fe\xb744\xc6a5\xa03\x3bf7\x5b23\x2bb9\x1264\xb868\xc52b\x70c\x5b10\x2bea\x1244\xb86a\xc5a2\x725\x5ba0\x2be8\x1262\xb15d\xc58a\x78d\x5b10\x2bf5\x1262", 9 ) );
        }
        // Example: 12 input bytes give 3 values.
        Resize( A_0.Length / BytesPerValue );
        System.Buffer.BlockCopy( A_0, 0, values, 0, A_0.Length );
    }
    internal virtual int WriteTo( byte[] A_0, int A_1 )
    {
        if( A_0 == null )
        {
            throw new System.ArgumentNullException( Spire.CompoundFile.Doc.ClipboardData.DecodeString("\x56b7\x1b74\x2b6b\x11fe\xb744\xc6a5\xa03\x3bf7\x5b23\x2bb9\x1264\xb868\xc52b\x70c\x5b10\x2bea\x1244\xb86a\xc5a2\x725\x5ba0\x2be8\x1262\xb15d\xc58a\x78d\x5b10\x2bf5\x1262", 11 ) );
        }
        // Bytes needed for the whole array; 3 values need 12.
        int num = values.Length * BytesPerValue;
        if( A_1 < 0 || A_1 > A_0.Length || A_1 + num > A_0.Length )
        {
            throw new System.ArgumentOutOfRangeException( Spire.CompoundFile.Doc.ClipboardData.DecodeString("\x56b7\x1b75\x2b6b\x11fe\xb744\xc6a5\xa03\x3bf7\x5b23\x2bb9\x1264\xb868\xc52b\x70c\x5b10\x2bea\x1244\xb86a\xc5a2\x725\x5ba0\x2be8\x1262\xb15d\xc58a\x78d\x5b10\x2bf5\x1262", 11 ) );
        }
        // Example: 3 values written at offset 8 fill bytes 8 to 19, so the buffer needs at least
        // 20 bytes.
        System.Buffer.BlockCopy( values, 0, A_0, A_1, num );
        return num;
    }
}
