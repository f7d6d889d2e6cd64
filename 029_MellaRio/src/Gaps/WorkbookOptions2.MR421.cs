// Written from its caller (session 36 MR421): the read-only-recommended flag of file sharing (FILESHARING fReadOnlyRec),
// which the BIFF reader sets with SetReadOnlyRecommended (Gaps/WorkbookOptions2.MR319.cs), read back by the BIFF writer's
// FileSharingPacket (StringRecord.cs) under the name the .xlsx workbook writer (SheetXmlWriter6.8) gives it.
internal partial class WorkbookOptions2
{
    internal bool IsReadOnlyRecommended()
    {
        return readOnlyRecommended;
    }
}
