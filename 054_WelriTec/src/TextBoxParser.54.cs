/*
 * Reads a note number format attribute from the current XML element and applies it as the footnote
 * or endnote numbering style, either to the last section or to the whole document. The attribute
 * text is looked up in a shared map to get an index, and a switch turns that index into a
 * FootnoteNumberFormat. A missing attribute, an empty attribute or an unknown value leaves every
 * setting unchanged. The method reads only an attribute, so it does not move the reader.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using WelriTec;

internal partial class TextBoxParser : IDisposable
{
    private void ReadNoteFormat(XmlReader reader, bool isFootnote, bool isSectionLevel)
    {
        // The namespace is the one stored in namespaceUris under the empty prefix.
        string value = reader.GetAttribute("val", namespaceUris[""]);
        if (string.IsNullOrEmpty(value))
        {
            return;
        }

        // Section properties are needed only for section-level settings. Document-level calls
        // leave this null and never touch it.
        SectionProperties sectionProperties;
        if (!isSectionLevel)
        {
            sectionProperties = null;
        }
        else if (ignoreRevisions)
        {
            // When ignoreRevisions is set, the format-revision properties of the last section are
            // used instead of its current properties.
            sectionProperties = document.LastSection.SectPr.FormatRevision.GetObject() as SectionProperties;
        }
        else
        {
            sectionProperties = document.LastSection.SectPr;
        }

        // The map is built once on first use and kept in the static LookupTables field, so later
        // calls and other parser instances reuse it.
        if (LookupTables.StyleIndexMap == null)
        {
            Dictionary<string, int> dictionary = new Dictionary<string, int>(17);
            dictionary.Add("", 0);
            dictionary.Add("", 1);
            dictionary.Add("", 2);
            dictionary.Add("", 3);
            dictionary.Add("", 4);
            dictionary.Add("", 5);
            dictionary.Add("", 6);
            dictionary.Add("", 7);
            dictionary.Add("", 8);
            dictionary.Add("", 9);
            dictionary.Add("", 10);
            dictionary.Add("", 11);
            dictionary.Add("", 12);
            dictionary.Add("", 13);
            dictionary.Add("", 14);
            dictionary.Add("", 15);
            dictionary.Add("", 16);
            LookupTables.StyleIndexMap = dictionary;
        }

        int index;
        // A value with no entry in the map returns early, keeping the existing numbering style.
        if (!LookupTables.StyleIndexMap.TryGetValue(value, out index))
        {
            return;
        }

        FootnoteNumberFormat format;
        // The index picks the format by position; for example, an entry mapped to 3 gives
        // LowerCaseRoman.
        switch (index)
        {
            case 0:
                format = FootnoteNumberFormat.Arabic;
                break;
            case 1:
                format = FootnoteNumberFormat.LowerCaseLetter;
                break;
            case 2:
                format = FootnoteNumberFormat.UpperCaseLetter;
                break;
            case 3:
                format = FootnoteNumberFormat.LowerCaseRoman;
                break;
            case 4:
                format = FootnoteNumberFormat.UpperCaseRoman;
                break;
            case 5:
                format = FootnoteNumberFormat.DecimalFullWidth;
                break;
            case 6:
                format = FootnoteNumberFormat.Hebrew1;
                break;
            case 7:
                format = FootnoteNumberFormat.Hebrew2;
                break;
            case 8:
                format = FootnoteNumberFormat.ArabicAlpha;
                break;
            case 9:
                format = FootnoteNumberFormat.ArabicAbjad;
                break;
            case 10:
                format = FootnoteNumberFormat.Chicago;
                break;
            case 11:
                format = FootnoteNumberFormat.ChineseCountingThousand;
                break;
            case 12:
                format = FootnoteNumberFormat.ChineseLegalSimplified;
                break;
            case 13:
                format = FootnoteNumberFormat.IdeographTraditional;
                break;
            case 14:
                format = FootnoteNumberFormat.IdeographZodiac;
                break;
            case 15:
                format = FootnoteNumberFormat.DecimalEnclosedCircleChinese;
                break;
            case 16:
                format = FootnoteNumberFormat.IdeographEnclosedCircle;
                break;
            default:
                return;
        }

        // isFootnote chooses between footnote and endnote options, and isSectionLevel chooses
        // between the section's options and the document's.
        if (isFootnote)
        {
            // sectionProperties is always assigned when isSectionLevel is true, so this branch
            // never sees the null left for document-level calls.
            if (isSectionLevel)
                sectionProperties.GetFootnoteOptions().SetNumberStyle(format);
            else
                document.FootnoteOptions.SetNumberStyle(format);
        }
        else
        {
            if (isSectionLevel)
                sectionProperties.GetEndnoteOptions().SetNumberStyle(format);
            else
                document.EndnoteOptions.SetNumberStyle(format);
        }
    }
}
