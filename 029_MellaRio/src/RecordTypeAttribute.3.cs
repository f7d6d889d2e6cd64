/*
 * Tags a record class with the TBIFFRecord type it handles; because AllowMultiple is set, one
 * class can carry several types.
 */
using System;
using Spire.License;
using MellaRio.Core.Parser.Biff_Records;

[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
internal sealed class RecordTypeAttribute : Attribute
{
    private TBIFFRecord recordType;
    public TBIFFRecord RecordType
    {
        get { return recordType; }
    }
    /// <summary>
    /// Private, so the attribute cannot be applied without a type.
    /// </summary>
    private RecordTypeAttribute()
    {
    }
    public RecordTypeAttribute(TBIFFRecord type)
    {
        recordType = type;
    }
}
