/*
 * Serves as an in-memory COM data object. SetData appends format and medium pairs to one shared
 * FormatEnumerator list, GetData hands back the first pair, and EnumFormatEtc exposes that same
 * list. The other members return failure HRESULTs, which are values with the high bit set.
 */
using System;

using System.Drawing.Imaging;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.ComTypes;
using System.Security.Permissions;

using Spire.CompoundFile.Doc.Net;
using Spire.CompoundFile.Doc.Net.Interfaces;

[Guid("0000010e-0000-0000-C000-000000000046"), ComVisible(true), CLSCompliant(false), ClassInterface(ClassInterfaceType.None)]
internal class DataObject : IDataObject
{
    private FormatEnumerator entries = new FormatEnumerator();
    /// <summary>
    /// The requested format is not matched. When any entry exists, the first one stored overwrites
    /// both arguments, so after two SetData calls this still returns the first pair.
    /// </summary>
    public uint GetData(ref FormatEtc format, ref StorageMedium medium)
    {
        if (this.entries.Count > 0)
        {
            DataEntry entry = (DataEntry) this.entries[0];
            format = entry.Format();
            medium = entry.Medium();
            return 0u;
        }
        return 2147745892u;
    }

    public uint GetDataHere(ref FormatEtc format, ref StorageMedium medium)
    {
        return 2147483649u;
    }

    public uint QueryGetData(ref FormatEtc format)
    {
        return 2147483649u;
    }

    public uint GetCanonicalFormatEtc(ref FormatEtc formatIn, ref FormatEtc formatOut)
    {
        return 2147483649u;
    }

    /// <summary>
    /// The stored copy takes its own AddRef on Handle, treating it as a COM pointer, and keeps no
    /// UnkForRelease. When release is above zero, the caller's references are released here. For
    /// release 1 the count goes +1 then −1, leaving the entry with the caller's reference.
    /// </summary>
    public uint SetData(ref FormatEtc format, ref StorageMedium medium, int release)
    {
        FormatEtc storedFormat = format;
        StorageMedium storedMedium = medium;
        if (storedMedium.Handle != System.IntPtr.Zero)
        {
            Marshal.AddRef(storedMedium.Handle);
        }
        storedMedium.UnkForRelease = System.IntPtr.Zero;
        if (release > 0)
        {
            if (System.IntPtr.Zero != medium.Handle)
            {
                Marshal.Release(medium.Handle);
            }
            if (medium.UnkForRelease != System.IntPtr.Zero)
            {
                Marshal.Release(medium.UnkForRelease);
            }
        }
        this.entries.Add(new DataEntry(Spire.CompoundFile.Doc.Native.DATADIR.DATADIR_SET, storedMedium, storedFormat));
        return 0u;
    }

    /// <summary>
    /// Hands out the shared list itself, so its read position is common to every caller and to
    /// later SetData additions; direction is not consulted.
    /// </summary>
    public uint EnumFormatEtc(uint direction, ref IFormatEnumerator enumerator)
    {
        enumerator = this.entries;
        return 0u;
    }

    public uint DAdvise(ref FormatEtc format, uint advise, nint sink, ref uint connection)
    {
        return 2147745795u;
    }

    public uint DUnadvise(uint connection)
    {
        return 2147745795u;
    }

    public uint EnumDAdvise(ref nint enumerator)
    {
        return 2147745795u;
    }
}
