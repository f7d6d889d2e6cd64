/*
 * Declares static entry points into the native CameraPro.dll, called with the C calling
 * convention, for building PDF output from image files. Paths go in as byte arrays, so callers
 * must encode strings themselves. Each function returns an int that this class never checks.
 */
namespace comet
{
    public class PdfHelp
    {
        [System.Runtime.InteropServices.DllImport("CameraPro.dll", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
        public extern static int pdf_start(byte[] filepath);
        [System.Runtime.InteropServices.DllImport("CameraPro.dll", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
        public extern static int pdf_addPage(byte[] filepath);
        [System.Runtime.InteropServices.DllImport("CameraPro.dll", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
        public extern static int pdf_end();
        [System.Runtime.InteropServices.DllImport("CameraPro.dll", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
        public extern static int AddImageFileToPDF(byte[] filepath);
        [System.Runtime.InteropServices.DllImport("CameraPro.dll", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
        public extern static int CombineToPDF(byte[] desPath);
        [System.Runtime.InteropServices.DllImport("CameraPro.dll", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
        public extern static int JpgToPdf(byte[] pdfpath, byte[] imgpath);
    }
}
