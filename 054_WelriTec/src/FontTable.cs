using WelriTec;
using WelriTec.Documents;
using WelriTec.Fields;
using WelriTec.Interface;
using System;
using System.Collections.Generic;
using System.IO;

#if WELRITEC_PRSPR_FONTTABLE_UNUSED // FontTable (the ascii/high-ansi font maps over FontDescriptor.2): named by no built file (the built FontTable names are members of other types); FontDescriptor.2.cs, named only here, is out
internal class FontTable : OwnerHolder, IDisposable
{
    private Dictionary<string, FontFamily> dfl;

    private Dictionary<string, FontDescriptor> dfm;

    private Dictionary<string, FontDescriptor> dfn;

    private Dictionary<string, Stream> dfo;

    private Dictionary<short, string> dfp;

    public Dictionary<string, FontFamily> FontFamilies
    {
        get
        {
            if (this.dfl == null)
            {
                this.dfl = new Dictionary<string, FontFamily>();
            }
            return this.dfl;
        }
    }

    public Dictionary<string, FontDescriptor> AsciiFonts
    {
        get
        {
            if (this.dfm == null)
            {
                this.dfm = new Dictionary<string, FontDescriptor>();
            }
            return this.dfm;
        }
    }

    public Dictionary<string, FontDescriptor> HighAnsiFonts
    {
        get
        {
            if (this.dfn == null)
            {
                this.dfn = new Dictionary<string, FontDescriptor>();
            }
            return this.dfn;
        }
    }

    public Dictionary<string, Stream> EmbeddedFontStreams
    {
        get
        {
            if (this.dfo == null)
            {
                this.dfo = new Dictionary<string, Stream>();
            }
            return this.dfo;
        }
    }

    public void SetEmbeddedFontStreams(Dictionary<string, Stream> streams)
    {
        this.dfo = streams;
    }

    public Dictionary<short, string> DefaultFontNames
    {
        get
        {
            if (this.dfp == null)
            {
                this.dfp = new Dictionary<short, string>();
            }
            return this.dfp;
        }
    }

    public FontTable(Document doc) : base(doc)
    {
        InitializeDefaultFontNames();
    }

    internal FontTable Clone()
    {
        FontTable clone = new FontTable(base.m_doc);
        Dictionary<string, FontFamily>.Enumerator enumerator = FontFamilies.GetEnumerator();
        Dictionary<string, FontDescriptor>.Enumerator enumerator2 = AsciiFonts.GetEnumerator();
        Dictionary<string, Stream>.Enumerator enumerator3 = EmbeddedFontStreams.GetEnumerator();
        try
        {
            while (enumerator3.MoveNext())
            {
                KeyValuePair<string, Stream> keyValuePair = enumerator3.Current;
                clone.EmbeddedFontStreams.Add(keyValuePair.Key, keyValuePair.Value);
            }
        }
        finally
        {
            enumerator3.Dispose();
        }
        try
        {
            while (enumerator.MoveNext())
            {
                KeyValuePair<string, FontFamily> keyValuePair2 = enumerator.Current;
                clone.FontFamilies.Add(keyValuePair2.Key, keyValuePair2.Value.Clone());
            }
        }
        finally
        {
            enumerator.Dispose();
        }
        try
        {
            while (enumerator2.MoveNext())
            {
                KeyValuePair<string, FontDescriptor> keyValuePair3 = enumerator2.Current;
                clone.AsciiFonts.Add(keyValuePair3.Key, keyValuePair3.Value.Clone());
            }
        }
        finally
        {
            enumerator2.Dispose();
        }
        Dictionary<string, FontDescriptor>.Enumerator enumerator4 = HighAnsiFonts.GetEnumerator();
        try
        {
            while (enumerator4.MoveNext())
            {
                KeyValuePair<string, FontDescriptor> keyValuePair4 = enumerator4.Current;
                clone.HighAnsiFonts.Add(keyValuePair4.Key, keyValuePair4.Value.Clone());
            }
        }
        finally
        {
            enumerator4.Dispose();
        }
        return clone;
    }

    new public void Dispose()
    {
        if (this.dfl != null)
        {
            this.dfl.Clear();
            this.dfl = null;
        }
        if (this.dfm != null)
        {
            this.dfm.Clear();
            this.dfm = null;
        }
        if (this.dfn != null)
        {
            this.dfn.Clear();
            this.dfn = null;
        }
        if (this.dfp != null)
        {
            this.dfp.Clear();
            this.dfp = null;
        }
        base.m_doc = null;
    }

    private void InitializeDefaultFontNames()
    {
        DefaultFontNames.Add(1041, "");
        DefaultFontNames.Add(1042, "");
        DefaultFontNames.Add(1028, "");
        DefaultFontNames.Add(2052, "");
        DefaultFontNames.Add(1025, "");
        DefaultFontNames.Add(1037, "");
        DefaultFontNames.Add(1054, "");
        DefaultFontNames.Add(1118, "");
        DefaultFontNames.Add(1139, "");
        DefaultFontNames.Add(1093, "");
        DefaultFontNames.Add(2117, "");
        DefaultFontNames.Add(1095, "");
        DefaultFontNames.Add(1107, "");
        DefaultFontNames.Add(1099, "");
        DefaultFontNames.Add(1116, "");
        DefaultFontNames.Add(1144, "");
        DefaultFontNames.Add(1105, "");
        DefaultFontNames.Add(2129, "");
        DefaultFontNames.Add(2144, "");
        DefaultFontNames.Add(1098, "");
        DefaultFontNames.Add(1097, "");
        DefaultFontNames.Add(1114, "");
        DefaultFontNames.Add(1096, "");
        DefaultFontNames.Add(1100, "");
        DefaultFontNames.Add(1108, "");
        DefaultFontNames.Add(1104, "");
        DefaultFontNames.Add(2128, "");
        DefaultFontNames.Add(1079, "");
    }

    public string ResolveFont(string text)
    {
        return this.ResolveFontForHint(text, FontTypeHint.Default);
    }

    public string ResolveFontForHint(string fontName, FontTypeHint hint)
    {
        if (fontName.Trim().Length == 0)
        {
            return string.Empty;
        }
        if (!fontName.StartsWith("") && !fontName.StartsWith(""))
        {
            return string.Empty;
        }
        if (Document.ThemeFontLanguage == null)
        {
            return string.Empty;
        }
        if (Document.Themes == null)
        {
            return string.Empty;
        }
        bool flag = fontName.StartsWith("");
        string prefix = flag ? "" : "";
        Dictionary<string, FontDescriptor> fonts = flag ? HighAnsiFonts : AsciiFonts;
        string name = fontName.Replace(prefix, string.Empty);
        if (hint != FontTypeHint.Default)
        {
            return this.ResolveFontFromDictionary(hint, fonts);
        }
        if (name == "" || name == "")
        {
            return this.ResolveFontFromDictionary(FontTypeHint.Default, fonts);
        }
        if (name == "")
        {
            return this.ResolveFontFromDictionary(FontTypeHint.EastAsia, fonts);
        }
        if (name == "")
        {
            return this.ResolveFontFromDictionary(FontTypeHint.ComplexScript, fonts);
        }
        return string.Empty;
    }

    internal string ResolveFontFromDictionary(FontTypeHint hint, Dictionary<string, FontDescriptor> fonts)
    {
        short languageId = 1033;
        string index = "";
        FontTypeHint fontTypeHint = hint;
        if (fontTypeHint == FontTypeHint.EastAsia)
        {
            index = "";
            languageId = Document.ThemeFontLanguage.GetEastAsiaLanguage();
        }
        else if (fontTypeHint == FontTypeHint.ComplexScript)
        {
            index = "";
            languageId = Document.ThemeFontLanguage.GetBidiLanguage();
        }
        else
        {
            index = "";
            languageId = Document.ThemeFontLanguage.GetLanguage();
        }
        FontDescriptor result = fonts[index];
        if (result.GetStatus() != 0)
        {
            return result.GetTypeface();
        }
        string script = this.GetDefaultFontName(languageId);
        if (fonts.ContainsKey(script))
        {
            result = fonts[script];
        }
        else
        {
            result = fonts[""];
        }
        return result.GetTypeface();
    }

    private string GetDefaultFontName(short languageId)
    {
        if (this.DefaultFontNames.Count == 0)
        {
            this.InitializeDefaultFontNames();
        }
        if (this.DefaultFontNames.ContainsKey(languageId))
        {
            return this.DefaultFontNames[languageId];
        }
        return "";
    }
}
#endif

internal partial class BitHelper
{
    protected BitHelper()
    {
    }

    public static long ReverseBytes(long value)
    {
        return (value & 255L) << 56 | (value & 65280L) << 40 | (value & 16711680L) << 24 | (value & 4278190080L) << 8 | (value & 1095216660480L) >> 8 | (value & 280375465082880L) >> 24 | (value & 71776119061217280L) >> 40 | (value >> 56 & 255L);
    }

    public static int ReverseBytes(int value)
    {
        return (int)BitHelper.ReverseBytes((uint)value);
    }

    public static uint ReverseBytes(uint value)
    {
        return (value & 255U) << 24 | (value & 65280U) << 8 | (value & 16711680U) >> 8 | (value & 4278190080U) >> 24;
    }

    public static short ReverseBytes(short value)
    {
        return (short)BitHelper.ReverseBytes((ushort)value);
    }

    public static ushort ReverseBytes(ushort value)
    {
        return (ushort)(((int)value & 255) << 8 | ((int)value & 65280) >> 8);
    }

    public static int SetBits(int value, int mask, bool set)
    {
        if (set)
        {
            return value | mask;
        }
        return value & ~mask;
    }

    public static bool AnyBitSet(int value, int mask)
    {
        return (value & mask) != 0;
    }

    public static bool AnyBitSet(uint value, uint mask)
    {
        return (value & mask) > 0U;
    }

    public static bool AnyBitSet(ushort value, ushort mask)
    {
        return (value & mask) > 0;
    }

    public static bool AnyBitSet(byte value, byte mask)
    {
        return ((int)value & (int)mask) > 0;
    }

    public static int ToggleBits(int value, int mask)
    {
        return value ^ mask;
    }

    public static int CountBits(int value)
    {
        value = (value & 1431655765) + (value >> 1 & 1431655765);
        value = (value & 858993459) + (value >> 2 & 858993459);
        value = (value & 252645135) + (value >> 4 & 252645135);
        value = (value & 16711935) + (value >> 8 & 16711935);
        return (value & 65535) + (value >> 16 & 65535);
    }

    public static int CountBits(long value)
    {
        value = (value & 6148914691236517205L) + (value >> 1 & 6148914691236517205L);
        value = (value & 3689348814741910323L) + (value >> 2 & 3689348814741910323L);
        value = (value & 1085102592571150095L) + (value >> 4 & 1085102592571150095L);
        value = (value & 71777214294589695L) + (value >> 8 & 71777214294589695L);
        value = (value & 281470681808895L) + (value >> 16 & 281470681808895L);
        value = (value & 4294967295L) + (value >> 32 & 4294967295L);
        return (int)value;
    }

    public static byte ReverseBits(byte value)
    {
        return (byte)(((ulong)value * 2050UL & 139536UL | (ulong)value * 32800UL & 558144UL) * 65793UL >> 16);
    }
}

internal abstract class IndexedItem
{
    private readonly int index;

    internal abstract bool IsActive { get; }

    internal abstract int Category { get; }

    internal int Index
    {
        get
        {
            return this.index;
        }
    }

    internal IndexedItem(int index)
    {
        this.index = index;
    }
}
