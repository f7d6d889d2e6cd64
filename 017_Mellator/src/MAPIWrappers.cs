using System;
using System.Runtime.InteropServices;
using System.Resources;
using System.Reflection;

#pragma warning disable 219, 414

/// <summary>
/// Sequential layout keeps these fields in declaration order to match the native attachment record,
/// so fields must not be reordered, added or removed.
/// </summary>
[StructLayout(LayoutKind.Sequential)]
[ComVisible(false)]
internal class MapiFileDesc {
    public int reserved;				// Reserved; must be 0 
    public int flags;					// Flag. 0 || MAPI_OLE || MAPI_OLE_STATIC 
    public int position;				// Character in message text 
    public string path;						// Full MS-DOS path of attachment file 
    public string name;						// Original file name (optional) 
    public IntPtr type;					// Pointer to MapiFileTagExt (optional)
}

[StructLayout(LayoutKind.Sequential)]
[ComVisible(false)]
internal class MapiRecipDesc {
    /// <summary>
    /// Field order must match the native recipient record; marshalling depends on declaration
    /// order.
    /// </summary>
    public int reserved;				// Reserved; must be 0 
    public int recipClass;				// Recipient class (To, CC, BCC) 
    public string name;						// Recipient name 
    public string address;					// Recipient address (optional) 
    /// <summary>
    /// Must give the byte length of the block at entryID, and be 0 when entryID is zero.
    /// </summary>
    public int eIDSize;					// Size in bytes of EntryID 
    public IntPtr	entryID;		// System-specific recipient reference 
}
