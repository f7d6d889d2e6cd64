// The part is written for .NET 6+; built here for net48 (Mono), these give it the two .NET Core overloads it calls.
using System.IO;

namespace OfficePreView
{
    internal static class BitConverter
    {
        public static int ToInt32(byte[] value) => System.BitConverter.ToInt32(value, 0);

        public static byte[] GetBytes(int value) => System.BitConverter.GetBytes(value);
    }

    internal static class StreamExtensions
    {
        public static void Write(this Stream stream, byte[] buffer) => stream.Write(buffer, 0, buffer.Length);
    }
}
