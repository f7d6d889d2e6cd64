/*
 * Name is marshalled as a pointer to a null-terminated UTF-16 string, and the three fields keep
 * their declaration order in native memory.
 */
using System;
using System.Runtime.InteropServices;

namespace WelriTec
{
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
    [CLSCompliant(false)]
    internal struct NamedEntry
    {
        [MarshalAs(UnmanagedType.LPWStr)]
        public string Name;

        public uint Size;

        public Weight2 Info;
    }
}
