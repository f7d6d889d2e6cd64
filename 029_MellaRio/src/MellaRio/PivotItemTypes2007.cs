// Written from its callers (PivotTableReader, PivotTableWriter, PivotTableXmlWriter): the .xlsx names of pivot item
// types (ECMA-376 Part 1, 18.18.43 ST_ItemType), parsed and written by name.
namespace MellaRio
{
    /// <summary>
    /// Pivot item types under their file names. The values are PivotItemType's, to and from which the callers cast;
    /// "default" stands as defaults (the reader adds the "s").
    /// </summary>
    public enum XLSXPivotItemType
    {
        avg = 0,
        blank = 1,
        count = 2,
        countA = 3,
        data = 4,
        defaults = 5,
        grand = 6,
        max = 7,
        min = 8,
        product = 9,
        stdDev = 10,
        stdDevP = 11,
        sum = 12,
        var = 13,
        varP = 14
    }

    /// <summary>
    /// Subtotal item types under their file names. The values are the SubtotalTypes flags the callers cast from (the
    /// subtotal bits of the MS-XLS Sxvd record: fSum 0x2, fCounta 0x4, ... fVariancep 0x800).
    /// </summary>
    [System.Flags]
    public enum PivotSubtotalItems2007
    {
        sum = 0x2,
        countA = 0x4,
        avg = 0x8,
        max = 0x10,
        min = 0x20,
        product = 0x40,
        count = 0x80,
        stdDev = 0x100,
        stdDevP = 0x200,
        var = 0x400,
        varP = 0x800
    }
}
