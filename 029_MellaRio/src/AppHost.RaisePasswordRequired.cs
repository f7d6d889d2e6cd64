// Written from its callers: the application object's events of the .xls load that XlsWorkbook raises
// (XlsWorkbook.PromptForPassword PromptForPassword and ParseSheetRecords, XlsWorkbook.ReadRecords the retry loop of a wrong password). With no
// handler the password requests answer false (the load stops with the workbook's own exception). XlsWorkbook.Activate
// makes a workbook the application's active one.
using System;
using MellaRio.Core.Spreadsheet;

internal partial class AppHost
{
    // Asked when an encrypted file is opened without a password; the handler puts it in NewPassword.
    internal event EventHandler<PasswordRequiredEventArgs> PasswordRequired;

    // Asked when the password given does not open the file; the handler puts another in NewPassword or sets StopParsing.
    internal event EventHandler<PasswordRequiredEventArgs> WrongPassword;

    // The position reached in the stream being read, of its whole length.
    internal event Action<long, long> Progress;

    internal bool RaisePasswordRequired(object sender, PasswordRequiredEventArgs e)
    {
        EventHandler<PasswordRequiredEventArgs> handler = PasswordRequired;
        if (handler == null)
        {
            return false;
        }
        handler(sender, e);
        return true;
    }

    internal bool RaiseWrongPassword(object sender, PasswordRequiredEventArgs e)
    {
        EventHandler<PasswordRequiredEventArgs> handler = WrongPassword;
        if (handler == null)
        {
            return false;
        }
        handler(sender, e);
        return true;
    }

    internal void SetActiveWorkbook(XlsWorkbook workbook)
    {
        activeWorkbook = workbook;
    }

    internal void RaiseProgress(long position, long length)
    {
        Action<long, long> handler = Progress;
        if (handler != null)
        {
            handler(position, length);
        }
    }
}
