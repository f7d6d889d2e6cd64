/*
 * Builds an sc from the given stream and steps through its items with a non-generic enumerator.
 * Each read works on the current item, cast to tk: its name, a fresh memory stream, or its bytes
 * written to a caller's stream.
 */
using System.IO;
using System.Collections;

internal class ArchiveEntryReader
{
    private readonly IEnumerator entries;
    private readonly sc archive;

    public ArchiveEntryReader(Stream stream)
    {
        archive = new sc();
        archive.ᜁ(stream, false);
        entries = ((IEnumerable)archive).GetEnumerator();
    }

    public string EntryName
    {
        get
        {
            return Current.ᜇ();
        }
    }

    private tk Current
    {
        get
        {
            return (tk)entries.Current;
        }
    }

    /// <summary>
    /// Must return true before EntryName or any read is used, since each of them goes through
    /// Current.
    /// </summary>
    public bool MoveNext()
    {
        return entries.MoveNext();
    }

    public MemoryStream ReadEntry()
    {
        var memory = new MemoryStream();
        WriteEntry(memory);
        // Rewinding to zero lets the caller read the copy from its start.
        memory.Position = 0;
        return memory;
    }

    public void WriteEntry(Stream output)
    {
        Current.ᜈ(output);
    }

    public void CopyEntryData(Stream output)
    {
        var length = Current.ᜐ().Length;
        var array = new byte[length];
        // The stream from ᜐ is rewound first, so the copy always starts at its beginning, whatever
        // earlier reads left behind.
        Current.ᜐ().Position = 0L;
        Current.ᜐ().Read(array, 0, (int)length);
        output.Write(array, 0, (int)length);
        array = null;
    }
}
