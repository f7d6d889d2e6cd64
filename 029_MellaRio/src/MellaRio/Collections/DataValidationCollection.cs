using System.Collections.Generic;
using MellaRio.Core;
using MellaRio.Core.Parser.Biff_Records;
using MellaRio.Core.Spreadsheet.Collections;

namespace MellaRio.Collections
{
    /// <summary>
    /// Represents DataValidation objects collection.
    /// </summary>
    public class DataValidationCollection :XlsDataValidationCollection
    {
        internal DataValidationCollection(ExcelObjectFactory sheet, object owner)
            : base(sheet, owner)
        { }

        internal DataValidationCollection(ExcelObjectFactory sheet, object owner, ValueFlagsRecord records)
            : base(sheet, owner, records)
        { }

        internal DataValidationCollection(
            ExcelObjectFactory sheet, object owner, List<BiffRecordRaw> tempRecord, ref int n)
            : base(sheet, owner, tempRecord, ref n)
        { }

        /// <summary>
        /// Adds DataValidation to collection.
        /// </summary>
        /// <param name="dv">DataValidation to add.</param>
        public void Add(Validation dv)
        {
            Add(dv.Wrapped);
        }

        /// <summary>
        /// Removes DataValidation from collection
        /// </summary>
        /// <param name="dv">DataValidation to remove.</param>
        public void Remove(Validation dv)
        {
            Remove(dv.Wrapped);
        }

        /// <summary>
        /// Gets the Parent workbook.
        /// </summary>
        public Workbook Workbook
        {
            get
            {
                return base.Workbook.InnerWorkBook;
            }
        }

        /// <summary>
        /// Gets the Parent worksheet.
        /// </summary>
        public Worksheet Worksheet
        {
            get
            {
                return (Worksheet)base.Worksheet;
            }
        }

        
    }
}
