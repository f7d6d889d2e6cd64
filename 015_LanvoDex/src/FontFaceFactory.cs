/*
 * Reads a font face's family name, source files, style and weight from a CssDeclarationSet once,
 * in the constructor, and serves them through public properties and explicit IFontFaceFactory
 * methods. Each value is taken only if the set returns a property of the expected class; otherwise
 * the field keeps its starting value. The family name and sources can be replaced afterwards
 * through setters.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;

internal class FontFaceFactory : IFontFaceFactory
{
    private string fontFamily;
    private IList<FontFile> source;
    private LanvoDex.General.Paper.Css.Model.FontStyle fontStyle;
    /// <summary>
    /// Weight is the only field given a starting value, so a set without a font-weight property
    /// still yields DefaultWeight, while family and sources stay null and the style keeps the
    /// enum's default.
    /// </summary>
    private FontWeightValue fontWeight = FontWeightValue.DefaultWeight();

    public FontFaceFactory(CssDeclarationSet entity)
    {
        FontFamilyListValue ffF = entity.GetFactory(PropertyType.FontFamily) as FontFamilyListValue;
        // Only the first name of a family list is kept; an empty list leaves the family null.
        if (ffF != null && ffF.TypedValue().Names.Count != 0)
        {
            fontFamily = ffF.TypedValue().Names[0];
        }
        SrcProperty atSF = entity.GetFactory(PropertyType.Src) as SrcProperty;
        if (atSF != null)
        {
            // Every src entry is copied into a new FontFile in list order, with the list sized
            // from the entry count; without a src property the list stays null rather than empty.
            source = new List<FontFile>(atSF.TypedValue().Entries.Count);
            foreach (CssSourceList.FontSourceEntry fs in atSF.TypedValue().Entries)
            {
                FontFile fsource = new FontFile();
                fsource.Format = fs.Format;
                fsource.SourceType = fs.Type;
                fsource.Source = fs.Source;
                source.Add(fsource);
            }
        }
        FontStyleValue fsF = entity.GetFactory(PropertyType.FontStyle) as FontStyleValue;
        if (fsF != null)
        {
            fontStyle = fsF.TypedValue().Style;
        }
        FontWeightProperty fwF = entity.GetFactory(PropertyType.FontWeight) as FontWeightProperty;
        if (fwF != null)
        {
            fontWeight = fwF.TypedValue();
        }
    }

    public string FamilyName
    {
        get
        {
            return fontFamily;
        }
    }

    string IFontFaceFactory.GetFontFamily()
    {
        return FamilyName;
    }

    /// <summary>
    /// Overwrites the name read from the declarations; FamilyName and GetFontFamily return the new
    /// value from then on.
    /// </summary>
    public void SetFamilyName(string value)
    {
        fontFamily = value;
    }

    public IList<FontFile> Sources
    {
        get
        {
            return source;
        }
    }

    IList<FontFile> IFontFaceFactory.GetSources()
    {
        return Sources;
    }

    public void SetSources(IList<FontFile> value)
    {
        // Stores the caller's list reference itself, so later changes to that list show through
        // Sources.
        source = value;
    }

    public LanvoDex.General.Paper.Css.Model.FontStyle Style
    {
        get
        {
            return fontStyle;
        }
    }

    LanvoDex.General.Paper.Css.Model.FontStyle IFontFaceFactory.GetFontStyle()
    {
        return Style;
    }

    public FontWeightValue Weight
    {
        get
        {
            return fontWeight;
        }
    }

    FontWeightValue IFontFaceFactory.GetFontWeight()
    {
        return Weight;
    }
}
