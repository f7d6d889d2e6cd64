using System;
using MellaRio.Core.Parser.Biff_Records;

[CLSCompliant(false)]
internal interface IPrioritized
{
  int Order { get; }

  int Priority { get; set; }

  TBIFFRecord TypeCode { get; }
}
