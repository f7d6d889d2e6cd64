/*
 * Opens ViewerDocument instances from a stream or a file path, with an optional password and a
 * flag passed through unchanged, and saves them to a path or stream by handing the work to the
 * document. A shared instance is available through Instance, but the public constructor also
 * allows separate ones.
 */
using LanvoDex;
using System.IO;
using System.Threading;

internal sealed class DocumentFactory
{
	private static DocumentFactory instance;

	private static readonly object syncRoot = new object();

	public static DocumentFactory Instance
	{
		get
		{
			if (DocumentFactory.instance == null)
			{
				Monitor.Enter(DocumentFactory.syncRoot);
				try
				{
					DocumentFactory.instance = new DocumentFactory();
				}
				finally
				{
					Monitor.Exit(DocumentFactory.syncRoot);
				}
			}
			return DocumentFactory.instance;
		}
	}

	public ViewerDocument Load(Stream stream)
	{
		return new ViewerDocument(stream);
	}

	public ViewerDocument Load(string fileName)
	{
		FileInfo fileInfo = new FileInfo(fileName);
		// The stream from OpenRead passes to the document and is not closed here. A missing file
		// makes OpenRead throw before any document is built.
		return new ViewerDocument(fileInfo.OpenRead());
	}

	public ViewerDocument Load(string fileName, bool flag)
	{
		FileInfo fileInfo = new FileInfo(fileName);
		return new ViewerDocument(fileInfo.OpenRead(), flag);
	}

	public ViewerDocument Load(string fileName, string password, bool flag)
	{
		FileInfo fileInfo = new FileInfo(fileName);
		return new ViewerDocument(fileInfo.OpenRead(), password, flag);
	}

	public void Save(ViewerDocument document, string fileName)
	{
		document.Save(fileName);
	}

	public void Save(ViewerDocument document, Stream stream)
	{
		document.Save(stream);
	}

	public ViewerDocument Load(string fileName, string password)
	{
		// Unlike the other path overloads, this one passes the path itself, so ViewerDocument
		// opens the file rather than FileInfo.
		return new ViewerDocument(fileName, password);
	}

	public DocumentFactory()
	{
	}
}
