/*
 * Writes list style settings as indented CSS to a text writer and records each one in a Hashtable
 * under a string key, so a later lookup can return the key already used for an equal style. Keys
 * are either produced by a counter or supplied by the caller. The instance owns the writer and
 * closes or disposes it.
 */
using LanvoDex.Actions;
using System;
using System.Collections;
using System.IO;

#pragma warning disable
internal class ObjectRefWriter : IDisposable
{
    private TextWriter writer;
    private int nextId = 1;
    private readonly Hashtable objects = new Hashtable();

    public ObjectRefWriter(TextWriter writer)
    {
        this.writer = writer;
    }

    public ObjectRefWriter(Stream stream) : this((TextWriter)new StreamWriter(stream))
    {
    }

    public ObjectRefWriter(string path) : this((Stream)new FileStream(path, FileMode.Create, FileAccess.Write, FileShare.Read))
    {
    }

    public string AddObject(HtmlListStyleSettings style)
    {
        string text = NextId();
        // Hashtable.Add throws on a duplicate key before any CSS is written.
        objects.Add(text, style);
        writer.Write(style.ToIndentedCss(PdfNamedAction.DecryptString("", 13) + text));
        return text;
    }

    public string AddObjectWithKey(string key, HtmlListStyleSettings style)
    {
        objects.Add(key, style);
        writer.Write(style.ToIndentedCss(key));
        return key;
    }

    public bool Contains(HtmlListStyleSettings style)
    {
        return objects.ContainsValue(style);
    }

    public string FindKey(HtmlListStyleSettings style)
    {
        string result = null;

        foreach (DictionaryEntry item in objects)
        {
            // Matching uses the style's own Equals; the first match in the Hashtable's unordered
            // enumeration wins, and null is returned when none matches.
            if (!item.Value.Equals(style))
            {
                continue;
            }

            result = (string)item.Key;
            break;
        }

        return result;
    }

    public string NextId()
    {
        var result = PdfNamedAction.DecryptString("", 12) + nextId.ToString(PdfNamedAction.DecryptString("", 12), Culture.jpd.NumberFormat);
        // The counter starts at 1 and advances on every call, so each id in one instance differs.
        nextId++;
        return result;
    }

    public void Close()
    {
        writer.Close();
    }

    protected virtual void Dispose(bool disposing)
    {
        if (disposing && writer != null)
        {
            writer.Dispose();
            // Clearing the field makes a second Dispose do nothing.
            writer = null;
        }
    }

    void IDisposable.Dispose()
    {
        Dispose(true);
        GC.SuppressFinalize(this);
    }
}
#pragma warning restore
