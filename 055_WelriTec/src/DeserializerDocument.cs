/*
 * Turns attribute strings read from XML into typographic settings on a character format. Most
 * parsers look the string up in a shared dictionary on LookupTables to get an integer index, then
 * switch that index onto an enum member. A null or unrecognised string either gives a default
 * value or leaves the format as it was. ReadStylisticSet walks the children of one element and
 * hands each matching attribute to ParseStylisticSet. ApplyFontStyle merges the font name and
 * style flags already set on a format into a Font and records it once in the document's used-font
 * collection.
 */
using WelriTec;
using WelriTec.Documents;
using WelriTec.Formatting;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Xml;

internal partial class Deserializerdocument : IDisposable
{
    /// <summary>
    /// Maps a text-effect string to its enum member and returns TextEffect.None for null or unknown
    /// input. The strings differ from the enum names, so "AntsRed" gives index 3 and then
    /// MarchingRedAnts, and "Lights" gives LasVegasLights.
    /// </summary>
    private TextEffect ParseTextEffect(string textEffect)
    {
        int index;
        if (textEffect == null)
        {
            return TextEffect.None;
        }
        // The first call builds the shared table and later calls reuse it. The dictionary uses the
        // default comparer, so matching is case-sensitive and "shimmer" falls through to None.
        if (LookupTables.TextEffectValues == null)
        {
            Dictionary<string, int> dictionary = new Dictionary<string, int>(10);
            dictionary.Add("BlinkingBackground", 0);
            dictionary.Add("Lights", 1);
            dictionary.Add("AntsBlack", 2);
            dictionary.Add("AntsRed", 3);
            dictionary.Add("Shimmer", 4);
            dictionary.Add("Sparkle", 5);
            LookupTables.TextEffectValues = dictionary;
        }
        if (!LookupTables.TextEffectValues.TryGetValue(textEffect, out index))
        {
            return TextEffect.None;
        }
        // Each index has its own case. An index with no case would also end at None below.
        switch (index)
        {
            case 0:
                return TextEffect.BlinkingBackground;

            case 1:
                return TextEffect.LasVegasLights;

            case 2:
                return TextEffect.MarchingBlackAnts;

            case 3:
                return TextEffect.MarchingRedAnts;

            case 4:
                return TextEffect.Shimmer;

            case 5:
                return TextEffect.SparkleText;
        }
        return TextEffect.None;
    }

    /// <summary>
    /// Sets LigaturesType only when the attribute is present and its text is one of the sixteen
    /// known names. A missing or unknown value returns early and keeps whatever ligature setting
    /// the format already had.
    /// </summary>
    private void ReadLigatures(XmlReader reader, CharacterFormat format)
    {
        int index;
        // The second argument passed to GetAttribute is taken from attributeDefaults under the
        // same key as the attribute name.
        string name = reader.GetAttribute((0x60 + 0x12).ToString(), this.attributeDefaults[(0x60 + 0x12).ToString()]);
        if (name == null)
        {
            return;
        }
        if (LookupTables.LigatureTypeValues == null)
        {
            // The capacity of 16 matches the number of entries added, so the table is built
            // without resizing.
            Dictionary<string, int> dictionary = new Dictionary<string, int>(16);
            dictionary.Add("None", 0);
            dictionary.Add("Standard", 1);
            dictionary.Add("Contextual", 2);
            dictionary.Add("DefaultContextual", 3);
            dictionary.Add("Historical", 4);
            dictionary.Add("DefaultHistorical", 5);
            dictionary.Add("ContextualHistorical", 6);
            dictionary.Add("DefaultContextualHistorical", 7);
            dictionary.Add("Discretional", 8);
            dictionary.Add("DefaultDiscretional", 9);
            dictionary.Add("ContextualDiscretional", 10);
            dictionary.Add("DefaultContextualDiscretional", 11);
            dictionary.Add("HistoricalDiscretional", 12);
            dictionary.Add("DefaultHistoricalDiscretional", 13);
            dictionary.Add("ContextualHistoricalDiscretional", 14);
            dictionary.Add("All", 15);
            LookupTables.LigatureTypeValues = dictionary;
        }
        // An unknown name returns before the switch, so no assignment happens.
        if (!LookupTables.LigatureTypeValues.TryGetValue(name, out index))
        {
            return;
        }
        switch (index)
        {
            case 0:
                format.LigaturesType = LigatureType.None;
                break;

            case 1:
                format.LigaturesType = LigatureType.Standard;
                break;

            case 2:
                format.LigaturesType = LigatureType.Contextual;
                break;

            case 3:
                format.LigaturesType = LigatureType.DefaultContextual;
                break;

            case 4:
                format.LigaturesType = LigatureType.Historical;
                break;

            case 5:
                format.LigaturesType = LigatureType.DefaultHistorical;
                break;

            case 6:
                format.LigaturesType = LigatureType.ContextualHistorical;
                break;

            case 7:
                format.LigaturesType = LigatureType.DefaultContextualHistorical;
                break;

            case 8:
                format.LigaturesType = LigatureType.Discretional;
                break;

            case 9:
                format.LigaturesType = LigatureType.DefaultDiscretional;
                break;

            case 10:
                format.LigaturesType = LigatureType.ContextualDiscretional;
                break;

            case 11:
                format.LigaturesType = LigatureType.DefaultContextualDiscretional;
                break;

            case 12:
                format.LigaturesType = LigatureType.HistoricalDiscretional;
                break;

            case 13:
                format.LigaturesType = LigatureType.DefaultHistoricalDiscretional;
                break;

            case 14:
                format.LigaturesType = LigatureType.ContextualHistoricalDiscretional;
                break;

            case 15:
                format.LigaturesType = LigatureType.All;
                break;
        }
    }

    /// <summary>
    /// Sets NumberFormType from the attribute's text. Null or any text other than the three listed
    /// leaves the format unchanged.
    /// </summary>
    private void ReadNumberForm(XmlReader reader, CharacterFormat format)
    {
        string name;
        switch ((name = reader.GetAttribute((0x60 + 0x13).ToString(), this.attributeDefaults[(0x60 + 0x13).ToString()])))
        {
            case null:
                return;

            case "Default":
                format.NumberFormType = NumberFormType.Default;
                return;

            case "Old":
                format.NumberFormType = NumberFormType.Old;
                return;

            case "Lining":
                format.NumberFormType = NumberFormType.Lining;
                return;
        }
    }

    /// <summary>
    /// Works like ReadNumberForm but sets NumberSpaceType. Text other than "Default", "Tabular" or
    /// "Proportional" is ignored.
    /// </summary>
    private void ReadNumberSpacing(XmlReader reader, CharacterFormat format)
    {
        string name;
        switch ((name = reader.GetAttribute((0x60 + 0x14).ToString(), this.attributeDefaults[(0x60 + 0x14).ToString()])))
        {
            case null:
                return;

            case "Default":
                format.NumberSpaceType = NumberSpaceType.Default;
                return;

            case "Tabular":
                format.NumberSpaceType = NumberSpaceType.Tabular;
                return;

            case "Proportional":
                format.NumberSpaceType = NumberSpaceType.Proportional;
                return;
        }
    }

    /// <summary>
    /// Reads one element and its children. The reader must not be null and must be on, or before,
    /// an element with the expected name. Otherwise it throws.
    /// </summary>
    private void ReadStylisticSet(XmlReader reader, CharacterFormat format)
    {
        if (reader == null)
        {
            throw new Exception((0x60 + 0x18).ToString());
        }
        // Skips non-element nodes such as whitespace or declarations so the name check below looks
        // at the first element.
        while (reader.NodeType != XmlNodeType.Element)
        {
            reader.Read();
        }
        if (reader.LocalName != (0x60 + 0x16).ToString())
        {
            throw new XmlException((0x60 + 0x17).ToString());
        }
        // A self-closing element has no children to read, so the method returns at once and the
        // reader stays on it.
        if (reader.IsEmptyElement)
        {
            return;
        }
        // Moves past the opening tag. SkipToElement then positions the reader before the first
        // pass of the loop.
        reader.Read();
        this.SkipToElement(reader);
        // The loop ends when the reader reaches a node that carries the outer element's name, such
        // as its end tag. The reader is left on that node.
        while (reader.LocalName != (0x60 + 0x16).ToString())
        {
            if (reader.NodeType == XmlNodeType.Element)
            {
                string name = reader.LocalName;
                // Only children with this name set the stylistic set. If several appear, the last
                // one read wins because each overwrites StylisticSetType.
                if (name != null && name == (0x60 + 0x15).ToString())
                {
                    string str = reader.GetAttribute((0x60 + 0x15).ToString(), this.attributeDefaults[(0x60 + 0x15).ToString()]);
                    format.StylisticSetType = this.ParseStylisticSet(str);
                }
            }
            reader.Read();
            this.SkipToElement(reader);
        }
    }

    /// <summary>
    /// Returns StylisticSetType.Default for null, for unknown text and for "Default" itself. For
    /// example, "StylisticSet07" gives index 7 and then StylisticSet07. "stylisticset07" is not
    /// found, because matching is case-sensitive, and gives Default.
    /// </summary>
    private StylisticSetType ParseStylisticSet(string stylisticSet)
    {
        int index;
        StylisticSetType type = StylisticSetType.Default;
        if (stylisticSet == null)
        {
            return type;
        }
        if (LookupTables.StylisticSetValues == null)
        {
            // Twenty-one entries: Default plus sets 01 to 20. The capacity matches that count.
            Dictionary<string, int> dictionary = new Dictionary<string, int>(21);
            dictionary.Add("Default", 0);
            dictionary.Add("StylisticSet01", 1);
            dictionary.Add("StylisticSet02", 2);
            dictionary.Add("StylisticSet03", 3);
            dictionary.Add("StylisticSet04", 4);
            dictionary.Add("StylisticSet05", 5);
            dictionary.Add("StylisticSet06", 6);
            dictionary.Add("StylisticSet07", 7);
            dictionary.Add("StylisticSet08", 8);
            dictionary.Add("StylisticSet09", 9);
            dictionary.Add("StylisticSet10", 10);
            dictionary.Add("StylisticSet11", 11);
            dictionary.Add("StylisticSet12", 12);
            dictionary.Add("StylisticSet13", 13);
            dictionary.Add("StylisticSet14", 14);
            dictionary.Add("StylisticSet15", 15);
            dictionary.Add("StylisticSet16", 16);
            dictionary.Add("StylisticSet17", 17);
            dictionary.Add("StylisticSet18", 18);
            dictionary.Add("StylisticSet19", 19);
            dictionary.Add("StylisticSet20", 20);
            LookupTables.StylisticSetValues = dictionary;
        }
        if (!LookupTables.StylisticSetValues.TryGetValue(stylisticSet, out index))
        {
            return type;
        }
        switch (index)
        {
            case 0:
                type = StylisticSetType.Default;
                break;

            case 1:
                type = StylisticSetType.StylisticSet01;
                break;

            case 2:
                type = StylisticSetType.StylisticSet02;
                break;

            case 3:
                type = StylisticSetType.StylisticSet03;
                break;

            case 4:
                type = StylisticSetType.StylisticSet04;
                break;

            case 5:
                type = StylisticSetType.StylisticSet05;
                break;

            case 6:
                type = StylisticSetType.StylisticSet06;
                break;

            case 7:
                type = StylisticSetType.StylisticSet07;
                break;

            case 8:
                type = StylisticSetType.StylisticSet08;
                break;

            case 9:
                type = StylisticSetType.StylisticSet09;
                break;

            case 10:
                type = StylisticSetType.StylisticSet10;
                break;

            case 11:
                type = StylisticSetType.StylisticSet11;
                break;

            case 12:
                type = StylisticSetType.StylisticSet12;
                break;

            case 13:
                type = StylisticSetType.StylisticSet13;
                break;

            case 14:
                type = StylisticSetType.StylisticSet14;
                break;

            case 15:
                type = StylisticSetType.StylisticSet15;
                break;

            case 16:
                type = StylisticSetType.StylisticSet16;
                break;

            case 17:
                type = StylisticSetType.StylisticSet17;
                break;

            case 18:
                type = StylisticSetType.StylisticSet18;
                break;

            case 19:
                type = StylisticSetType.StylisticSet19;
                break;

            case 20:
                type = StylisticSetType.StylisticSet20;
                break;
        }
        return type;
    }

    /// <summary>
    /// Needs a non-empty string stored under key 230. Without one the method returns and records no
    /// font.
    /// </summary>
    private void ApplyFontStyle(CharacterFormat format)
    {
        string fontName = format.HasValue(230) ? format.GetStringValue((short)230) : null;
        if (string.IsNullOrEmpty(fontName))
        {
            return;
        }
        // A font name equal to this constant also marks the format as italic before the style
        // flags are gathered.
        if (fontName == (0x60 + 0x19).ToString())
        {
            format.Italic = true;
        }
        // Each flag is added only when its key is set on the format and the property is on. A flag
        // that is on but whose key is unset is left out. For example, Bold and strikeout both set
        // give Bold | Strikeout.
        FontStyle style = FontStyle.Regular;
        if (format.HasValue(60) && format.Bold)
        {
            style |= FontStyle.Bold;
        }
        if (format.HasValue(70) && format.Italic)
        {
            style |= FontStyle.Italic;
        }
        if (format.HasValue(140) && format.UnderlineStyle != UnderlineStyle.None)
        {
            style |= FontStyle.Underline;
        }
        if (format.HasValue(80) && format.IsStrikeout)
        {
            style |= FontStyle.Strikeout;
        }
        // The size is fixed at 11 points whatever size the format holds. Only the name and style
        // vary between recorded fonts.
        Font font = FontHelper.CreateFont(fontName, 11f, style);
        // The Contains check keeps one entry per font that compares equal, so formats that resolve
        // to the same name and style add one entry, not duplicates.
        if (!this.document.UsedFontNames.Contains(font))
        {
            this.document.UsedFontNames.Add(font);
        }
    }

    private void ApplyFormatFlag(FormatBase format, short key, bool value)
    {
    }
}
