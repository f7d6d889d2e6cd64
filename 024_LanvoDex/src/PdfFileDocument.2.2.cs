using System;
using System.IO;
using LanvoDex;

internal partial class PdfFileDocument
{

    #region Constructors

    /// <summary>
    /// Creates new instance of the document from the filesystem.
    /// </summary>
    /// <param name="path">Path to the document in the filesystem.</param>
    public PdfFileDocument(string path) :
    this(PdfFileDocument.GetFileStream(path))
    {
        isLoaded = true;
        filePath = path;
    }

    /// <summary>
    /// Creates new instance of the document from the filesystem using given password.
    /// </summary>
    /// <param name="path">Path to the document in the filesystem.</param>
    /// <param name="password">Password.</param>
    public PdfFileDocument(string path, string password) :
    this(PdfFileDocument.GetFileStream(path), password)
    {
        isLoaded = true;
        Path = password;
        filePath = path;
    }

    /// <summary>
    /// Creates new instance of the document from the byte array.
    /// </summary>
    /// <param name="buffer">Byte array containing the document.</param>
    public PdfFileDocument(byte[] buffer) :
    this(PdfFileDocument.GetStream(buffer))
    {
        isLoaded = true;
    }

    /// <summary>
    /// Creates new instance of the document from the byte array using given password.
    /// </summary>
    /// <param name="buffer">Byte array containing the document.</param>
    /// <param name="password">Password.</param>
    public PdfFileDocument(byte[] buffer, string password) :
    this(PdfFileDocument.GetStream(buffer), password)
    {
        Path = password;
        isLoaded = true;
    }
    #endregion

    #region overrided methods

    /// <summary>
    /// Releases all resources used by this <see cref="PdfFileDocument"/> object.
    /// </summary>
    public override void Close(bool completely)
    {
        m_sections = null;
        base.Close(completely);
        Dispose();
    }

    /// <summary>
    /// Creates a shallow copy of the document.
    /// </summary>
    public override object Clone()
    {
        return MemberwiseClone();
    }

    public override void Dispose()
    {
        Dispose(true);
        GC.SuppressFinalize(this);
    }

    void IDisposable.Dispose()
    {
        Dispose();
    }

    private void Dispose(bool disposing)
    {
        if (isDisposed)
            return;
        isDisposed = true;
        if (isLoaded)
            stream.Close();
        stream = null;
        formWidget = null;
        MPages = null;
        bookmarks = null;
    }

    #endregion
}
