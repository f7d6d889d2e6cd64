/*
 * Keeps a two-way lookup between glyph names and integer codes. AddMapping fills both tables, and
 * the getters read them, so a miss returns code 0 or the ".notdef" name instead of null.
 */
using System.Collections;
abstract class GlyphNameMap
{
    protected const int NotDefGlyph = 0;
    public const string NotDefName = ".notdef";
    /// <summary>
    /// Each name maps to the int array passed to AddMapping, and each code maps to an ArrayList of
    /// the names added for it, in insertion order.
    /// </summary>
    Hashtable codesByName;
    Hashtable namesByCode;

    public GlyphNameMap()
    {
        this.codesByName = new Hashtable();
        this.namesByCode = new Hashtable();
    }

    public int GetCode(string name)
    {
        if (this.codesByName.ContainsKey(name))
        {
            // The first element wins, so after AddMapping("a", 5, 9) this returns 5.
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
        int[] codes = new int[1];
        return codes;
    }

    public string GetName(int code)
    {
        if (this.namesByCode.ContainsKey(code))
        {
            return (string)((ArrayList)this.namesByCode[code])[0];
        }
        return ".notdef";
    }

    public string[] GetNames(int code)
    {
        if (this.namesByCode.ContainsKey(code))
        {
            return (string[])((ArrayList)this.namesByCode[code]).ToArray(typeof(string));
        }
        return new string[] { ".notdef" };
    }

    /// <summary>
    /// A repeated call for the same name replaces its code array, but code name lists only grow, so
    /// codes from the earlier call still list the name.
    /// </summary>
    internal void AddMapping(string name, params int[] codes)
    {
        this.codesByName[name] = codes;
        foreach (int code in codes)
        {
            if (!this.namesByCode.ContainsKey(code))
            {
                this.namesByCode.Add(code, new ArrayList());
            }
            ((ArrayList)this.namesByCode[code]).Add(name);
        }
    }

    internal int[] GetAllCodes()
    {
        ArrayList list = new ArrayList();
        // The order follows Hashtable enumeration, not numeric order.
        foreach (int code in this.namesByCode.Keys)
        {
            list.Add(code);
        }
        return (int[])list.ToArray(typeof(int));
    }
}
