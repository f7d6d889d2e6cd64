/*
 * Builds a font descriptor from a StyleSet by reading the family, src, style and weight properties
 * once in the constructor. Each property is looked up with GetForProperty and used only when it
 * has the expected type. Otherwise the field keeps its default. After construction, setters can
 * replace the name and the source list, and the other properties return the captured values.
 */
using System.Collections.Generic;

using LanvoDex.General.Paper.Css.Model;

internal class FontFaceDescriptor : IFontDescriptor
{
    string name;
    IList<FontFace> sources;
    FontStyle style;
    FontFamily2 weight;

    public FontFaceDescriptor(StyleSet vStyle)
    {
        // Set before the lookups, so Family returns a normal weight when no font-weight property
        // is found.
        weight = FontFamily2.Normal;
        FontFamilyProperty vFontFamily = vStyle.GetForProperty(PropertyType.FontFamily) as FontFamilyProperty;

        if (vFontFamily != null && vFontFamily.ilo().iko().Count != 0)
        {
            // Only the first listed family name is kept.
            this.name = vFontFamily.ilo().iko()[0];
        }

        spr5390 vSrc = vStyle.GetForProperty(PropertyType.Src) as spr5390;

        if (vSrc != null)
        {
            // Sources stays null when there is no src property, rather than becoming an empty
            // list.
            this.sources = new List<FontFace>(vSrc.ilo().Sources.Count);

            foreach (FontFaceSourceList.SourceEntry vTemp in vSrc.ilo().Sources)
            {
                FontFace vSource = new FontFace();
                vSource.afpj(vTemp.Url);
                vSource.afpi(vTemp.Format);
                vSource.afpi(vTemp.IsLocalUri);
                this.sources.Add(vSource);
            }
        }

        FontStyleProperty vFontStyle = vStyle.GetForProperty(PropertyType.FontStyle) as FontStyleProperty;

        if (vFontStyle != null)
        {
            this.style = vFontStyle.ilo().ils();
        }

        FontWeightComponent vWeight = vStyle.GetForProperty(PropertyType.FontWeight) as FontWeightComponent;

        if (vWeight != null)
        {
            this.weight = vWeight.ilo();
        }
    }

    public string Name
    {
        get
        {
            return this.name;
        }
    }

    public string FontFamily
    {
        set
        {
            this.name = value;
        }
    }

    public IList<FontFace> Sources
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

    public FontStyle Style
    {
        get
        {
            return this.style;
        }
    }

    public FontFamily2 Family
    {
        get
        {
            return this.weight;
        }
    }
}
