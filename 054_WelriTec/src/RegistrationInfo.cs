/*
 * Groups an unsigned id, flag bits and a native handle.
 */
using System;


using Spire.CompoundFile.Doc.Net;
using Spire.CompoundFile.Doc.Net.Interfaces;

[CLSCompliant(false)]
internal struct RegistrationInfo
{
    public uint Id;
    public uint Flags;
    public nint Handle;
}
