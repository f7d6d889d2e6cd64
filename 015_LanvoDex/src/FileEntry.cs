/*
 * Holds a file's lowercased name and extension, a content source and a size. Every constructor
 * funnels into the four-argument one, so lowercasing happens in one place. Entries built without a
 * name keep it null, and only the FileInfo constructor derives the name and extension from the
 * file itself.
 */
using System;
using System.IO;

internal partial class FileEntry
{
    private string name;
    private string extension;
    private ContentSource2 source;
    private long size;

    public string Name
    {
        get { return name; }
    }

    public string Extension
    {
        get { return extension; }
    }

    public ContentSource2 Source
    {
        get { return source; }
    }

    public long Size
    {
        get { return size; }
    }

    public FileEntry(ContentSource2 source) : this(null, null, source, 0L)
    {
    }

    public FileEntry(string extension, ContentSource2 source) : this(null, extension, source, 0L)
    {
    }

    public FileEntry(string extension, ContentSource2 source, long size) : this(null, extension, source, size)
    {
    }

    /// <summary>
    /// For report.PDF the name becomes report.pdf and the extension becomes pdf after the leading
    /// dot is trimmed and the text is lowercased; the size is passed as 0 instead of being read
    /// from the file.
    /// </summary>
    public FileEntry(FileInfo file) : this(file.Name, file.Extension.TrimStart(new char[] { '.' }), new FileSource(file.FullName), 0L)
    {
    }

    public FileEntry(string name, string extension, ContentSource2 source) : this(name, extension, source, 0L)
    {
    }

    public FileEntry(string name, string extension, ContentSource2 source, long size)
    {
        this.size = size;
        // Null name or extension stays null instead of throwing, and the parameterless ToLower
        // follows the current culture.
        this.name = name != null ? name.ToLower() : name;
        this.extension = extension != null ? extension.ToLower() : null;
        this.source = source;
    }
}
