/*
 * Reads character-level typography settings from DOCX XML into a CharacterFormat: text effects,
 * ligatures, number form and spacing, stylistic sets and revision marks. Most Read methods take an
 * XmlReader on an element, fetch an attribute through namespaceUris and map its string onto an
 * enum value, while ParseTextEffect and ParseStylisticSet do only the string-to-enum step.
 * ApplyFontStyle works on a format that has already been filled in, building a Font from its font
 * name and style flags and recording it on the document. ReadRevision passes nested elements back
 * to ReadCharacterFormat, so revision properties are read recursively into a separate format.
 */
using System;
using System.Drawing;
using System.Xml;

using WelriTec;
using WelriTec.Documents;
using WelriTec.Formatting;

internal partial class DocxReader : IDisposable
{
    /// <summary>
    /// Maps a text-effect attribute string to a TextEffect through a fixed table, where several
    /// strings can share one result; for example both "Blinking Background" and "Lights" give
    /// BlinkingBackground.
    /// </summary>
    private TextEffect ParseTextEffect(string value)
    {
        switch (value)
        {
            case "Blinking Background":
            case "Lights":
                return TextEffect.BlinkingBackground;
            case "Sparkle Text":
                return TextEffect.LasVegasLights;
            case "Marching Black Ants":
            case "Marching Red Ants":
                return TextEffect.MarchingBlackAnts;
            case "Shimmer":
            case "MarchingRedAnts":
                return TextEffect.MarchingRedAnts;
            case "MarchingBlackAnts":
                return TextEffect.Shimmer;
            case "SparkleText":
                return TextEffect.SparkleText;
            // Any unlisted string gives None, and so does null, because a C# string switch sends
            // null to default. Callers therefore cannot tell a missing attribute from an unknown
            // one.
            default:
                return TextEffect.None;
        }
    }

    /// <summary>
    /// Sets LigaturesType from one attribute using the fixed string-to-enum table below. There is
    /// no default branch, so a missing attribute (null) or an unlisted string leaves any
    /// LigaturesType already on the format unchanged.
    /// </summary>
    private void ReadLigatures(XmlReader reader, CharacterFormat format)
    {
        string value = reader.GetAttribute(BookmarkStart.b("", 19), namespaceUris[BookmarkStart.b("", 19)]);
        switch (value)
        {
            case "None":
                format.LigaturesType = LigatureType.None;
                break;
            case "Standard":
                format.LigaturesType = LigatureType.Standard;
                break;
            case "Contextual":
                format.LigaturesType = LigatureType.Contextual;
                break;
            case "Historical":
                format.LigaturesType = LigatureType.DefaultContextual;
                break;
            case "Discretional":
                format.LigaturesType = LigatureType.Historical;
                break;
            case "HistoricalDiscretional":
                format.LigaturesType = LigatureType.DefaultHistorical;
                break;
            case "ContextualDiscretional":
                format.LigaturesType = LigatureType.ContextualHistorical;
                break;
            case "ContextualHistorical":
                format.LigaturesType = LigatureType.DefaultContextualHistorical;
                break;
            case "ContextualHistoricalDiscretional":
                format.LigaturesType = LigatureType.Discretional;
                break;
            case "All":
                format.LigaturesType = LigatureType.DefaultDiscretional;
                break;
            case "DefaultContextual":
                format.LigaturesType = LigatureType.ContextualDiscretional;
                break;
            case "DefaultHistorical":
                format.LigaturesType = LigatureType.DefaultContextualDiscretional;
                break;
            case "DefaultDiscretional":
                format.LigaturesType = LigatureType.HistoricalDiscretional;
                break;
            case "DefaultHistoricalDiscretional":
                format.LigaturesType = LigatureType.DefaultHistoricalDiscretional;
                break;
            case "DefaultContextualDiscretional":
                format.LigaturesType = LigatureType.ContextualHistoricalDiscretional;
                break;
            case "DefaultContextualHistorical":
                format.LigaturesType = LigatureType.All;
                break;
        }
    }

    private void ReadNumberForm(XmlReader reader, CharacterFormat format)
    {
        string value = reader.GetAttribute(BookmarkStart.b("", 3), namespaceUris[BookmarkStart.b("", 3)]);
        // A missing attribute returns early, keeping whatever NumberFormType the format already
        // holds.
        if (value == null)
        {
            return;
        }
        // The branches are tried in order and the first equal string wins. A value that matches
        // none of them falls through without assigning anything.
        if (value == BookmarkStart.b("", 3))
        {
            format.NumberFormType = NumberFormType.Default;
        }
        else if (value == BookmarkStart.b("", 3))
        {
            format.NumberFormType = NumberFormType.Lining;
        }
        else if (value == BookmarkStart.b("", 3))
        {
            format.NumberFormType = NumberFormType.Old;
        }
    }

    /// <summary>
    /// Works like ReadNumberForm. A null attribute or an unmatched string leaves NumberSpaceType
    /// untouched.
    /// </summary>
    private void ReadNumberSpacing(XmlReader reader, CharacterFormat format)
    {
        string value = reader.GetAttribute(BookmarkStart.b("", 16), namespaceUris[BookmarkStart.b("", 16)]);
        if (value == null)
        {
            return;
        }
        if (value == BookmarkStart.b("", 16))
        {
            format.NumberSpaceType = NumberSpaceType.Default;
        }
        else if (value == BookmarkStart.b("", 16))
        {
            format.NumberSpaceType = NumberSpaceType.Proportional;
        }
        else if (value == BookmarkStart.b("", 16))
        {
            format.NumberSpaceType = NumberSpaceType.Tabular;
        }
    }

    /// <summary>
    /// Reads a stylistic-set element and its children. The reader must be on or before that
    /// element, and the loop leaves it on the closing node.
    /// </summary>
    private void ReadStylisticSet(XmlReader reader, CharacterFormat format)
    {
        if (reader == null)
        {
            throw new Exception(BookmarkStart.b("", 10));
        }
        // Skips whitespace, declarations and other non-element nodes so that the name check below
        // tests the real start element.
        while (reader.NodeType != XmlNodeType.Element)
        {
            reader.Read();
        }
        if (reader.LocalName != BookmarkStart.b("", 10))
        {
            throw new XmlException(BookmarkStart.b("", 10));
        }
        // A self-closing element has no children and no end tag, so reading further would consume
        // the next sibling's nodes.
        if (reader.IsEmptyElement)
        {
            return;
        }
        // Moves off the start tag before SkipToElement, which positions the reader for the first
        // child test.
        reader.Read();
        SkipToElement(reader);
        while (reader.LocalName != BookmarkStart.b("", 10))
        {
            if (reader.NodeType == XmlNodeType.Element && reader.LocalName == BookmarkStart.b("", 10))
            {
                string value = reader.GetAttribute(BookmarkStart.b("", 10), namespaceUris[BookmarkStart.b("", 10)]);
                // Each matching child overwrites StylisticSetType, so if there are several, the
                // last one read decides the value.
                format.StylisticSetType = ParseStylisticSet(value);
            }
            reader.Read();
            SkipToElement(reader);
        }
    }

    /// <summary>
    /// Maps "StylisticSet1" to "StylisticSet20" onto the zero-padded enum members; for example
    /// "StylisticSet7" gives StylisticSet07. Any other string, and null, falls back to Default.
    /// </summary>
    private StylisticSetType ParseStylisticSet(string value)
    {
        switch (value)
        {
            case "Default":
                return StylisticSetType.Default;
            case "StylisticSet1":
                return StylisticSetType.StylisticSet01;
            case "StylisticSet2":
                return StylisticSetType.StylisticSet02;
            case "StylisticSet3":
                return StylisticSetType.StylisticSet03;
            case "StylisticSet4":
                return StylisticSetType.StylisticSet04;
            case "StylisticSet5":
                return StylisticSetType.StylisticSet05;
            case "StylisticSet6":
                return StylisticSetType.StylisticSet06;
            case "StylisticSet7":
                return StylisticSetType.StylisticSet07;
            case "StylisticSet8":
                return StylisticSetType.StylisticSet08;
            case "StylisticSet9":
                return StylisticSetType.StylisticSet09;
            case "StylisticSet10":
                return StylisticSetType.StylisticSet10;
            case "StylisticSet11":
                return StylisticSetType.StylisticSet11;
            case "StylisticSet12":
                return StylisticSetType.StylisticSet12;
            case "StylisticSet13":
                return StylisticSetType.StylisticSet13;
            case "StylisticSet14":
                return StylisticSetType.StylisticSet14;
            case "StylisticSet15":
                return StylisticSetType.StylisticSet15;
            case "StylisticSet16":
                return StylisticSetType.StylisticSet16;
            case "StylisticSet17":
                return StylisticSetType.StylisticSet17;
            case "StylisticSet18":
                return StylisticSetType.StylisticSet18;
            case "StylisticSet19":
                return StylisticSetType.StylisticSet19;
            case "StylisticSet20":
                return StylisticSetType.StylisticSet20;
            default:
                return StylisticSetType.Default;
        }
    }

    /// <summary>
    /// Builds a Font from the format's font name and style flags and records it in
    /// document.UsedFontNames. It must run after the format's properties have been read, because it
    /// only reads values that are already set.
    /// </summary>
    private void ApplyFontStyle(CharacterFormat format)
    {
        // Property key 230 holds the font name. When that key is unset, or its value is null or
        // empty, nothing is recorded.
        string fontName = format.HasValue(230) ? format.ᜆ((short)230) : null;
        if (string.IsNullOrEmpty(fontName))
        {
            return;
        }
        // One particular font name forces Italic on. Because this happens before the style checks,
        // that italic can be carried into fontStyle below if key 70 is also set.
        if (fontName == BookmarkStart.b("", 10))
        {
            format.Italic = true;
        }
        FontStyle fontStyle = FontStyle.Regular;
        // Each style bit is added only when its property key is explicitly present and its value
        // is on. Inherited or default values therefore add nothing; for example, Bold true without
        // key 60 still gives Regular.
        if (format.HasValue(60) && format.Bold)
        {
            fontStyle |= FontStyle.Bold;
        }
        if (format.HasValue(70) && format.Italic)
        {
            fontStyle |= FontStyle.Italic;
        }
        if (format.HasValue(140) && format.UnderlineStyle != UnderlineStyle.None)
        {
            fontStyle |= FontStyle.Underline;
        }
        if (format.HasValue(80) && format.IsStrikeout)
        {
            fontStyle |= FontStyle.Strikeout;
        }
        // The size is fixed at 11 points, so fonts differ only by name and style when they are
        // compared for the list.
        Font font = FontFactory.ᜀ(fontName, 11f, fontStyle);
        // The Contains check stops the same Font from being added more than once.
        if (!document.UsedFontNames.Contains(font))
        {
            document.UsedFontNames.Add(font);
        }
    }

    private void SetFormatFlag(FormatBase format, short key, bool value)
    {
    }

    /// <summary>
    /// Marks the format as changed and attaches a RevisionInfo that holds the author, the date and
    /// a new, empty CharacterFormat for the revision's own properties.
    /// </summary>
    private void ReadRevision(XmlReader reader, CharacterFormat format)
    {
        format.IsChangedFormat = true;
        string author = reader.GetAttribute(BookmarkStart.b("", 19), namespaceUris[BookmarkStart.b("", 19)]);
        DateTime date = sprẬ.ParseInvariantDateTime(reader.GetAttribute(BookmarkStart.b("", 19), namespaceUris[BookmarkStart.b("", 19)]));
        CharacterFormat revisedFormat = new CharacterFormat(document);
        RevisionInfo revision = new RevisionInfo(revisedFormat, author, date);
        // The revision is attached before the empty-element check, so even a self-closing element
        // records the author and date, with a revised format that has no properties.
        format.FormatRevision = revision;
        if (reader.IsEmptyElement)
        {
            return;
        }
        reader.Read();
        SkipToElement(reader);
        // Child elements are parsed into revisedFormat, not format, which keeps the revision's
        // properties separate from the current ones.
        ReadCharacterFormat(reader, revisedFormat);
    }
}
