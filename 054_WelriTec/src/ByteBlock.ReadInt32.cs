// The byte-array value helpers at a moving offset under the names OleEmbeddedObject.2 calls them by (the same helpers as
// BinaryIoHelper's ReadInt32/ReadBytes/Write over a byte array).
internal partial class ByteBlock
{
    internal static int ReadInt32(byte[] buffer, ref int offset) { return BinaryIoHelper.ReadInt32(buffer, ref offset); }

    internal static uint ReadUInt32(byte[] buffer, ref int offset) { return (uint)BinaryIoHelper.ReadInt32(buffer, ref offset); }

    internal static byte[] ReadBytes(byte[] buffer, int length, ref int offset) { return BinaryIoHelper.ReadBytes(buffer, length, ref offset); }

    internal static void WriteInt32(byte[] buffer, ref int offset, int value) { BinaryIoHelper.Write(buffer, ref offset, value); }

    internal static void WriteBytes(byte[] buffer, ref int offset, byte[] value) { BinaryIoHelper.Write(buffer, ref offset, value); }
}
