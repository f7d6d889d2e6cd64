/*
 * Copies a page range of a password-opened PDF into a new document and saves it as LaTeX. Returns
 * 0 on success, or -1 after printing any exception's message.
 */
namespace PdfLatexExport
{
    using System;
    using System.Runtime.CompilerServices;
    using System.IO;
    internal class PdfLatexExporter
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static int ExportToLatex(string inputFilePath, string password, string outFilePath, int startNo, int endNo)
        {
            int index_result = 0;

            try
            {
                Aspose.Pdf.LaTeXSaveOptions pdf2tex = new Aspose.Pdf.LaTeXSaveOptions();
                // Strips the extension, so "out/report.tex" becomes "out/report", which is used as
                // the LaTeX output directory.
                String rootPath = outFilePath.Replace(System.IO.Path.GetExtension(outFilePath), "");
                pdf2tex.OutDirectoryPath = rootPath;

                Aspose.Pdf.Document doc = new Aspose.Pdf.Document(inputFilePath, password);
                Aspose.Pdf.Document destDoc = new Aspose.Pdf.Document();
                // Caps the range at the page count, while startNo is used as given.
                int endIndex = endNo > doc.Pages.Count ? doc.Pages.Count : endNo;
                for (int i = startNo; i <= endIndex; i++)
                {
                    destDoc.Pages.Add(doc.Pages[i]); //doc.Pages[i]は、documentのページ番号に対応するPageオブジェクトを返す。
                }
                destDoc.Save(outFilePath, pdf2tex);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
                index_result = -1;
            }

            return index_result;
        }
    }
}
