/*
 * Writes one CharacterFormat's properties through writer. WriteRunProperties starts with a
 * writer.aezt call and ends with a parameterless writer.aezq(). Between them it writes optional
 * revision entries, a style reference, and then each keyed property in a fixed sequence. Most
 * properties are tested with HasKey and either passed to WriteCharacterProperty or written inline
 * as an aezt call, attribute calls and an aezq(). Raw nodes in format.XmlProps go to writer.aezo()
 * in two passes, and the local flag written links the passes so that matching nodes are not
 * emitted twice.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Xml;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Formatting;

internal partial class DocxPackageWriter : IDisposable
{
    /// <summary>
    /// The sequence of checks below fixes the order in which properties appear in the output, so
    /// moving a block changes where its output lands relative to the others. A key that is absent
    /// writes nothing, except in the bidi bold and italic fallbacks and the color fallback.
    /// </summary>
    private void WriteRunProperties(CharacterFormat format)
    {
        writer.aezt(BookmarkStart.b("", 13), tagNames[BookmarkStart.b("", 13)]);
        // Revision entries are written only when the format belongs to a Paragraph. Insert and
        // delete are checked independently, so a format that is both gets two entries, insert
        // first.
        if (format.OwnerBase is Paragraph)
        {
            if (format.IsInsertRevision)
            {
                WriteRevisionEntry(BookmarkStart.b("", 13), format.InsertRevision.nvi(), format.InsertRevision.nvk());
                writer.aezq();
            }
            if (format.IsDeleteRevision)
            {
                WriteRevisionEntry(BookmarkStart.b("", 13), format.DeleteRevision.nvi(), format.DeleteRevision.nvk());
                writer.aezq();
            }
        }
        if (!string.IsNullOrEmpty(format.CharStyleName))
        {
            // A resolved CharStyle's StyleId wins over the raw CharStyleName. The name is used
            // only when no style object is attached.
            string value = null;
            if (format.CharStyle != null)
            {
                value = format.CharStyle.StyleId;
            }
            else
            {
                value = format.CharStyleName;
            }
            string styleId = value;
            Dictionary<string, string> styleNameIds = document.StyleNameIds;
            // Reverse lookup: if the id appears as a value in StyleNameIds, the first key in
            // enumeration order holding that value replaces it. For example, with the entry "A"
            // mapped to "B" and styleId "B", the id written becomes "A". An id that is not a value
            // there passes through unchanged.
            if (styleNameIds.ContainsValue(styleId))
            {
                foreach (string key in styleNameIds.Keys)
                {
                    if (styleNameIds[key] == styleId)
                    {
                        styleId = key;
                        break;
                    }
                }
            }
            writer.aezt(BookmarkStart.b("", 13), tagNames[BookmarkStart.b("", 13)]);
            // Every occurrence of the string returned by BookmarkStart.b is stripped from the id
            // before it is written as the attribute value.
            writer.aezp(BookmarkStart.b("", 13), tagNames[BookmarkStart.b("", 13)], styleId.Replace(BookmarkStart.b("", 13), string.Empty));
            writer.aezq();
        }
        WriteCharacterFormat2(format);
        if (format.HasKey(268))
        {
            WriteCharacterProperty(268, BookmarkStart.b("", 13), format);
        }
        if (format.HasKey(60))
        {
            WriteCharacterProperty(60, BookmarkStart.b("", 13), format);
        }
        // When key 250 is absent but the format is both Bidi and Bold, an element with no
        // attributes is written instead. The italic case below mirrors this with key 260.
        if (format.HasKey(250))
        {
            WriteCharacterProperty(250, BookmarkStart.b("", 13), format);
        }
        else if (format.Bidi && format.Bold)
        {
            writer.aezt(BookmarkStart.b("", 13), tagNames[BookmarkStart.b("", 13)]);
            writer.aezq();
        }
        if (format.HasKey(70))
        {
            WriteCharacterProperty(70, BookmarkStart.b("", 13), format);
        }
        if (format.HasKey(260))
        {
            WriteCharacterProperty(260, BookmarkStart.b("", 13), format);
        }
        else if (format.Bidi && format.Italic)
        {
            writer.aezt(BookmarkStart.b("", 13), tagNames[BookmarkStart.b("", 13)]);
            writer.aezq();
        }
        if (format.HasKey(120))
        {
            WriteCharacterProperty(120, BookmarkStart.b("", 13), format);
        }
        if (format.HasKey(110))
        {
            WriteCharacterProperty(110, BookmarkStart.b("", 13), format);
        }
        if (format.HasKey(80))
        {
            WriteCharacterProperty(80, BookmarkStart.b("", 13), format);
        }
        if (format.HasKey(300))
        {
            WriteCharacterProperty(300, BookmarkStart.b("", 13), format);
        }
        if (format.HasKey(90))
        {
            WriteCharacterProperty(90, BookmarkStart.b("", 13), format);
        }
        if (format.HasKey(100))
        {
            WriteCharacterProperty(100, BookmarkStart.b("", 13), format);
        }
        if (format.HasKey(170))
        {
            WriteCharacterProperty(170, BookmarkStart.b("", 13), format);
        }
        if (format.HasKey(180))
        {
            WriteCharacterProperty(180, BookmarkStart.b("", 13), format);
        }
        if (format.HasKey(440))
        {
            WriteCharacterProperty(440, BookmarkStart.b("", 13), format);
        }
        if (format.HasKey(132))
        {
            WriteCharacterProperty(132, BookmarkStart.b("", 13), format);
        }
        if (format.HasKey(330))
        {
            WriteCharacterProperty(330, BookmarkStart.b("", 13), format);
        }
        if (format.HasKey(130))
        {
            WriteCharacterProperty(130, BookmarkStart.b("", 13), format);
        }
        // A theme color takes precedence over a plain text color, so keys 160 and 89 are ignored
        // here whenever ThemeColor is non-empty. Tint and shade are exclusive: a non-empty tint
        // suppresses the shade.
        if (!string.IsNullOrEmpty(format.TextThemeColor.ThemeColor))
        {
            writer.aezt(BookmarkStart.b("", 13), tagNames[BookmarkStart.b("", 13)]);
            writer.aezq(BookmarkStart.b("", 13), BookmarkStart.b("", 13), tagNames[BookmarkStart.b("", 13)], format.TextThemeColor.ThemeColor);
            if (!string.IsNullOrEmpty(format.TextThemeColor.ThemeTint))
            {
                writer.aezq(BookmarkStart.b("", 13), BookmarkStart.b("", 13), tagNames[BookmarkStart.b("", 13)], format.TextThemeColor.ThemeTint);
            }
            else if (!string.IsNullOrEmpty(format.TextThemeColor.ThemeShade))
            {
                writer.aezq(BookmarkStart.b("", 13), BookmarkStart.b("", 13), tagNames[BookmarkStart.b("", 13)], format.TextThemeColor.ThemeShade);
            }
            writer.aezq();
        }
        else if (format.HasKey(160) || format.HasKey(89))
        {
            writer.aezt(BookmarkStart.b("", 13), tagNames[BookmarkStart.b("", 13)]);
            // Three outcomes: an empty TextColor with key 160 writes a fixed value, and a
            // non-empty TextColor writes its hex form. An empty color with only key 89 writes the
            // element with no value attribute.
            if (format.TextColor == Color.Empty && format.HasKey(160))
            {
                writer.aezq(BookmarkStart.b("", 13), BookmarkStart.b("", 13), tagNames[BookmarkStart.b("", 13)], BookmarkStart.b("", 13));
            }
            else if (format.TextColor != Color.Empty)
            {
                writer.aezq(BookmarkStart.b("", 13), BookmarkStart.b("", 13), tagNames[BookmarkStart.b("", 13)], ColorToHex(format.TextColor));
            }
            writer.aezq();
        }
        if (format.HasKey(150))
        {
            writer.aezt(BookmarkStart.b("", 13), tagNames[BookmarkStart.b("", 13)]);
            // Spacing is scaled by 20 before rounding. For example, a CharacterSpacing of 1.5
            // gives 30.
            writer.aezq(BookmarkStart.b("", 13), BookmarkStart.b("", 13), tagNames[BookmarkStart.b("", 13)], RoundToIntegerText(format.CharacterSpacing * 20f));
            writer.aezq();
        }
        if (format.HasKey(200))
        {
            writer.aezt(BookmarkStart.b("", 13), tagNames[BookmarkStart.b("", 13)]);
            // Position is doubled, so 3 becomes 6. Kerning, FontSize and FontSizeBidi below use
            // the same doubling, for example 10.5 becomes 21.
            writer.aezq(BookmarkStart.b("", 13), BookmarkStart.b("", 13), tagNames[BookmarkStart.b("", 13)], RoundToIntegerText(format.Position * 2f));
            writer.aezq();
        }
        // A TextScale of exactly 100 is skipped even when its key is present.
        if (format.HasKey(290) && format.TextScale != 100)
        {
            writer.aezt(BookmarkStart.b("", 13), tagNames[BookmarkStart.b("", 13)]);
            writer.aezq(BookmarkStart.b("", 13), BookmarkStart.b("", 13), tagNames[BookmarkStart.b("", 13)], RoundToIntegerText((float)format.TextScale));
            writer.aezq();
        }
        // written records whether any XmlProps node matched the string test in this first pass.
        // The final loop reads it to skip those same nodes.
        bool written = false;
        int count = format.XmlProps.Count;
        for (int i = 0; i < count; i++)
        {
            XmlNode xmlNode = format.XmlProps[i];
            // A match sets written even when the node is not an element, though only element nodes
            // are actually sent to writer.aezo().
            if (xmlNode.OuterXml.Contains(BookmarkStart.b("", 13)))
            {
                written = true;
                if (xmlNode.NodeType == XmlNodeType.Element)
                {
                    xmlNode.WriteTo(writer.aezo());
                }
            }
        }
        if (format.HasKey(310))
        {
            writer.aezt(BookmarkStart.b("", 13), tagNames[BookmarkStart.b("", 13)]);
            writer.aezq(BookmarkStart.b("", 13), BookmarkStart.b("", 13), tagNames[BookmarkStart.b("", 13)], TextEffectName(format.TextEffect));
            writer.aezq();
        }
        if (format.HasKey(770))
        {
            writer.aezt(BookmarkStart.b("", 13), tagNames[BookmarkStart.b("", 13)]);
            writer.aezq(BookmarkStart.b("", 13), BookmarkStart.b("", 13), tagNames[BookmarkStart.b("", 13)], ToAttributeValue(format.EmphasisVal));
            writer.aezq();
        }
        if (format.HasKey(220))
        {
            writer.aezt(BookmarkStart.b("", 13), tagNames[BookmarkStart.b("", 13)]);
            writer.aezq(BookmarkStart.b("", 13), BookmarkStart.b("", 13), tagNames[BookmarkStart.b("", 13)], RoundToIntegerText(format.Kerning * 2f));
            writer.aezq();
        }
        if (format.HasKey(190))
        {
            writer.aezt(BookmarkStart.b("", 13), tagNames[BookmarkStart.b("", 13)]);
            writer.aezq(BookmarkStart.b("", 13), BookmarkStart.b("", 13), tagNames[BookmarkStart.b("", 13)], RoundToIntegerText(format.FontSize * 2f));
            writer.aezq();
        }
        if (format.HasKey(350))
        {
            writer.aezt(BookmarkStart.b("", 13), tagNames[BookmarkStart.b("", 13)]);
            writer.aezq(BookmarkStart.b("", 13), BookmarkStart.b("", 13), tagNames[BookmarkStart.b("", 13)], RoundToIntegerText(format.FontSizeBidi * 2f));
            writer.aezq();
        }
        // Highlight needs both the key and a non-empty color. A keyed but empty highlight writes
        // nothing.
        if (format.HasKey(20) && format.HighlightColor != Color.Empty)
        {
            writer.aezt(BookmarkStart.b("", 13), tagNames[BookmarkStart.b("", 13)]);
            writer.aezq(BookmarkStart.b("", 13), BookmarkStart.b("", 13), tagNames[BookmarkStart.b("", 13)], ColorToHex(format.HighlightColor));
            writer.aezq();
        }
        if (format.HasKey(140))
        {
            writer.aezt(BookmarkStart.b("", 13), tagNames[BookmarkStart.b("", 13)]);
            writer.aezq(BookmarkStart.b("", 13), BookmarkStart.b("", 13), tagNames[BookmarkStart.b("", 13)], GetUnderlineStyleValue(format.UnderlineStyle));
            // The underline color is written only inside the underline element, so key 450 has no
            // effect without key 140, and an empty UnderlineColor is skipped.
            if (format.HasKey(450) && format.UnderlineColor != Color.Empty)
            {
                writer.aezq(BookmarkStart.b("", 13), BookmarkStart.b("", 13), tagNames[BookmarkStart.b("", 13)], ColorToHex(format.UnderlineColor));
            }
            writer.aezq();
        }
        // A border is written if it has a style or has been changed, so a changed border whose
        // type is None is still emitted.
        if (format.Border.BorderType != BorderStyle.None || format.Border.IsChanged)
        {
            WriteBorder(format.Border, BookmarkStart.b("", 13), 8);
        }
        if (!format.Shading.IsDefault)
        {
            WriteColors(format);
        }
        if (format.HasKey(210))
        {
            writer.aezt(BookmarkStart.b("", 13), tagNames[BookmarkStart.b("", 13)]);
            // Each enum value selects its own value string. Any value other than SuperScript or
            // SubScript falls to the default branch.
            switch (format.SubSuperScript)
            {
                case WelriTec.Documents.SubSuperScript.SuperScript:
                    writer.aezq(BookmarkStart.b("", 13), BookmarkStart.b("", 13), tagNames[BookmarkStart.b("", 13)], BookmarkStart.b("", 13));
                    break;
                case WelriTec.Documents.SubSuperScript.SubScript:
                    writer.aezq(BookmarkStart.b("", 13), BookmarkStart.b("", 13), tagNames[BookmarkStart.b("", 13)], BookmarkStart.b("", 13));
                    break;
                default:
                    writer.aezq(BookmarkStart.b("", 13), BookmarkStart.b("", 13), tagNames[BookmarkStart.b("", 13)], BookmarkStart.b("", 13));
                    break;
            }
            writer.aezq();
        }
        if (format.HasKey(265))
        {
            WriteCharacterProperty(265, BookmarkStart.b("", 13), format);
        }
        // Either locale key alone is enough to call WriteLocales.
        if (format.HasKey(380) || format.HasKey(390))
        {
            WriteLocales(format);
        }
        // These five writers are called for every format without a key check here.
        WriteLigatures(format);
        WriteNumberForm(format);
        WriteNumberSpacing(format);
        WriteFontFeatures(format);
        WriteContextualAlternates(format);
        // The format-change revision comes after all regular properties and before the leftover
        // raw nodes.
        if (format.IsChangedFormat)
        {
            WriteCharacterFormatRevision(format);
        }
        int propsCount = format.XmlProps.Count;
        for (int j = 0; j < propsCount; j++)
        {
            XmlNode xmlNode2 = format.XmlProps[j];
            // Nodes that matched the test in the first pass are skipped here only when written is
            // true, which holds whenever any node matched there. The remaining element nodes are
            // appended after everything else, in their list order.
            if (xmlNode2.OuterXml.Contains(BookmarkStart.b("", 13)) && written)
            {
                continue;
            }
            if (xmlNode2.NodeType == XmlNodeType.Element)
            {
                xmlNode2.WriteTo(writer.aezo());
            }
        }
        // Closes the block that was opened by the writer.aezt call at the top of the method.
        writer.aezq();
    }
}
