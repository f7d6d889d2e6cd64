/*
 * Builds three lookup tables of EncodedEntry objects, keyed by name, by first code and by value,
 * once per process in the static constructor. The entries come line by line from an embedded
 * manifest resource. In the code and value tables a key holds a single entry until a second entry
 * shares it, after which it holds an ArrayList of all of them, so readers check the stored type.
 * The static lookups map names to codes and map codes or values back to names, and FindCode feeds
 * candidate names through a container's valbemex. Dispose, also run by the finalizer, clears these
 * static tables for every caller.
 */
using System;
using System.Collections;
using System.IO;
using System.Reflection;

internal class ResourceIndex : IDisposable
{
    private static readonly Hashtable entriesByName;
    private static readonly Hashtable entriesByCode;
    private static readonly Hashtable entriesByValue;
    private static readonly ResourceIndex instance;

    /// <summary>
    /// Finalizing any ResourceIndex instance clears the static tables shared by the whole process.
    /// </summary>
    ~ResourceIndex()
    {
        Dispose();
    }

    public void Dispose()
    {
        entriesByName.Clear();
        entriesByCode.Clear();
        entriesByValue.Clear();
    }

    static ResourceIndex()
    {
        int key = 7;

        entriesByName = new Hashtable();
        entriesByCode = new Hashtable();
        entriesByValue = new Hashtable();
        instance = new ResourceIndex();

        string resourceName = LanvoDex.Actions.PdfNamedAction.b("", key);
        // A missing resource yields null, and the StreamReader constructor then throws inside the
        // try. Any exception here surfaces as a TypeInitializationException on first use of the
        // type.
        Stream stream = Assembly.GetExecutingAssembly().GetManifestResourceStream(resourceName);

        try
        {
            StreamReader reader = new StreamReader(stream);
            while (!reader.EndOfStream)
            {
                string line = reader.ReadLine();
                EncodedEntry entry = new EncodedEntry(line);
                // Hashtable.Add throws on a duplicate key, so every name in the resource must be
                // unique.
                entriesByName.Add(entry.Name, entry);

                // Reading FirstCode throws for values shorter than four digits, so every stored
                // entry has at least one code.
                if (!entriesByCode.ContainsKey(entry.FirstCode))
                {
                    entriesByCode.Add(entry.FirstCode, entry);
                }
                else
                {
                    object existing = entriesByCode[entry.FirstCode];
                    // Three entries with code 65 show the pattern: the first is stored directly,
                    // the second turns the slot into a list of both, and the third is appended.
                    if (existing is EncodedEntry)
                    {
                        ArrayList list = new ArrayList();
                        list.Add(existing);
                        entriesByCode[entry.FirstCode] = list;
                    }
                    ((IList)entriesByCode[entry.FirstCode]).Add(entry);
                }

                if (!entriesByValue.ContainsKey(entry.Value))
                {
                    entriesByValue.Add(entry.Value, entry);
                }
                else
                {
                    object existing = entriesByValue[entry.Value];
                    if (existing is EncodedEntry)
                    {
                        ArrayList list = new ArrayList();
                        list.Add(existing);
                        entriesByValue[entry.Value] = list;
                    }
                    ((IList)entriesByValue[entry.Value]).Add(entry);
                }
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

    public static ResourceIndex Instance
    {
        get
        {
            return instance;
        }
    }

    public static int[] LookupCodes(string name)
    {
        if (entriesByName.ContainsKey(name))
        {
            return ((EncodedEntry)entriesByName[name]).Codes;
        }

        // An unknown name yields a one-element array holding 0, so indexing [0] on the result is
        // always in range.
        int[] codes = new int[1];
        return codes;
    }

    public static int FirstCodeOf(int index, ActionContainerBase container)
    {
        return LookupCodes(container.valbemex(index))[0];
    }

    public static int FindCode(char character, ActionContainerBase container)
    {
        // The character's UTF-16 value is looked up as a first code.
        string[] names = NamesByCode((int)character);
        if (names.Length == 0)
        {
            return 0;
        }

        int code = 0;
        int position = 0;
        // Names are tried in table order, which is resource order for shared codes. The first
        // nonnegative result wins; if none qualifies, the last result is returned. For example,
        // results -1 then 3 return 3.
        while (position < names.Length)
        {
            if ((code = container.valbemex(names[position++])) >= 0)
            {
                return code;
            }
        }

        return code;
    }

    /// <summary>
    /// Each call builds a new array, so callers may modify it.
    /// </summary>
    public static string[] NamesByCode(int code)
    {
        if (!entriesByCode.ContainsKey(code))
        {
            return new string[0];
        }

        object found = entriesByCode[code];
        if (!(found is IList))
        {
            return new string[] { ((EncodedEntry)found).Name };
        }

        IList list = (IList)found;
        string[] names = new string[list.Count];
        for (int i = 0; i < list.Count; i++)
        {
            names[i] = ((EncodedEntry)list[i]).Name;
        }
        return names;
    }

    /// <summary>
    /// The value key is the string after the removal step in EncodedEntry's line constructor.
    /// </summary>
    public static string[] NamesByValue(string value)
    {
        if (!entriesByValue.ContainsKey(value))
        {
            return new string[0];
        }

        object found = entriesByValue[value];
        if (!(found is IList))
        {
            return new string[] { ((EncodedEntry)found).Name };
        }

        IList list = (IList)found;
        string[] names = new string[list.Count];
        for (int i = 0; i < list.Count; i++)
        {
            names[i] = ((EncodedEntry)list[i]).Name;
        }
        return names;
    }
}
