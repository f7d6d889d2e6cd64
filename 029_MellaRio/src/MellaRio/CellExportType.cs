using System;

namespace MellaRio
{
    /// <summary>
    /// Specifies the type of the cell.
    /// </summary>
    public enum CellExportType
    {
        /// <summary>
        /// Cell represents Boolean value.
        /// </summary>
        Bool,
        /// <summary>
        /// Cell represents number value.
        /// </summary>
        Number,
        /// <summary>
        /// Cell represents the string.
        /// </summary>
        Text,
        /// <summary>
        /// Cell represents the date value.
        /// </summary>
        DateTime,
        /// <summary>
        /// Cell represents the time value.
        /// </summary>
        TimeSpan,
        /// <summary>
        /// Cell represents the error value.
        /// </summary>
        Error,
        /// <summary>
        /// Cell represents the formula.
        /// </summary>
        Formula
    }
}
