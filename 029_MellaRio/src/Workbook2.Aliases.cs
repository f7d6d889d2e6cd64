// Rest of Workbook2 (src/Workbook2.cs), written from its callers: the names the other renderings of the callers give
// to the workbook options, the sheet list (WorkbookContext) and its sheet count; its owner, table styles and content index.
using System;

internal partial class Workbook2
{
    internal WorkbookOptions2 adat()
    {
        return options;
    }

    internal WorkbookContext adbc()
    {
        return sheets;
    }

    internal int Count
    {
        get { return sheets.Count; }
    }

    // The workbook under the name the callers that see it as Workbook3's inner part give it: the workbook itself
    // (Workbook3 is this class under another name, a global alias).
    internal Workbook2 rdq()
    {
        return this;
    }

    // The table styles (NamedItemCollection3 names this class as its owner); made on first use.
    private NamedItemCollection3 tableStyles;

    internal NamedItemCollection3 fhi()
    {
        if (tableStyles == null)
        {
            tableStyles = new NamedItemCollection3(this);
        }
        return tableStyles;
    }

    // The embedded-content index the package readers and writers set and read (field contentIndex).
    internal ContentIndex adae
    {
        get { return contentIndex; }
        set { contentIndex = value; }
    }

    // The same index under the name the readers that use its readable members (ExportOptions, Notifier, ActivePath) give it.
    internal ContentIndex Source
    {
        get { return contentIndex; }
    }
}
