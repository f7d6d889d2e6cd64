/*
 * Wraps a file path: OpenStream opens that file read-only each time it is called, and the copy
 * method returns a new FileSource with the same path.
 */
using System.IO;
internal partial class FileSource : ContentSource
{
    private FileSource()
    {
    }
    public FileSource(string filePath)
    {
        path = filePath;
    }
    public string Path()
    {
        return path;
    }
    public void SetPath(string value)
    {
        path = value;
    }
    public override Stream OpenStream()
    {
        // File.OpenRead throws if the path is missing or unreadable. The caller owns the returned
        // stream and must dispose it.
        return System.IO.File.OpenRead(path);
    }
    public override object __n4e07408562bedb8b60ce05c1()
    {
        return new FileSource(path);
    }
}
