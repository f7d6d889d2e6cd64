/*
 * Turns font resource keys into TextMetrics for one font program. Resolve sends index keys to
 * GetGlyph and name keys to LookupGlyph, which maps a name to an index through the FontTables name
 * table and then calls GetGlyph. GetGlyph picks a glyph through the char map or falls back to
 * DefaultGlyph. It then hands that glyph and a fresh TextMetrics to a content operator parser
 * driven by a new state. MeasureText adds up resolved widths per character. Setting Style
 * re-derives FontStyle, and Regular and Bold are created lazily under their own locks.
 */
using System;
using System.Collections;

internal class ResourceCache : sprό, IFontProgram {

    /// <summary>
    /// Each helper is constructed with this instance, and fontStyle stays at its default until
    /// Style is set.
    /// </summary>
    internal ResourceCache(IFontSource A_0) {
        cache = new sprἥ(this);
        charMap = new GlyphMap();
        parser = new cjd(this);
        tables = new FontTables(this);
        source = A_0;
        fontStyle = default(LanvoDex.General.Paper.Font.Common.FontStyle);
        records = new System.Collections.ArrayList();
    }

    internal GlyphMap CharMap { get { return charMap; } }

    internal sprᬀ[] GlyphTable { get { return glyphTable; } set { glyphTable = value; } }

    public sprᬀ DefaultGlyph { get { return defaultGlyph; } set { defaultGlyph = value; } }

    internal System.Collections.ArrayList Records { get { return records; } }

    public amz Glyphs { get { return qh.ᜀ(); } }

    amz IFontProgram.ᜂ() {
        return this.Glyphs;
    }

    public virtual string Name { get { return name; } set { name = value; } }

    string IFontProgram.ᜅ() {
        return this.Name;
    }

    public virtual string FamilyName { 
        get { 
            return familyName; 
        } 
        set { 
            familyName = value; 
        } 
    }

    string IFontProgram.ᜆ() {
        return this.FamilyName;
    }
    
    public virtual sprᠽ Regular {
        get {
            // The second null check inside the lock stops two threads that both saw null from each
            // creating a value. The value takes FamilyName, or an empty string when that is null,
            // and later FamilyName changes do not reach it.
            if (regular == (string)null) {
                lock (lockRegular) {
                    if (regular == (string)null) {
                        regular = new sprᠽ(this.FamilyName != null ? this.FamilyName : string.Empty);
                    }
                }
            }
            return regular;
        }
        set {
            regular = value;
        }
    }

    sprᠽ IFontProgram.ᜇ() {
        return this.Regular;
    }

    /// <summary>
    /// Built like Regular, but under lockBold, so the two lazy values never wait on each other.
    /// </summary>
    public virtual sprᠽ Bold {
        get {
            if (bold == (string)null) {
                lock (lockBold) {
                    if (bold == (string)null) {
                        bold = new sprᠽ(this.FamilyName != null ? this.FamilyName : string.Empty);
                    }
                }
            }
            return bold;
        }
        set {
            bold = value;
        }
    }

    sprᠽ IFontProgram.ᜈ() {
        return this.Bold;
    }
    
    public virtual string Style { 
        get { 
            return styleName; 
        } 
        // fontStyle is assigned only here and in the constructor, so FontStyle changes only
        // through this setter.
        set {  
            styleName = value; 
            fontStyle = ParseStyle(styleName);
        } 
    }    

    string IFontProgram.ᜃ() {
        return this.Style;
    }
    
    public virtual LanvoDex.General.Paper.Font.Common.FontStyle FontStyle { 
        get { 
            return fontStyle; 
        } 
    }
    
    LanvoDex.General.Paper.Font.Common.FontStyle IFontProgram.ᜄ() {
        return this.FontStyle;
    }

    ahv IFontProgram.ᜉ {
        get { 
            return parser;
        }
    }

    /// <summary>
    /// Parser returns the FontTables instance; the separate cjd parser is reached only through
    /// IFontProgram.ᜉ.
    /// </summary>
    public virtual qn Cache {
        get {
            return cache;
        }
    }
    
    qn IFontProgram.ᜊ() {
        return this.Cache;
    }
    
    public virtual pu Parser {
        get {
            return tables;
        }
    }
    
    pu IFontProgram.ᜋ() {
        return this.Parser;
    }

    /// <summary>
    /// Index keys take priority over name keys, and any other key type throws sprᵘ.
    /// </summary>
    public virtual TextMetrics Resolve(ResourceKey A_0)
    {
        bbd index = A_0 as bbd;
        if (index != null) {
            return GetGlyph(index.ᜂ());
        }

        GlyphKey key = A_0 as GlyphKey;
        if (key != null) {
            return LookupGlyph(key.ᜂ());
        }

        throw new sprᵘ(LanvoDex.Actions.PdfNamedAction.b("", 13));
    }
    
    TextMetrics IFontProgram.ᜀ(ResourceKey A_0)
    {
        return this.Resolve(A_0);
    }

    /// <summary>
    /// Returns null when IndexOfName gives -1, which covers an unknown name and a Parser that is
    /// not FontTables.
    /// </summary>
    public TextMetrics LookupGlyph(string A_0) {
        int c = IndexOfName(A_0);

        if (c != -1) {
            return this.GetGlyph(c);
        }

        return null;
    }

    /// <summary>
    /// The name table maps a name to an integer code. That code, cast to char, goes through
    /// Parser.ᜁ, and the direct cast assumes a bbd comes back for every name in the table.
    /// </summary>
    internal int IndexOfName(string A_0) {
        FontTables fontTables = this.Parser as FontTables;
        if (fontTables == null) {
            return -1;
        }
        Hashtable names = fontTables.ᜁ();
        if (!names.ContainsKey(A_0)) {
            return -1;
        }

        bbd glyph;
        glyph = (bbd) this.Parser.ᜁ((char)((Int32) names[A_0]));

        return glyph.ᜂ();
    }

    /// <summary>
    /// Without a glyph table, DefaultGlyph serves every index. With one, indices the char map
    /// rejects return null. Accepted indices map to a byte slot, and a slot at or past the table
    /// length keeps DefaultGlyph, so slot 5 in a 3-entry table uses the default.
    /// </summary>
    public TextMetrics GetGlyph(int A_0) { 
        double factor = 0;
        sprᬀ glyph = this.DefaultGlyph;

        if (glyphTable != null && glyphTable.Length != 0) {
            if (!CharMap.ᜀ().ᜁ(A_0)) {
                return null;
            }

            byte index = CharMap.ᜀ().ᜀ(A_0);
            if (index < glyphTable.Length) {
                glyph = glyphTable[index];
            }
        }

        // factor comes from the chosen glyph, and x, y come from charMap.ᜇ() for this index.
        factor = glyph.ᜁ().ᜀ;
        int x, y;
        charMap.ᜇ().ᜀ(A_0, out x, out y);
        
        // The state takes the parser first, then the factor, and runs ᜁ last with charMap.ᜇ()'s
        // value and x, y. metrics is the object handed to the parser and is returned as is.
        bze state = new bze(DefaultGlyph.ᜂ().ᜌ);
        TextMetrics metrics = new TextMetrics();
        ContentOperatorParser operators = new ContentOperatorParser(state, this, glyph, metrics);
        state.ᜀ(operators);
        operators.GetTextMetrics().ᜀ(factor);
        state.ᜁ(new spr᪻(charMap.ᜇ().ᜀ(), x, y));

        return metrics;
    }

    /// <summary>
    /// Builds one index key per slot from 0 to count minus 1, so a count of 3 gives keys 0, 1 and
    /// 2.
    /// </summary>
    ResourceKey[] IFontProgram.ᜌ() {
        ResourceKey[] keys = new ResourceKey[charMap.ᜇ().ᜅ()];
        int index = 0;
        int glyph = 0;
        while (glyph < charMap.ᜇ().ᜅ())   {
            keys[index] = new bbd(glyph);
            index++;
            glyph++;
        }
        return keys;
    }

    public LanvoDex.General.Paper.Font.Common.GlyphIDTypeEnum IdType {
        get {
            return LanvoDex.General.Paper.Font.Common.GlyphIDTypeEnum.Int32Index;
        }
    }
    
    LanvoDex.General.Paper.Font.Common.GlyphIDTypeEnum IFontProgram.ᜍ() {
        return this.IdType;
    }
    
    IFontSource IFontProgram.ᜎ {
        get {
            return source;
        }
    }

    /// <summary>
    /// For each character, candidate glyph names are tried in order. The first name that is in
    /// FontTables.ᜂ() and resolves to non-null metrics adds its ᜃ() width and ends the search, and
    /// characters with no hit add nothing. The total is scaled by A_1/1000, so widths 500 and 250
    /// at 12 give 9.0.
    /// </summary>
    public double MeasureText(string A_0, double A_1) {
        double width = 0;
        Hashtable names = ((FontTables)this.Parser).ᜂ();
        for (int i = 0; i < A_0.Length; ++i)  {
            string[] candidates = abu.ᜀ().ᜀ((int)A_0[i]);
            foreach (string glyphName in candidates) {
                if (names.ContainsKey(glyphName)) {

                    int index = (Int32)(names[glyphName]);
                    TextMetrics metrics = this.Resolve(new bbd(index));
                    if (metrics != null) {
                        width = width + metrics.ᜃ();
                        break;
                    }
                }
            }
        }
        return width * A_1 / 1000.0;
    }

    private LanvoDex.General.Paper.Font.Common.FontStyle ParseStyle(string style) {
        String lowered;
        LanvoDex.General.Paper.Font.Common.FontStyle result = default(LanvoDex.General.Paper.Font.Common.FontStyle);
        if (style != null) {
            lowered = style.ToLower();
            if (lowered.IndexOf("B" + "old") != -1) {
                result |= LanvoDex.General.Paper.Font.Common.FontStyle.Bold;
            }
            if (lowered.IndexOf("I" + "talic") != -1) {
                result |= LanvoDex.General.Paper.Font.Common.FontStyle.Italic;
            }
        }
        // When no flag is set, including for a null style, the result becomes Regular instead of
        // the default value.
        if (result == default(LanvoDex.General.Paper.Font.Common.FontStyle)) {
            result = LanvoDex.General.Paper.Font.Common.FontStyle.Regular;
        }
        return result;
    }

    private sprᬀ[] glyphTable;

    private sprᬀ defaultGlyph;

    private readonly IFontSource source;

    private string name;

    private string familyName;

    private sprᠽ regular;

    private sprᠽ bold;

    private string styleName;

    private LanvoDex.General.Paper.Font.Common.FontStyle fontStyle;

    private GlyphMap charMap;

    private qn cache;

    private ahv parser;

    private pu tables;

    /// <summary>
    /// Created empty in the constructor and exposed through Records; nothing here adds to it.
    /// </summary>
    private System.Collections.ArrayList records;

    private readonly object lockRegular = new object();

    private readonly object lockBold = new object();
}
