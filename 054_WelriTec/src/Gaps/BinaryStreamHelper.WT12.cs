// The bit-field and little-endian stream helpers (BinaryIoHelper's) under the names 055 EscherShape (shape flag bits) and ShapeFormat
// (the MS-DOC FSPA: four-byte ids and coordinates, two-byte flags) call them by.
using System.IO;

static partial class BinaryStreamHelper
{
    internal static int GetBits(int value, int mask, int startBit) { return BinaryIoHelper.ExtractIntBits(value, mask, startBit); }

    internal static int SetBits(int value, int mask, int startBit, int bits) { return BinaryIoHelper.InsertIntBits(value, mask, startBit, bits); }

    internal static int ᜁ(Stream stream) { return BinaryIoHelper.ReadInt32(stream); }

    internal static void ᜁ(Stream stream, int value) { BinaryIoHelper.WriteInt32(stream, value); }

    internal static ushort ᜂ(Stream stream) { return BinaryIoHelper.ReadUInt16(stream); }

    internal static void ᜀ(Stream stream, short value) { BinaryIoHelper.WriteInt16(stream, value); }
}
