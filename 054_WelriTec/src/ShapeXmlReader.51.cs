/*
 * Turns a number-format attribute from the XML being read into a FootEndnoteNumberFormat and
 * stores it on the document's footnote or endnote options. The attribute text is looked up in a
 * shared string-to-index table, and a switch turns that index into an enum value. Two flags choose
 * the target: document-wide or last-section options, and footnotes or endnotes. Any attribute that
 * is missing, empty or not in the table leaves every option as it was.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using WelriTec;

internal partial class ShapeXmlReader : IDisposable {
    /// <summary>
    /// The reader must be on the element that carries the attribute, because only GetAttribute is
    /// used and the reader's position is never moved.
    /// </summary>
    private void ApplyNumberFormat(XmlReader reader, bool isFootnote, bool isSection) {
        string text = reader.GetAttribute(Spire.CompoundFile.Doc.ClipboardData.b("", 7), Spire.CompoundFile.Doc.ClipboardData.b("", 7));
        // Returning here keeps any earlier or default number format in place instead of
        // overwriting it.
        if (string.IsNullOrEmpty(text)) {
            return;
        }
        // The table is built on the first call only and kept in the static field
        // AlignmentLookup.vzu, so every later call and every instance reuses it; the capacity of
        // 17 matches the 17 entries added.
        if (AlignmentLookup.vzu == null) {
            Dictionary<string, int> lookup = new Dictionary<string, int>(17);
            lookup.Add(Spire.CompoundFile.Doc.ClipboardData.b("", 7), 0);
            lookup.Add(Spire.CompoundFile.Doc.ClipboardData.b("", 7), 1);
            lookup.Add(Spire.CompoundFile.Doc.ClipboardData.b("", 7), 2);
            lookup.Add(Spire.CompoundFile.Doc.ClipboardData.b("", 7), 3);
            lookup.Add(Spire.CompoundFile.Doc.ClipboardData.b("", 7), 4);
            lookup.Add(Spire.CompoundFile.Doc.ClipboardData.b("", 7), 5);
            lookup.Add(Spire.CompoundFile.Doc.ClipboardData.b("", 7), 6);
            lookup.Add(Spire.CompoundFile.Doc.ClipboardData.b("", 7), 7);
            lookup.Add(Spire.CompoundFile.Doc.ClipboardData.b("", 7), 8);
            lookup.Add(Spire.CompoundFile.Doc.ClipboardData.b("", 7), 9);
            lookup.Add(Spire.CompoundFile.Doc.ClipboardData.b("", 7), 10);
            lookup.Add(Spire.CompoundFile.Doc.ClipboardData.b("", 7), 11);
            lookup.Add(Spire.CompoundFile.Doc.ClipboardData.b("", 7), 12);
            lookup.Add(Spire.CompoundFile.Doc.ClipboardData.b("", 7), 13);
            lookup.Add(Spire.CompoundFile.Doc.ClipboardData.b("", 7), 14);
            lookup.Add(Spire.CompoundFile.Doc.ClipboardData.b("", 7), 15);
            lookup.Add(Spire.CompoundFile.Doc.ClipboardData.b("", 7), 16);
            AlignmentLookup.vzu = lookup;
        }
        int num;
        // Text that is not in the table is ignored rather than reported, so unknown values fail
        // quietly.
        if (!AlignmentLookup.vzu.TryGetValue(text, out num)) {
            return;
        }
        FootEndnoteNumberFormat format;
        // Each case number must match the index given to its key in the table above, so reordering
        // either side changes the mapping; for example, the key added with 4 becomes
        // UpperCaseRoman.
        switch (num) {
            case 0:
                format = FootEndnoteNumberFormat.Arabic;
                break;
            case 1:
                format = FootEndnoteNumberFormat.LowerCaseLetter;
                break;
            case 2:
                format = FootEndnoteNumberFormat.UpperCaseLetter;
                break;
            case 3:
                format = FootEndnoteNumberFormat.LowerCaseRoman;
                break;
            case 4:
                format = FootEndnoteNumberFormat.UpperCaseRoman;
                break;
            case 5:
                format = FootEndnoteNumberFormat.DecimalFullWidth;
                break;
            case 6:
                format = FootEndnoteNumberFormat.Hebrew1;
                break;
            case 7:
                format = FootEndnoteNumberFormat.Hebrew2;
                break;
            case 8:
                format = FootEndnoteNumberFormat.ArabicAlpha;
                break;
            case 9:
                format = FootEndnoteNumberFormat.ArabicAbjad;
                break;
            case 10:
                format = FootEndnoteNumberFormat.Chicago;
                break;
            case 11:
                format = FootEndnoteNumberFormat.ChineseCountingThousand;
                break;
            case 12:
                format = FootEndnoteNumberFormat.ChineseLegalSimplified;
                break;
            case 13:
                format = FootEndnoteNumberFormat.IdeographTraditional;
                break;
            case 14:
                format = FootEndnoteNumberFormat.IdeographZodiac;
                break;
            case 15:
                format = FootEndnoteNumberFormat.DecimalEnclosedCircleChinese;
                break;
            case 16:
                format = FootEndnoteNumberFormat.IdeographEnclosedCircle;
                break;
            default:
                return;
        }
        // With isFootnote and isSection both true, the value goes to LastSection.FootnoteOptions;
        // with both false, it goes to the document's EndnoteOptions. Section-level values only
        // ever reach LastSection.
        if (isFootnote && isSection) {
            document.LastSection.FootnoteOptions.NumberFormat = format;
        } else if (isFootnote) {
            document.FootnoteOptions.NumberFormat = format;
        } else if (isSection) {
            document.LastSection.EndnoteOptions.NumberFormat = format;
        } else {
            document.EndnoteOptions.NumberFormat = format;
        }
    }
}
