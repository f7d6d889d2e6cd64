/*
 * Describes a named resource by its name, extension, stream source and length. Every constructor
 * passes through the four-argument one, which lowercases the name and extension.
 */
using System;
using System.IO;

internal class ResourceFile
{
    private string name;
    private string extension;
    private StreamSource source;
    private long length;

    public ResourceFile(string A_0, string A_1, StreamSource A_2)
        : this(A_0, A_1, A_2, 0L)
    {
    }

    public ResourceFile(StreamSource A_0)
        : this(null, null, A_0, 0L)
    {
    }

    /// <summary>
    /// This overload fills the extension, not the name, so Name() returns null.
    /// </summary>
    public ResourceFile(string A_0, StreamSource A_1)
        : this(null, A_0, A_1, 0L)
    {
    }

    public ResourceFile(string A_0, StreamSource A_1, long A_2)
        : this(null, A_0, A_1, A_2)
    {
    }

    /// <summary>
    /// The name keeps its extension while the dot is trimmed from the extension, so "Font.TTF"
    /// gives name "font.ttf" and extension "ttf". The length stays 0.
    /// </summary>
    public ResourceFile(FileInfo A_0)
        : this(A_0.Name, A_0.Extension.TrimStart(new char[] { '.' }), new FileStreamSource(A_0.FullName) as StreamSource, 0L)
    {
    }

    public ResourceFile(string A_0, string A_1, StreamSource A_2, long A_3)
    {
        this.length = A_3;
        // A null value stays null. Any other value is lowercased with the current culture's rules.
        this.name = ((A_0 == null) ? A_0 : A_0.ToLower());
        this.extension = ((A_1 == null) ? A_1 : A_1.ToLower());
        this.source = A_2;
    }
    public string Name()
    {
        return this.name;
    }

    public string Extension()
    {
        return this.extension;
    }

    public StreamSource Source()
    {
        return this.source;
    }

    public long Length()
    {
        return this.length;
    }
}
