// Class held by no folder: the workbook's tab sheets as the public collection, over XlsWorkbookObjectsCollection
// (as ChartsCollection and BuiltInDocumentProperties stand over theirs); XlsWorkbook makes it in InitializeCollections
// and casts its clone to it.
using MellaRio.Core.Spreadsheet.Collections;

namespace MellaRio.Collections
{
    public class WorkbookObjectsCollection : XlsWorkbookObjectsCollection
    {
        internal WorkbookObjectsCollection(IApplicationContext application, object parent)
            : base(application, parent)
        {
        }
    }
}
