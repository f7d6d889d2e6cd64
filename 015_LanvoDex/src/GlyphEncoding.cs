/*
 * Keeps a two-way map between glyph names and integer codes. AddMapping fills both tables at once:
 * each name points to the code array it was given, and each code collects every name mapped to it,
 * in the order they were added. Lookups fall back to code 0 or a helper-made name when nothing is
 * stored.
 */
using System;
using System.Collections;

internal abstract class GlyphEncoding
{
    protected const int DefaultCode = 0;

    public const string NotDefName = ".notdef";

    /// <summary>
    /// Each value is an int array; its first element is the code GetCode reports.
    /// </summary>
    private Hashtable codesByName;

    /// <summary>
    /// Keys are boxed ints and each value is an ArrayList of names, so several names may share one
    /// code.
    /// </summary>
    private Hashtable namesByCode;

    public GlyphEncoding()
    {
        this.codesByName = new Hashtable();
        this.namesByCode = new Hashtable();
    }

    public int GetCode(string name)
    {
        if (this.codesByName.ContainsKey(name))
        {
            return ((int[])this.codesByName[name])[0];
        }
        return 0;
    }

    public int[] GetCodes(string name)
    {
        if (this.codesByName.ContainsKey(name))
        {
            return (int[])this.codesByName[name];
        }
        // An unknown name yields a one-element array holding 0, matching GetCode.
        int[] array = new int[1];
        return array;
    }

    public string GetName(int code)
    {
        int num = 17;
        if (this.namesByCode.ContainsKey(code))
        {
            return (string)((ArrayList)this.namesByCode[code])[0];
        }
        return LanvoDex.Actions.PdfNamedAction.b("", num);
    }

    public string[] GetNames(int code)
    {
        int num = 4;
        if (this.namesByCode.ContainsKey(code))
        {
            return (string[])((ArrayList)this.namesByCode[code]).ToArray(typeof(string));
        }
        return new string[]
        {
            LanvoDex.Actions.PdfNamedAction.b("", num)
        };
    }

    internal void AddMapping(string name, params int[] codes)
    {
        // Assigning through the indexer replaces any earlier code array for this name instead of
        // throwing.
        this.codesByName[name] = codes;
        int[] array = codes;
        for (int i = 0; i < array.Length; i++)
        {
            int code = array[i];
            if (!this.namesByCode.ContainsKey(code))
            {
                this.namesByCode.Add(code, new ArrayList());
            }
            ((ArrayList)this.namesByCode[code]).Add(name);
        }
    }

    /// <summary>
    /// Returns only codes that have at least one name, in the Hashtable's unspecified key order.
    /// </summary>
    internal int[] GetAllCodes()
    {
        ArrayList arrayList = new ArrayList();
        IEnumerator enumerator = this.namesByCode.Keys.GetEnumerator();
        try
        {
            while (enumerator.MoveNext())
            {
                int code = (int)enumerator.Current;
                arrayList.Add(code);
            }
        }
        finally
        {
            IDisposable disposable = enumerator as IDisposable;
            if (disposable != null)
            {
                disposable.Dispose();
            }
        }
        return (int[])arrayList.ToArray(typeof(int));
    }
}
