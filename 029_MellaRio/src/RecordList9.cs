/*
 * A list of pivot cache field entries. AddRecord appends each entry to the end, so insertion order
 * is kept.
 */
using System.Collections.Generic;

using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.ConditionalFormatting;
using MellaRio.Core.Spreadsheet.DataValidation;

internal class RecordList9 : List<PivotCacheFieldEntry>
{
    public void AddRecord(PivotCacheFieldEntry entry) => this.Add(entry);
}
