/*
 * Holds the settings for loading a document: the file path, the format (Auto unless set), a
 * password, a text encoding, an encryption flag and the target Document. The class has no logic of
 * its own beyond Clone.
 */
using WelriTec;

internal class DocumentLoadOptions
{
    private string filePath;
    private string password;
    private System.Text.Encoding encoding;
    private bool isEncrypted;
    private Document document;
    /// <summary>
    /// Stays Auto unless the three-argument constructor or the Format setter replaces it.
    /// </summary>
    private FileFormat format = FileFormat.Auto;

    public DocumentLoadOptions()
    {
    }

    public DocumentLoadOptions(string filePath)
    {
        this.filePath = filePath;
    }

    public DocumentLoadOptions(FileFormat format, string filePath, string password)
    {
        this.format = format;
        this.filePath = filePath;
        this.password = password;
    }

    public Document Document
    {
        get { return document; }
        set { document = value; }
    }

    public FileFormat Format
    {
        get { return format; }
        set { format = value; }
    }

    public string FilePath
    {
        get { return filePath; }
        set { filePath = value; }
    }

    public string Password
    {
        get { return password; }
        set { password = value; }
    }

    public System.Text.Encoding Encoding
    {
        get { return encoding; }
        set { encoding = value; }
    }

    public bool IsEncrypted
    {
        get { return isEncrypted; }
        set { isEncrypted = value; }
    }

    internal DocumentLoadOptions Clone()
    {
        // MemberwiseClone copies the fields shallowly. Reassigning a field on the copy leaves the
        // original alone, but both copies point to the same Document and Encoding objects.
        return (DocumentLoadOptions)MemberwiseClone();
    }
}
