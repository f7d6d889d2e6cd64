/*
 * COM-tagged enumerator shape: Next returns one FileTimes item and the fetched count as uints, and
 * Skip, Reset and Clone follow the usual enumerator pattern.
 */
using System;
using System.Runtime.InteropServices;

[CLSCompliant(false)]
[Guid("0000013b-0000-0000-c000-000000000046")]
internal interface IOleStorage
{
    void Next(uint count, out FileTimes item, out uint fetched);
    void Skip(uint count);
    void Reset();
    void Clone(out IOleStorage clone);
}
