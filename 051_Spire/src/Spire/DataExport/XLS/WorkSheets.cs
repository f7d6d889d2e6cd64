using System;


namespace Spire.DataExport.XLS
{
    /// <summary>
    /// WorkSheets class,include Worksheet, contains some settings for the workshheet,
    /// </summary>
    public class WorkSheets : Collections.Collection
    {
        /// <summary>
        /// Create new WorkSheets instance
        /// </summary>
        public WorkSheets(CellExport ExportCELLExport)
        {
            m_holder = ExportCELLExport;
        }

        /// <summary>
        /// Add new WorkSheet to the Collection
        /// </summary>
        public WorkSheet Add(WorkSheet Item)
        {
            // Returns the same instance passed in, letting callers add and configure a sheet in
            // one expression.
            base.Add(Item);
            return Item;
        }

        /// <summary>
        /// Get the WorkSheet index in the WorkSheet collection
        /// </summary>
        /// <returns>index number of the WorkSheet, if it does not belong to the collection,return -1</returns>
        public int IndexOf(WorkSheet Item)
        {
            // Searches the inner list directly, so matching follows the WorkSheet's Equals and the
            // result is -1 when absent.
            return InnerList.IndexOf(Item);
        }

        /// <summary>
        /// Get Worksheet at Index
        /// </summary>
        public new WorkSheet this[int Index]
        {
            get
            {
                // The "as" cast yields null instead of throwing when the stored entry is not a
                // WorkSheet, so callers must check for null.
                return base[Index] as WorkSheet;
            }
            set
            {
                base[Index] = value;
            }
        }
    }
}
