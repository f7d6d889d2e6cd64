/*
 * Wraps a file's bytes and name as stream content that carries its parameters and fills itself
 * when a save event fires. The base constructor sets up the content entries and registers
 * OnStreamSaving, then stores the short name and the full path. The other constructors add bytes
 * from an array or a stream. On each save event, LoadFileData reads the file from filePath if no
 * bytes are held, writes them into the content and records their length in parameters.
 */
using System;
using System.IO;
using LanvoDex.Actions;

internal class EmbeddedFileSpecification : IFlagProvider
{
    private byte[] data;
    private string fileName = string.Empty;
    private string filePath = string.Empty;
    private string displayName = string.Empty;
    private FileParameters parameters = new FileParameters();
    private PdfStreamContent content = new PdfStreamContent();

    public EmbeddedFileSpecification(string fileName)
    {
        if (fileName == null)
            throw new ArgumentNullException("fileName");
        this.InitializeStreams();
        this.UpdateFileName(fileName);
        this.SetFilePath(fileName);
    }

    public EmbeddedFileSpecification(string fileName, byte[] fileBytes)
        : this(fileName)
    {
        if (fileBytes == null)
            throw new ArgumentNullException("fileBytes");
        this.SetData(fileBytes);
    }

    public EmbeddedFileSpecification(string fileName, Stream fileStream)
        : this(fileName)
    {
        if (fileStream == null)
            throw new ArgumentNullException("fileStream");
        // Reads until Length bytes are in or Read returns 0; a short read leaves the rest of the
        // array as zeros.
        int intLeft = (int)fileStream.Length;
        int num = 0;
        int num2 = 0;
        this.data = new byte[fileStream.Length];
        while (intLeft > 0)
        {
            num2 = fileStream.Read(this.data, num, intLeft);
            if (num2 <= 0)
                break;
            num = num + num2;
            intLeft = intLeft - num2;
        }
    }

    public string FileName()
    {
        return this.fileName;
    }

    public void UpdateFileName(string value)
    {
        // Only the last segment is kept, split on both separators: "docs\\a/b.txt" becomes
        // "b.txt", and a path ending in a separator gives an empty name.
        if (this.fileName != value)
            this.fileName = this.GetShortName(value);
    }

    internal string FilePath()
    {
        return this.filePath;
    }

    internal void SetFilePath(string value)
    {
        if (this.filePath != value)
            this.filePath = value;
    }

    public byte[] Data()
    {
        return this.data;
    }

    public void SetData(byte[] value)
    {
        this.data = value;
    }

    public string DisplayName()
    {
        return this.displayName;
    }

    public void SetDisplayName(string value)
    {
        int num = 6;
        // The content entry is rewritten only when the name actually changes.
        if (this.displayName != value)
        {
            this.displayName = value;
            this.content.izq(PdfNamedAction.b("", num), this.displayName, true);
        }
    }

    internal FileParameters Parameters()
    {
        return this.parameters;
    }

    protected void InitializeStreams()
    {
        int num = 6;
        this.content.izz(PdfNamedAction.b("", num), (IFlagHolder)new PdfName(PdfNamedAction.b("", num)));
        this.content.izq(PdfNamedAction.b("", num), (IFlagProvider)this.parameters);
        // Filling the content is tied to the save event, so the file at filePath is read then and
        // not at construction.
        this.content.izz(new ObjectEventHandler(this.OnStreamSaving));
    }

    protected void LoadFileData()
    {
        // Bytes read from disk are kept, so later saves reuse them instead of reopening the file.
        if (this.data == null)
        {
            using (FileStream fileStream = new FileStream(this.filePath, FileMode.Open, FileAccess.Read))
                this.data = PdfStreamContent.ReadStreamBytes((Stream)fileStream);
        }
        this.content.ResetContent();
        this.content.GetContentStream().Write(this.data, 0, this.data.Length);
        // The recorded size is the length of the bytes just written.
        this.parameters.akjz((long)this.data.Length);
    }

    private void OnStreamSaving(object sender, ItemEventArgs2 args)
    {
        this.LoadFileData();
    }

    private string GetShortName(string path)
    {
        char[] chArray = new char[2] { '\\', '/' };
        string[] strArray = path.Split(chArray);
        return strArray[strArray.Length - 1];
    }

    /// <summary>
    /// Hands out the content stream as this object's flag holder, so the specification is
    /// represented by that stream.
    /// </summary>
    IFlagHolder IFlagProvider.Flag()
    {
        return (IFlagHolder)this.content;
    }
}
