/*
 * A PdfFunction built on a new, empty PdfDictionary, with nothing added.
 */
using LanvoDex.Functions;

internal class EmptyPdfFunction : PdfFunction
{
	internal EmptyPdfFunction()
		: base(new PdfDictionary())
	{
	}
}
