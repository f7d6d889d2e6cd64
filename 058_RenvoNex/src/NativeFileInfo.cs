/*
 * A struct for interop that holds a file's name, size, times and identifying fields; as a C#
 * struct it uses sequential layout, so the field order shown is the memory order.
 */
using System.Runtime.InteropServices;

internal struct NativeFileInfo
{
    /// <summary>
    /// Marshaled as a pointer to a null-terminated UTF-16 string.
    /// </summary>
    [MarshalAs(UnmanagedType.LPWStr)]
    public string FileName;
    public PriorityLevel2 Owner;
    public long Size;
    public System.Runtime.InteropServices.FILETIME CreatedTime;
    public System.Runtime.InteropServices.FILETIME AccessedTime;
    public System.Runtime.InteropServices.FILETIME WrittenTime;
    public uint Attributes;
    public FormatFlags Kind;
    public System.Guid Identifier;
    public uint Flags;
    public uint Version;
}
