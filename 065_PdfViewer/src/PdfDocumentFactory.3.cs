/*
 * Loads PdfDocument instances from a file path or stream, saves them to a stream, and offers one
 * lazily created shared factory.
 */
using LanvoDex;
using System.IO;

internal sealed class PdfDocumentFactory
{
	private static PdfDocumentFactory instance;
	private static readonly object syncRoot;

	public PdfDocumentFactory()
	{
	}
	public PdfDocument Load(string path)
	{
		FileInfo fileInfo = new FileInfo(path);
		// The opened read stream goes to the document and is not closed here.
		return new PdfDocument(fileInfo.OpenRead());
	}
	public PdfDocument Load(Stream stream)
	{
		return new PdfDocument(stream);
	}
	public void Save2(PdfDocument document, Stream stream)
	{
		document.Save(stream);
	}
	public static PdfDocumentFactory Instance()
	{
		if (instance == null)
		{
			lock (syncRoot)
			{
				// Rechecked under the lock so concurrent first callers create only one instance.
				if (instance == null)
				{
					instance = new PdfDocumentFactory();
				}
			}
		}
		return instance;
	}
	static PdfDocumentFactory()
	{
		syncRoot = new object();
	}
}
