using System;

namespace MellaRio
{
    /// <summary>
    /// Bit flags that may be combined. Default (0) sets no flag and parses everything.
    /// </summary>
    [Flags]
    public enum ExcelParseOptions
    {
        Default = 0,
        /// <summary>
        /// If you are interested only in cell values, not formatting, this flag can be used to speed up the
        /// parsing process.
        /// </summary>
        SkipStyles = 0x1,
        /// <summary>
        /// DoNotParsePivotTable is 0x8, so 0x4 is unassigned and adding a flag there will not
        /// collide with an existing one.
        /// </summary>
        DoNotParseCharts = 0x2,
        DoNotParsePivotTable = 0x8
    }
}
