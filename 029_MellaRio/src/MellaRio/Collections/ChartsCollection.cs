// Class held by no folder: the workbook's chart sheets as the public collection, over XlsChartsCollection (as
// BuiltInDocumentProperties and ExternBookCollection stand over their internal collections); XlsWorkbook makes it
// in InitializeCollections and Clone.
using MellaRio.Core.Spreadsheet.Collections;

namespace MellaRio.Collections
{
    public class ChartsCollection : XlsChartsCollection
    {
        internal ChartsCollection(IApplicationContext application, object parent)
            : base(application, parent)
        {
        }
    }
}
