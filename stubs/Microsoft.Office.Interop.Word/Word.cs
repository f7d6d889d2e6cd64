// Plain stand-in for Word's COM interop (the members 046_PDFpagesDLL calls): there is no Word here, so starting it fails as COM does for an unregistered class.
using System.Runtime.InteropServices;

namespace Microsoft.Office.Interop.Word
{
    public enum WdStatistic
    {
        wdStatisticPages = 2,
    }

    public enum WdSaveOptions
    {
        wdDoNotSaveChanges = 0,
    }

    public class Application
    {
        public bool Visible { get; set; }
        public Documents Documents { get; private set; }
        public Document ActiveDocument { get; private set; }

        public void Quit(ref object SaveChanges, ref object OriginalFormat, ref object RouteDocument)
        {
        }
    }

    public class ApplicationClass : Application
    {
        public ApplicationClass()
        {
            // REGDB_E_CLASSNOTREG: no Word is installed on this machine.
            throw new COMException("Word is not installed (stand-in of stubs/Microsoft.Office.Interop.Word).", unchecked((int)0x80040154));
        }
    }

    public class Documents
    {
        public Document Open(ref object FileName, ref object ConfirmConversions, ref object ReadOnly, ref object AddToRecentFiles,
            ref object PasswordDocument, ref object PasswordTemplate, ref object Revert, ref object WritePasswordDocument,
            ref object WritePasswordTemplate, ref object Format, ref object Encoding, ref object Visible, ref object OpenAndRepair,
            ref object DocumentDirection, ref object NoEncodingDialog, ref object XMLTransform)
        {
            throw new COMException("Word is not installed (stand-in of stubs/Microsoft.Office.Interop.Word).");
        }
    }

    public class Document
    {
        public int ComputeStatistics(WdStatistic Statistic, ref object IncludeFootnotesAndEndnotes)
        {
            throw new COMException("Word is not installed (stand-in of stubs/Microsoft.Office.Interop.Word).");
        }

        public void Close(ref object SaveChanges, ref object OriginalFormat, ref object RouteDocument)
        {
        }
    }
}
