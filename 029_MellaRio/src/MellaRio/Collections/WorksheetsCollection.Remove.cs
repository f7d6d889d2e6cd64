// Written from its callers: a worksheet taken out of the workbook (XlsWorksheet.Remove, which
// the sheet group XlsWorksheetCollection calls on each of its sheets). The sheets after it move up one place
// (Index), its tab leaves the workbook's tab sheets (Objects), the names local to it go and those of the sheets
// after it follow their sheet (the NAME record's 1-based itab), and the active sheet, when it was the one removed,
// becomes the sheet now at its place (or the last one).
using System;
using System.Collections.Generic;
using MellaRio.Core;
using MellaRio.Core.Spreadsheet;

namespace MellaRio.Collections
{
    public partial class WorksheetsCollection
    {
        internal void Remove(XlsWorksheet sheet)
        {
            Worksheet removed = (Worksheet)sheet;
            int index = sheets.IndexOf(removed);
            if (index < 0)
            {
                return;
            }
            sheets.RemoveAt(index);
            for (int i = index; i < sheets.Count; i++)
            {
                sheets[i].Index = i;
            }
            workbook.Objects.Remove(removed);
            RemoveSheetNames(index);
            if (workbook.ActiveSheet == removed && sheets.Count > 0)
            {
                workbook.SetActiveWorksheet(sheets[Math.Min(index, sheets.Count - 1)]);
            }
        }

        private void RemoveSheetNames(int index)
        {
            NameRangeCollection2 names = workbook.InnerNamesColection;
            List<int> local = new List<int>();
            for (int i = 0; i < names.Count; i++)
            {
                global::NameRecord record = ((XlsName)names.GetByIndex(i)).Record;
                if (record.DataLength == index + 1)
                {
                    local.Add(i);
                }
                else if (record.DataLength > index + 1)
                {
                    record.DataLength--;
                }
            }
            if (local.Count > 0)
            {
                names.RemoveAtIndexes(local.ToArray());
            }
        }
    }
}
