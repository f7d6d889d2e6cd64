/*
 * Turns the declarations of a font-face block into a flat description: one family name, a list of
 * sources, a style and a weight. The constructor looks up each property by type. A missing entry,
 * or one of another type (the as-casts then yield null), leaves the matching field at its default.
 */
using System;
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;

class FontFaceRule2 : ComponentValue
{
    private string fontFamily;
    private IList<FontSourceItem> sources;
    private FontStyle fontStyle;
    private FontWeightValue fontWeight;

    public FontFaceRule2(StyleCollection2 declarations)
    {
        // Weight starts as normal so that it has a value when no font-weight declaration exists,
        // while style keeps its type's default.
        this.fontWeight = FontWeightValue.Normal;

        FontFamilyProperty font = declarations.GetStyle(PropertyType.FontFamily) as FontFamilyProperty;
        if (font != null)
        {
            if (font.Value.FontNames.Count > 0)
            {
                // Only the first listed family name is kept; with an empty list the family stays
                // null.
                fontFamily = font.Value.FontNames[0];
            }
        }

        SrcProperty cssSrc = declarations.GetStyle(PropertyType.Src) as SrcProperty;
        if (cssSrc != null)
        {
            // Each source is copied into a new FontSourceItem with its format, URL and referring
            // URL. Without a Src declaration, Srcs stays null rather than empty.
            this.sources = new List<FontSourceItem>(cssSrc.Value.Sources.Count);
            foreach (FontSourceContainer.FontSource urlAndFormat in cssSrc.Value.Sources)
            {
                FontSourceItem temp = new FontSourceItem();
                temp.Format = urlAndFormat.Format;
                temp.Url = urlAndFormat.Url;
                temp.ReferUrl = urlAndFormat.ReferUrl;

                this.sources.Add(temp);
            }
        }

        FontWeightProperty weight = declarations.GetStyle(PropertyType.FontWeight) as FontWeightProperty;
        if (weight != null)
        {
            this.fontWeight = weight.Value;
        }

        FontStyleProperty style = declarations.GetStyle(PropertyType.FontStyle) as FontStyleProperty;
        if (style != null)
        {
            this.fontStyle = style.Value.Style;
        }

    }

    public string FontFamily
    {
        get
        {
            return this.fontFamily; 
        }
        set
        {
            this.fontFamily = value;
        }
    }

    public IList<FontSourceItem> Srcs
    {
        get
        {
            return this.sources;
        }
        set
        {
            this.sources = value;
        }
    }

    public FontStyle FontStyle
    {
        get
        {
            return this.fontStyle;
        }
    }

    public FontWeightValue FontWeight
    {
        get
        {
            return this.fontWeight;
        }
    }

}
