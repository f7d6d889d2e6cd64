/*
 * Record contract with a settable byte length and stream position and a read-only TBIFFRecord type
 * code.
 */
using System;
using MellaRio.Core.Parser.Biff_Records;

[CLSCompliant(false)]
internal interface BiffRecord3
{
    int Length { get; set; }
    int StreamPosition { get; set; }
    TBIFFRecord TypeCode { get; }
}
