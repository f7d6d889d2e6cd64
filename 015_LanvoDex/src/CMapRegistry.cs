/// <summary>
/// Loads name;hex-text lines from an embedded resource, once, in the static constructor, into three
/// static tables keyed by name, by first code point and by text. The index and text tables hold a
/// single CodeMapping per key until a key repeats, after which they hold an ArrayList of every
/// mapping for that key. The lookup methods unwrap both forms into name arrays or code points.
/// Dispose and the finalizer empty the tables that every caller shares.
/// </summary>
internal class CMapRegistry : System.IDisposable
{
    private static readonly System.Collections.Hashtable byName;
    /// <summary>
    /// Each value is either one CodeMapping or an IList of them when several lines share the same
    /// first code point.
    /// </summary>
    private static readonly System.Collections.Hashtable byIndex;
    private static readonly System.Collections.Hashtable byText;
    private static readonly CMapRegistry instance;

    /// <summary>
    /// Finalizing any instance clears the shared static tables for the whole process, not just for
    /// that instance.
    /// </summary>
    ~CMapRegistry()
    {
        Dispose();
    }

    public void Dispose()
    {
        byName.Clear();
        byIndex.Clear();
        byText.Clear();
    }

    static CMapRegistry()
    {
        byName = new System.Collections.Hashtable();
        byIndex = new System.Collections.Hashtable();
        byText = new System.Collections.Hashtable();
        instance = new CMapRegistry();
        // The resource name comes from PdfNamedAction.b; if the stream cannot be found, the
        // StreamReader constructor throws and type initialization fails.
        string resourceName = LanvoDex.Actions.PdfNamedAction.b("", 7);
        using (System.IO.Stream stream = System.Reflection.Assembly.GetExecutingAssembly().GetManifestResourceStream(resourceName))
        {
            System.IO.StreamReader reader = new System.IO.StreamReader(stream);
            while (!reader.EndOfStream)
            {
                string line = reader.ReadLine();
                CodeMapping mapping = new CodeMapping(line);
                // Hashtable.Add throws on a repeated key, so names must be unique in the resource;
                // only index and text keys may repeat.
                byName.Add(mapping.Name, mapping);

                if (!byIndex.ContainsKey(mapping.Index))
                {
                    byIndex.Add(mapping.Index, mapping);
                }
                else
                {
                    // On the first repeat, the single entry is swapped for a list that holds it,
                    // and the new mapping is then appended. For example, three lines with first
                    // code 0x41 end up as a three-item list in file order.
                    object existing = byIndex[mapping.Index];
                    if (existing is CodeMapping)
                    {
                        System.Collections.ArrayList list = new System.Collections.ArrayList();
                        list.Add(existing);
                        byIndex[mapping.Index] = list;
                    }
                    ((System.Collections.IList)byIndex[mapping.Index]).Add(mapping);
                }

                // Uses the same single-or-list scheme as byIndex, keyed by the hex text after
                // CodeMapping has cleaned it.
                if (!byText.ContainsKey(mapping.Text))
                {
                    byText.Add(mapping.Text, mapping);
                }
                else
                {
                    object existing = byText[mapping.Text];
                    if (existing is CodeMapping)
                    {
                        System.Collections.ArrayList list = new System.Collections.ArrayList();
                        list.Add(existing);
                        byText[mapping.Text] = list;
                    }
                    ((System.Collections.IList)byText[mapping.Text]).Add(mapping);
                }
            }
        }
    }

    public static CMapRegistry GetInstance
    {
        get { return instance; }
    }

    /// <summary>
    /// An unknown name yields a new one-element array {0}, so callers that read [0] get 0 instead
    /// of an exception.
    /// </summary>
    public static int[] LookupCodes(string name)
    {
        if (byName.ContainsKey(name))
        {
            return ((CodeMapping)byName[name]).CodePoints;
        }

        return new int[1];
    }

    /// <summary>
    /// Maps the code to a glyph name through the table, then returns the first code point of that
    /// name's mapping, or 0 if the name is unknown.
    /// </summary>
    public static int GetCode(int code, EncodingTable table)
    {
        return LookupCodes(table.GetName(code))[0];
    }

    /// <summary>
    /// The char widens to int and is used as a first-code-point key. Names that share it are tried
    /// in load order until table.GetCode returns a non-negative code. If every name fails, the last
    /// negative result is returned; if there are no names, the result is 0.
    /// </summary>
    public static int GetCodeForChar(char ch, EncodingTable table)
    {
        string[] names = GetFamilyNames(ch);
        if (names.Length == 0)
        {
            return 0;
        }

        int code = 0;
        int i = 0;
        while (i < names.Length)
        {
            code = table.GetCode(names[i++]);
            if (code >= 0)
            {
                break;
            }
        }

        return code;
    }

    /// <summary>
    /// Returns the names of every mapping whose first code point equals index, in load order, or an
    /// empty array when there are none.
    /// </summary>
    public static string[] GetFamilyNames(int index)
    {
        if (!byIndex.ContainsKey(index))
        {
            return new string[0];
        }

        object entry = byIndex[index];
        if (!(entry is System.Collections.IList))
        {
            return new string[] { ((CodeMapping)entry).Name };
        }

        System.Collections.IList list = (System.Collections.IList)entry;
        string[] names = new string[list.Count];
        for (int i = 0; i < list.Count; i++)
        {
            names[i] = ((CodeMapping)list[i]).Name;
        }
        return names;
    }

    /// <summary>
    /// Works like GetFamilyNames but matches the exact stored hex text of a mapping.
    /// </summary>
    public static string[] GetNames(string text)
    {
        if (!byText.ContainsKey(text))
        {
            return new string[0];
        }

        object entry = byText[text];
        if (!(entry is System.Collections.IList))
        {
            return new string[] { ((CodeMapping)entry).Name };
        }

        System.Collections.IList list = (System.Collections.IList)entry;
        string[] names = new string[list.Count];
        for (int i = 0; i < list.Count; i++)
        {
            names[i] = ((CodeMapping)list[i]).Name;
        }
        return names;
    }
}
