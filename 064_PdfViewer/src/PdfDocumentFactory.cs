/*
 * Lazily created single instance that loads PdfDocument objects from a stream, a file path, or a
 * path with a password, and saves them to a file or a stream. GetInstance uses double-checked
 * locking on a lock object that the static constructor creates before any call can reach it.
 */
using LanvoDex;
internal sealed class PdfDocumentFactory
{
    private static PdfDocumentFactory instance;
    private static readonly object instanceLock;
    public PdfDocument LoadDocument(System.IO.Stream data)
    {
        return new PdfDocument(data);
    }
    public PdfDocument LoadDocument(string path)
    {
        System.IO.FileInfo fileInfo = new System.IO.FileInfo(path);
        // FileInfo.OpenRead throws if the file is missing; the opened stream goes straight to the
        // document.
        return new PdfDocument(fileInfo.OpenRead());
    }
    public void SaveDocument(PdfDocument document, string path)
    {
        document.SaveToFile(path);
    }
    public void SaveDocument(PdfDocument document, System.IO.Stream data)
    {
        document.SaveToStream(data);
    }
    public PdfDocument LoadDocument(string path, string password)
    {
        return new PdfDocument(path, password);
    }
    public static PdfDocumentFactory GetInstance()
    {
        if (instance == null)
        {
            lock (instanceLock)
            {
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
        instanceLock = new object();
    }
}
