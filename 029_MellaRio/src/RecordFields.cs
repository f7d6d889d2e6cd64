// Written from the record files that name them: the stores of the pivot page-item record PageBreakRecord (SXPI, MS-XLS
// 2.4.251: an array of 6-byte SXPI_Item entries isxvi, isxvd, idObj) and of the data-connection record
// ConnectionBinRecord (two strings), and the message its setters pass to ArgumentNullException.
using System.Collections.Generic;

internal partial class PageBreakRecord
{
    private List<PageBreakEntry> m_items;

    internal partial class PageBreakEntry
    {
        // Pivot item used for the page axis filter.
        internal ushort Isxvi;
        // Pivot field index.
        internal ushort Isxvd;
        // Object identifier of the field's drop-down arrow.
        internal ushort IdObj;
    }
}

internal partial class ConnectionBinRecord
{
    private string m_value = string.Empty;
    private string m_text = string.Empty;
}

internal static partial class ExceptionMessages
{
    // A message holder held by no folder: its text is unknown, so "" like the project's other missing holder fields.
    internal const string ValueCanNorBeNull = "";
}
