/*
 * Reads typographic settings from XML attributes into a CharacterFormat: ligatures, number form,
 * number spacing and stylistic set each come from a single attribute whose string is compared with
 * expected values. An absent or unmatched attribute leaves the format unchanged. Ligature and
 * stylistic-set strings go through dictionaries built on first use and kept on LookupTables, which
 * map each string to a case index that a switch turns into the enum value. ReadStylisticSet walks
 * an element's children and passes the attribute of each matching child to ParseStylisticSet.
 * ApplyFontStyle builds a FontStyle from the format's explicitly set flags and records the
 * resulting font in the document's used-font list.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Xml;
using Spire.CompoundFile.Doc;
using WelriTec.Formatting;
using WelriTec.Documents;

internal partial class DocumentXmlReader : IDisposable {

    /// <summary>
    /// Reads one attribute and maps it to a LigatureType through the vyu table. A missing
    /// attribute, or a string the table lacks, returns without touching format.LigaturesType.
    /// </summary>
    private void ReadLigatures(XmlReader reader, CharacterFormat format) {
        string text = reader.GetAttribute(ClipboardData.b("", 3), ClipboardData.b("", 3));
        if (text == null)
        {
            return;
        }
        // The table is built once, on the first call, and later calls reuse it through the static
        // LookupTables.vyu field; the capacity of 16 equals its number of entries.
        if (LookupTables.vyu == null)
        {
            LookupTables.vyu = new Dictionary<string, int>(16)
            {
                { ClipboardData.b("", 3), 0 },
                { ClipboardData.b("", 3), 1 },
                { ClipboardData.b("", 3), 2 },
                { ClipboardData.b("", 3), 3 },
                { ClipboardData.b("", 3), 4 },
                { ClipboardData.b("", 3), 5 },
                { ClipboardData.b("", 3), 6 },
                { ClipboardData.b("", 3), 7 },
                { ClipboardData.b("", 3), 8 },
                { ClipboardData.b("", 3), 9 },
                { ClipboardData.b("", 3), 10 },
                { ClipboardData.b("", 3), 11 },
                { ClipboardData.b("", 3), 12 },
                { ClipboardData.b("", 3), 13 },
                { ClipboardData.b("", 3), 14 },
                { ClipboardData.b("", 3), 15 }
            };
        }
        int value;
        // TryGetValue is used instead of the indexer, so an unknown string is ignored rather than
        // throwing KeyNotFoundException.
        if (!LookupTables.vyu.TryGetValue(text, out value))
        {
            return;
        }
        // Each index from 0 to 15 selects one LigatureType, so a string stored with value 6 sets
        // ContextualHistorical. The case numbers must stay aligned with the values in the
        // dictionary above.
        switch (value)
        {
        case 0:
            format.LigaturesType = LigatureType.None;
            return;
        case 1:
            format.LigaturesType = LigatureType.Standard;
            return;
        case 2:
            format.LigaturesType = LigatureType.Contextual;
            return;
        case 3:
            format.LigaturesType = LigatureType.DefaultContextual;
            return;
        case 4:
            format.LigaturesType = LigatureType.Historical;
            return;
        case 5:
            format.LigaturesType = LigatureType.DefaultHistorical;
            return;
        case 6:
            format.LigaturesType = LigatureType.ContextualHistorical;
            return;
        case 7:
            format.LigaturesType = LigatureType.DefaultContextualHistorical;
            return;
        case 8:
            format.LigaturesType = LigatureType.Discretional;
            return;
        case 9:
            format.LigaturesType = LigatureType.DefaultDiscretional;
            return;
        case 10:
            format.LigaturesType = LigatureType.ContextualDiscretional;
            return;
        case 11:
            format.LigaturesType = LigatureType.DefaultContextualDiscretional;
            return;
        case 12:
            format.LigaturesType = LigatureType.HistoricalDiscretional;
            return;
        case 13:
            format.LigaturesType = LigatureType.DefaultHistoricalDiscretional;
            return;
        case 14:
            format.LigaturesType = LigatureType.ContextualHistoricalDiscretional;
            return;
        case 15:
            format.LigaturesType = LigatureType.All;
            return;
        }
    }

    /// <summary>
    /// Compares the attribute with three expected strings in turn, and the first match sets
    /// NumberFormType. Any other value leaves the existing setting in place.
    /// </summary>
    private void ReadNumberForm(XmlReader reader, CharacterFormat format) {
        string text = reader.GetAttribute(ClipboardData.b("", 8), ClipboardData.b("", 8));
        if (text == null)
        {
            return;
        }
        if (text == ClipboardData.b("", 8))
        {
            format.NumberFormType = NumberFormType.Default;
        }
        else if (text == ClipboardData.b("", 8))
        {
            format.NumberFormType = NumberFormType.Lining;
        }
        else if (text == ClipboardData.b("", 8))
        {
            format.NumberFormType = NumberFormType.Old;
        }
    }

    /// <summary>
    /// Follows the same pattern as ReadNumberForm for NumberSpaceType: a null or unmatched value
    /// changes nothing.
    /// </summary>
    private void ReadNumberSpacing(XmlReader reader, CharacterFormat format) {
        string text = reader.GetAttribute(ClipboardData.b("", 0), ClipboardData.b("", 0));
        if (text == null)
        {
            return;
        }
        if (text == ClipboardData.b("", 0))
        {
            format.NumberSpaceType = NumberSpaceType.Default;
        }
        else if (text == ClipboardData.b("", 0))
        {
            format.NumberSpaceType = NumberSpaceType.Proportional;
        }
        else if (text == ClipboardData.b("", 0))
        {
            format.NumberSpaceType = NumberSpaceType.Tabular;
        }
    }

    /// <summary>
    /// Requires a non-null reader and throws a plain Exception otherwise.
    /// </summary>
    private void ReadStylisticSet(XmlReader reader, CharacterFormat format) {
        if (reader == null)
        {
            throw new Exception(ClipboardData.b("", 13));
        }
        // Advances past non-element nodes such as whitespace or comments, so the reader sits on
        // the first element.
        while (reader.NodeType != XmlNodeType.Element)
        {
            reader.Read();
        }
        // That element must have the expected local name, otherwise an XmlException is thrown.
        if (reader.LocalName != ClipboardData.b("", 13))
        {
            throw new XmlException(ClipboardData.b("", 13));
        }
        // An empty element has no children and no end tag, so there is nothing to read.
        if (reader.IsEmptyElement)
        {
            return;
        }
        reader.Read();
        SkipWhitespace(reader);
        // Loops until a node with the parent's local name is reached, normally its end tag. The
        // reader is left on that node, not past it, so the caller must advance the reader itself.
        while (reader.LocalName != ClipboardData.b("", 13))
        {
            // Only child elements with the expected name are parsed. If several appear, the last
            // one wins, because each assignment overwrites StylisticSetType.
            if (reader.NodeType == XmlNodeType.Element && reader.LocalName == ClipboardData.b("", 13))
            {
                string text = reader.GetAttribute(ClipboardData.b("", 13), ClipboardData.b("", 13));
                // ParseStylisticSet returns Default for a null attribute, so a matching child
                // without the attribute resets the value to Default.
                format.StylisticSetType = ParseStylisticSet(text);
            }
            reader.Read();
            SkipWhitespace(reader);
        }
    }

    /// <summary>
    /// Returns Default for null or unknown input. Otherwise it maps an index from 0 to 20 to
    /// Default or to StylisticSet01 through StylisticSet20.
    /// </summary>
    private StylisticSetType ParseStylisticSet(string value) {
        StylisticSetType result = StylisticSetType.Default;
        if (value == null)
        {
            return result;
        }
        // Built on first use and shared through LookupTables.vyv, this table holds 21 entries, one
        // for each case of the switch below.
        if (LookupTables.vyv == null)
        {
            LookupTables.vyv = new Dictionary<string, int>(21)
            {
                { ClipboardData.b("", 3), 0 },
                { ClipboardData.b("", 3), 1 },
                { ClipboardData.b("", 3), 2 },
                { ClipboardData.b("", 3), 3 },
                { ClipboardData.b("", 3), 4 },
                { ClipboardData.b("", 3), 5 },
                { ClipboardData.b("", 3), 6 },
                { ClipboardData.b("", 3), 7 },
                { ClipboardData.b("", 3), 8 },
                { ClipboardData.b("", 3), 9 },
                { ClipboardData.b("", 3), 10 },
                { ClipboardData.b("", 3), 11 },
                { ClipboardData.b("", 3), 12 },
                { ClipboardData.b("", 3), 13 },
                { ClipboardData.b("", 3), 14 },
                { ClipboardData.b("", 3), 15 },
                { ClipboardData.b("", 3), 16 },
                { ClipboardData.b("", 3), 17 },
                { ClipboardData.b("", 3), 18 },
                { ClipboardData.b("", 3), 19 },
                { ClipboardData.b("", 3), 20 }
            };
        }
        int index;
        if (!LookupTables.vyv.TryGetValue(value, out index))
        {
            return result;
        }
        // Index n for n of 1 or more gives StylisticSet n, for example 7 gives StylisticSet07;
        // index 0 keeps Default.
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
    /// Takes the font name from property 68, but only when that property is set on the format. A
    /// null or empty name returns early and records nothing.
    /// </summary>
    private void ApplyFontStyle(CharacterFormat format) {
        string fontName = format.HasValue(68) ? format.jy((short)68) : null;
        if (string.IsNullOrEmpty(fontName))
        {
            return;
        }
        // When the name equals this one string, Italic is switched on before the flag checks
        // below, so those checks can see it.
        if (fontName == ClipboardData.b("", 17))
        {
            format.Italic = true;
        }
        FontStyle fontStyle = FontStyle.Regular;
        // A style bit is added only when its property is explicitly present and true. For example,
        // Bold set to true plus an underline style other than None gives Bold | Underline.
        if (format.HasValue(4) && format.Bold)
        {
            fontStyle |= FontStyle.Bold;
        }
        if (format.HasValue(5) && format.Italic)
        {
            fontStyle |= FontStyle.Italic;
        }
        if (format.HasValue(7) && format.UnderlineStyle != UnderlineStyle.None)
        {
            fontStyle |= FontStyle.Underline;
        }
        if (format.HasValue(6) && format.IsStrikeout)
        {
            fontStyle |= FontStyle.Strikeout;
        }
        // The font is requested at a fixed 11 points, so fonts in the list differ only by name and
        // style.
        Font font = FontFactory2.pdi(fontName, 11f, fontStyle);
        // The Contains check keeps equal fonts from being added to UsedFontNames more than once.
        if (!document.UsedFontNames.Contains(font))
        {
            document.UsedFontNames.Add(font);
        }
    }
}
