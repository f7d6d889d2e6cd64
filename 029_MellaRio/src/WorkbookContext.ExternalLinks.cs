// Written from its callers. ExternalLinkList(): the workbook's external-link list (EntryCollection6, an
// ExternalLinkUpdater per external book of the SUPBOOK/link list), made on first use; the .xls and .xlsx readers fill it
// from the link list (rgg()) once the sheets are read.
internal partial class WorkbookContext
{
    private EntryCollection6 externalLinkList;

    internal EntryCollection6 ExternalLinkList()
    {
        if (externalLinkList == null)
        {
            externalLinkList = new EntryCollection6(this);
        }
        return externalLinkList;
    }
}
