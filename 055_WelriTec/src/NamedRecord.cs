/*
 * Pairs an integer id with a name, built from given values or read from a stream. WriteTo writes
 * the id and then the name, the same order in which the stream constructor reads them.
 */
using System;
using System.IO;
using WelriTec;

[CLSCompliant(false)]
internal class NamedRecord
{
    private int _id;
    private string _fontName;

    internal int RecordId
    {
        get { return _id; }
    }

    internal string RecordName
    {
        get { return _fontName; }
    }

    /// <summary>
    /// Each instance creates its own StreamHelper, used for both reading and writing.
    /// </summary>
    private StreamHelper bReader = new StreamHelper();

    internal NamedRecord(int i, string fontName)
    {
        _id = i;
        _fontName = fontName;
    }

    internal NamedRecord(System.IO.Stream stream)
    {
        byte[] buff = new byte[4];
        _id = bReader.ᜀ(stream, buff);
        _fontName = bReader.ᜁ(stream);
    }

    internal void WriteTo(System.IO.Stream Stream)
    {
        // The null check comes before any writing, so a null stream leaves nothing half written.
        if (Stream == null)
            throw new ArgumentNullException(BookmarkStart.b("", 4));

        bReader.ᜀ(Stream, _id);
        bReader.ᜀ(Stream, _fontName);
    }
}
