// Enum held by no folder: the subtotals of a pivot field, as bit flags. Written from its callers: the values
// are the file's flags (the BIFF view-field record's subtotal bits, cast by PivotViewFieldsRecord, and the xlsx
// names in PivotSubtotalTypes2007, which the reader casts: sum 0x2, countNums 0x4 = Counta, average 0x8, ...);
// Default is the automatic subtotal (bit 0x1, nothing written), None no subtotal at all.
using System;

namespace MellaRio
{
    [Flags]
    public enum SubtotalTypes
    {
        None = 0,
        Default = 0x1,
        Sum = 0x2,
        Counta = 0x4,
        Average = 0x8,
        Max = 0x10,
        Min = 0x20,
        Product = 0x40,
        Count = 0x80,
        Stdev = 0x100,
        Stdevp = 0x200,
        Var = 0x400,
        Varp = 0x800
    }
}
