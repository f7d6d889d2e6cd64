// Class held by no folder: a sheet of an external workbook (the sheet list of its SUPBOOK / externalBook part),
// written from its callers: its place and name, the book it belongs to, and the attributes the xlsx external
// link reader keeps for the writer.
using System.Collections.Generic;

namespace MellaRio.Core.Spreadsheet
{
    public partial class XlsExternWorksheet : XlsObject
    {
        private readonly int index;
        private string name;
        private Dictionary<string, string> additionalAttributes;

        internal XlsExternWorksheet(IApplicationContext application, XlsExternWorkbook parent, int index, string name)
            : base(application, parent)
        {
            this.index = index;
            this.name = name;
        }

        public int Index
        {
            get { return index; }
        }

        public string Name
        {
            get { return name; }
            set { name = value; }
        }

        public XlsExternWorkbook Workbook
        {
            get { return (XlsExternWorkbook)Parent; }
        }

        // Attributes of the sheet's cached data element, kept as read (xlsx externSheetData).
        internal Dictionary<string, string> AdditionalAttributes
        {
            get { return additionalAttributes; }
            set { additionalAttributes = value; }
        }
    }
}
