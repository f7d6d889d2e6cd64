// Written from its callers: the workbook's document properties (the compound file's two property
// sets). ria() is the built-in properties (PropertyRegistry: SheetReader, WorksheetXmlWriter3, SpreadsheetWriter2,
// Workbook2.Styles), made on first use; rhz() reads it without making it (SpreadsheetWriter2 save/restoreState).
// ric()/GetCustomProperties() is the custom properties (DefinedNameCollection2: ElementReader, WorksheetWriter,
// SpreadsheetWriter2, Workbook2.Themes), made on first use; rib() reads it without making it.
internal partial class WorkbookContext
{
    private PropertyRegistry documentProperties;
    private DefinedNameCollection2 customProperties;

    internal PropertyRegistry ria()
    {
        if (documentProperties == null)
        {
            documentProperties = new PropertyRegistry();
        }
        return documentProperties;
    }

    internal PropertyRegistry rhz()
    {
        return documentProperties;
    }

    internal DefinedNameCollection2 ric()
    {
        if (customProperties == null)
        {
            customProperties = new DefinedNameCollection2(this);
        }
        return customProperties;
    }

    internal DefinedNameCollection2 rib()
    {
        return customProperties;
    }

    internal DefinedNameCollection2 GetCustomProperties()
    {
        return ric();
    }
}
