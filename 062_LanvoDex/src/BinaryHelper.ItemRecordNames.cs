// The record field helpers of BinaryHelper (015) under the names 024 ItemRecord calls them by (as BinaryHelper.RecordNames.cs does for the
// hy../hn.. names: the writer overloads share the first name, the next ones read 32-bit and 16-bit values): ddd reads the 16-bit record
// length, ddb reads the one-byte tag and writes the length (16-bit, from int) and the tag (one byte, from short); the record is 3 bytes of
// header (ItemRecord.RecordLength).
using System.IO;

internal partial class BinaryHelper
{
    public static int ddd(BinaryReader reader) { return ReadUInt16Value(reader); }
    public static short ddb(BinaryReader reader) { return ReadByteAsShort(reader); }
    public static void ddb(BinaryWriter writer, int value) { WriteInt16FromInt(writer, value); }
    public static void ddb(BinaryWriter writer, short value) { WriteByteFromShort(writer, value); }
}
