// The record field helpers of BinaryHelper (015) under the names the record classes call them by.
// Unsigned 16-bit values travel as int and unsigned 32-bit values as long (as ReadUInt16Value and
// ReadUInt32AsLong return them), bytes as short; each write forwards to the writer of that width.
using System.IO;

internal partial class BinaryHelper
{
    public static int ReadUInt16(BinaryReader reader) { return ReadUInt16Value(reader); }
    public static int hyo(BinaryReader reader) { return ReadUInt16Value(reader); }
    public static long ReadUInt32(BinaryReader reader) { return ReadUInt32AsLong(reader); }
    public static long hyn(BinaryReader reader) { return ReadUInt32AsLong(reader); }
    public static int hne(BinaryReader reader) { return ReadUInt16Value(reader); }
    public static long hnd(BinaryReader reader) { return ReadUInt32AsLong(reader); }
    public static short ReadUInt8(BinaryReader reader) { return ReadByteAsShort(reader); }

    public static void Write(BinaryWriter writer, int value) { WriteInt16FromInt(writer, value); }
    public static void Write(BinaryWriter writer, long value) { WriteInt32FromLong(writer, value); }
    public static void Write(BinaryWriter writer, short value) { WriteByteFromShort(writer, value); }
    public static void hym(BinaryWriter writer, int value) { WriteInt16FromInt(writer, value); }
    public static void hym(BinaryWriter writer, long value) { WriteInt32FromLong(writer, value); }
    public static void hym(BinaryWriter writer, short value) { WriteByteFromShort(writer, value); }
    public static void hnc(BinaryWriter writer, int value) { WriteInt16FromInt(writer, value); }
    public static void hnc(BinaryWriter writer, long value) { WriteInt32FromLong(writer, value); }
    public static void hnc(BinaryWriter writer, short value) { WriteByteFromShort(writer, value); }
}
