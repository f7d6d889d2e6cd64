// The general helpers (Utilities.cs, the same class under another name) under the names their StringHelper callers use, told apart
// by argument types: nnn/nno/gnl argument checks, nnn/gnl byte-availability test, gnl stream peek and copy, gnm field dump and sector
// count, nnr hex digit value, nnn truncation to int (ValueConverter2); and under the plain names other callers use (CompoundFile2.cs's
// Copy/Pad/CountBlocks are CompoundStorage's CopyStream/AlignStreamLength/CeilingDivide).
using System.IO;

internal partial class StringHelper
{
	internal static bool nnn(long value) { return Utilities.IsOddNumber(value); }

	internal static int nnn(double value) { return Utilities.TruncateToInt(value); }

	internal static void nnn(object value, string paramName) { Utilities.ValidateNotNull(value, paramName); }

	internal static bool nnn(BinaryReader reader, int count) { return Utilities.CanReadBytes(reader, count); }

	internal static int nnr(char value) { return Utilities.HexCharToValue(value); }

	internal static void nno(string value, string paramName) { Utilities.ValidateNotEmpty(value, paramName); }

	internal static void gnl(object value, string paramName) { Utilities.ValidateNotNull(value, paramName); }

	internal static bool gnl(BinaryReader reader, int count) { return Utilities.CanReadBytes(reader, count); }

	internal static byte[] gnl(Stream stream, int count) { return Utilities.PeekBytes(stream, count); }

	internal static void gnl(Stream source, Stream destination) { Utilities.CopyStream(source, destination); }

	internal static string gnm(object target, string name) { return Utilities.ReflectFieldsToString(target, name); }

	internal static int gnm(long value, int divisor) { return Utilities.CeilingDivide(value, divisor); }

	internal static void ValidateNotNull(object value, string paramName) { Utilities.ValidateNotNull(value, paramName); }

	internal static bool HasValue(string value) { return Utilities.IsNonEmptyString(value); }

	internal static bool IsNumeric(string text) { return Utilities.AllDigits(text); }

	internal static bool IsHexDigit(char value) { return Utilities.IsHexDigit(value); }

	internal static bool IsOdd(long value) { return Utilities.IsOddNumber(value); }

	internal static bool CanRead(BinaryReader reader, int count) { return Utilities.CanReadBytes(reader, count); }

	internal static string ToHexString(byte[] data, int offset, int count, bool reverse) { return Utilities.BytesToHexRange(data, offset, count, reverse); }

	internal static byte[] ReadBytes(Stream stream) { return Utilities.ReadAllBytesFromStream(stream); }

	internal static byte[] ReadBytes(Stream stream, int count) { return Utilities.PeekBytes(stream, count); }

	internal static void Copy(Stream source, Stream destination) { Utilities.CopyStream(source, destination); }

	internal static void Pad(Stream stream, int alignment) { Utilities.AlignStreamLength(stream, alignment); }

	internal static void Align(Stream stream, int alignment) { Utilities.AlignStreamLength(stream, alignment); }

	internal static int CountBlocks(long value, int divisor) { return Utilities.CeilingDivide(value, divisor); }
}
