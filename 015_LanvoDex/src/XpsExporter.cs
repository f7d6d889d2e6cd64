/*
 * Turns the document into a FixedDocument through cnu, writes it into the given XPS package, and
 * then closes that package.
 */
using System.Windows.Documents;
using System.Windows.Xps;
using System.Windows.Xps.Packaging;
using LanvoDex;

internal class XpsExporter
{
	public void ExportToXps(PdfDocumentBase document, XpsDocument xpsDocument)
	{
		FixedDocument value = document.cnu();
		XpsDocumentWriter xpsDocumentWriter = XpsDocument.CreateXpsDocumentWriter(xpsDocument);
		xpsDocumentWriter.Write(value);
		xpsDocument.Close();
	}
}
