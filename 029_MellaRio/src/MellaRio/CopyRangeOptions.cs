// Written from its callers (XlsRange.CheckRange/.BindNameEvents/.MoveTo, MultiSheetRange, WorksheetTable.SetIndex): what a range copy or
// move carries besides the values. A flag set of the object model; no file stores it, so the values are fresh.
using System;

namespace MellaRio
{
    [Flags]
    public enum CopyRangeOptions
    {
        None = 0,
        UpdateFormulas = 1,
        UpdateMerges = 2,
        CopyStyles = 4,
        UpdateReferences = 8,
        All = UpdateFormulas | UpdateMerges | CopyStyles | UpdateReferences
    }
}
