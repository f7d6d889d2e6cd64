/*
 * Reads OpenType-style character features (ligatures, number form, number spacing and stylistic
 * set) from WordprocessingML run-property elements into a CharacterFormat, and records tracked
 * format revisions. Each reader pulls one attribute through GetAttribute with a namespace taken
 * from attributeNames, and leaves the format unchanged when the attribute is missing or
 * unrecognised. The ligature and stylistic-set readers turn a string into an index through a
 * lookup table in LookupTables, which is built on first use and reused afterwards, and then switch
 * on that index. ApplyFontFormat runs separately: it registers the run's font with the document's
 * UsedFontNames.
 */
using WelriTec;
using WelriTec.Fields;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Xml;
using WelriTec.Documents;
using System.Drawing;
using WelriTec.Formatting;
using WelriTec.Fields.OMath;

internal partial class WordXmlImporter : IDisposable
{
    #region import

    /// <summary>
    /// Sets format.LigaturesType from one attribute of the current element, without moving the
    /// reader.
    /// </summary>
    void ReadLigatures(XmlReader reader, CharacterFormat format)
    {
        String value;
        Int32 index;
        Dictionary<String, Int32> table;

        // GetAttribute returns null when the attribute is absent, and that case exits before the
        // shared table is touched.
        value = reader.GetAttribute(BookmarkStart.GetString("", 2), attributeNames[BookmarkStart.GetString("", 2)]);
        if (value == null)
            return;
        // The table is stored in the shared LookupTables slot, so only the first call pays for
        // building it. Each key added maps to an index from 0 to 15.
        if (LookupTables.LigatureTypes == null)
        {
            table = new Dictionary<String, Int32>(16);
            table.Add(BookmarkStart.GetString("", 2), 0);
            table.Add(BookmarkStart.GetString("", 2), 1);
            table.Add(BookmarkStart.GetString("", 2), 2);
            table.Add(BookmarkStart.GetString("", 2), 3);
            table.Add(BookmarkStart.GetString("", 2), 4);
            table.Add(BookmarkStart.GetString("", 2), 5);
            table.Add(BookmarkStart.GetString("", 2), 6);
            table.Add(BookmarkStart.GetString("", 2), 7);
            table.Add(BookmarkStart.GetString("", 2), 8);
            table.Add(BookmarkStart.GetString("", 2), 9);
            table.Add(BookmarkStart.GetString("", 2), 10);
            table.Add(BookmarkStart.GetString("", 2), 11);
            table.Add(BookmarkStart.GetString("", 2), 12);
            table.Add(BookmarkStart.GetString("", 2), 13);
            table.Add(BookmarkStart.GetString("", 2), 14);
            table.Add(BookmarkStart.GetString("", 2), 15);
            LookupTables.LigatureTypes = table;
        }
        // A value not in the table is ignored rather than reported, so format keeps whatever
        // ligature setting it already had.
        if (!LookupTables.LigatureTypes.TryGetValue(value, out index))
            return;
        // The index order matches the LigatureType members one to one. For example, index 4 gives
        // Historical and 15 gives All.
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
    /// Sets format.NumberFormType from one attribute of the current element. The reader position is
    /// unchanged.
    /// </summary>
    void ReadNumberForm(XmlReader reader, CharacterFormat format)
    {
        String value;

        value = reader.GetAttribute(BookmarkStart.GetString("", 5), attributeNames[BookmarkStart.GetString("", 5)]);
        if (value == null)
            return;
        // Compares the value against the known strings in sequence. A value that matches none of
        // them leaves NumberFormType as it was.
        if (value == BookmarkStart.GetString("", 5))
            format.NumberFormType = NumberFormType.Default;
        else if (value == BookmarkStart.GetString("", 5))
            format.NumberFormType = NumberFormType.Lining;
        else if (value == BookmarkStart.GetString("", 5))
            format.NumberFormType = NumberFormType.Old;
    }

    /// <summary>
    /// Same pattern as ReadNumberForm, applied to NumberSpaceType. A missing or unmatched attribute
    /// leaves format untouched.
    /// </summary>
    void ReadNumberSpacing(XmlReader reader, CharacterFormat format)
    {
        String value;

        value = reader.GetAttribute(BookmarkStart.GetString("", 9), attributeNames[BookmarkStart.GetString("", 9)]);
        if (value == null)
            return;
        // The first matching comparison wins. Only Default, Proportional and Tabular can be
        // assigned here.
        if (value == BookmarkStart.GetString("", 9))
            format.NumberSpaceType = NumberSpaceType.Default;
        else if (value == BookmarkStart.GetString("", 9))
            format.NumberSpaceType = NumberSpaceType.Proportional;
        else if (value == BookmarkStart.GetString("", 9))
            format.NumberSpaceType = NumberSpaceType.Tabular;
    }

    /// <summary>
    /// Unlike the attribute readers, this one consumes a whole element. It walks the element's
    /// children and stops with the reader on the closing tag.
    /// </summary>
    void ReadStylisticSet(XmlReader reader, CharacterFormat format)
    {
        String value;
        String name;

        // A null reader is rejected with a plain Exception before any node is read.
        if (reader == null)
            throw new Exception(BookmarkStart.GetString("", 13));
        // Skips whitespace, comments and other non-element nodes so the name check below sees the
        // real start tag.
        while (reader.NodeType != XmlNodeType.Element)
            reader.Read();
        if (reader.LocalName != BookmarkStart.GetString("", 13))
            throw new XmlException(BookmarkStart.GetString("", 13));
        // An empty element has no children and no end tag, so returning here leaves the reader on
        // the start tag itself.
        if (reader.IsEmptyElement)
            return;
        reader.Read();

        // After stepping inside, SkipToElement positions the reader for the loop. The loop ends
        // once LocalName equals the outer element's name again, which is its end tag.
        SkipToElement(reader);
        while (reader.LocalName != BookmarkStart.GetString("", 13))
        {
            if (reader.NodeType == XmlNodeType.Element)
            {
                name = reader.LocalName;
                if (name == BookmarkStart.GetString("", 13))
                {
                    // Each matching child overwrites StylisticSetType, so if several appear, the
                    // last one wins.
                    value = reader.GetAttribute(BookmarkStart.GetString("", 13), attributeNames[BookmarkStart.GetString("", 13)]);
                    format.StylisticSetType = ParseStylisticSet(value);
                }
            }
            reader.Read();
            SkipToElement(reader);
        }
    }

    /// <summary>
    /// Maps an attribute string to a StylisticSetType through a lazily built table of 21 entries,
    /// indexed 0 to 20.
    /// </summary>
    StylisticSetType ParseStylisticSet(String value)
    {
        // A null value, meaning the attribute is absent, yields Default rather than leaving the
        // set unchanged.
        if (value == null)
            return StylisticSetType.Default;
        // Built once and cached in LookupTables.StylisticSetTypes for every later call.
        if (LookupTables.StylisticSetTypes == null)
        {
            Dictionary<String, Int32> table = new Dictionary<String, Int32>(21);
            table.Add(BookmarkStart.GetString("", 0), 0);
            table.Add(BookmarkStart.GetString("", 0), 1);
            table.Add(BookmarkStart.GetString("", 0), 2);
            table.Add(BookmarkStart.GetString("", 0), 3);
            table.Add(BookmarkStart.GetString("", 0), 4);
            table.Add(BookmarkStart.GetString("", 0), 5);
            table.Add(BookmarkStart.GetString("", 0), 6);
            table.Add(BookmarkStart.GetString("", 0), 7);
            table.Add(BookmarkStart.GetString("", 0), 8);
            table.Add(BookmarkStart.GetString("", 0), 9);
            table.Add(BookmarkStart.GetString("", 0), 10);
            table.Add(BookmarkStart.GetString("", 0), 11);
            table.Add(BookmarkStart.GetString("", 0), 12);
            table.Add(BookmarkStart.GetString("", 0), 13);
            table.Add(BookmarkStart.GetString("", 0), 14);
            table.Add(BookmarkStart.GetString("", 0), 15);
            table.Add(BookmarkStart.GetString("", 0), 16);
            table.Add(BookmarkStart.GetString("", 0), 17);
            table.Add(BookmarkStart.GetString("", 0), 18);
            table.Add(BookmarkStart.GetString("", 0), 19);
            table.Add(BookmarkStart.GetString("", 0), 20);
            LookupTables.StylisticSetTypes = table;
        }
        Int32 index;
        // An unknown string also gives Default. For example, index 7 returns StylisticSet07 and
        // index 20 returns StylisticSet20.
        if (!LookupTables.StylisticSetTypes.TryGetValue(value, out index))
            return StylisticSetType.Default;
        switch (index)
        {
            case 0:
                return StylisticSetType.Default;
            case 1:
                return StylisticSetType.StylisticSet01;
            case 2:
                return StylisticSetType.StylisticSet02;
            case 3:
                return StylisticSetType.StylisticSet03;
            case 4:
                return StylisticSetType.StylisticSet04;
            case 5:
                return StylisticSetType.StylisticSet05;
            case 6:
                return StylisticSetType.StylisticSet06;
            case 7:
                return StylisticSetType.StylisticSet07;
            case 8:
                return StylisticSetType.StylisticSet08;
            case 9:
                return StylisticSetType.StylisticSet09;
            case 10:
                return StylisticSetType.StylisticSet10;
            case 11:
                return StylisticSetType.StylisticSet11;
            case 12:
                return StylisticSetType.StylisticSet12;
            case 13:
                return StylisticSetType.StylisticSet13;
            case 14:
                return StylisticSetType.StylisticSet14;
            case 15:
                return StylisticSetType.StylisticSet15;
            case 16:
                return StylisticSetType.StylisticSet16;
            case 17:
                return StylisticSetType.StylisticSet17;
            case 18:
                return StylisticSetType.StylisticSet18;
            case 19:
                return StylisticSetType.StylisticSet19;
            case 20:
                return StylisticSetType.StylisticSet20;
        }
        // Reached only if an index outside 0 to 20 were stored in the table.
        return StylisticSetType.Default;
    }

    #endregion

    /// <summary>
    /// Registers the font named by property 230 in document.UsedFontNames, with a style built from
    /// the format's explicitly set flags.
    /// </summary>
    void ApplyFontFormat(CharacterFormat format)
    {
        String fontName;
        FontStyle style;
        System.Drawing.Font font;

        // Without property 230 the name stays null, and the IsNullOrEmpty check then returns
        // early.
        if (format.HasValue(230))
            fontName = format.GetStringValue(230);
        else
            fontName = null;
        if (String.IsNullOrEmpty(fontName))
            return;
        // One particular font name forces Italic on before the style is computed, so that font
        // always gains the Italic bit.
        if (fontName == BookmarkStart.GetString("", 3))
            format.Italic = true;
        // Each flag counts only if its property key is set. For example, Bold true with a single
        // underline gives Bold | Underline, while an unset Bold adds nothing.
        style = FontStyle.Regular;
        if (format.HasValue(60) && format.Bold)
            style |= FontStyle.Bold;
        if (format.HasValue(70) && format.Italic)
            style |= FontStyle.Italic;
        if (format.HasValue(140) && format.UnderlineStyle != UnderlineStyle.None)
            style |= FontStyle.Underline;
        if (format.HasValue(80) && format.IsStrikeout)
            style |= FontStyle.Strikeout;
        // The size is fixed at 11 points whatever the run's real size is.
        font = FontFactory.CreateFont(fontName, 11f, style);
        // The Contains check prevents duplicate entries when many runs use the same font and
        // style.
        if (!document.UsedFontNames.Contains(font))
            document.UsedFontNames.Add(font);
    }

    void ApplyFormatBase(FormatBase format, Int16 key, Boolean value) { }
    /// <summary>
    /// Marks format as revised and attaches a FormatRevision2 carrying the author, the date and a
    /// fresh CharacterFormat. Any child run properties are then read into that fresh format.
    /// </summary>
    void ReadFormatRevision(XmlReader reader, CharacterFormat format)
    {
        String author;
        DateTime date;
        CharacterFormat revisionFormat;
        FormatRevision2 revision;

        // Set before the attributes are read, so format is flagged as changed even if the author
        // or date attribute is missing.
        format.IsChangedFormat = true;
        author = reader.GetAttribute(BookmarkStart.GetString("", 5), attributeNames[BookmarkStart.GetString("", 5)]);
        // The date attribute string is passed straight to ParseDateUniversal, so its handling of a
        // missing value decides the result.
        date = ValueConverter2.ParseDateUniversal(reader.GetAttribute(BookmarkStart.GetString("", 5), attributeNames[BookmarkStart.GetString("", 5)]));
        // The revision gets its own CharacterFormat tied to the same document. Properties read
        // below go there, not into format.
        revisionFormat = new CharacterFormat(this.document);
        revision = new FormatRevision2(revisionFormat, author, date);
        format.FormatRevision = revision;
        // An empty element carries no properties, so revisionFormat stays empty and the reader
        // stays on the start tag.
        if (reader.IsEmptyElement)
            return;
        // Moves past the start tag to the first child element, so that ReadRunProperties begins on
        // the properties element it expects.
        reader.Read();
        SkipToElement(reader);
        ReadRunProperties(reader, revisionFormat);
    }
}
