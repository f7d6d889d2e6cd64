/*
 * Exposes a first value, a settable priority and a BIFF record type code.
 */
using System;
using MellaRio.Core.Parser.Biff_Records;

[CLSCompliant(false)]
internal interface IPrioritized
{
  int FirstValue { get; }

  int Priority { get; set; }

  TBIFFRecord TypeCode { get; }
}
