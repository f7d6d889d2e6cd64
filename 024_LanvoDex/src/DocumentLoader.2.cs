/*
 * Keeps an absolute file path and an in-memory stream object, and refills that stream with the
 * file's full contents whenever the stream raises its change event. The constructor validates and
 * stores the path, then registers the handler that calls Reload. The same stream is returned by
 * Buffer and by the brush-provider interface.
 */
using System;
using System.IO;
using LanvoDex.Actions;

internal partial class DocumentLoader : IBrushProvider
{
    private string filePath = string.Empty;

    private Pdf3DStream pdfStream = new Pdf3DStream();

    /// <summary>
    /// Replacing the stream leaves the constructor's change handler on the old instance, so changes
    /// to a new one do not trigger Reload.
    /// </summary>
    public Pdf3DStream Buffer
    {
        get
        {
            return pdfStream;
        }
        set
        {
            pdfStream = value;
        }
    }

    public string FilePath
    {
        get
        {
            return filePath;
        }
        set
        {
            int num = 11;
            // Null and empty paths are rejected here because Path.GetFullPath would otherwise
            // throw its own exceptions for them.
            if (value == null)
            {
                throw new ArgumentNullException(Ae(92369, num));
            }
            if (value.Length == 0)
            {
                throw new ArithmeticException(Ae(92347, num));
            }
            // A relative path is resolved against the current directory at assignment time, not
            // when Reload later opens it.
            filePath = Path.GetFullPath(value);
        }
    }

    public DocumentLoader(string filePath)
    {
        int num = 0;
        if (filePath == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", num));
        }
        PdfStringHelpers.GetExistingFullPath(filePath);
        FilePath = filePath;
        pdfStream.ObjectChanged2(new DictionaryChangedHandler(OnBufferChanged));
    }

    private void OnBufferChanged(object sender, ISignatureContext context)
    {
        Reload();
    }

    /// <summary>
    /// The file is read in full before Reset, so a failure to open or read it leaves the existing
    /// stream content untouched.
    /// </summary>
    protected void Reload()
    {
        using (FileStream fileStream = new FileStream(FilePath, FileMode.Open, FileAccess.Read))
        {
            byte[] buffer = Pdf3DStream.ReadStream(fileStream);
            pdfStream.Reset();
            pdfStream.Buffer().Write(buffer, 0, buffer.Length);
            buffer = null;
        }
    }

    PdfObject IBrushProvider.GetBrush()
    {
        return pdfStream;
    }
}
