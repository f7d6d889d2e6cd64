// Written from its caller (Program.Main, Aspose path to .doc/.docx): the page range to Word is PdfPageSplitter.ExtractPages, the part's own converter under another name.
namespace ZalviTraor
{
    class PDFToDoc
    {
        public static int Convert(string input, string password, string output, int nStart, int nEnd)
        {
            return PdfPageExtraction.PdfPageSplitter.ExtractPages(input, password, output, nStart, nEnd);
        }
    }
}
