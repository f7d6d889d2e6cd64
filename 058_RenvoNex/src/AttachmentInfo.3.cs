/*
 * Interop struct with the default sequential layout, so field order fixes the native layout; it
 * holds a storage element's name, STGTY kind, size, three FILETIME stamps, mode, lock type and
 * class GUID.
 */
using System;
using System.Runtime.InteropServices;
using RenvoNex.Implementation.Parsing.Outlook;

internal struct AttachmentInfo
{
    /// <summary>
    /// Marshalled as a pointer to a null-terminated UTF-16 string.
    /// </summary>
    [MarshalAs(UnmanagedType.LPWStr)]
    public string Name;
    public STGTY Type;
    public long Size;
    public System.Runtime.InteropServices.FILETIME CreationTime;
    public System.Runtime.InteropServices.FILETIME AccessTime;
    public System.Runtime.InteropServices.FILETIME ModifiedTime;
    public uint Mode;
    public LOCKTYPE LockType;
    public Guid ClassId;
    public uint StateBits;
    public uint Reserved;
}
