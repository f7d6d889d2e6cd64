using System;
using MellaRio.Core;
using MellaRio.Core.Spreadsheet.Collections;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Charts;


namespace MellaRio.Collections
{
    public class AutoFiltersCollection : XlsAutoFiltersCollection
    {
        internal AutoFiltersCollection(ExcelObjectFactory application, object parent) : base(application, parent)
        {
        }

        /// <summary>
        /// Gets the worksheet.
        /// </summary>
        /// <value>The worksheet.</value>
        public Worksheet Worksheet
        {
            get
            {
                return (Worksheet)base.Worksheet;
            }
        }

        /// <summary>
        /// Gets or sets the range.
        /// </summary>
        /// <value>The range.</value>
        public new CellRange Range
        {
            get
            {
                return base.Range as CellRange;
            }
            set
            {
                base.Range = value;
            }
        }

        /// <summary>
        /// Gets the <see cref="P:MellaRio.Collections.AutoFiltersCollection.Item(System.Int32)" /> with the specified property value.
        /// </summary>
        /// <value>ColumnIndex.</value>
        public AutoFilter this[int columnIndex]
        {
            get
            {
                return (AutoFilter)base.InnerList[columnIndex];
            }
        }
    }
}
