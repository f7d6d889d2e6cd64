// The namespace WorksheetReader4.ReadRow reads row and cell attributes in: they are unqualified (no namespace), as the style
// reader WorksheetReader4.ReadAlignment passes "" for its own.
internal partial class WorksheetReader4
{
    private const string _workbookNamespaceURI = "";
}
