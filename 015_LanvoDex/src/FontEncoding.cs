/*
 * Maps character codes to glyph references through a 256-slot glyph name table, and maps glyph
 * names back to codes through a font program that is loaded lazily. GetGlyph reads the name stored
 * at a character's code. FindGlyph asks the font for the candidate names of a code and keeps the
 * first one that appears in the reverse index built by GetNameIndex. GetCharCode asks the font for
 * the code of a GlyphReference's name. The source-based GetGlyph and SetGlyphCode throw
 * NotSupportedException.
 */
using System.Collections;
class FontEncoding : ICharReader, IHashtableSource
{
    public FontEncoding(FontFile2 fontFile)
    {
        this.glyphNames = new NamedActionTable();
        this.fontFile = fontFile;
    }
    private Hashtable nameIndex;
    private NamedActionTable glyphNames;
    public NamedActionTable GlyphNames
    {
        get
        {
            return this.glyphNames;
        }
    }
    
    private FontFile2 fontFile;

    private FontProgram font;
    private object syncRoot = new object();

    /// <summary>
    /// On the first read, a double-checked lock fetches the program from InstanceHolder once. The
    /// setter replaces it without taking the lock.
    /// </summary>
    public FontProgram Font
    {
        get
        {
            if (this.font == null)
            {
                lock (this.syncRoot)
                {
                    if (this.font == null)
                    {
                        this.font = InstanceHolder.GetInstance();
                    }
                }
            }
            return this.font;
        }
        set
        {
            this.font = value;
        }
    }
    
    public ValueEquatable GetGlyph(char c)
    {
        string text = this.GlyphNames[(int)c];
        return new GlyphReference(text);
    }
    
    public ValueEquatable GetGlyph(EncodingSource source, char c)
    {
        throw new System.NotSupportedException();
    }
    
    public void SetGlyphCode(ushort code, char c)
    {
        throw new System.NotSupportedException();
    }
    
    public char GetCharCode(ValueEquatable glyph)
    {
        // Anything that is not a GlyphReference yields '\0' and does not reach the font.
        if (glyph is GlyphReference)
        {
            return (char)this.Font.GetCode(((GlyphReference)glyph).Name);
        }
        return '\0';
    }
    
    public ValueEquatable FindGlyph(char c)
    {
        string[] names = this.Font.GetNames((int)c);
        string[] candidates = names;
        int i = 0;
        while (i < candidates.Length)
        {
            string text = candidates[i];
            // Candidates are tried in the order the font returns them. If none is in the reverse
            // index, NotDefined is returned.
            if (this.GetNameIndex().ContainsKey(text) && this.GetNameIndex()[text] != null)
            {
                ValueEquatable result = new GlyphReference(text);
                return result;
            }
            i++;
        }
        return GlyphReference.NotDefined;
    }
    
    /// <summary>
    /// Built once, on the first call, by scanning codes 0 to 255 and skipping null names. When a
    /// name sits at several codes, the lowest one wins: a name at 65 and 97 maps to 65. Later
    /// changes to GlyphNames are not reflected, because the cached index is never rebuilt.
    /// </summary>
    public Hashtable GetNameIndex()
    {
        if (this.nameIndex == null)
        {
            this.nameIndex = new Hashtable();
            int i = 0;
            for (i = 0; i < 256; i++)
            {
                if (this.GlyphNames[i] != null && !this.nameIndex.ContainsKey(this.GlyphNames[i]))
                {
                    this.nameIndex.Add(this.GlyphNames[i], i);
                }
            }
        }
        return this.nameIndex;
    }
}
