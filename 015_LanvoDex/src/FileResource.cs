/*
 * Presents a file path as a stream source that reports whether the file exists, returns its size
 * in bytes and opens it for reading.
 */
using System.IO;

/// <summary>Stream source backed by a file.</summary>
internal class FileResource : StreamSource
{
    private readonly string path;

    public FileResource(string path)
    {
        this.path = path;
    }

    public string Path
    {
        get
        {
            return path;
        }
    }

    public override Stream OpenStream()
    {
        // The stream is opened read-only, and the caller owns it and must dispose it.
        return File.OpenRead(Path);
    }

    public override int GetSize()
    {
        // A null or missing path yields 0 instead of an exception.
        if (!IsAvailable())
        {
            return 0;
        }

        FileInfo info = new FileInfo(Path);
        return (int)info.Length;
    }

    public override bool IsAvailable()
    {
        if (Path == null)
        {
            return false;
        }

        // File.Exists also returns false for a directory path or for a file that cannot be
        // accessed.
        return File.Exists(Path);
    }
}
