/// <summary>
/// Loads sprំ documents from a caller's stream or from a file path, and writes a document to a
/// stream through the document's own Save. For a path, the file is opened for reading and the
/// stream goes straight to the sprំ constructor without being closed here. GetInstance creates one
/// shared instance on first call, checking null before and after taking the lock on syncRoot so
/// that later calls skip the lock.
/// </summary>
internal sealed class PdfDocumentService
{
    public sprំ LoadFromStream(global::System.IO.Stream stream)
    {
        return new sprំ(stream);
    }
    public sprំ LoadFromFile(string path)
    {
        var file = new global::System.IO.FileInfo(path);
        return new sprំ(file.OpenRead());
    }
    public void Save2(sprំ document, global::System.IO.Stream stream)
    {
        document.Save(stream);
    }
    private static PdfDocumentService instance;
    public static PdfDocumentService GetInstance()
    {
        if (instance == null)
        {
            global::System.Threading.Monitor.Enter(syncRoot);
            try
            {
                if (instance == null)
                {
                    instance = new PdfDocumentService();
                }
            }
            finally
            {
                global::System.Threading.Monitor.Exit(syncRoot);
            }
        }
        return instance;
    }
    private static readonly object syncRoot = new global::System.Object();
}
