// Class held by no folder: a named stream inside a compound file storage, the base of EntryStream, written from
// its subclass (made with the entry's name; reads, writes and seeks the entry's data) and the callers.
using System.IO;

internal abstract class StorageStream : Stream
{
    private readonly string m_name;

    protected StorageStream(string name)
    {
        m_name = name;
    }

    public string Name
    {
        get { return m_name; }
    }

    public override bool CanRead
    {
        get { return true; }
    }

    public override bool CanSeek
    {
        get { return true; }
    }

    public override bool CanWrite
    {
        get { return true; }
    }
}
