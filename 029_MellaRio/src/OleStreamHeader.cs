/*
 * Sequentially laid-out native record: two ushort fields, then a uint, then pszVal marshaled as a
 * pointer to a null-terminated UTF-16 string.
 */
using System.Runtime.InteropServices;

[StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential)]
internal struct OleStreamHeader
{
    ushort vt;
    ushort wReserved1;
    uint wReserved2;
    [MarshalAs(UnmanagedType.LPWStr)]
    string pszVal;
}
