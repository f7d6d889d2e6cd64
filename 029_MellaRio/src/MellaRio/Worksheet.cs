// Class held by no folder: the public worksheet the programs use, over the internal XlsWorksheet.
// Written so far: the two constructors ExcelObjectFactory calls (a new sheet, or a sheet read from a BIFF
// stream). Still to be written from the programs' calls: Range[...], InsertDataTable, AllocatedRange,
// Charts, ToImage (see issue 7).
using System.Collections.Generic;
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
    }
}
