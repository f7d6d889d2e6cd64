// Written from its callers: one hyperlink of a sheet's hyperlink list (HyperlinkCollection): its cell range, address, the
// address as given, display label, tooltip and text, the file/absolute-path flags HyperlinkCollection sets, and its kind as the
// xlsx/html writers read it (0 web or mail address, 1 file, 2 place in the workbook: SheetPartWriter.2, WorksheetXmlWriter.2).
internal class CellData2
{
#if MELLARIO_HYPERLINKLIST_UNUSED // the owner list HyperlinkCollection (CellRangeCollection.2.cs, out: reached by nothing built)
    private HyperlinkCollection owner;
#endif
    private CellRange7 range;
    private string address;
    private string source;
    private string text;
    private string label;
    private string toolTip;
    private bool isFile;
    private bool isAbsolutePath;

    internal CellData2()
    {
    }

#if MELLARIO_HYPERLINKLIST_UNUSED // called only by HyperlinkCollection (out, as above)
    internal CellData2(HyperlinkCollection owner, CellRange7 range)
    {
        this.owner = owner;
        this.range = range;
    }
#endif

    internal CellRange7 GetRange()
    {
        return range;
    }

    internal void SetRange(CellRange7 value)
    {
        range = value;
    }

    internal string GetAddress()
    {
        return address;
    }

    internal void SetAddress(string value)
    {
        address = value;
    }

    internal void SetSource(string value)
    {
        source = value;
    }

    internal string GetText()
    {
        return text;
    }

    internal void SetText(string value)
    {
        text = value;
    }

    internal string GetLabel()
    {
        return label;
    }

    internal void SetLabel(string value)
    {
        label = value;
    }

    internal string GetToolTip()
    {
        return toolTip;
    }

    internal void SetToolTip(string value)
    {
        toolTip = value;
    }

    internal void SetIsFile(bool value)
    {
        isFile = value;
    }

    internal void SetIsAbsolutePath(bool value)
    {
        isAbsolutePath = value;
    }

    // 0: a web or mail address; 1: a file; 2: a place in this workbook (a sheet of the workbook before '!').
    internal int GetKind(Workbook2 workbook)
    {
        if (!isFile)
        {
            return 0;
        }
        if (!isAbsolutePath && address != null && workbook != null)
        {
            int mark = address.LastIndexOf('!');
            if (mark > 0)
            {
                string sheetName = address.Substring(0, mark).Trim('\'');
                WorkbookContext sheets = workbook.Sheets();
                for (int i = 0; i < sheets.Count; i++)
                {
                    if (string.Equals(sheets.GetSheet(i).Name(), sheetName, System.StringComparison.OrdinalIgnoreCase))
                    {
                        return 2;
                    }
                }
            }
        }
        return 1;
    }

    // Everything but the range.
    internal void CopySettingsFrom(CellData2 other)
    {
        address = other.address;
        source = other.source;
        text = other.text;
        label = other.label;
        toolTip = other.toolTip;
        isFile = other.isFile;
        isAbsolutePath = other.isAbsolutePath;
    }

    internal void CopyFrom(CellData2 other)
    {
        CopySettingsFrom(other);
        range = other.range;
    }
}
