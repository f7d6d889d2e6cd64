// Written from its callers for the converter ZalviTraer (013, SetDocumentInformation): the workbook's
// built-in document properties (author, title, company ...), those of the XlsWorkbook under it.
using MellaRio.Core;

namespace MellaRio
{
    public partial class Workbook
    {
        public IBuiltInDocumentProperties DocumentProperties
        {
            get { return excelWorkbook.BuiltInDocumentProperties; }
        }
    }
}
