// Class held by no folder: the public cell range (what Worksheet.Range[...] and the ranges' own members return;
// XlsRange casts itself to it), over the internal XlsRange. Written from its callers: the constructors
// ExcelObjectFactory calls (note XlsRange takes the column before the row).
using System.Collections.Generic;
using MellaRio.Core.Parser.Biff_Records;
using MellaRio.Core.Spreadsheet;

namespace MellaRio
{
    public class CellRange : XlsRange
    {
        internal CellRange(IApplicationContext application, object worksheet)
            : base(application, worksheet)
        {
        }

        internal CellRange(IApplicationContext application, object worksheet, int row, int column)
            : base(application, worksheet, column, row)
        {
        }

        internal CellRange(IApplicationContext application, object worksheet, int row1, int column1, int row2, int column2)
            : base(application, worksheet, column1, row1, column2, row2)
        {
        }

        internal CellRange(IApplicationContext application, object worksheet, BiffRecordRaw record, bool shared)
            : base(application, worksheet, record, shared)
        {
        }

        internal CellRange(IApplicationContext application, object worksheet, BiffRecordRaw[] records, ref int index)
            : base(application, worksheet, records, ref index)
        {
        }

        internal CellRange(IApplicationContext application, object worksheet, BiffRecordRaw[] records, ref int index, bool shared)
            : base(application, worksheet, records, ref index, shared)
        {
        }

        internal CellRange(IApplicationContext application, object worksheet, List<BiffRecordRaw> records, ref int index, bool shared)
            : base(application, worksheet, records, ref index, shared)
        {
        }
    }
}
