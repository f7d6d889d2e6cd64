/*
 * Provides string settings read from a resource stream, loaded once on the first lookup and kept
 * in a shared static table. The resource text is Base64 that decodes to UTF-16; its first two
 * lines are skipped, and each later line is stored whole under a key cut from it until a line with
 * a set prefix ends the scan.
 */
using System;
using System.Collections;
using System.IO;
using System.Runtime.CompilerServices;
using System.Text;

internal class ResourceSettings : ISettingsLookup
{
    private static readonly object syncRoot;

    private static volatile Hashtable settings;

    [SpecialName]
    private static Hashtable GetSettings()
    {
        // Double-checked locking: the volatile field lets the unlocked null test see a finished
        // table, and the second test under the lock keeps two threads from both loading.
        if (settings == null)
        {
            lock (syncRoot)
            {
                if (settings == null)
                {
                    settings = LoadSettings();
                }
            }
        }
        return settings;
    }

    public string GetValue(string key)
    {
        // Hashtable returns null for a key that is not present, so a missing setting comes back as
        // null.
        return (string)GetSettings()[key];
    }

    string ISettingsLookup.GetSetting(string key)
    {
        return GetValue(key);
    }

    private static Hashtable LoadSettings()
    {
        int num = 16;
        Hashtable result = null;
        using (Stream stream = ResourceStreamOpener.OpenStream(LanvoDex.Actions.PdfNamedAction.b("", num)))
        {
            string text = string.Empty;
            using (StreamReader reader = new StreamReader(stream))
            {
                text = DecodeBase64(reader.ReadToEnd());
            }
            using (TextReader lines = new StringReader(text))
            {
                Hashtable table = new Hashtable(190);
                SkipHeader(lines);
                string line;
                while ((line = lines.ReadLine()) != null)
                {
                    if (line.StartsWith(LanvoDex.Actions.PdfNamedAction.b("", num)))
                    {
                        break;
                    }
                    string key = ExtractKey(line);
                    // The whole line is the value, not just the part after the key; Hashtable.Add
                    // throws on a repeated key, so duplicate keys in the resource fail the load.
                    table.Add(key, line);
                }
                result = table;
            }
        }
        return result;
    }

    public static string DecodeBase64(string value)
    {
        byte[] bytes = Convert.FromBase64String(value);
        string result = Encoding.Unicode.GetString(bytes);
        return result;
    }

    private static string ExtractKey(string line)
    {
        int num3 = 5;
        int num = line.IndexOf(LanvoDex.Actions.PdfNamedAction.b("", num3));
        int num2 = line.IndexOf(LanvoDex.Actions.PdfNamedAction.b("", num3));
        return line.Substring(num + 1, num2 - num - 1);
    }

    private static void SkipHeader(TextReader reader)
    {
        reader.ReadLine();
        reader.ReadLine();
    }

    public ResourceSettings()
    {
    }

    static ResourceSettings()
    {
        syncRoot = new object();
    }
}
