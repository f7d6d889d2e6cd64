/*
 * Keeps a two-way map between integer character codes and glyph names in two Hashtables, and every
 * write updates both together. Mappings come in as ints or as octal strings, and writes are
 * ignored while isReadOnly is set. Lookups fall back to an empty string or 0 instead of throwing.
 * Whole strings are encoded one character at a time through ResourceIndex, which is passed this
 * table.
 */
using System.Collections;

internal class EncodingTable
{
    protected const int UnmappedCode = 0;
    public const string NotdefName = ".notdef";
    protected Hashtable CodeToName;
    protected Hashtable NameToCode;
    private bool isReadOnly;

    public EncodingTable(): this(false)
    {
    }

    public EncodingTable(bool flag)
    {
        this.CodeToName = new Hashtable();
        this.NameToCode = new Hashtable();
    }

    /// <summary>
    /// Both maps become shallow Hashtable clones of the source, so mappings added later to either
    /// table don't show up in the other.
    /// </summary>
    public EncodingTable(EncodingTable source)
    {
        this.CopyFrom(source);
    }

    /// <summary>
    /// Reads the string as base 8, e.g. "101" gives 65; a digit 8 or 9 makes Convert throw
    /// FormatException.
    /// </summary>
    public static int ParseOctal(string value)
    {
        return System.Convert.ToInt32(value, 8);
    }
    
    public void CopyFrom(EncodingTable source)
    {
        this.CodeToName = (Hashtable)source.CodeToName.Clone();
        this.NameToCode = (Hashtable)source.NameToCode.Clone();
    }
    
    public bool ContainsName(string name)
    {
        return this.NameToCode.ContainsKey(name);
    }

    public bool ContainsCode(int code)
    {
        return this.CodeToName.ContainsKey(code);
    }

    /// <summary>
    /// Names come out in Hashtable enumeration order, not sorted by code.
    /// </summary>
    public virtual string[] GetNames()
    {
        System.Collections.ArrayList names = new System.Collections.ArrayList();
        foreach (string name in this.NameToCode.Keys)
        {
            names.Add(name);
        }
        return (string[])names.ToArray(typeof(string));
    }

    /// <summary>
    /// An unmapped code, or one mapped to null, yields an empty string rather than NotdefName.
    /// </summary>
    public virtual string GetName(int code)
    {
        object name = null;
        string missing = "";
        if (this.CodeToName.ContainsKey(code))
        {
            name = this.CodeToName[code];
        }
        if (name == null)
        {
            return missing;
        }
        return (string)name;
    }
    
    /// <summary>
    /// A missing name returns 0, the same value as UnmappedCode, so a name really mapped to 0 can't
    /// be told apart from an absent one.
    /// </summary>
    public virtual int GetCode(string name)
    {
        int code = 0;
        System.Object value = this.NameToCode[name];
        if (value == null)
        {
            return 0;
        }
        code = (int)value;
        return code;
    }
    
    /// <summary>
    /// Input equal to the spr3594.trn value is dropped; any other string is parsed as octal and
    /// stored through AddMapping.
    /// </summary>
    public void AddNamedMapping(string octalCode, string name)
    {
        int code;
        if (octalCode != spr3594.trn("ኻ"))
        {
            if (this.isReadOnly)
                return;
            code = System.Convert.ToInt32(octalCode, 8);
            this.AddMapping(code, name);
        }
    }

    /// <summary>
    /// Overwrites both directions but leaves stale entries: mapping 65 to "A" and then 66 to "A"
    /// keeps CodeToName[65] as "A" while NameToCode["A"] becomes 66.
    /// </summary>
    public void AddMapping(int code, string name)
    {
        if (!this.isReadOnly)
        {
            this.CodeToName[code] = name;
            this.NameToCode[name] = code;
        }
    }

    public void AddOctalMapping(string octalCode, string name)
    {
        int code;
        if (octalCode != spr3594.trn("ጵ"))
        {
            if (this.isReadOnly)
                return;
            code = System.Convert.ToInt32(octalCode, 8);
            this.ReplaceMapping(code, name);
        }
    }

    public void ReplaceMapping(int code, string name)
    {
        if (this.isReadOnly)
            return;
        if (this.CodeToName.ContainsKey(code))
        {
            this.CodeToName.Remove(code);
        }
        this.CodeToName[code] = name;
        this.NameToCode[name] = code;
    }

    /// <summary>
    /// Each character yields exactly one char, so the output is always as long as the input.
    /// </summary>
    public virtual string EncodeString(string text)
    {
        string result = string.Empty;
        
        for (int i = 0; i < text.Length; i++)
        {
            char c = text[i];
            int code = this.TranslateChar(c);
            result += (char)code;
        }
        return result;
    }

    public virtual string TranslateString(string text, bool flag)
    {
        string result = string.Empty;
        for (int i = 0; i < text.Length; i++)
        {
            char c = text[i];
            int code = this.TranslateCharCode(c);
            result += (char)code;
        }
        return result;
    }

    public virtual char TranslateChar(char c)
    {
        return (char)ResourceIndex.FindCode(c, this);
    }

    public virtual char TranslateCharCode(char c)
    {
        return (char)ResourceIndex.LookupFirst((int)c, this);
    }
}
