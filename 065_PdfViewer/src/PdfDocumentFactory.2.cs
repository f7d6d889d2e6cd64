/*
 * Loads ViewerDocument objects from a stream or a file path, and saves them through the document's
 * own Save method, via one lazily created shared instance.
 */
using System.IO;

internal sealed class PdfDocumentFactory
{
	private static PdfDocumentFactory instance;

	private static readonly object syncRoot;

	public ViewerDocument Load(Stream stream)
	{
		return new ViewerDocument(stream);
	}

	public ViewerDocument Load(string path)
	{
		FileInfo fileInfo = new FileInfo(path);
		// The opened file stream goes to the document, and nothing in this method closes it.
		return new ViewerDocument(fileInfo.OpenRead());
	}

	public void Save2(ViewerDocument document, Stream stream)
	{
		document.Save(stream);
	}

	public static PdfDocumentFactory Instance
	{
		get
		{
			// The outer check skips the lock once the instance exists, and the inner check stops
			// two waiting threads from both creating one.
			if (instance == null)
			{
				lock (syncRoot)
				{
					if (instance == null)
					{
						instance = new PdfDocumentFactory();
					}
				}
			}
			return instance;
		}
	}

	static PdfDocumentFactory()
	{
		syncRoot = new object();
	}
}
