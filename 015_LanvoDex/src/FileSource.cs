/*
 * Supplies content by opening its stored path for reading; each OpenStream2 call opens a fresh
 * stream, and Clone copies only the path.
 */
using System.IO;

class FileSource : ContentSource2
{
    private string path;

    private FileSource() { }

    public FileSource(string path)
    {
        this.path = path;
    }

    public string Path
    {
        get
        {
            return path;
        }
        set
        {
            path = value;
        }
    }

    public override Stream OpenStream2()
    {
        return File.OpenRead(path);
    }

    public override object Clone()
    {
        return new FileSource(path);
    }
}
