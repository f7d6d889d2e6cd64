using System;


using System.Runtime.InteropServices;

[System.Runtime.InteropServices.ClassInterface(System.Runtime.InteropServices.ClassInterfaceType.None)]
[System.Runtime.InteropServices.Guid("0000010e-0000-0000-C000-000000000046")]
[System.CLSCompliant(false)]
[System.Runtime.InteropServices.ComVisible(true)]
internal class EntryRegistry : RegistryBase
{
private EntryCollection entries = new EntryCollection();
public uint GetData(ref KeyHandle format, ref ContextHandles medium)
{
    if (entries.Count > 0)
    {
        KeyEntry entry = (KeyEntry)entries[0];
        format = entry.Key();
        medium = entry.Handles();
        return 0u;
    }
    else
    {
        return 2147745892u;
    }
}

public uint Import(ref KeyHandle format, ref ContextHandles medium)
{
    return 2147483649u;
}

public uint QueryGetData(ref KeyHandle format)
{
    return 2147483649u;
}

public uint GetCanonicalFormat(ref KeyHandle format, ref KeyHandle canonical)
{
    return 2147483649u;
}

public uint SetData(ref KeyHandle format, ref ContextHandles medium, int release)
{
    KeyHandle key = format;
    ContextHandles handles = medium;
    if (IntPtr.Zero != handles.aaqv)
    {
        Marshal.AddRef(handles.aaqv);
    }

    handles.aaqw = IntPtr.Zero;
    if (release > 0)
    {
        if (IntPtr.Zero != medium.aaqv)
        {
            Marshal.Release(medium.aaqv);
        }

        if (IntPtr.Zero != medium.aaqw)
        {
            Marshal.Release(medium.aaqw);
        }
    }

    entries.Add(new KeyEntry(EntryKind.Set, handles, key));
    return 0u;
}

public uint EnumFormat(uint direction, ref IEntryEnumerator enumerator)
{
    enumerator = entries;
    return 0u;
}

public uint Advise(ref KeyHandle format, uint flags, IntPtr sink, ref uint connection)
{
    return 2147745795u;
}

public uint Unadvise(uint connection)
{
    return 2147745795u;
}

public uint EnumAdvise(ref IntPtr enumerator)
{
    return 2147745795u;
}

public EntryRegistry()
{
}

}
