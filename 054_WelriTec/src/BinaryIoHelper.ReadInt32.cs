// The record base and little-endian helpers under the names the BinaryHelper callers use: BinaryHelper = BinaryIoHelper (same
// constructors byte[] / byte[],int / byte[],int,int / Stream,int that Int32Buffer calls, same bit and stream helpers).
global using BinaryHelper = BinaryIoHelper;
using System;
using System.IO;

internal abstract partial class BinaryIoHelper
{
    // bit fields (FormField2)
    internal static int dvx(int value, int mask, int startBit) { return ExtractIntBits(value, mask, startBit); }
    internal static int dvw(int variable, int mask, int value) { return ReplaceIntBits(variable, mask, value); }
    internal static int dvw(int variable, int mask, int end, int value) { return InsertIntBits(variable, mask, end, value); }
    internal static bool dvw(int flags, int index) { return TestIntBit(flags, index); }
    internal static int dvw(int value, int index, bool bit) { return SetIntBit(value, index, bit); }

    // little-endian stream values (RecordHeader2, StreamHeader, DocumentWriter2, TableStream; 055 DrawingRecord = MS-ODRAW FDG)
    internal static int dvx(Stream stream) { return ReadInt32(stream); }
    internal static void dvx(Stream stream, int value) { WriteInt32(stream, value); }
    internal static ushort dvy(Stream stream) { return ReadUInt16(stream); }
    internal static uint dvz(Stream stream) { return ReadUInt32(stream); }
    internal static short dwa(Stream stream) { return ReadInt16(stream); }
    internal byte[] dwa(Stream stream, int length) { return ReadBytes(stream, length); }
    internal static void dvw(Stream stream, short value) { WriteInt16(stream, value); }
    internal static void dvw(Stream stream, uint value) { WriteUInt32(stream, value); }
    internal static int ᜁ(Stream stream) { return ReadInt32(stream); }
    internal static void ᜁ(Stream stream, int value) { WriteInt32(stream, value); }

    // values and bytes in a byte array at a moving offset (OleObjectData, DualEncodedText)
    internal static int ReadInt32(byte[] buffer, ref int offset)
    {
        int value = BitConverter.ToInt32(buffer, offset);
        offset += 4;
        return value;
    }

    internal static int inv(byte[] buffer, ref int offset) { return ReadInt32(buffer, ref offset); }

    internal static byte[] ReadBytes(byte[] buffer, int length, ref int offset)
    {
        byte[] result = new byte[length];
        Buffer.BlockCopy(buffer, offset, result, 0, length);
        offset += length;
        return result;
    }

    internal static byte[] __n5feceb66ffc86f38d952786c(byte[] buffer, int length, ref int offset) { return ReadBytes(buffer, length, ref offset); }

    internal static void Write(byte[] buffer, ref int offset, int value) { offset = WriteBytesAt(buffer, BitConverter.GetBytes(value), offset); }

    internal static void Write(byte[] buffer, ref int offset, byte[] value) { offset = WriteBytesAt(buffer, value, offset); }

    internal static void __n5feceb66ffc86f38d952786c(byte[] buffer, ref int offset, byte[] value) { Write(buffer, ref offset, value); }

    // equal contents (HyperlinkRecord moniker CLSIDs)
    internal static bool __nd4735e3a265e16eee03f5971(byte[] first, byte[] second)
    {
        if (first == null || second == null || first.Length != second.Length)
        {
            return first == second;
        }
        for (int i = 0; i < first.Length; i++)
        {
            if (first[i] != second[i])
            {
                return false;
            }
        }
        return true;
    }
}
