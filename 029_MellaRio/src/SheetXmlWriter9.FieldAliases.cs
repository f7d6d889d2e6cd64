// Rest of SheetXmlWriter9 (src/SheetXmlWriter9.cs), written from its callers: the writer's fields under the names its
// other halves give them (named in declaration order: afem workbook, afen worksheet, afep partBuilder, afer
// settingsEnabled, afes pendingItems, afev worksheetWriter, afew counter).
internal partial class SheetXmlWriter9
{
    private Workbook2 afem => workbook;

    private Worksheet2 afen => worksheet;

    private PartBuilder afep => partBuilder;

    private bool afer => settingsEnabled;

    private System.Collections.ArrayList afes => pendingItems;

    private WorksheetXmlWriter2 afev => worksheetWriter;

    private int afew
    {
        get { return counter; }
        set { counter = value; }
    }
}
