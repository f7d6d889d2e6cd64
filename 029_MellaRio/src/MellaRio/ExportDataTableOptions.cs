using System;

namespace MellaRio
{
    /// <summary>
    /// Bit flags that may be combined. For example, ColumnNames | DetectColumnTypes gives 0x05.
    /// </summary>
    [Flags]
    internal enum ExportDataTableOptions
    {
        None = 0,
        ColumnNames = 0x01,
        ComputedFormulaValues = 0x02,
        DetectColumnTypes = 0x04, 
        /// <summary>
        /// The comment on PreserveOleDate says it can be combined with this flag.
        /// </summary>
        DefaultStyleColumnTypes = 0x08,
        /// <summary>
        /// Set number format to ocd_date_time if DataTable value is Ole date.
        /// Could be used with DefaultStyleColumnTypes.
        /// </summary>
        PreserveOleDate = 0x10
    }
}
