/*
 * Stores DataEntry items in an ArrayList and walks their formats with a cursor that starts at -1,
 * before the first item; Reset puts the cursor back there.
 */
using System;

using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

using Spire.CompoundFile.Doc.Net;
using Spire.CompoundFile.Doc.Net.Interfaces;

[ComVisible(true), CLSCompliant(false)]
internal class FormatEnumerator : System.Collections.ArrayList, IFormatEnumerator
{
    public uint Clone(ref IFormatEnumerator clone)
    {
        return 2147483649u;
    }

    /// <summary>
    /// Returns at most one format per call: a count of 5 gives num 1 and a count of 0 gives num 0,
    /// so from -1 a zero count stays out of range and fails. The cursor moves even when the result
    /// is out of range.
    /// </summary>
    public uint Next(uint count, ref FormatEtc format, ref uint fetched)
    {
        int num;
        if (count > 1u)
        {
            num = 1;
        }
        else
        {
            num = (int) count;
        }
        this.position += num;
        if ((this.position >= 0 && this.position < this.Count))
        {
            format = ((DataEntry) this[this.position]).Format();
            fetched = (uint) num;
            return 0u;
        }
        return 2147500037u;
    }

    private int position = -1;
    public uint Reset()
    {
        this.position = -1;
        return 0u;
    }

    public uint Skip(uint count)
    {
        if (this.position + (long)(ulong)count > this.Count)
        {
            return 2147500037u;
        }
        this.position += (int) count;
        return 0u;
    }
}
