// Class held by no folder: the workbook's named styles as the public collection, over XlsStylesCollection (as
// ChartsCollection and BuiltInDocumentProperties stand over theirs); XlsWorkbook makes it in InitializeCollections
// and casts its clone to it.
using MellaRio.Core.Spreadsheet.Collections;

namespace MellaRio.Collections
{
    public class StylesCollection : XlsStylesCollection
    {
        internal StylesCollection(IApplicationContext application, object parent)
            : base(application, parent)
        {
        }
    }
}
