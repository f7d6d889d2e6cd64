using System.Collections;

[System.Runtime.InteropServices.ComVisible(true)]
[System.CLSCompliant(false)]
internal class EntryCollection : ArrayList, IEntryEnumerator
{
public uint Clone(ref IEntryEnumerator enumerator)
{
    return 2147483649u;
}

public uint Next(uint count, ref KeyHandle entry, ref uint fetched)
{
    uint max;
    int val;
    if (count > 1u)
    {
        max = count;
    }
    else
    {
        max = 1u;
    }

    val = (int)max;
    position += val;
    if (position >= Count)
    {
        return 2147500037u;
    }
    else
    {
        entry = ((KeyEntry)this[position]).Key();
        fetched = (uint)val;
        return 0u;
    }
}

public uint Reset()
{
    position = -1;
    return 0u;
}

public uint Skip(uint count)
{
    if (position + (long)count > Count)
    {
        return 2147500037u;
    }
    else
    {
        position += (int)count;
        return 0u;
    }
}

private int position = -1;
public EntryCollection()
{
}

}
