/*
 * Single shared entry point that opens PdfDocument2 instances from streams or file paths,
 * optionally with a password or sharing flag. It saves documents back to a path or stream by
 * passing the call to the document.
 */
using System.IO;
using System.Runtime.CompilerServices;
internal sealed class PdfDocumentFactory {

    private static PdfDocumentFactory instance;

    private static readonly object syncRoot;

    public static PdfDocumentFactory Instance {
        get {
            // Double-checked locking: the outer check skips the lock once the instance exists, and
            // the inner check stops two threads that both saw null from each building one.
            if (PdfDocumentFactory.instance == null) {
                lock (PdfDocumentFactory.syncRoot) {
                    if (PdfDocumentFactory.instance == null) {
                        PdfDocumentFactory.instance = new PdfDocumentFactory();
                    }
                }
            }
            return PdfDocumentFactory.instance;
        }
    }

    public PdfDocument2 Open(Stream arg) {
        return new PdfDocument2(arg);
    }

    public PdfDocument2 Open(string path) {
        // FileInfo.OpenRead opens a read-only stream that is passed to the new document; the
        // factory keeps no reference to it.
        FileInfo fileInfo = new FileInfo(path);
        return new PdfDocument2(fileInfo.OpenRead());
    }

    internal PdfDocument2 Open(Stream stream, string password) {
        return new PdfDocument2(stream, password);
    }

    public PdfDocument2 Open(string path, bool share) {
        FileInfo fileInfo = new FileInfo(path);
        return new PdfDocument2(fileInfo.OpenRead(), share);
    }

    public PdfDocument2 Open(string path, string password, bool share) {
        FileInfo fileInfo = new FileInfo(path);
        return new PdfDocument2(fileInfo.OpenRead(), password, share);
    }

    public void Save2(PdfDocument2 doc, string path) {
        doc.Save(path);
    }

    public void Save3(PdfDocument2 doc, Stream stream) {
        doc.Save(stream);
    }

    /// <summary>
    /// Unlike the other path overloads, this one passes the path to PdfDocument2 without opening
    /// it.
    /// </summary>
    public PdfDocument2 Open(string path, string password) {
        return new PdfDocument2(path, password);
    }

    /// <summary>
    /// Runs before Instance is first read, so the lock object exists before any caller can reach
    /// it.
    /// </summary>
    static PdfDocumentFactory() {
        PdfDocumentFactory.syncRoot = new object();
    }
}
