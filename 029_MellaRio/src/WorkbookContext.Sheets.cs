// Written from its callers .
internal partial class WorkbookContext
{
    // The table styles as they stand, without making them (rix() makes them on first use), as rhz()/ria() and rib()/ric()
    // pair for the document properties: a table added by code (SheetRegion) takes the default style kind 30 while the
    // workbook has no table-style list yet.
    internal ObjectNameCollection riw()
    {
        return tableStyles;
    }

    // Whether the workbook is protected (WorkbookOptions2.CanSave): the package save gives a workbook that is protected
    // and has protected sheets the default password when none was set (Workbook2.SaveWithOptions).
    internal bool rip()
    {
        return HasWindowProtection();
    }
}
