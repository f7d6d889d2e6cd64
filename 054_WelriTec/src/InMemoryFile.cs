/*
 * Pairs a path with a MemoryStream holding the file's bytes, so content can be built in memory and
 * later written to disk. The constructor stores the caller's stream reference, so the stream is
 * shared with whoever passed it in or reads ContentStream.
 */
using System.IO;

internal class InMemoryFile
{
    private readonly string filePath;

    private readonly MemoryStream content;

    public InMemoryFile(string path) : this(path, new MemoryStream())
    { }

    public InMemoryFile(
        string path,
        MemoryStream stream
    )
    {
        // The path must be non-empty because FileExtension is derived from it.
        CommonHelper.ThrowIfNullOrEmpty(path, WelriTec.BookmarkStart.b(string.Empty, 10));
        this.filePath = path;
        this.content = stream;
    }

    public void SaveToFile(string fileName)
    {
        using (var file = File.Create(fileName))
        {
            // Rewinds before copying so the whole stream is written, and again afterwards so the
            // next reader starts at the beginning.
            this.content.Position = 0;
            CommonHelper.CopyStream(this.content, file);
            this.content.Position = 0;
        }
    }

    public string FilePath
    {
        get
        {
            return this.filePath;
        }
    }

    public string FileExtension
    {
        get
        {
            return Path.GetExtension(this.filePath);
        }
    }

    public MemoryStream ContentStream
    {
        get
        {
            return this.content;
        }

    }

}
