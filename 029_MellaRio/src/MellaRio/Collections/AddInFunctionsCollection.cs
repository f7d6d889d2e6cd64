// Class held by no folder: the workbook's add-in functions as the public collection, over
// XlsAddInFunctionsCollection (as StylesCollection and ChartsCollection stand over theirs); XlsWorkbook makes it in
// InitializeCollections and Clone.
using MellaRio.Core.Spreadsheet.Collections;

namespace MellaRio.Collections
{
    public class AddInFunctionsCollection : XlsAddInFunctionsCollection
    {
        internal AddInFunctionsCollection(IApplicationContext application, object parent)
            : base(application, parent)
        {
        }
    }
}
