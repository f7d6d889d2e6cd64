/*
 * Holds constant values and three P/Invoke overloads of the user32 SendMessage function. The
 * overloads differ only in the type of the last argument, so the same native entry point can take
 * either a plain integer or a structure passed by reference.
 */
using System;
using System.Runtime.InteropServices;

internal class NativeMethods
{
    /// <summary>
    /// IntConstant01 (1081) is the base for IntConstant03 to IntConstant07 below, so changing it
    /// shifts all five.
    /// </summary>
    public const int IntConstant01 = 1081;
    public const int IntConstant02 = 0x0400;
    public const int IntConstant03 = IntConstant01 + 1;
    /// <summary>
    /// Chains through IntConstant03, so its value is 1081 + 1 + 10 = 1092.
    /// </summary>
    public const int IntConstant04 = IntConstant03 + 0xa;
    public const int IntConstant05 = IntConstant01 - 8;
    public const int IntConstant06 = IntConstant01 + 4;
    public const int IntConstant07 = IntConstant01 + 0xe;
    public const int IntConstant08 = 0x04ca;
    public const int IntConstant09 = 0x000b;
    public const int IntConstant10 = 0x0001;
    /// <summary>
    /// Same value as IntConstant10, so the two cannot be told apart when compared by value.
    /// </summary>
    public const int IntConstant11 = 0x0001;
    public const int IntConstant12 = 2;
    public const int IntConstant13 = 4;
    public const int IntConstant14 = 0x0020;
    /// <summary>
    /// UIntConstant01 to UIntConstant06 are single bits from 1 to 0x20, and UIntConstant07 to
    /// UIntConstant11 are single high bits from 0x80000000 down to 0x08000000.
    /// </summary>
    public const UInt32 UIntConstant01 = 1;
    public const UInt32 UIntConstant02 = 2;
    public const UInt32 UIntConstant03 = 4;
    public const UInt32 UIntConstant04 = 8;
    public const UInt32 UIntConstant05 = 0x10;
    public const UInt32 UIntConstant06 = 0x20;
    public const UInt32 UIntConstant07 = 0x80000000;
    public const UInt32 UIntConstant08 = 0x40000000;
    public const UInt32 UIntConstant09 = 0x20000000;
    public const UInt32 UIntConstant10 = 0x10000000;
    public const UInt32 UIntConstant11 = 0x08000000;
    public const UInt32 UIntConstant12 = 0x00030000;
    /// <summary>
    /// Equal to UIntConstant12, because 0x30000 and 0x00030000 are the same number.
    /// </summary>
    public const UInt32 UIntConstant13 = 0x30000;
    public const UInt32 UIntConstant14 = 0x00000001;
    public const UInt32 UIntConstant15 = 0x00000002;
    public const UInt32 UIntConstant16 = 0x00000004;
    public const UInt32 UIntConstant17 = 0x00000008;
    public const UInt32 UIntConstant18 = 0x00000010;
    public const UInt32 UIntConstant19 = 0x00000020;
    /// <summary>
    /// Sets the same single bit as UIntConstant08.
    /// </summary>
    public const UInt32 UIntConstant20 = 0x40000000;
    public const UInt32 UIntConstant21 = 0x10000;
    public const UInt32 UIntConstant22 = 0x20000;
    /// <summary>
    /// ByteConstant01 to ByteConstant11 run consecutively from 0 to 10.
    /// </summary>
    public const byte ByteConstant01 = 0;
    public const byte ByteConstant02 = 1;
    public const byte ByteConstant03 = 2;
    public const byte ByteConstant04 = 3;
    public const byte ByteConstant05 = 4;
    public const byte ByteConstant06 = 5;
    public const byte ByteConstant07 = 6;
    public const byte ByteConstant08 = 7;
    public const byte ByteConstant09 = 8;
    public const byte ByteConstant10 = 9;
    public const byte ByteConstant11 = 10;
    /// <summary>
    /// IntConstant15 to IntConstant32 are each a distinct single power of two, so they can be
    /// combined with bitwise OR and tested with AND without overlapping.
    /// </summary>
    public const int IntConstant15 = 64;
    public const int IntConstant16 = 128;
    public const int IntConstant17 = 256;
    public const int IntConstant18 = 512;
    public const int IntConstant19 = 1024;
    public const int IntConstant20 = 2048;
    public const int IntConstant21 = 4096;
    public const int IntConstant22 = 8192;
    public const int IntConstant23 = 16384;
    public const int IntConstant24 = 67108864;
    public const int IntConstant25 = 33554432;
    public const int IntConstant26 = 8388608;
    public const int IntConstant27 = 0x00400000;
    public const int IntConstant28 = 2097152;
    public const int IntConstant29 = 1048576;
    public const int IntConstant30 = 524288;
    public const int IntConstant31 = 262144;
    public const int IntConstant32 = 32768;
    /// <summary>
    /// ShortConstant01 to ShortConstant10 step by 100 from 0 to 900, and ShortConstant11 to
    /// ShortConstant15 repeat 200, 400, 600, 800 and 900.
    /// </summary>
    public const Int16 ShortConstant01 = 0;
    public const Int16 ShortConstant02 = 100;
    public const Int16 ShortConstant03 = 200;
    public const Int16 ShortConstant04 = 300;
    public const Int16 ShortConstant05 = 400;
    public const Int16 ShortConstant06 = 500;
    public const Int16 ShortConstant07 = 600;
    public const Int16 ShortConstant08 = 700;
    public const Int16 ShortConstant09 = 800;
    public const Int16 ShortConstant10 = 900;
    public const Int16 ShortConstant11 = 200;
    public const Int16 ShortConstant12 = 400;
    public const Int16 ShortConstant13 = 600;
    public const Int16 ShortConstant14 = 800;
    public const Int16 ShortConstant15 = 900;
    /// <summary>
    /// UIntConstant23 to UIntConstant28 hold the same bits as UIntConstant01 to UIntConstant06, and
    /// UIntConstant29 sets only the top bit, like UIntConstant07.
    /// </summary>
    public const UInt32 UIntConstant23 = 1;
    public const UInt32 UIntConstant24 = 2;
    public const UInt32 UIntConstant25 = 4;
    public const UInt32 UIntConstant26 = 8;
    public const UInt32 UIntConstant27 = 16;
    public const UInt32 UIntConstant28 = 32;
    public const UInt32 UIntConstant29 = 0x80000000;
    /// <summary>
    /// UShortConstant01 and UShortConstant02 are both 1, and the rest continue with 2, 3 and 4.
    /// </summary>
    public const ushort UShortConstant01 = 1;
    public const ushort UShortConstant02 = 1;
    public const ushort UShortConstant03 = 2;
    public const ushort UShortConstant04 = 3;
    public const ushort UShortConstant05 = 4;

    /// <summary>
    /// CharSet.Auto lets the runtime bind the ANSI or Unicode form of SendMessage. HandleRef keeps
    /// the handle's managed owner alive until the call returns, and the returned int is the native
    /// result, whose meaning depends on msg.
    /// </summary>
    [DllImport("user32.dll", EntryPoint = "SendMessage", CharSet = CharSet.Auto)]
    internal static extern int SendMessage(HandleRef hWnd, int msg, int wParam, int lParam);

    /// <summary>
    /// The ref argument passes the structure's address, so the native side can read and fill its
    /// fields and the caller sees them after return. This only works if the structure's layout
    /// matches what the message expects.
    /// </summary>
    [DllImport("user32.dll", EntryPoint = "SendMessage", CharSet = CharSet.Auto)]
    internal static extern int SendMessage(HandleRef hWnd, int msg, int wParam, ref ListItemData lParam);

    /// <summary>
    /// Same by-reference marshalling as the previous overload, applied to NativeFileInfo.
    /// </summary>
    [DllImport("user32.dll", EntryPoint = "SendMessage", CharSet = CharSet.Auto)]
    internal static extern int SendMessage(HandleRef hWnd, int msg, int wParam, ref NativeFileInfo lParam);
}
