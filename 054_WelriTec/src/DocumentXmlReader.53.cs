/*
 * Reads a footnote or endnote number-format attribute from the current XML element and stores the
 * matching format on the document being built. The attribute text is looked up in a shared static
 * table to get an index from 0 to 16, and a switch turns that index into a FootEndnoteNumberFormat
 * value. Two flags then choose the target: footnote or endnote options, on either the whole
 * document or its last section. Missing or unrecognised values leave every option unchanged.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using System.Xml.Schema;
using System.Xml;

internal partial class DocumentXmlReader : System.IDisposable
{
    /// <summary>
    /// The caller picks the target with the two flags, so the same parsing serves all four footnote
    /// and endnote cases.
    /// </summary>
    private void ApplyNoteNumberFormat(System.Xml.XmlReader reader, bool isFootnote, bool isSection)
    {
        // A missing or empty attribute returns early, so no option is overwritten.
        string value = reader.GetAttribute("", "");
        if (string.IsNullOrEmpty(value))
            return;

        // The table is built on the first call and kept in LookupTables.vzf, so later calls reuse
        // it instead of rebuilding it.
        if (LookupTables.vzf == null)
        {
            // The capacity of 17 equals the number of entries added, indexes 0 through 16.
            Dictionary<string, int> formatIndexes = new Dictionary<string, int>(17);
            formatIndexes.Add("", 0);
            formatIndexes.Add("", 1);
            formatIndexes.Add("", 2);
            formatIndexes.Add("", 3);
            formatIndexes.Add("", 4);
            formatIndexes.Add("", 5);
            formatIndexes.Add("", 6);
            formatIndexes.Add("", 7);
            formatIndexes.Add("", 8);
            formatIndexes.Add("", 9);
            formatIndexes.Add("", 10);
            formatIndexes.Add("", 11);
            formatIndexes.Add("", 12);
            formatIndexes.Add("", 13);
            formatIndexes.Add("", 14);
            formatIndexes.Add("", 15);
            formatIndexes.Add("", 16);
            LookupTables.vzf = formatIndexes;
        }

        int index;
        // Text that is not in the table returns without any change.
        if (!LookupTables.vzf.TryGetValue(value, out index))
            return;

        WelriTec.FootEndnoteNumberFormat format;
        // Indexes map in order: 0 gives Arabic, 3 gives LowerCaseRoman, and 16 gives
        // IdeographEnclosedCircle.
        switch (index)
        {
            case 0:
                format = WelriTec.FootEndnoteNumberFormat.Arabic;
                break;
            case 1:
                format = WelriTec.FootEndnoteNumberFormat.LowerCaseLetter;
                break;
            case 2:
                format = WelriTec.FootEndnoteNumberFormat.UpperCaseLetter;
                break;
            case 3:
                format = WelriTec.FootEndnoteNumberFormat.LowerCaseRoman;
                break;
            case 4:
                format = WelriTec.FootEndnoteNumberFormat.UpperCaseRoman;
                break;
            case 5:
                format = WelriTec.FootEndnoteNumberFormat.DecimalFullWidth;
                break;
            case 6:
                format = WelriTec.FootEndnoteNumberFormat.Hebrew1;
                break;
            case 7:
                format = WelriTec.FootEndnoteNumberFormat.Hebrew2;
                break;
            case 8:
                format = WelriTec.FootEndnoteNumberFormat.ArabicAlpha;
                break;
            case 9:
                format = WelriTec.FootEndnoteNumberFormat.ArabicAbjad;
                break;
            case 10:
                format = WelriTec.FootEndnoteNumberFormat.Chicago;
                break;
            case 11:
                format = WelriTec.FootEndnoteNumberFormat.ChineseCountingThousand;
                break;
            case 12:
                format = WelriTec.FootEndnoteNumberFormat.ChineseLegalSimplified;
                break;
            case 13:
                format = WelriTec.FootEndnoteNumberFormat.IdeographTraditional;
                break;
            case 14:
                format = WelriTec.FootEndnoteNumberFormat.IdeographZodiac;
                break;
            case 15:
                format = WelriTec.FootEndnoteNumberFormat.DecimalEnclosedCircleChinese;
                break;
            case 16:
                format = WelriTec.FootEndnoteNumberFormat.IdeographEnclosedCircle;
                break;
            // This case runs only if the shared table holds an index outside 0 to 16, and then
            // nothing is assigned.
            default:
                return;
        }

        if (isFootnote)
        {
            // A section-level value goes to whichever section is last when this runs, so it must
            // be called while that section is the newest one.
            if (isSection)
                document.LastSection.FootnoteOptions.NumberFormat = format;
            else
                document.FootnoteOptions.NumberFormat = format;
        }
        else
        {
            if (isSection)
                document.LastSection.EndnoteOptions.NumberFormat = format;
            else
                document.EndnoteOptions.NumberFormat = format;
        }
    }
}
