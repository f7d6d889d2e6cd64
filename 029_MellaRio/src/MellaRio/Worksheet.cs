// Class held by no folder: the public worksheet the programs use, over the internal XlsWorksheet.
// Written: the two constructors ExcelObjectFactory calls (a new sheet, or a sheet read from a BIFF
// stream); Range[...], InsertDataTable and AllocatedRange come from XlsWorksheet; ToImage draws through the
// sheet renderer; Charts is the sheet's WorksheetChartsCollection.
using System.Collections.Generic;
using System.Drawing;
using MellaRio.Core;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Security;

namespace MellaRio
{
    public class Worksheet : XlsWorksheet
    {
        internal Worksheet(IApplicationContext application, object parent)
            : base(application, parent)
        {
        }

        internal Worksheet(IApplicationContext application, object parent, BiffRecordReader2 reader, ExcelParseOptions options,
                           bool skipParsing, Dictionary<int, int> dictUpdatedSSTIndexes, IDecryptor decryptor)
            : base(application, parent, reader, options, skipParsing, dictUpdatedSSTIndexes, decryptor)
        {
        }

        private MellaRio.Collections.WorksheetChartsCollection m_charts;

        // The sheet's embedded charts (Charts.Add(type) puts a chart shape on the sheet), made when first asked
        // over the workbook's object factory (the application object of a Workbook).
        public MellaRio.Collections.WorksheetChartsCollection Charts
        {
            get
            {
                if (m_charts == null)
                    m_charts = new MellaRio.Collections.WorksheetChartsCollection((ExcelObjectFactory)AppImplementation, this);
                return m_charts;
            }
        }

        // The cells from firstRow/firstColumn to lastRow/lastColumn (1-based) as a bitmap; bounds below 1 (037 passes
        // zeros) take the sheet's used range.
        public Image ToImage(int firstRow, int firstColumn, int lastRow, int lastColumn)
        {
            if (firstRow < 1 || firstColumn < 1 || lastRow < 1 || lastColumn < 1)
            {
                IXLSRange used = AllocatedRange;
                firstRow = used.Row;
                firstColumn = used.Column;
                lastRow = used.LastRow;
                lastColumn = used.LastColumn;
            }
            return new WorksheetImageRenderer().ToImage(this, firstRow, firstColumn, lastRow, lastColumn);
        }
    }
}
