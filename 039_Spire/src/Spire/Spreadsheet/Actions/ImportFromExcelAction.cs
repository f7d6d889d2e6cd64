/*
 * Lets the user pick a workbook file in a dialog, copies the whole file into a byte buffer and
 * hands the spreadsheet a MemoryStream over that buffer to load. The chosen file name is stored on
 * the spreadsheet info before loading starts. Exceptions are split by message text: one exact
 * message leads to an empty workbook, and any other is shown in a message box. The base
 * ExecuteAction runs at the end, whether or not a file was opened.
 */
namespace Spire.Spreadsheet.Actions
{
    using System.IO;
    using System.Windows;

    using Microsoft.Win32;

    internal class ImportFromExcelAction : UndoableAction
    {
        public ImportFromExcelAction(Spreadsheet spreadsheet) : 
                base(spreadsheet)
        {
        }

        protected override void ExecuteAction(object parameter)
        {
            byte[] buff = null;
            Stream stream = null;

            OpenFileDialog fileDialog = new OpenFileDialog() { Filter = "Excel Workbook (*.xlsx;*.xls)|*.xlsx;*.xls|Excel 2010 Workbook (*.xlsx)|*.xlsx|Excel 97-2003 Workbook (*.xls)|*.xls|All files (*.*)|*.*" };
            var result = fileDialog.ShowDialog();
            // Only a true dialog result opens the file; otherwise execution goes straight to the
            // base call.
            if (result.Value)
            {
                try
                {
                    if ((stream = fileDialog.OpenFile()) != null)
                    {
                        // The buffer is sized to the full stream length, so the file stream can be
                        // closed before loading and the spreadsheet reads only the in-memory copy.
                        buff = new byte[stream.Length];

                        stream.Read(buff, 0, (int)stream.Length);

                        this.AssociatedSpreadsheet.SpreadSheetInfo.FileName = fileDialog.FileName;
                        stream.Close();

                        MemoryStream memoryStream = new MemoryStream(buff);
                        this.AssociatedSpreadsheet.LoadFromStream(memoryStream);
                    }
                }
                catch (System.Exception exception)
                {
                    // The exception message is compared by exact string equality, so any other
                    // wording falls through to the message box.
                    if (exception.Message == "User Cancused Operation")
                    {
                        this.AssociatedSpreadsheet.CreateEmptyWorkbook(3);
                    }
                    else
                    {
                        MessageBox.Show("An error occurred when exporting the workbook to stream:\r\r" + exception.Message);
                    }
                }
            }
            base.ExecuteAction(parameter);
        }
    }
}
