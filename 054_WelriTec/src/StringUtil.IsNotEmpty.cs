// The general helpers (Utilities.cs, the same class under another name) under the names their StringUtil callers use, told apart by
// argument types (ZZZ.cs HexConverter is the twin of ByteReader2, whose calls name the same helpers).
using System.IO;

internal partial class StringUtil
{
    internal static bool __n5feceb66ffc86f38d952786c(BinaryReader reader, int count) { return Utilities.CanReadBytes(reader, count); }

    internal static string __n5feceb66ffc86f38d952786c(byte[] data, int offset, int count, bool reverse) { return Utilities.BytesToHexRange(data, offset, count, reverse); }

    internal static bool __n5feceb66ffc86f38d952786c(char value) { return Utilities.IsHexDigit(value); }

    internal static bool __n4fc82b26aecb47d2868c4efb(string value) { return Utilities.IsNonEmptyString(value); }

    internal static bool __nef2d127de37b942baad06145(string text) { return Utilities.AllDigits(text); }

    internal static bool IsNotEmpty(string value) { return Utilities.IsNonEmptyString(value); }

    internal static bool HasText(string value) { return Utilities.IsNonEmptyString(value); }

    internal static bool HasValue(string value) { return Utilities.IsNonEmptyString(value); }

    internal static bool CanRead(BinaryReader reader, int count) { return Utilities.CanReadBytes(reader, count); }

    internal static void CopyStream(Stream source, Stream destination) { Utilities.CopyStream(source, destination); }
}
