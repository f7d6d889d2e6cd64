/*
 * Holds one embedded file's name, extension, content source and length. Every constructor chains
 * into the four-argument one, which lower-cases name and extension and keeps a null one null;
 * constructors that take no length store 0. The getters return the stored fields as they are.
 */
using System.IO;

/// <summary>
/// embedded file: name, extension, content and length
/// </summary>
internal class EmbeddedFile
{
    private string name;

    private string extension;

    private DataSource content;

    private long length;

    public EmbeddedFile(DataSource content) : this(null, null, content, 0L)
    {
    }

    public EmbeddedFile(string extension, DataSource content) : this(null, extension, content, 0L)
    {
    }

    public EmbeddedFile(string extension, DataSource content, long length) : this(null, extension, content, length)
    {
    }

    /// <summary>
    /// From a FileInfo, "Report.PDF" gives name "report.pdf" (the extension stays in the name) and
    /// extension "pdf", since TrimStart drops the leading dot; the content reads from the full
    /// path.
    /// </summary>
    public EmbeddedFile(FileInfo file) : this(file.Name, file.Extension.TrimStart(new char[] { '.' }), new FileDataSource(file.FullName), 0L)
    {
    }

    public EmbeddedFile(string name, string extension, DataSource content) : this(name, extension, content, 0L)
    {
    }

    public EmbeddedFile(string name, string extension, DataSource content, long length)
    {
        this.length = length;
        this.name = name != null ? name.ToLower() : name;
        this.extension = extension != null ? extension.ToLower() : null;
        this.content = content;
    }

    public string GetName()
    {
        return name;
    }

    public string GetExtension()
    {
        return extension;
    }

    public DataSource GetContent()
    {
        return content;
    }

    public long GetLength()
    {
        return length;
    }
}
