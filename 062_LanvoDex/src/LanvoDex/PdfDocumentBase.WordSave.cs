// Stand-in (no folder holds the PDF-to-Word converter): the Word save members PdfDocumentBase.Save(fileName, DOC/DOCX) and PdfDocument.SaveToStream(stream, DOC) call; they throw NotSupportedException.
using System;
using System.IO;

namespace LanvoDex
{
    public abstract partial class PdfDocumentBase
    {
        internal void SaveToWord(string fileName, bool isDocx)
        {
            throw new NotSupportedException("Saving a PDF document as a Word document is not supported by this build.");
        }

        internal void SaveToDoc(Stream stream)
        {
            throw new NotSupportedException("Saving a PDF document as a Word document is not supported by this build.");
        }
    }
}
