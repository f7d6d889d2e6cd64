/*
 * A plain value struct of three COM FILETIMEs, two Guids and two uints, laid out one after another
 * in declaration order; each FILETIME keeps a 64-bit time as two 32-bit halves.
 */
using System;
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.ComTypes;
using FILETIME = System.Runtime.InteropServices.ComTypes.FILETIME;

namespace WelriTec
{
    [CLSCompliant(false)]
    internal struct StorageEntryInfo
    {
        public FILETIME CreationTime;

        public Guid Id;

        public FILETIME AccessTime;

        public uint Flags;

        public Guid ClassId;

        public uint Mode;

        public FILETIME ModifiedTime;
    }
}
