// Written from its caller: the read-only-recommended flag of file sharing (FILESHARING fReadOnlyRec),
// which the BIFF reader sets with SetReadOnlyRecommended (another WorkbookOptions2 partial), read back by the BIFF writer's
// FileSharingPacket (StringRecord.cs) under the name the .xlsx workbook writer (SheetXmlWriter6.8) gives it.
internal partial class WorkbookOptions2
{
    internal bool IsReadOnlyRecommended()
    {
        return readOnlyRecommended;
    }
}
