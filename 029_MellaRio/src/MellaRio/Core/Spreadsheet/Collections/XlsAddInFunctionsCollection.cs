// Class held by no folder: the add-in function names a workbook uses, written from its callers: XlsWorkbook makes
// it (through the AddInFunctionsCollection front) and a cloned workbook copies it (CopyFrom).
namespace MellaRio.Core.Spreadsheet.Collections
{
    public class XlsAddInFunctionsCollection : CollectionExtended<string>, IAddInFunctions
    {
        internal XlsAddInFunctionsCollection(IApplicationContext application, object parent)
            : base(application, parent)
        {
        }

        // Takes the names of another workbook's collection in place of its own.
        internal void CopyFrom(XlsAddInFunctionsCollection source)
        {
            Clear();
            foreach (string name in source)
            {
                Add(name);
            }
        }
    }
}
