/*
 * A base for tables that supply their content as a MemoryStream built by subclasses. GetStream
 * returns it as an object, and a static helper encodes a length as four little-endian bytes.
 */
using System.IO;

internal abstract class PropertyBag : RecordTableBase {
    protected abstract MemoryStream CreateStream();

    public string VersionKey() {
        return "__properties_version1.0";
    }

    public object GetStream() {
        return this.CreateStream();
    }

    /// <summary>
    /// Keeps only the low 32 bits, least significant byte first. For example, 0x12345678 gives
    /// {0x78, 0x56, 0x34, 0x12}, and any higher bits are dropped.
    /// </summary>
    internal static byte[] ToLittleEndianBytes(long value) {
        byte[] array = new byte[4];
        array[0] = (byte)(value & 255);
        value >>= 8;
        array[1] = (byte)(value & 255);
        value >>= 8;
        array[2] = (byte)(value & 255);
        value >>= 8;
        array[3] = (byte)(value & 255);
        return array;
    }
}
