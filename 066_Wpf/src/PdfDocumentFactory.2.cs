using System.IO;
using System.Windows;
using FenteRa;

internal sealed class PdfDocumentFactory
{
    private static PdfDocumentFactory instance;

    private static readonly object syncRoot = new object();

    #region Methods

    public PdfDocumentHandle LoadStream(Stream stream)
    {
        return new PdfDocumentHandle(stream);
    }
    
    /// <summary>
    /// The stream opened here goes to the handle and is never closed by the factory. A missing file
    /// throws from OpenRead before any handle is made.
    /// </summary>
    public PdfDocumentHandle LoadFile(string path)
    {
        var fileInfo = new FileInfo(path);
        return new PdfDocumentHandle(fileInfo.OpenRead()); 
    }
    
    public void SaveToFile(PdfDocumentHandle document, string path)
    {
        document.Save(path);
    }
    
    public void SaveToStream(PdfDocumentHandle document, Stream stream)
    {
        document.Save(stream);
    }
    
    /// <summary>
    /// The path and password go unchanged to the handle.
    /// </summary>
    public PdfDocumentHandle CreateDocument(string path, string password)
    {
        return new PdfDocumentHandle(path, password);
    }

    public static PdfDocumentFactory Instance
    {
        get
        {
            // Only the first call creates an instance; a call that races with it finds the instance
            // under the lock. Later calls return the stored one without locking.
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

    #endregion
}
