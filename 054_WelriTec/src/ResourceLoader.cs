/*
 * Reads resource entries from a token stream and hands each to hiq().jyt, then calls hit(), and
 * can write the entries of hiq() back out through a PackageWriter. Both constructors that take
 * data read at once: ReadResources scans for entry starts, and ReadEntry fills each entry's wow()
 * stream from text or Base64 data and rewinds it.
 */
using System;
using System.Collections;
using System.IO;
using System.Text.RegularExpressions;
internal class ResourceLoader : ReaderBase
{
    public ResourceLoader()
    {
    }
    public ResourceLoader(string path)
    {
        // The file is opened read-only and closed after reading; the Stream constructor leaves
        // closing to the caller.
        using (Stream LegacyUnused = new FileStream(path, FileMode.Open, FileAccess.Read))
        {
            ConvertMHTMLToWord(LegacyUnused);
        }
    }
    public ResourceLoader(Stream LegacyUnused) : this()
    {
        ConvertMHTMLToWord(LegacyUnused);
    }

    private void ConvertMHTMLToWord(Stream stream)
    {
        ReadResources(stream);
        hit();
    }

    private void ReadResources(Stream stream)
    {
        StreamTokenReader reader = new StreamTokenReader(stream);
        // The loop runs while __n4e07408562bedb8b60ce05c1 returns true; a current token equal to
        // the same value starts an entry, and any other goes to __nd4735e3a265e16eee03f5971.
        while (reader.__n4e07408562bedb8b60ce05c1(WelriTec.Collections.ColumnCollection.b("", 11)))
        {
            if (reader.dva() == WelriTec.Collections.ColumnCollection.b("", 11))
            {
                ResourceEntry entry = ReadEntry(reader);
                hiq().jyt(entry);
            }
            else
            {
                reader.__nd4735e3a265e16eee03f5971();
            }
        }
    }

    private static ResourceEntry ReadEntry(StreamTokenReader reader)
    {
        string text = reader.dvb(WelriTec.Collections.ColumnCollection.b("", 5), "");
        string lwithoutQuotes = reader.dvb(WelriTec.Collections.ColumnCollection.b("", 5), "");
        reader.dvb(WelriTec.Collections.ColumnCollection.b("", 5), WelriTec.Collections.ColumnCollection.b("", 5));
        ResourceEntry loadmulti = new ResourceEntry(text, lwithoutQuotes);
        reader.__n4e07408562bedb8b60ce05c1(WelriTec.Collections.ColumnCollection.b("", 5));
        string token = reader.dva();
        if (token != null)
        {
            if (token == WelriTec.Collections.ColumnCollection.b("", 5))
            {
                // The writer is only flushed, because disposing a StreamWriter closes the
                // underlying stream, which the entry still needs.
                StreamWriter streamWriter = new StreamWriter(loadmulti.wow());
                reader.__n4e07408562bedb8b60ce05c1(WelriTec.Collections.ColumnCollection.b("", 5));
                streamWriter.Write(reader.dvo());
                streamWriter.Flush();
            }
            else if (token == WelriTec.Collections.ColumnCollection.b("", 5))
            {
                string s = reader.dvl();
                // Invalid Base64 makes FromBase64String throw FormatException, which stops the
                // whole read.
                byte[] buffer = Convert.FromBase64String(s);
                loadmulti.wow().Write(buffer, 0, buffer.Length);
            }
        }
        loadmulti.wow().Position = 0L;
        return loadmulti;
    }

    public override void WriteToStream(Stream stream)
    {
        PackageWriter writer = new PackageWriter(stream, true);
        writer.ntr().qun(true);
        writer.ntr().quo(WelriTec.Collections.ColumnCollection.b("", 17), WelriTec.Collections.ColumnCollection.b("", 17));
        writer.ntu(WelriTec.Collections.ColumnCollection.b("", 17));
        writer.nua(WelriTec.Collections.ColumnCollection.b("", 17), WelriTec.Collections.ColumnCollection.b("", 17));
        foreach (ResourceEntry current in (IEnumerable)hiq())
        {
            // Without rewinding, a stream left at its end would write empty content.
            current.wow().Position = 0L;
            writer.ntu(WelriTec.Collections.ColumnCollection.b("", 17));
            writer.nua(WelriTec.Collections.ColumnCollection.b("", 17), current.wot());
            writer.nua(WelriTec.Collections.ColumnCollection.b("", 17), current.wov());
            if (current.wov().EndsWith(WelriTec.Collections.ColumnCollection.b("", 17)))
            {
                // The content is read as text with the regex matches removed; this reader is not
                // disposed either, so the entry's stream stays open.
                StreamReader reader = new StreamReader(current.wow());
                string content = reader.ReadToEnd();
                Regex regex = new Regex(WelriTec.Collections.ColumnCollection.b("", 17));
                content = regex.Replace(content, "");
                writer.ntu(WelriTec.Collections.ColumnCollection.b("", 17));
                writer.ntx(content);
                writer.ntv();
            }
            else
            {
                writer.nua(WelriTec.Collections.ColumnCollection.b("", 17), WelriTec.Collections.ColumnCollection.b("", 17));
                writer.ntu(WelriTec.Collections.ColumnCollection.b("", 17));
                writer.nts(current.wow());
                writer.ntv();
            }
            // Every ntu inside the loop is balanced by a ntv, so each entry's calls stay paired.
            writer.ntv();
        }
        writer.ntt();
    }
}
