/*
 * Supplies readable streams from a file path held as a string, opening the file anew on each
 * request. Cloning copies only the path, so clones open their own streams.
 */
using System.IO;

internal class FileSource : StreamSource
{
    private string filePath;

    /// <summary>
    /// Leaves the path null, so OpenStream cannot succeed until FilePath is set.
    /// </summary>
    private FileSource()
    {
    }

    public string FilePath
    {
        get
        {
            return this.filePath;
        }
        // No check is made here; a bad path surfaces only when OpenStream runs.
        set
        {
            this.filePath = value;
        }
    }

    public FileSource(string path)
    {
        this.filePath = path;
    }

    /// <summary>
    /// Every call returns a new read-only stream that the caller must dispose; File.OpenRead throws
    /// if the file is missing.
    /// </summary>
    public override System.IO.Stream OpenStream()
    {
        return System.IO.File.OpenRead(this.filePath);
    }

    public override object Clone()
    {
        return new FileSource(this.filePath);
    }
}
