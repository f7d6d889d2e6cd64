/*
 * Steps through the entries of a RecordWriter2 read from a stream and copies out the current
 * entry.
 */
using System.IO;
using System.Collections;

class ZipReader
{
    readonly IEnumerator enumerator = null;
    readonly RecordWriter2 zReader = null;
    public ZipReader( Stream data  )
    {
        zReader = RecordWriter2.ntv(data);
        // The enumerator starts before the first entry, so MoveNextEntry must return true before
        // CurrentName or any copy is used.
        enumerator = ((IEnumerable)zReader).GetEnumerator();
    }

    public string CurrentName
    {
        get
        {
            return Current.aojc();
        }
    }

    private StreamCopier2 Current
    {
        get {

            return (StreamCopier2)enumerator.Current;
        }
    }

    public bool MoveNextEntry()
    {
        return enumerator.MoveNext();
    }
    public MemoryStream ToMemoryStream()
    {
        MemoryStream stream = new MemoryStream();
        CopyCurrentTo(stream);
        // Rewound so the caller reads the copied content from the start.
        stream.Position = 0;
        return stream;
    }
    public void CopyCurrentTo(Stream stream)
    {
        Current.aokp(stream);
    }
}
