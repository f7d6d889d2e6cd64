/*
 * Writes the collection's strings to a ContentWriter2 in index order. A string from
 * PdfNamedAction.b is written before the first item, after every item, and once more at the end.
 */
using System.Collections.Specialized;
using LanvoDex.Actions;

internal class LineCollection : StringCollection
{
	internal void WriteItems(ContentWriter2 writer)
	{
		int num = 14;
		writer.acsp(PdfNamedAction.b("", num));
		for (int i = 0; i < Count; i++)
		{
			writer.acsp(base[i]);
			writer.acsp(PdfNamedAction.b("", num));
		}
		writer.acsp(PdfNamedAction.b("", num));
	}
}
