/*
 * Declares platform-invoke entry points for user32's SendMessage and a flat table of named
 * constants. The three overloads differ only in the last argument: a plain int, or a
 * NativeTextMetric or WindowsLogFont passed by reference so the receiver can read or fill the
 * structure in place. The constants are grouped by type. Several names ending in Second or Third
 * repeat values declared earlier, so either name gives the same number.
 */
using System.Runtime.InteropServices;

internal class NativeMethods2
{
    /// <summary>
    /// HandleRef keeps the owning object alive until the call returns. CharSet.Auto selects the
    /// Unicode export on current Windows. A missing DLL or entry point surfaces as an exception at
    /// the first call.
    /// </summary>
    [DllImport("user32.dll", CharSet = CharSet.Auto)]
    internal static extern int SendMessage(HandleRef A_0, int A_1, int A_2, int A_3);

    /// <summary>
    /// ref marshals the structure's address, so changes the receiver makes are seen in the caller's
    /// variable after the call.
    /// </summary>
    [DllImport("user32.dll", CharSet = CharSet.Auto)]
    internal static extern int SendMessage(HandleRef A_0, int A_1, int A_2, ref NativeTextMetric A_3);

    [DllImport("user32.dll", CharSet = CharSet.Auto)]
    internal static extern int SendMessage(HandleRef A_0, int A_1, int A_2, ref WindowsLogFont A_3);

    /// <summary>
    /// Because these are const, their values are compiled into every caller; changing one means
    /// rebuilding those callers.
    /// </summary>
    public const int ConstInt1081 = 1081;

    public const int ConstInt1024 = 1024;

    public const int ConstInt1082 = 1082;

    public const int ConstInt1092 = 1092;

    public const int ConstInt1073 = 1073;

    public const int ConstInt1085 = 1085;

    public const int ConstInt1095 = 1095;

    public const int ConstInt1226 = 1226;

    public const int ConstInt11 = 11;

    public const int ConstInt1 = 1;

    public const int ConstInt1Second = 1;

    public const int ConstInt2 = 2;

    public const int ConstInt4 = 4;

    public const int ConstInt32 = 32;

    /// <summary>
    /// These are single-bit uint values from 1 through 32 and from 2^27 up to 2^31; as distinct
    /// bits, any of them can be OR-ed together without overlap.
    /// </summary>
    public const uint ConstUInt1 = 1U;

    public const uint ConstUInt2 = 2U;

    public const uint ConstUInt4 = 4U;

    public const uint ConstUInt8 = 8U;

    public const uint ConstUInt16 = 16U;

    public const uint ConstUInt32 = 32U;

    public const uint ConstUInt2147483648 = 2147483648U;

    public const uint ConstUInt1073741824 = 1073741824U;

    public const uint ConstUInt536870912 = 536870912U;

    public const uint ConstUInt268435456 = 268435456U;

    public const uint ConstUInt134217728 = 134217728U;

    /// <summary>
    /// 196608 equals 65536 plus 131072, the two values declared further down, so it sets both of
    /// those bits.
    /// </summary>
    public const uint ConstUInt196608 = 196608U;

    public const uint ConstUInt196608Second = 196608U;

    public const uint ConstUInt1Second = 1U;

    public const uint ConstUInt2Second = 2U;

    public const uint ConstUInt4Second = 4U;

    public const uint ConstUInt8Second = 8U;

    public const uint ConstUInt16Second = 16U;

    public const uint ConstUInt32Second = 32U;

    public const uint ConstUInt1073741824Second = 1073741824U;

    public const uint ConstUInt65536 = 65536U;

    public const uint ConstUInt131072 = 131072U;

    /// <summary>
    /// Consecutive byte values 0 through 10.
    /// </summary>
    public const byte ConstByte0 = 0;

    public const byte ConstByte1 = 1;

    public const byte ConstByte2 = 2;

    public const byte ConstByte3 = 3;

    public const byte ConstByte4 = 4;

    public const byte ConstByte5 = 5;

    public const byte ConstByte6 = 6;

    public const byte ConstByte7 = 7;

    public const byte ConstByte8 = 8;

    public const byte ConstByte9 = 9;

    public const byte ConstByte10 = 10;

    /// <summary>
    /// Single-bit int values from 64 up to 2^26, declared partly out of order.
    /// </summary>
    public const int ConstInt64 = 64;

    public const int ConstInt128 = 128;

    public const int ConstInt256 = 256;

    public const int ConstInt512 = 512;

    public const int ConstInt1024Second = 1024;

    public const int ConstInt2048 = 2048;

    public const int ConstInt4096 = 4096;

    public const int ConstInt8192 = 8192;

    public const int ConstInt16384 = 16384;

    public const int ConstInt67108864 = 67108864;

    public const int ConstInt33554432 = 33554432;

    public const int ConstInt8388608 = 8388608;

    public const int ConstInt4194304 = 4194304;

    public const int ConstInt2097152 = 2097152;

    public const int ConstInt1048576 = 1048576;

    public const int ConstInt524288 = 524288;

    public const int ConstInt262144 = 262144;

    public const int ConstInt32768 = 32768;

    /// <summary>
    /// Short values in steps of 100 from 0 to 900, followed by repeats of 200, 400, 600, 800 and
    /// 900.
    /// </summary>
    public const short ConstShort0 = 0;

    public const short ConstShort100 = 100;

    public const short ConstShort200 = 200;

    public const short ConstShort300 = 300;

    public const short ConstShort400 = 400;

    public const short ConstShort500 = 500;

    public const short ConstShort600 = 600;

    public const short ConstShort700 = 700;

    public const short ConstShort800 = 800;

    public const short ConstShort900 = 900;

    public const short ConstShort200Second = 200;

    public const short ConstShort400Second = 400;

    public const short ConstShort600Second = 600;

    public const short ConstShort800Second = 800;

    public const short ConstShort900Second = 900;

    /// <summary>
    /// A third copy of the uint bit values 1 through 32 and 2^31.
    /// </summary>
    public const uint ConstUInt1Third = 1U;

    public const uint ConstUInt2Third = 2U;

    public const uint ConstUInt4Third = 4U;

    public const uint ConstUInt8Third = 8U;

    public const uint ConstUInt16Third = 16U;

    public const uint ConstUInt32Third = 32U;

    public const uint ConstUInt2147483648Second = 2147483648U;

    /// <summary>
    /// Small ushort values; ConstUShort1 and ConstUShort1Second are both 1.
    /// </summary>
    public const ushort ConstUShort1 = 1;

    public const ushort ConstUShort1Second = 1;

    public const ushort ConstUShort2 = 2;

    public const ushort ConstUShort3 = 3;

    public const ushort ConstUShort4 = 4;
}
