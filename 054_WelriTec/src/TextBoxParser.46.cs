/*
 * Turns the text of run-property attributes from an XmlReader into CharacterFormat enum settings,
 * and registers fonts with the document. Each attribute parser reads one attribute, looked up in
 * the namespace held in namespaceUris, and maps it through a case-sensitive switch;
 * ParseStylisticSetType and ParseTextEffect return the mapped value instead of assigning it.
 * ParseStylisticSets walks an rPr element's children and uses ParseStylisticSetType for matching
 * ones. ApplyFont builds a FontStyle from the format's flags and adds the resulting Font to
 * document.UsedFontNames.
 */
using WelriTec;
using WelriTec.Documents;
using WelriTec.Formatting;
using System;
using System.Drawing;
using System.Xml;

internal partial class TextBoxParser : IDisposable
{
    /// <summary>
    /// Maps an effect name to a TextEffect; matching is exact and case-sensitive, so "Shimmer" or
    /// null falls to None.
    /// </summary>
    private TextEffect ParseTextEffect(string value)
    {
        switch (value)
        {
            case "blinkBackground":
                return TextEffect.BlinkingBackground;
            case "lights":
                return TextEffect.LasVegasLights;
            case "antsBlack":
                return TextEffect.MarchingBlackAnts;
            case "antsRed":
                return TextEffect.MarchingRedAnts;
            case "shimmer":
                return TextEffect.Shimmer;
            case "sparkle":
                return TextEffect.SparkleText;
            default:
                return TextEffect.None;
        }
    }

    /// <summary>
    /// Always assigns LigaturesType, even when the attribute is missing, so a call resets any value
    /// set before it.
    /// </summary>
    private void ParseLigatures(XmlReader reader, CharacterFormat format)
    {
        // GetAttribute returns null when the attribute is absent, and a switch on a null string
        // lands on default.
        var attr = reader.GetAttribute("discretionaleigatures", this.namespaceUris[""]);
        switch (attr)
        {
            case "standard":
                format.LigaturesType = LigatureType.Standard;
                break;
            case "defaultcontextual":
                format.LigaturesType = LigatureType.DefaultContextual;
                break;
            case "historicalcontextual":
                format.LigaturesType = LigatureType.ContextualHistorical;
                break;
            case "historical":
                format.LigaturesType = LigatureType.Historical;
                break;
            case "discretional":
                format.LigaturesType = LigatureType.Discretional;
                break;
            case "contextualdiscretional":
                format.LigaturesType = LigatureType.ContextualDiscretional;
                break;
            case "histoloric":
                format.LigaturesType = LigatureType.DefaultHistorical;
                break;
            case "historicaldiscretional":
                format.LigaturesType = LigatureType.HistoricalDiscretional;
                break;
            case "defaulthistoricaldiscretional":
                format.LigaturesType = LigatureType.DefaultHistoricalDiscretional;
                break;
            case "contextual":
                format.LigaturesType = LigatureType.Contextual;
                break;
            case "defaultdiscretional":
                format.LigaturesType = LigatureType.DefaultDiscretional;
                break;
            case "contextualhistoricaldiscretional":
                format.LigaturesType = LigatureType.ContextualHistoricalDiscretional;
                break;
            case "defaultcontextualdiscretional":
                format.LigaturesType = LigatureType.DefaultContextualDiscretional;
                break;
            case "defaultcontextualhistorical":
                format.LigaturesType = LigatureType.DefaultContextualHistorical;
                break;
            case "all":
                format.LigaturesType = LigatureType.All;
                break;
            // Covers an absent attribute as well as any spelling not listed above, e.g. "Standard"
            // with a capital letter.
            default:
                format.LigaturesType = LigatureType.None;
                break;
        }
    }

    /// <summary>
    /// For example "oldStyle" gives NumberFormType.Old, while "oldstyle" or a missing attribute
    /// gives Default; the property is overwritten on every call.
    /// </summary>
    private void ParseNumberForm(XmlReader reader, CharacterFormat format)
    {
        var attr = reader.GetAttribute("numform", this.namespaceUris[""]);
        switch (attr)
        {
            case "lining":
                format.NumberFormType = NumberFormType.Lining;
                break;
            case "oldStyle":
                format.NumberFormType = NumberFormType.Old;
                break;
            default:
                format.NumberFormType = NumberFormType.Default;
                break;
        }
    }

    /// <summary>
    /// Same pattern as ParseNumberForm: "tabular" gives Tabular, anything else, including null,
    /// resets NumberSpaceType to Default.
    /// </summary>
    private void ParseNumberSpacing(XmlReader reader, CharacterFormat format)
    {
        var attr = reader.GetAttribute("numspacing", this.namespaceUris[""]);
        switch (attr)
        {
            case "proportional":
                format.NumberSpaceType = NumberSpaceType.Proportional;
                break;
            case "tabular":
                format.NumberSpaceType = NumberSpaceType.Tabular;
                break;
            default:
                format.NumberSpaceType = NumberSpaceType.Default;
                break;
        }
    }

    /// <summary>
    /// Expects the reader at or before an rPr start tag and leaves it on the first later node whose
    /// local name is rPr, normally the matching end tag.
    /// </summary>
    private void ParseStylisticSets(XmlReader reader, CharacterFormat format)
    {
        if (reader == null)
        {
            throw new System.Exception("abc");
        }

        // Moves past non-element nodes such as whitespace or comments until the reader sits on an
        // element.
        while (reader.NodeType != XmlNodeType.Element)
        {
            reader.Read();
        }

        // Only an rPr element is accepted here; any other element stops parsing with an
        // XmlException.
        if (reader.LocalName != "rPr")
        {
            throw new System.Xml.XmlException("发");
        }

        // A self-closing rPr has no children and no end tag, so returning here keeps the loop
        // below from running past it.
        if (reader.IsEmptyElement)
        {
            return;
        }

        // Step inside rPr and skip whitespace so the loop starts on the first real child node.
        reader.Read();
        this.SkipWhitespace(reader);
        // Each pass handles one node and then advances, so nested elements and their end tags are
        // visited too.
        while (reader.LocalName != "rPr")
        {
            if (reader.NodeType == XmlNodeType.Element && reader.LocalName == "")
            {
                string value = reader.GetAttribute("", this.namespaceUris[""]);
                // A later matching child overwrites an earlier one, so only the last match decides
                // StylisticSetType.
                format.StylisticSetType = this.ParseStylisticSetType(value);
            }

            reader.Read();
            this.SkipWhitespace(reader);
        }
    }

    /// <summary>
    /// Accepts only the two-digit forms "ss01" to "ss20"; "ss1", "SS01" or null give
    /// StylisticSetType.Default.
    /// </summary>
    private StylisticSetType ParseStylisticSetType(string value)
    {
        switch (value)
        {
            case "ss01":
                return StylisticSetType.StylisticSet01;
            case "ss02":
                return StylisticSetType.StylisticSet02;
            case "ss03":
                return StylisticSetType.StylisticSet03;
            case "ss04":
                return StylisticSetType.StylisticSet04;
            case "ss05":
                return StylisticSetType.StylisticSet05;
            case "ss06":
                return StylisticSetType.StylisticSet06;
            case "ss07":
                return StylisticSetType.StylisticSet07;
            case "ss08":
                return StylisticSetType.StylisticSet08;
            case "ss09":
                return StylisticSetType.StylisticSet09;
            case "ss10":
                return StylisticSetType.StylisticSet10;
            case "ss11":
                return StylisticSetType.StylisticSet11;
            case "ss12":
                return StylisticSetType.StylisticSet12;
            case "ss13":
                return StylisticSetType.StylisticSet13;
            case "ss14":
                return StylisticSetType.StylisticSet14;
            case "ss15":
                return StylisticSetType.StylisticSet15;
            case "ss16":
                return StylisticSetType.StylisticSet16;
            case "ss17":
                return StylisticSetType.StylisticSet17;
            case "ss18":
                return StylisticSetType.StylisticSet18;
            case "ss19":
                return StylisticSetType.StylisticSet19;
            case "ss20":
                return StylisticSetType.StylisticSet20;
            default:
                return StylisticSetType.Default;
        }
    }

    /// <summary>
    /// Does nothing unless key 230 has a value that is neither null nor empty.
    /// </summary>
    private void ApplyFont(CharacterFormat format)
    {
        if (format.HasValue(230))
        {
            string fontName = format.ajoe((short)230);
            if (!string.IsNullOrEmpty(fontName))
            {
                if (fontName == "")
                {
                    format.Italic = true;
                }

                // Each style bit is added only when its key has a value and the matching property
                // is set, so an unset key never contributes a flag even if the property reads
                // true.
                FontStyle fontStyle = FontStyle.Regular;
                if (format.HasValue(70) && format.Italic)
                {
                    fontStyle |= FontStyle.Italic;
                }

                if (format.HasValue(60) && format.Bold)
                {
                    fontStyle |= FontStyle.Bold;
                }

                if (format.HasValue(140) && format.UnderlineStyle != UnderlineStyle.None)
                {
                    fontStyle |= FontStyle.Underline;
                }

                if (format.HasValue(80) && format.IsStrikeout)
                {
                    fontStyle |= FontStyle.Strikeout;
                }

                // The font is created at a fixed size of 11 with the combined style; e.g. a format
                // with Bold and an underline style set yields FontStyle.Bold |
                // FontStyle.Underline.
                Font newFont = FontFactory.cnb(fontName, 11f, fontStyle);
                // The font is added only when Contains finds no match, so repeated calls for an
                // equal font add a single entry.
                if (!this.document.UsedFontNames.Contains(newFont))
                {
                    this.document.UsedFontNames.Add(newFont);
                }
            }
        }
    }

    private void ApplyFont(FormatBase format, short key, bool value)
    {
    }
}
