using MellaRio.Core.Spreadsheet.HeaderFooter;
using MellaRio.Core.Spreadsheet.Shapes;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Collections;

namespace MellaRio.Collections
{
    /// <summary>
    /// Represents a base class for the collections of graphical objects.
    /// </summary>
    public class HeaderFooterShapeCollec : XlsHeaderFooterShapeCollection
    {
        internal HeaderFooterShapeCollec(ExcelObjectFactory application, object parent)
            : base(application, parent)
        {

        }

        /// <summary>
        /// Gets the Worksheet object this object belongs to.
        /// </summary>
        public Worksheet Worksheet
        {
            get
            {
                return (Worksheet)(object)base.Worksheet;
            }
        }

        /// <summary>
        /// Gets the Workbook object.
        /// </summary>
        public Workbook Workbook
        {
            get
            {
                return base.Workbook.InnerWorkBook;
            }
        }
    }
}
