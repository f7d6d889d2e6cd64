/*
 * Turns attribute strings from an XML reader into character-formatting settings on a
 * CharacterFormat. It also records the fonts a format uses and any revision attached to it. The
 * table-based parsers fill a string-to-index Dictionary once and keep it in a static field on
 * AttributeLookup, then turn the index into an enum value with a switch. The attribute readers
 * fetch one attribute with GetAttribute. They leave the format unchanged when that attribute is
 * missing or not recognized. ReadStylisticSet and ReadRevision move the XmlReader forward
 * themselves, and ReadRevision hands the nested content to ReadCharacterFormat.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Formatting;

internal partial class WordXmlReader : IDisposable
{
    /// <summary>
    /// Returns None for a null value, for a value not in the table, and for index 9, which no case
    /// names and so falls to default. Some pairs of entries share an effect: indices 0 and 1, 3 and
    /// 4, and 5 and 6 each map to one value. For example, the entry stored with index 4 gives
    /// MarchingBlackAnts, just as index 3 does.
    /// </summary>
    private TextEffect ParseTextEffect(string value)
    {
        int stringKey = 1;
        if (value == null)
        {
            return TextEffect.None;
        }

        // The table is built only on the first call. Because the field is reached through the
        // AttributeLookup type, the cached dictionary is reused by every later call and by every
        // reader instance.
        if (AttributeLookup.ភ == null)
        {
            // A capacity of 10 matches the ten entries added, so filling the table never makes the
            // dictionary resize.
            Dictionary<string, int> effects = new Dictionary<string, int>(10);
            effects.Add(BookmarkStart.b("", stringKey), 0);
            effects.Add(BookmarkStart.b("", stringKey), 1);
            effects.Add(BookmarkStart.b("", stringKey), 2);
            effects.Add(BookmarkStart.b("", stringKey), 3);
            effects.Add(BookmarkStart.b("", stringKey), 4);
            effects.Add(BookmarkStart.b("", stringKey), 5);
            effects.Add(BookmarkStart.b("", stringKey), 6);
            effects.Add(BookmarkStart.b("", stringKey), 7);
            effects.Add(BookmarkStart.b("", stringKey), 8);
            effects.Add(BookmarkStart.b("", stringKey), 9);
            AttributeLookup.ភ = effects;
        }

        int index;
        // No comparer was passed to the dictionary, so lookups use the default string equality.
        // That comparison is ordinal and case-sensitive, and a value that differs only in case is
        // treated as unknown.
        if (!AttributeLookup.ភ.TryGetValue(value, out index))
        {
            return TextEffect.None;
        }

        switch (index)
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
            default:
                return TextEffect.None;
        }
    }

    /// <summary>
    /// Sets LigaturesType only when the attribute matches a table entry. A missing or unknown value
    /// leaves whatever setting the format already had, instead of resetting it to None.
    /// </summary>
    private void ReadLigatureType(XmlReader reader, CharacterFormat format)
    {
        int stringKey = 7;
        // The second GetAttribute argument is the namespace URI taken from attributeNames. An
        // attribute with the same local name but a different namespace is not found and yields
        // null.
        string value = reader.GetAttribute(BookmarkStart.b("", stringKey), attributeNames[BookmarkStart.b("", stringKey)]);
        if (value == null)
        {
            return;
        }

        if (AttributeLookup.ម == null)
        {
            // The capacity of 16 equals the number of entries added below.
            Dictionary<string, int> ligatures = new Dictionary<string, int>(16);
            ligatures.Add(BookmarkStart.b("", stringKey), 0);
            ligatures.Add(BookmarkStart.b("", stringKey), 1);
            ligatures.Add(BookmarkStart.b("", stringKey), 2);
            ligatures.Add(BookmarkStart.b("", stringKey), 3);
            ligatures.Add(BookmarkStart.b("", stringKey), 4);
            ligatures.Add(BookmarkStart.b("", stringKey), 5);
            ligatures.Add(BookmarkStart.b("", stringKey), 6);
            ligatures.Add(BookmarkStart.b("", stringKey), 7);
            ligatures.Add(BookmarkStart.b("", stringKey), 8);
            ligatures.Add(BookmarkStart.b("", stringKey), 9);
            ligatures.Add(BookmarkStart.b("", stringKey), 10);
            ligatures.Add(BookmarkStart.b("", stringKey), 11);
            ligatures.Add(BookmarkStart.b("", stringKey), 12);
            ligatures.Add(BookmarkStart.b("", stringKey), 13);
            ligatures.Add(BookmarkStart.b("", stringKey), 14);
            ligatures.Add(BookmarkStart.b("", stringKey), 15);
            AttributeLookup.ម = ligatures;
        }

        int index;
        if (!AttributeLookup.ម.TryGetValue(value, out index))
        {
            return;
        }

        // The switch has no default branch. Each index the table can produce, 0 through 15, has
        // its own case, and index 15 sets All.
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
    /// Compares the value directly against three strings instead of using a cached table. The first
    /// match wins, and any other value leaves NumberFormType as it was.
    /// </summary>
    private void ReadNumberForm(XmlReader reader, CharacterFormat format)
    {
        int stringKey = 18;
        string value = reader.GetAttribute(BookmarkStart.b("", stringKey), attributeNames[BookmarkStart.b("", stringKey)]);
        if (value == null)
        {
            return;
        }

        // The == operator on strings compares contents ordinally, so an exact character match is
        // needed.
        if (value == BookmarkStart.b("", stringKey))
        {
            format.NumberFormType = NumberFormType.Default;
        }
        else if (value == BookmarkStart.b("", stringKey))
        {
            format.NumberFormType = NumberFormType.Lining;
        }
        else if (value == BookmarkStart.b("", stringKey))
        {
            format.NumberFormType = NumberFormType.Old;
        }
    }

    /// <summary>
    /// Uses the same direct-comparison pattern as ReadNumberForm. An unmatched value leaves
    /// NumberSpaceType unchanged.
    /// </summary>
    private void ReadNumberSpacing(XmlReader reader, CharacterFormat format)
    {
        int stringKey = 11;
        string value = reader.GetAttribute(BookmarkStart.b("", stringKey), attributeNames[BookmarkStart.b("", stringKey)]);
        if (value == null)
        {
            return;
        }

        if (value == BookmarkStart.b("", stringKey))
        {
            format.NumberSpaceType = NumberSpaceType.Default;
        }
        else if (value == BookmarkStart.b("", stringKey))
        {
            format.NumberSpaceType = NumberSpaceType.Proportional;
        }
        else if (value == BookmarkStart.b("", stringKey))
        {
            format.NumberSpaceType = NumberSpaceType.Tabular;
        }
    }

    /// <summary>
    /// Reads a whole element rather than a single attribute. It finds the element, checks its local
    /// name, then walks its child nodes and parses the attribute of each child whose name matches.
    /// A null reader raises a plain Exception before anything is read.
    /// </summary>
    private void ReadStylisticSet(XmlReader reader, CharacterFormat format)
    {
        int stringKey = 15;
        if (reader == null)
        {
            throw new Exception(BookmarkStart.b("", stringKey));
        }

        // Comments, whitespace and other non-element nodes are passed over, so the caller may hand
        // in a reader positioned just before the element.
        while (reader.NodeType != XmlNodeType.Element)
        {
            reader.Read();
        }

        // An element with an unexpected local name raises XmlException instead of being skipped.
        if (reader.LocalName != BookmarkStart.b("", stringKey))
        {
            throw new XmlException(BookmarkStart.b("", stringKey));
        }

        // A self-closing element has no children, so nothing is set and the reader is left on that
        // element.
        if (reader.IsEmptyElement)
        {
            return;
        }

        // Moves past the start tag, then skips whitespace so that the loop test sees the first
        // meaningful child.
        reader.Read();
        SkipWhitespaceNodes(reader);
        // The loop stops at the first node, start or end tag, whose local name matches this
        // string. The reader is left on that node for the caller.
        while (reader.LocalName != BookmarkStart.b("", stringKey))
        {
            // When several matching children appear, each one overwrites StylisticSetType, so the
            // last of them decides the result.
            if (reader.NodeType == XmlNodeType.Element && reader.LocalName == BookmarkStart.b("", stringKey))
            {
                string value = reader.GetAttribute(BookmarkStart.b("", stringKey), attributeNames[BookmarkStart.b("", stringKey)]);
                format.StylisticSetType = ParseStylisticSet(value);
            }

            reader.Read();
            SkipWhitespaceNodes(reader);
        }
    }

    /// <summary>
    /// Starts from Default and keeps it for a null or unknown value. Index 0 maps to Default, and
    /// indices 1 to 20 map to the set of the same number; for example, index 7 gives
    /// StylisticSet07.
    /// </summary>
    private StylisticSetType ParseStylisticSet(string value)
    {
        int stringKey = 16;
        StylisticSetType result = StylisticSetType.Default;
        if (value == null)
        {
            return result;
        }

        // Uses its own cached field, separate from the tables for effects and ligatures. The table
        // is built once with capacity 21, matching its entries.
        if (AttributeLookup.យ == null)
        {
            Dictionary<string, int> sets = new Dictionary<string, int>(21);
            sets.Add(BookmarkStart.b("", stringKey), 0);
            sets.Add(BookmarkStart.b("", stringKey), 1);
            sets.Add(BookmarkStart.b("", stringKey), 2);
            sets.Add(BookmarkStart.b("", stringKey), 3);
            sets.Add(BookmarkStart.b("", stringKey), 4);
            sets.Add(BookmarkStart.b("", stringKey), 5);
            sets.Add(BookmarkStart.b("", stringKey), 6);
            sets.Add(BookmarkStart.b("", stringKey), 7);
            sets.Add(BookmarkStart.b("", stringKey), 8);
            sets.Add(BookmarkStart.b("", stringKey), 9);
            sets.Add(BookmarkStart.b("", stringKey), 10);
            sets.Add(BookmarkStart.b("", stringKey), 11);
            sets.Add(BookmarkStart.b("", stringKey), 12);
            sets.Add(BookmarkStart.b("", stringKey), 13);
            sets.Add(BookmarkStart.b("", stringKey), 14);
            sets.Add(BookmarkStart.b("", stringKey), 15);
            sets.Add(BookmarkStart.b("", stringKey), 16);
            sets.Add(BookmarkStart.b("", stringKey), 17);
            sets.Add(BookmarkStart.b("", stringKey), 18);
            sets.Add(BookmarkStart.b("", stringKey), 19);
            sets.Add(BookmarkStart.b("", stringKey), 20);
            AttributeLookup.យ = sets;
        }

        int index;
        if (!AttributeLookup.យ.TryGetValue(value, out index))
        {
            return result;
        }

        switch (index)
        {
            case 0:
                result = StylisticSetType.Default;
                break;
            case 1:
                result = StylisticSetType.StylisticSet01;
                break;
            case 2:
                result = StylisticSetType.StylisticSet02;
                break;
            case 3:
                result = StylisticSetType.StylisticSet03;
                break;
            case 4:
                result = StylisticSetType.StylisticSet04;
                break;
            case 5:
                result = StylisticSetType.StylisticSet05;
                break;
            case 6:
                result = StylisticSetType.StylisticSet06;
                break;
            case 7:
                result = StylisticSetType.StylisticSet07;
                break;
            case 8:
                result = StylisticSetType.StylisticSet08;
                break;
            case 9:
                result = StylisticSetType.StylisticSet09;
                break;
            case 10:
                result = StylisticSetType.StylisticSet10;
                break;
            case 11:
                result = StylisticSetType.StylisticSet11;
                break;
            case 12:
                result = StylisticSetType.StylisticSet12;
                break;
            case 13:
                result = StylisticSetType.StylisticSet13;
                break;
            case 14:
                result = StylisticSetType.StylisticSet14;
                break;
            case 15:
                result = StylisticSetType.StylisticSet15;
                break;
            case 16:
                result = StylisticSetType.StylisticSet16;
                break;
            case 17:
                result = StylisticSetType.StylisticSet17;
                break;
            case 18:
                result = StylisticSetType.StylisticSet18;
                break;
            case 19:
                result = StylisticSetType.StylisticSet19;
                break;
            case 20:
                result = StylisticSetType.StylisticSet20;
                break;
        }

        return result;
    }

    /// <summary>
    /// Does nothing unless the format holds a non-empty value under key 230. Otherwise it builds a
    /// FontStyle from the format's flags and passes the name, 11f and that style to FontFactory.ᜀ.
    /// The resulting font is added to document.UsedFontNames.
    /// </summary>
    private void ApplyFont(CharacterFormat format)
    {
        int stringKey = 4;
        string fontName = format.HasValue(230) ? format.ᜆ((short)230) : null;
        if (string.IsNullOrEmpty(fontName))
        {
            return;
        }

        // A match on this one name sets Italic before the style flags are gathered, so the Italic
        // check below reads the new value.
        if (fontName == BookmarkStart.b("", stringKey))
        {
            format.Italic = true;
        }

        // Each flag is added only when the format holds an explicit value under its key and that
        // value is on. For example, explicit Bold true and IsStrikeout true give Bold | Strikeout.
        System.Drawing.FontStyle style = System.Drawing.FontStyle.Regular;
        if (format.HasValue(60) && format.Bold)
        {
            style |= System.Drawing.FontStyle.Bold;
        }

        if (format.HasValue(70) && format.Italic)
        {
            style |= System.Drawing.FontStyle.Italic;
        }

        // Any underline style other than None counts as underlined.
        if (format.HasValue(140) && format.UnderlineStyle != UnderlineStyle.None)
        {
            style |= System.Drawing.FontStyle.Underline;
        }

        if (format.HasValue(80) && format.IsStrikeout)
        {
            style |= System.Drawing.FontStyle.Strikeout;
        }

        System.Drawing.Font font = FontFactory.ᜀ(fontName, 11f, style);
        // The Contains check keeps a font out of the collection when an equal one is already
        // there, so repeated formats with the same name and style add one entry.
        if (!document.UsedFontNames.Contains(font))
        {
            document.UsedFontNames.Add(font);
        }
    }

    private void ApplyFlag(FormatBase format, short key, bool value)
    {
    }

    /// <summary>
    /// Marks the format as changed and attaches a RevisionInfo that carries the author, the date
    /// and a new empty CharacterFormat. When the element has content, that content is read into the
    /// new format.
    /// </summary>
    private void ReadRevision(XmlReader reader, CharacterFormat format)
    {
        int stringKey = 12;
        format.IsChangedFormat = true;
        string author = reader.GetAttribute(BookmarkStart.b("", stringKey), attributeNames[BookmarkStart.b("", stringKey)]);
        // The date attribute's text is passed to sprẩ.koo, and the DateTime it returns becomes the
        // revision date.
        DateTime date = sprẩ.koo(reader.GetAttribute(BookmarkStart.b("", stringKey), attributeNames[BookmarkStart.b("", stringKey)]));
        CharacterFormat revisionFormat = new CharacterFormat(document);
        RevisionInfo revision = new RevisionInfo(revisionFormat, author, date);
        // The revision is attached before its format is filled, so ReadCharacterFormat writes into
        // the very object that format.FormatRevision now refers to.
        format.FormatRevision = revision;
        // For a self-closing element the revision keeps its empty format, and the reader stays on
        // the element.
        if (reader.IsEmptyElement)
        {
            return;
        }

        // Moves past the start tag and any whitespace, so that ReadCharacterFormat begins on the
        // first child node.
        reader.Read();
        SkipWhitespaceNodes(reader);
        ReadCharacterFormat(reader, revisionFormat);
    }
}
