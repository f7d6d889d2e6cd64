/*
 * Converts a PdfDocumentBase to a FixedDocument, writes it into the given XpsDocument through an
 * XpsDocumentWriter, and then closes that XpsDocument, so the caller should not use it afterwards.
 */
using System.Windows.Documents;
using System.Windows.Xps;
using System.Windows.Xps.Packaging;
using LanvoDex.Exceptions;
using LanvoDex.Texts;
namespace LanvoDex.General.Paper.Xps{
    internal class XpsExporter{
        public void SaveAsXps(PdfDocumentBase document, XpsDocument xpsDocument){
            XpsDocumentWriter writer;
            FixedDocument fixedDocument;
            fixedDocument = document.CreateFixedDocument();
            writer = XpsDocument.CreateXpsDocumentWriter(xpsDocument);
            writer.Write(fixedDocument);
            xpsDocument.Close();
        }
    }
}
