/*
 * Looks up lines of a string table stored base64-encoded in an embedded resource. The table is
 * built on first access using double-checked locking. It is then shared through the volatile
 * static field, so later lookups take no lock.
 */
using System;
using System.Collections;
using System.IO;
using System.Text;
internal class ResourceStringTable : spr1867
{
    private static readonly object syncRoot = new object();

    private static volatile Hashtable table;

    private static Hashtable Table
    {
        get
        {
            if (table == null)
            {
                lock (syncRoot)
                {
                    if (table == null)
                    {
                        table = LoadTable();
                    }
                }
            }
            return table;
        }
    }

    public string __n5feceb66ffc86f38d952786c(string key)
    {
        // Returns the whole stored line for the key, or null when the key is absent.
        return (string)Table[key];
    }

    private static Hashtable LoadTable()
    {
        using (Stream stream = EnvironmentHelper.OpenEmbeddedResource(spr5296.abtt(5251, 17, 34441)))
        {
            // The decoded bytes are read as UTF-16 little-endian text.
            string text = DecodeBase64(new StreamReader(stream).ReadToEnd());
            TextReader textReader = new StringReader(text);
            Hashtable hashtable = new Hashtable(190);
            // The first two lines are header lines and never become entries.
            SkipHeader(textReader);
            string line;
            while ((line = textReader.ReadLine()) != null)
            {
                // Reading ends at the first line with this prefix, or at the end of the text.
                if (line.StartsWith(spr5296.abtt(5251, 17, 34441)))
                {
                    break;
                }
                string key = ExtractKey(line);
                // A repeated key makes Hashtable.Add throw, which fails the whole load.
                hashtable.Add(key, line);
            }
            return hashtable;
        }
    }

    public static string DecodeBase64(string text)
    {
        byte[] bytes = Convert.FromBase64String(text);
        return Encoding.Unicode.GetString(bytes);
    }

    private static string ExtractKey(string line)
    {
        int num = line.IndexOf(spr5296.abtt(5268, 15, 30146));
        int num2 = line.IndexOf(spr5296.abtt(5268, 15, 30146));
        return line.Substring(num + 1, num2 - num - 1);
    }

    private static void SkipHeader(TextReader reader)
    {
        reader.ReadLine();
        reader.ReadLine();
    }
}
