/*
 * Reads character-formatting settings from XML into a CharacterFormat and turns attribute strings
 * into enum values. Most string-to-enum conversions look the text up in a dictionary stored in a
 * static LookupTables field, built on first use and reused afterwards, then switch on the integer
 * found. Each attribute is fetched with the same key for its local name and for its namespaceUris
 * entry, for example "t15" for both. A missing or unrecognised value either returns a default or
 * leaves the target property as it was. ApplyFontStyle works from values already stored on the
 * format and records the resulting font in document.UsedFontNames.
 */
using System;
using System.Collections.Generic;
using WelriTec;

internal partial class CharacterFormatReader : System.IDisposable
{
    /// <summary>
    /// Returns None for null, for any string not in the table, and for "none". That last one is in
    /// the table as 9, but no case handles 9, so it falls through to the final return. Only the
    /// listed spellings match because the dictionary uses the default comparer, which is
    /// case-sensitive. For example, "Blink" gives 1 and BlinkingBackground, while "BLINK" is not
    /// found and gives None.
    /// </summary>
    private TextEffect ToTextEffect(string p)
    {
        if (p == null)
        {
            return TextEffect.None;
        }
        // The table is built only the first time; later calls reuse the dictionary cached in
        // LookupTables.ahtu.
        if (LookupTables.ahtu == null)
        {
            Dictionary<string, int> d = new Dictionary<string, int>(10);
            d.Add("blink", 0);
            d.Add("Blink", 1);
            d.Add("lights", 2);
            d.Add("antsblack", 3);
            d.Add("antsBlack", 4);
            d.Add("antsRed", 5);
            d.Add("AntsRed", 6);
            d.Add("shimmer", 7);
            d.Add("sparkle", 8);
            d.Add("none", 9);
            LookupTables.ahtu = d;
        }
        int value;
        if (LookupTables.ahtu.TryGetValue(p, out value))
        {
            // Paired keys such as "antsblack" and "antsBlack" get separate numbers but share a
            // case, so both spellings produce the same effect.
            switch (value)
            {
                case 0:
                case 1:
                    return TextEffect.BlinkingBackground;
                case 2:
                    return TextEffect.LasVegasLights;
                case 3:
                case 4:
                    return TextEffect.MarchingBlackAnts;
                case 5:
                case 6:
                    return TextEffect.MarchingRedAnts;
                case 7:
                    return TextEffect.Shimmer;
                case 8:
                    return TextEffect.SparkleText;
            }
        }
        return TextEffect.None;
    }

    /// <summary>
    /// The table holds 16 names mapped to the distinct numbers 0 through 15, and each number has
    /// its own case. The entries are added out of numeric order, but only the stored number decides
    /// the case. A missing attribute or an unknown name leaves LigaturesType unchanged. For
    /// example, "contextualHistorical" gives 6 and sets ContextualHistorical.
    /// </summary>
    private void ReadLigatures(System.Xml.XmlReader reader, WelriTec.Formatting.CharacterFormat console)
    {
        string b;
        if ((b = reader.GetAttribute("t1", namespaceUris["t1"])) != null)
        {
            // Built once and cached in LookupTables.ahtv. The capacity of 16 matches the number of
            // entries added.
            if (LookupTables.ahtv == null)
            {
                Dictionary<string, int> d = new Dictionary<string, int>(16);
                d.Add("none", 0);
                d.Add("standardLigatures", 1);
                d.Add("contextual", 2);
                d.Add("defaultContextual", 3);
                d.Add("historical", 4);
                d.Add("defaultHistorical", 5);
                d.Add("discretional", 8);
                d.Add("defaultDiscretional", 9);
                d.Add("contextualDiscretional", 10);
                d.Add("defaultContextualDiscretional", 11);
                d.Add("historicalDiscretional", 12);
                d.Add("defaultHistoricalDiscretional", 13);
                d.Add("contextualHistorical", 6);
                d.Add("defaultContextualHistorical", 7);
                d.Add("all", 15);
                d.Add("contextualHistoricalDiscretional", 14);
                LookupTables.ahtv = d;
            }
            int value;
            if (LookupTables.ahtv.TryGetValue(b, out value))
            {
                switch (value)
                {
                    case 0:
                        console.LigaturesType = WelriTec.Documents.LigatureType.None;
                        return;
                    case 1:
                        console.LigaturesType = WelriTec.Documents.LigatureType.Standard;
                        return;
                    case 2:
                        console.LigaturesType = WelriTec.Documents.LigatureType.Contextual;
                        return;
                    case 3:
                        console.LigaturesType = WelriTec.Documents.LigatureType.DefaultContextual;
                        return;
                    case 4:
                        console.LigaturesType = WelriTec.Documents.LigatureType.Historical;
                        return;
                    case 5:
                        console.LigaturesType = WelriTec.Documents.LigatureType.DefaultHistorical;
                        return;
                    case 6:
                        console.LigaturesType = WelriTec.Documents.LigatureType.ContextualHistorical;
                        return;
                    case 7:
                        console.LigaturesType = WelriTec.Documents.LigatureType.DefaultContextualHistorical;
                        return;
                    case 8:
                        console.LigaturesType = WelriTec.Documents.LigatureType.Discretional;
                        return;
                    case 9:
                        console.LigaturesType = WelriTec.Documents.LigatureType.DefaultDiscretional;
                        return;
                    case 10:
                        console.LigaturesType = WelriTec.Documents.LigatureType.ContextualDiscretional;
                        return;
                    case 11:
                        console.LigaturesType = WelriTec.Documents.LigatureType.DefaultContextualDiscretional;
                        return;
                    case 12:
                        console.LigaturesType = WelriTec.Documents.LigatureType.HistoricalDiscretional;
                        return;
                    case 13:
                        console.LigaturesType = WelriTec.Documents.LigatureType.DefaultHistoricalDiscretional;
                        return;
                    case 14:
                        console.LigaturesType = WelriTec.Documents.LigatureType.ContextualHistoricalDiscretional;
                        return;
                    case 15:
                        console.LigaturesType = WelriTec.Documents.LigatureType.All;
                        return;
                }
            }
        }
    }

    /// <summary>
    /// Only the exact, case-sensitive strings "default", "lining" and "old" change NumberFormType.
    /// A missing attribute or any other text leaves the property as it was.
    /// </summary>
    private void ReadNumberForm(System.Xml.XmlReader reader, WelriTec.Formatting.CharacterFormat character)
    {
        string b;
        if ((b = reader.GetAttribute("t15", namespaceUris["t15"])) != null)
        {
            if (b == "default")
            {
                character.NumberFormType = WelriTec.Documents.NumberFormType.Default;
            }
            else if (b == "lining")
            {
                character.NumberFormType = WelriTec.Documents.NumberFormType.Lining;
            }
            else if (b == "old")
            {
                character.NumberFormType = WelriTec.Documents.NumberFormType.Old;
            }
        }
    }

    /// <summary>
    /// This follows the same pattern as ReadNumberForm with the "t20" attribute. Only "default",
    /// "tabular" or "proportional" set NumberSpaceType, and anything else is ignored.
    /// </summary>
    private void ReadNumberSpacing(System.Xml.XmlReader reader, WelriTec.Formatting.CharacterFormat character)
    {
        string b;
        if ((b = reader.GetAttribute("t20", namespaceUris["t20"])) != null)
        {
            if (b == "default")
            {
                character.NumberSpaceType = WelriTec.Documents.NumberSpaceType.Default;
            }
            else if (b == "tabular")
            {
                character.NumberSpaceType = WelriTec.Documents.NumberSpaceType.Tabular;
            }
            else if (b == "proportional")
            {
                character.NumberSpaceType = WelriTec.Documents.NumberSpaceType.Proportional;
            }
        }
    }

    /// <summary>
    /// Names "styleSet1" to "styleSet20" map to 0 to 19, which is one less than the set number. The
    /// cases then shift back, so "styleSet7" gives 6 and returns StylisticSet07. The bare
    /// "styleSet" gives 20 and returns Default. Null and unknown names also return Default.
    /// </summary>
    private WelriTec.Documents.StylisticSetType ToStylisticSetType(string p)
    {
        if (p == null)
        {
            return WelriTec.Documents.StylisticSetType.Default;
        }
        // Built once and cached in LookupTables.ahtw. It holds 21 entries: the 20 numbered names
        // plus the bare "styleSet".
        if (LookupTables.ahtw == null)
        {
            Dictionary<string, int> d = new Dictionary<string, int>(21);
            d.Add("styleSet1", 0);
            d.Add("styleSet2", 1);
            d.Add("styleSet3", 2);
            d.Add("styleSet4", 3);
            d.Add("styleSet5", 4);
            d.Add("styleSet6", 5);
            d.Add("styleSet7", 6);
            d.Add("styleSet8", 7);
            d.Add("styleSet9", 8);
            d.Add("styleSet10", 9);
            d.Add("styleSet11", 10);
            d.Add("styleSet12", 11);
            d.Add("styleSet13", 12);
            d.Add("styleSet14", 13);
            d.Add("styleSet15", 14);
            d.Add("styleSet16", 15);
            d.Add("styleSet17", 16);
            d.Add("styleSet18", 17);
            d.Add("styleSet19", 18);
            d.Add("styleSet20", 19);
            d.Add("styleSet", 20);
            LookupTables.ahtw = d;
        }
        int value;
        if (LookupTables.ahtw.TryGetValue(p, out value))
        {
            switch (value)
            {
                case 0:
                    return WelriTec.Documents.StylisticSetType.StylisticSet01;
                case 1:
                    return WelriTec.Documents.StylisticSetType.StylisticSet02;
                case 2:
                    return WelriTec.Documents.StylisticSetType.StylisticSet03;
                case 3:
                    return WelriTec.Documents.StylisticSetType.StylisticSet04;
                case 4:
                    return WelriTec.Documents.StylisticSetType.StylisticSet05;
                case 5:
                    return WelriTec.Documents.StylisticSetType.StylisticSet06;
                case 6:
                    return WelriTec.Documents.StylisticSetType.StylisticSet07;
                case 7:
                    return WelriTec.Documents.StylisticSetType.StylisticSet08;
                case 8:
                    return WelriTec.Documents.StylisticSetType.StylisticSet09;
                case 9:
                    return WelriTec.Documents.StylisticSetType.StylisticSet10;
                case 10:
                    return WelriTec.Documents.StylisticSetType.StylisticSet11;
                case 11:
                    return WelriTec.Documents.StylisticSetType.StylisticSet12;
                case 12:
                    return WelriTec.Documents.StylisticSetType.StylisticSet13;
                case 13:
                    return WelriTec.Documents.StylisticSetType.StylisticSet14;
                case 14:
                    return WelriTec.Documents.StylisticSetType.StylisticSet15;
                case 15:
                    return WelriTec.Documents.StylisticSetType.StylisticSet16;
                case 16:
                    return WelriTec.Documents.StylisticSetType.StylisticSet17;
                case 17:
                    return WelriTec.Documents.StylisticSetType.StylisticSet18;
                case 18:
                    return WelriTec.Documents.StylisticSetType.StylisticSet19;
                case 19:
                    return WelriTec.Documents.StylisticSetType.StylisticSet20;
                case 20:
                    return WelriTec.Documents.StylisticSetType.Default;
            }
        }
        return WelriTec.Documents.StylisticSetType.Default;
    }

    /// <summary>
    /// This expects the reader to sit at or before a "t11" element and consumes that element's
    /// children. Any "val" child sets StylisticSetType from its own "t11" attribute. If there are
    /// several "val" children, the last one wins. A null reader throws a plain Exception rather
    /// than an XML error.
    /// </summary>
    private void ReadStylisticSet(System.Xml.XmlReader reader, WelriTec.Formatting.CharacterFormat console)
    {
        if (reader == null)
        {
            throw new System.Exception("StylisticSet is empty");
        }
        // Non-element nodes before the first element are read past, so the name check below tests
        // the element itself.
        while (reader.NodeType != System.Xml.XmlNodeType.Element)
        {
            reader.Read();
        }
        // Any other first element is rejected with an XmlException, so a caller must position the
        // reader at the correct element.
        if (reader.LocalName != "t11")
        {
            throw new System.Xml.XmlException("XmlSchemaEnum / OnStylisticSetValSet");
        }
        // A self-closing "t11" has no children to read, so the format is left unchanged.
        if (reader.IsEmptyElement)
        {
            return;
        }
        reader.Read();
        SkipWhitespace(reader);
        // The loop stops at the next node whose local name is "t11", which is normally the closing
        // tag. The reader is left on that node for the caller.
        while (reader.LocalName != "t11")
        {
            if (reader.NodeType == System.Xml.XmlNodeType.Element && reader.LocalName == "val")
            {
                // A "val" element without the attribute passes null, which ToStylisticSetType
                // turns into Default.
                string value = reader.GetAttribute("t11", namespaceUris["t11"]);
                console.StylisticSetType = ToStylisticSetType(value);
            }
            reader.Read();
            SkipWhitespace(reader);
        }
    }

    /// <summary>
    /// Does nothing unless value 230 is present as a non-empty string. Otherwise it builds a
    /// System.Drawing.FontStyle and creates a font at a fixed 11 points with that name.
    /// </summary>
    private void ApplyFontStyle(WelriTec.Formatting.CharacterFormat par)
    {
        string fontName = par.HasValue(230) ? par.ajpk((short)230) as string : null;
        if (string.IsNullOrEmpty(fontName))
        {
            return;
        }
        // The exact name "ItalicFontName" forces Italic on before the style flags are read.
        if (fontName == "ItalicFontName")
        {
            par.Italic = true;
        }
        // Each flag is added only when its value is present and its property says so. For example,
        // if only keys 60 and 140 are present, with Bold true and an underline set, the style
        // becomes Bold | Underline.
        System.Drawing.FontStyle style = System.Drawing.FontStyle.Regular;
        if (par.HasValue(60) && par.Bold)
        {
            style |= System.Drawing.FontStyle.Bold;
        }
        if (par.HasValue(70) && par.Italic)
        {
            style |= System.Drawing.FontStyle.Italic;
        }
        if (par.HasValue(140) && par.UnderlineStyle != WelriTec.Documents.UnderlineStyle.None)
        {
            style |= System.Drawing.FontStyle.Underline;
        }
        if (par.HasValue(80) && par.IsStrikeout)
        {
            style |= System.Drawing.FontStyle.Strikeout;
        }
        // The font is created before the duplicate check, so a font object is built even when it
        // is already in the list.
        System.Drawing.Font font = FontFactory.CreateFont(fontName, 11f, style);
        // Whether a matching font counts as already listed depends on how the UsedFontNames
        // collection compares Font instances. Only fonts not found are added.
        if (!document.UsedFontNames.Contains(font))
        {
            document.UsedFontNames.Add(font);
        }
    }
}
