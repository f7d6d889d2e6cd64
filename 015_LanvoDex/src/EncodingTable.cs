/// <summary>
/// Keeps a two-way mapping between integer character codes and glyph names in two hashtables,
/// codeToName and nameToCode, which AddMapping and ReplaceMapping write together. The octal setters
/// parse their code string in base 8 before delegating, so "101" becomes 65. A lookup that finds no
/// entry returns either a string from PdfNamedAction.b (by code) or zero (by name). The string
/// methods send each character through CMapRegistry together with this table.
/// </summary>
internal class EncodingTable
{
    protected const int NotDefCode = 0;

    public const string NotDefName = ".notdef";

    protected System.Collections.Hashtable codeToName;

    protected System.Collections.Hashtable nameToCode;

    private bool isReadOnly;

    public EncodingTable() : this(false)
    {
    }

    public EncodingTable(bool flag)
    {
        codeToName = new System.Collections.Hashtable();
        nameToCode = new System.Collections.Hashtable();
    }

    /// <summary>
    /// Clones both hashtables, so mappings added later to either table do not show up in the other.
    /// </summary>
    public EncodingTable(EncodingTable other)
    {
        CopyFrom(other);
    }

    /// <summary>
    /// Base 8 parse: "101" gives 65, while a digit 8 or 9 makes Convert throw FormatException.
    /// </summary>
    public static int ParseOctal(string text)
    {
        return System.Convert.ToInt32(text, 8);
    }

    public void CopyFrom(EncodingTable other)
    {
        codeToName = (System.Collections.Hashtable)other.codeToName.Clone();
        nameToCode = (System.Collections.Hashtable)other.nameToCode.Clone();
    }

    public bool ContainsName(string name)
    {
        return nameToCode.ContainsKey(name);
    }

    public bool ContainsCode(int code)
    {
        return codeToName.ContainsKey(code);
    }

    public virtual string[] GetNames()
    {
        // Keys come out in hashtable order, so the array has no defined ordering.
        System.Collections.ArrayList arrayList = new System.Collections.ArrayList();
        foreach (string text in nameToCode.Keys)
        {
            arrayList.Add(text);
        }
        return (string[])arrayList.ToArray(typeof(string));
    }

    public virtual string GetName(int code)
    {
        object obj = null;
        // A missing key and a key stored with a null value both end at the PdfNamedAction.b
        // fallback instead of throwing.
        if (codeToName.ContainsKey(code))
        {
            obj = codeToName[code];
        }
        if (obj == null)
        {
            return LanvoDex.Actions.PdfNamedAction.b("", 16);
        }
        return (string)obj;
    }

    public virtual int GetCode(string name)
    {
        object obj = nameToCode[name];
        if (obj == null)
        {
            // This is the same value as NotDefCode, so an absent name looks like a name mapped to
            // code 0.
            return 0;
        }
        return (int)obj;
    }

    public void SetByOctalCode(string octalCode, string name)
    {
        if (isReadOnly)
        {
            return;
        }
        // A string equal to the PdfNamedAction.b value is skipped, and any other string is parsed
        // as octal, for example "040" adds code 32.
        if (octalCode != LanvoDex.Actions.PdfNamedAction.b("", 8))
        {
            int code = System.Convert.ToInt32(octalCode, 8);
            AddMapping(code, name);
        }
    }

    public void AddMapping(int code, string name)
    {
        if (isReadOnly)
        {
            return;
        }
        // If a name is reused for a second code, nameToCode keeps only the later code while
        // codeToName keeps both entries.
        codeToName[code] = name;
        nameToCode[name] = code;
    }

    public void ReplaceByOctalCode(string octalCode, string name)
    {
        if (isReadOnly)
        {
            return;
        }
        if (octalCode != LanvoDex.Actions.PdfNamedAction.b("", 5))
        {
            int code = System.Convert.ToInt32(octalCode, 8);
            this.ReplaceMapping(code, name);
        }
    }

    public void ReplaceMapping(int code, string name)
    {
        if (isReadOnly)
        {
            return;
        }
        if (codeToName.ContainsKey(code))
        {
            codeToName.Remove(code);
        }
        codeToName[code] = name;
        nameToCode[name] = code;
    }

    public virtual string MapString(string text)
    {
        string result = string.Empty;
        // Builds the result one character at a time by casting each CMapRegistry code back to
        // char. Empty input returns an empty string.
        for (int i = 0; i < text.Length; i++)
        {
            char c = text[i];
            int code = MapChar(c);
            result = result + (char)code;
        }
        return result;
    }

    public virtual string MapStringWithFlag(string text, bool flag)
    {
        string result = string.Empty;
        for (int i = 0; i < text.Length; i++)
        {
            char c = text[i];
            int code = this.MapCharAsCode(c);
            result = result + (char)code;
        }
        return result;
    }

    public virtual char MapChar(char c)
    {
        return (char)CMapRegistry.GetCodeForChar(c, this);
    }

    public virtual char MapCharAsCode(char c)
    {
        return (char)CMapRegistry.GetCode(c, this);
    }

}
