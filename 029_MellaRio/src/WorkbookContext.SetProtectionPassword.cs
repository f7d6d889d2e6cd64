// Written from its callers (for the workbook readers and the .xls workbook writer): the workbook
// protection the sheet list keeps. The .xlsx reader (WorksheetReader.ReadWorkbookProtection: workbookPassword,
// lockStructure, lockWindows), the .xlsb reader (SheetLoader, MS-XLSB BrtBookProtection) and the .xls reader
// (RecordParser4: PASSWORD, PROTECT, WINDOWPROTECT) set it; SheetSerializer writes the three BIFF records back.
internal partial class WorkbookContext
{
    private ushort protectionPassword;

    private bool structureLocked;

    private bool windowsLocked;

    internal void SetProtectionPassword(ushort hash)
    {
        protectionPassword = hash;
    }

    internal void SetStructureLocked(bool value)
    {
        structureLocked = value;
    }

    internal void SetWindowsLocked(bool value)
    {
        windowsLocked = value;
    }

    internal ushort PasswordHash()
    {
        return protectionPassword;
    }

    internal bool ProtectsStructure()
    {
        return structureLocked;
    }

    internal bool ProtectsWindows()
    {
        return windowsLocked;
    }

    // Whether the workbook is protected at all: the writer puts WINDOWPROTECT, PROTECT and PASSWORD out together
    // under this test, so it holds for a structure lock or a password as well as for a windows lock.
    internal bool HasWindowProtection()
    {
        return windowsLocked || structureLocked || protectionPassword != 0;
    }
}
