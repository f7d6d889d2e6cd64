/*
 * Lists every TBIFFRecord type a class handles in one array; a class may carry only one of these,
 * and it keeps the array reference it receives.
 */
using System;
using MellaRio.Core.Parser.Biff_Records;

[AttributeUsage(AttributeTargets.Class, AllowMultiple = false)]
[CLSCompliant(false)]
internal sealed class RecordTypesAttribute : Attribute
{
    private TBIFFRecord[] recordTypes;
    public TBIFFRecord[] RecordTypes
    {
        get { return recordTypes; }
    }
    private RecordTypesAttribute()
    {
    }
    public RecordTypesAttribute(params TBIFFRecord[] A_0)
    {
        recordTypes = A_0;
    }
}
