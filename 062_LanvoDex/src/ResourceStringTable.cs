/// <summary>
/// Loads a table of text lines from an embedded resource once per process and looks them up by key,
/// either directly or through IStringTransformer. The Table property uses double-checked locking on
/// a volatile field, so concurrent first callers run Load only once. Load reads the resource as
/// Base64 that holds UTF-16 text and skips two header lines. It stores each following line under a
/// key cut from that line, and stops at the first line that starts with a marker prefix.
/// </summary>
internal class ResourceStringTable : IStringTransformer
{
    private static readonly object syncRoot = new object();

    private static volatile System.Collections.Hashtable table;

    private static System.Collections.Hashtable Table
    {
        get
        {
            if (table == null)
            {
                lock (syncRoot)
                {
                    if (table == null)
                    {
                        table = Load();
                    }
                }
            }
            return table;
        }
    }

    public string GetValue(string key)
    {
        // A missing key returns null, because the Hashtable indexer returns null for keys it does
        // not hold.
        return (string)Table[key];
    }

    string IStringTransformer.Transform(string key)
    {
        return GetValue(key);
    }

    private static System.Collections.Hashtable Load()
    {
        int cipherKey = 3;
        System.IO.Stream stream = EnvironmentHelper.OpenEmbeddedResource(LanvoDex.Actions.PdfNamedAction.DecryptString(@"«­³¶´¹", cipherKey));
        try
        {
            string text = string.Empty;
            using (System.IO.StreamReader reader = new System.IO.StreamReader(stream))
            {
                text = DecodeText(reader.ReadToEnd());
            }
            using (System.IO.TextReader lines = new System.IO.StringReader(text))
            {
                System.Collections.Hashtable result = new System.Collections.Hashtable(190);
                SkipHeader(lines);
                string line;
                while ((line = lines.ReadLine()) != null)
                {
                    if (line.StartsWith(LanvoDex.Actions.PdfNamedAction.DecryptString(@"­«³¹´¿±¶", cipherKey)))
                    {
                        break;
                    }
                    string key = ExtractKey(line);
                    // The whole line is stored as the value. Hashtable.Add throws
                    // ArgumentException if two lines produce the same key.
                    result.Add((object)key, (object)line);
                }
                return result;
            }
        }
        finally
        {
            if (stream != null)
            {
                stream.Dispose();
            }
        }
    }

    public static string DecodeText(string encoded)
    {
        // Input that is not valid Base64 makes FromBase64String throw FormatException, and Load
        // passes that exception on to its caller.
        byte[] bytes = System.Convert.FromBase64String(encoded);
        string text = System.Text.Encoding.Unicode.GetString(bytes);
        return text;
    }

    private static string ExtractKey(string line)
    {
        int cipherKey = 7;
        int start = line.IndexOf(LanvoDex.Actions.PdfNamedAction.DecryptString(@"´«¿±³·", cipherKey));
        int end = line.IndexOf(LanvoDex.Actions.PdfNamedAction.DecryptString(@"´«¿±³·", cipherKey));
        return line.Substring(start + 1, end - start - 1);
    }

    private static void SkipHeader(System.IO.TextReader reader)
    {
        reader.ReadLine();
        reader.ReadLine();
    }
}
