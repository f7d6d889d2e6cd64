/*
 * Models a CFF font: it holds the char strings, the per-glyph font dicts, a name table and style
 * data, and turns each glyph's char string into an outline on request. GetGlyph accepts either a
 * glyph-index character or a named character; named characters are resolved through the name table
 * to an index, and both paths end in CreateGlyph. CreateGlyph picks the font dict through
 * FDSelect, then runs a char string interpreter whose listener builds the outline. FontModelProxy
 * takes its names and style from a source model, returns glyphs only for characters its filter
 * contains, and keeps a list of used glyph names in step with character events. The two color
 * effects each rebuild a ColorValue with one component replaced.
 */
using System;
using System.Collections;
using LanvoDex.General.Paper.Font.Common;

internal partial class CffFontModel : FontModelBase, IFontModel
{
    /// <summary>
    /// Sets up both lazy-creation locks and the component tables, passing this model to the glyph
    /// and name tables; the style stays at its default until SetStyleName is called.
    /// </summary>
    internal CffFontModel(IFontOwner owner)
    {
        primaryLock = new object();
        secondaryLock = new object();
        events = new EventSink(this);
        charMap = new CharMapTable();
        glyphTable = new GlyphTable(this);
        nameTable = new NameTable(this);
        this.owner = owner;
        style = default(FontStyle);
        entries = new ArrayList();
    }

    internal CharMapTable CharMap()
    {
        return charMap;
    }

    internal FontDict[] GetAllCharacters()
    {
        return glyphs;
    }

    internal void SetGlyphs(FontDict[] value)
    {
        glyphs = value;
    }

    public FontDict DefaultGlyph()
    {
        return defaultGlyph;
    }

    public void SetDefaultGlyph(FontDict value)
    {
        defaultGlyph = value;
    }

    internal ArrayList Entries()
    {
        return entries;
    }

    public IEncoding Encoding()
    {
        return DefaultEncoding.Instance();
    }

    IEncoding IFontModel.Encoding()
    {
        return this.Encoding();
    }

    public virtual string FullName()
    {
        return fullName;
    }

    string IFontModel.FullName()
    {
        return this.FullName();
    }

    public virtual void SetFullName(string value)
    {
        fullName = value;
    }

    public virtual string FamilyName()
    {
        return familyName;
    }

    string IFontModel.FamilyName()
    {
        return this.FamilyName();
    }

    public virtual void SetFamilyName(string value)
    {
        familyName = value;
    }

    /// <summary>
    /// Creates the handle lazily with double-checked locking on primaryLock, so concurrent first
    /// callers share one handle; a null family name gives a handle built from an empty string.
    /// </summary>
    public virtual FontHandle PrimaryFont()
    {
        if (primaryFont == (string)null)
        {
            lock (primaryLock)
            {
                if (primaryFont == (string)null)
                {
                    primaryFont = new FontHandle(FamilyName() != null ? FamilyName() : string.Empty);
                }
            }
        }
        return primaryFont;
    }

    public virtual void SetPrimaryFont(FontHandle value)
    {
        primaryFont = value;
    }

    /// <summary>
    /// Follows the same lazy pattern as PrimaryFont, but with its own lock and field, so the two
    /// handles are separate objects.
    /// </summary>
    public virtual FontHandle SecondaryFont()
    {
        if (secondaryFont == (string)null)
        {
            lock (secondaryLock)
            {
                if (secondaryFont == (string)null)
                {
                    secondaryFont = new FontHandle(FamilyName() != null ? FamilyName() : string.Empty);
                }
            }
        }
        return secondaryFont;
    }

    FontHandle IFontModel.SecondaryFont()
    {
        return this.SecondaryFont();
    }

    public virtual void SetSecondaryFont(FontHandle value)
    {
        secondaryFont = value;
    }

    public virtual string StyleName()
    {
        return styleName;
    }

    public virtual void SetStyleName(string value)
    {
        styleName = value;
        // Style is recomputed on every name change, so Style() always matches the most recently
        // set style name.
        style = ParseStyle(styleName);
    }

    public virtual FontStyle Style()
    {
        return style;
    }

    FontStyle IFontModel.Style()
    {
        return this.Style();
    }

    IFontMetrics IFontModel.Metrics()
    {
        return glyphTable;
    }

    public virtual IFontEvents Events()
    {
        return events;
    }

    IFontEvents IFontModel.Events()
    {
        return this.Events();
    }

    public virtual INameTable Names()
    {
        return nameTable;
    }

    INameTable IFontModel.Names()
    {
        return this.Names();
    }

    /// <summary>
    /// Index characters go straight to CreateGlyph, while named characters may yield null when the
    /// name is unknown; any other character type raises FontException.
    /// </summary>
    public virtual GlyphOutline GetGlyph(ICharacter character)
    {
        GlyphIndexCharacter indexCharacter = character as GlyphIndexCharacter;
        if (indexCharacter != null)
        {
            return CreateGlyph(indexCharacter.Index());
        }
        NamedCharacter namedCharacter = character as NamedCharacter;
        if (namedCharacter != null)
        {
            return FindGlyph(namedCharacter.Name());
        }
        throw new FontException(LanvoDex.Actions.PdfNamedAction.b("", 11));
    }

    GlyphOutline IFontModel.GetGlyph(ICharacter character)
    {
        return this.GetGlyph(character);
    }

    public GlyphOutline FindGlyph(string glyphName)
    {
        int glyphIndex = LookupGlyphIndex(glyphName);
        if (glyphIndex != -1)
        {
            return CreateGlyph(glyphIndex);
        }
        return null;
    }

    /// <summary>
    /// Returns -1 when Names() is not a NameTable or when the name is absent. Otherwise the name
    /// maps to a code, and the code, cast to char, fetches the character whose index is returned.
    /// </summary>
    internal int LookupGlyphIndex(string glyphName)
    {
        NameTable table = Names() as NameTable;
        if (table != null)
        {
            Hashtable codes = table.CodesByName();
            if (codes.ContainsKey(glyphName))
            {
                // The cast assumes the name table yields a GlyphIndexCharacter for every code it
                // lists; any other type makes it throw InvalidCastException.
                GlyphIndexCharacter character = (GlyphIndexCharacter)Names().GetCharacter((char)(int)codes[glyphName]);
                return character.Index();
            }
        }
        return -1;
    }

    /// <summary>
    /// Falls back to the default dict when no font dicts are set or when FDSelect points past the
    /// array. For example, with 3 dicts an FDSelect value of 5 keeps the default.
    /// </summary>
    public GlyphOutline CreateGlyph(int glyphIndex)
    {
        FontDict fontDict = DefaultGlyph();
        if (glyphs != null && glyphs.Length != 0)
        {
            byte dictIndex = CharMap().FdSelect().FontDictIndex(glyphIndex);
            if (dictIndex < glyphs.Length)
            {
                fontDict = glyphs[dictIndex];
            }
        }
        double nominalWidth = fontDict.PrivateDict().NominalWidth;
        int offset;
        int length;
        charMap.CharStrings().GetRange(glyphIndex, out offset, out length);
        // Global subroutines always come from the default dict's top dict, even when a different
        // font dict was selected above.
        CharStringInterpreter interpreter = new CharStringInterpreter(DefaultGlyph().TopDict().GlobalSubrs);
        GlyphOutline outline = new GlyphOutline();
        GlyphBuilder builder = new GlyphBuilder(interpreter, this, fontDict, outline);
        // The listener and nominal width must be in place before Execute, because the builder
        // fills the outline and its width while the char string runs.
        interpreter.SetListener(builder);
        builder.WidthInfo().SetNominalWidth(nominalWidth);
        interpreter.Execute(new DataSegment(charMap.CharStrings().Data(), offset, length));
        return outline;
    }

    /// <summary>
    /// Produces one GlyphIndexCharacter per char string, with indexes 0 through Count-1.
    /// </summary>
    ICharacter[] IFontModel.GetAllCharacters()
    {
        ICharacter[] characters = new ICharacter[charMap.CharStrings().Count()];
        int position = 0;
        for (int glyphIndex = 0; glyphIndex < charMap.CharStrings().Count(); glyphIndex++)
        {
            characters[position] = new GlyphIndexCharacter(glyphIndex);
            position++;
        }
        return characters;
    }

    public GlyphIDTypeEnum GlyphIdType()
    {
        return GlyphIDTypeEnum.Int32Index;
    }

    GlyphIDTypeEnum IFontModel.GlyphIdType()
    {
        return this.GlyphIdType();
    }

    IFontOwner IFontModel.Owner()
    {
        return owner;
    }

    /// <summary>
    /// For each character, the code page's candidate glyph names are tried in order. The first name
    /// that is in the index table and gives a non-null glyph adds its width; characters with no
    /// match add nothing. The cast throws if Names() is not a NameTable.
    /// </summary>
    public double MeasureString(string text, double fontSize)
    {
        double width = 0d;
        Hashtable indices = ((NameTable)Names()).IndicesByName();
        for (int i = 0; i < text.Length; i++)
        {
            string[] glyphNames = CodePages.Instance().GetGlyphNames((int)text[i]);
            for (int j = 0; j < glyphNames.Length; j++)
            {
                string glyphName = glyphNames[j];
                if (!indices.ContainsKey(glyphName))
                {
                    continue;
                }
                int glyphIndex = (int)indices[glyphName];
                GlyphOutline glyph = GetGlyph(new GlyphIndexCharacter(glyphIndex));
                if (glyph != null)
                {
                    width += glyph.Width();
                    break;
                }
            }
        }
        // Widths are in thousandths of the font size. For example, glyph widths 500 and 250 at
        // size 12 give 750 * 12 / 1000 = 9.
        return width * fontSize / 1000d;
    }

    /// <summary>
    /// Matches substrings in the lower-cased name and sets the flags; a null name, or one with no
    /// match, yields Regular.
    /// </summary>
    private FontStyle ParseStyle(string styleName)
    {
        FontStyle result = default(FontStyle);
        if (styleName != null)
        {
            string lowered = styleName.ToLower();
            if (lowered.IndexOf(LanvoDex.Actions.PdfNamedAction.b("", 17)) != -1)
            {
                result |= FontStyle.Italic;
            }
            if (lowered.IndexOf(LanvoDex.Actions.PdfNamedAction.b("", 17)) != -1)
            {
                result |= FontStyle.Bold;
            }
        }
        if (result == default(FontStyle))
        {
            result = FontStyle.Regular;
        }
        return result;
    }
}

internal partial class FontModelProxy : CffFontModel, IFontProxy, ICharacterRemovalListener, ICharacterAdditionListener, ICharacterClearListener
{
    /// <summary>
    /// The naming and style overrides read from the source model, so the proxy reports the source's
    /// identity rather than its own fields.
    /// </summary>
    public override string FullName()
    {
        return source.FullName();
    }

    public override string StyleName()
    {
        return source.StyleName();
    }

    public override FontStyle Style()
    {
        return source.Style();
    }

    public override string FamilyName()
    {
        return source.FamilyName();
    }

    public override FontHandle PrimaryFont()
    {
        return source.PrimaryFont();
    }

    /// <summary>
    /// The source's name table is returned, so LookupGlyphIndex and GetName on the proxy resolve
    /// names against the source.
    /// </summary>
    public override INameTable Names()
    {
        return source.Names();
    }

    public CharacterFilter Filter()
    {
        return filter;
    }

    internal GlyphNameList UsedNames()
    {
        return usedNames;
    }

    public virtual IFontModel Source()
    {
        return GetSource();
    }

    /// <summary>
    /// Characters outside the filter give null. Others go to the base implementation, which builds
    /// from this instance's own char map and font dicts.
    /// </summary>
    public override GlyphOutline GetGlyph(ICharacter character)
    {
        if (Filter().Contains(character))
        {
            return base.GetGlyph(character);
        }
        return null;
    }

    /// <summary>
    /// Records the model and sets hasSource, so callers can tell an assigned source from an unset
    /// one.
    /// </summary>
    protected void SetSource(CffFontModel model)
    {
        source = model;
        hasSource = true;
    }

    public void OnCleared(object sender)
    {
        try
        {
            // EndUpdate sits in finally, so the update bracket is closed even if Clear, Add or
            // Remove throws; the two handlers below follow the same pattern.
            usedNames.BeginUpdate();
            usedNames.Clear();
        }
        finally
        {
            usedNames.EndUpdate();
        }
    }

    public void OnCharacterAdded(object sender, CharacterEventArgs e)
    {
        try
        {
            usedNames.BeginUpdate();
            usedNames.Add(GetName(e.Character));
        }
        finally
        {
            usedNames.EndUpdate();
        }
    }

    public void OnCharacterRemoved(object sender, CharacterEventArgs e)
    {
        try
        {
            usedNames.BeginUpdate();
            usedNames.Remove(GetName(e.Character));
        }
        finally
        {
            usedNames.EndUpdate();
        }
    }

    void ICharacterRemovalListener.CharacterRemoved(object sender, CharacterEventArgs e)
    {
        this.OnCharacterRemoved(sender, e);
    }

    /// <summary>
    /// Index characters are mapped by casting the index to char for the name table lookup and give
    /// null when the result is not named. Named characters return their own name, and any other
    /// type returns the name of NamedCharacter.Undefined.
    /// </summary>
    internal string GetName(ICharacter character)
    {
        GlyphIndexCharacter indexCharacter = character as GlyphIndexCharacter;
        if (indexCharacter != null)
        {
            NamedCharacter mapped = Names().GetCharacter((char)indexCharacter.Index()) as NamedCharacter;
            if (mapped != null)
            {
                return mapped.Name();
            }
            return null;
        }
        NamedCharacter namedCharacter = character as NamedCharacter;
        if (namedCharacter != null)
        {
            return namedCharacter.Name();
        }
        return NamedCharacter.Undefined.Name();
    }
}

/// <summary>
/// Scales the second color component by the effect parameter and leaves the other three unchanged.
/// </summary>
internal class ColorScaler : ColorEffect
{
    public override ColorValue Apply(ColorValue color)
    {
        // For example, a second component of 200 with a parameter of 0.5 becomes 100 after
        // conversion to a byte.
        return new ColorValue(color.First(), MathHelper.ToByte(color.Second() * Parameter().Value()), color.Third(), color.Fourth());
    }

    /// <summary>
    /// Returns a fresh instance of the same effect type; both effects here do the same.
    /// </summary>
    protected override ColorEffect CreateInstance()
    {
        return new ColorScaler();
    }

    public ColorScaler()
    {
    }
}

/// <summary>
/// Sets the third color component from the parameter alone, whatever the incoming value was.
/// </summary>
internal class OpacityScaler : ColorEffect
{
    public override ColorValue Apply(ColorValue color)
    {
        // For example, a parameter of 0.4 gives 255 * 0.4 = 102; the first, second and fourth
        // components are kept.
        return new ColorValue(color.First(), color.Second(), MathHelper.ToByte(255d * Parameter().Value()), color.Fourth());
    }

    protected override ColorEffect CreateInstance()
    {
        return new OpacityScaler();
    }

    public OpacityScaler()
    {
    }
}
