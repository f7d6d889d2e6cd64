/// <summary>
/// Provides a fixed version tag and builds the property content through the subclass's
/// BuildPropertyStream, plus a 4-byte little-endian encoder.
/// </summary>
internal abstract class PropertyStreamBase : StringTableBase
{
    protected abstract System.IO.MemoryStream BuildPropertyStream();

    [System.Runtime.CompilerServices.SpecialName]
    public string VersionTag()
    {
        return "__properties_version1.0";
    }

    [System.Runtime.CompilerServices.SpecialName]
    public object PropertyContent()
    {
        // Every call runs BuildPropertyStream again, returning a new stream each time.
        return this.BuildPropertyStream();
    }

    /// <summary>
    /// Keeps only the low 32 bits, lowest byte first: 0x0102030405 becomes 05 04 03 02 and the 01
    /// is dropped.
    /// </summary>
    internal static byte[] ToLittleEndianBytes(long value)
    {
        byte[] array = new byte[4];
        array[0] = (byte)(value & 255L);
        value >>= 8;
        array[1] = (byte)(value & 255L);
        value >>= 8;
        array[2] = (byte)(value & 255L);
        value >>= 8;
        array[3] = (byte)(value & 255L);
        return array;
    }
}
