// The namespace WorksheetReader4.2 reads row and cell attributes in: they are unqualified (no namespace), as the style
// reader WorksheetReader4.4 passes "" for its own.
internal partial class WorksheetReader4
{
    private const string _workbookNamespaceURI = "";
}
