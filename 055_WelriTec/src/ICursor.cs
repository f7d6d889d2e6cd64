/*
 * COM enumerator over StorageStat items: Fetch reads a batch, Skip advances, Reset rewinds, and
 * Clone returns a separate cursor.
 */
using System;
using System.Runtime.InteropServices;

[Guid("0000013B-0000-0000-C000-000000000046"), CLSCompliant(false)]
internal interface ICursor
{
    void Fetch(UInt32 count, out StorageStat item, out UInt32 fetched);
    void Skip(UInt32 count);
    void Reset();
    void Clone(out ICursor copy);
}
