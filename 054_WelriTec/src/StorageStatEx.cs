/*
 * Holds three FILETIME stamps, class and lock Guids, a mode and flags; unlike StorageStat, it
 * carries no name, type or size.
 */
using System;

using System.Runtime.InteropServices;
using System.Runtime.InteropServices.ComTypes;

using Spire.CompoundFile.Doc.Net;
using Spire.CompoundFile.Doc.Net.Interfaces;

[CLSCompliant(false)]
internal struct StorageStatEx
{
    public System.Runtime.InteropServices.ComTypes.FILETIME CreationTime;
    public System.Guid ClassId;
    public System.Runtime.InteropServices.ComTypes.FILETIME AccessTime;
    public uint Mode;
    public System.Guid LockId;
    public uint Flags;
    public System.Runtime.InteropServices.ComTypes.FILETIME ModifiedTime;
}
