/*
 * Reads a number-format attribute from the current XML element and applies it to footnote or
 * endnote numbering. The attribute text is looked up in a table built on first use and cached in
 * LookupTables, giving an index from 0 to 16, which a switch turns into a FootnoteNumberFormat.
 * The two flags choose the target: footnotes or endnotes, and either the document's last section
 * or the whole document. When a section is the target, IsFirstRun decides whether the section's
 * revision format or its current properties receive the value.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using WelriTec;

internal partial class WordXmlImporter : IDisposable
{
    /// <summary>
    /// isFootnote picks footnote over endnote options; isSection picks the last section over
    /// document-wide options. A missing, empty or unrecognised value leaves all settings untouched.
    /// </summary>
    private void ReadNumberFormat(XmlReader reader, bool isFootnote, bool isSection)
    {
        const int key = 11;
        // The attribute is read by local name plus a namespace taken from attributeNames for that
        // name.
        string value = reader.GetAttribute(BookmarkStart.DecodeString("", key), attributeNames[BookmarkStart.DecodeString("", key)]);
        if (string.IsNullOrEmpty(value))
        {
            return;
        }

        SectionProperties sectPr;
        // sectPr is read only in the isSection branches at the end, so it stays null when the
        // document-wide options are the target.
        if (!isSection)
        {
            sectPr = null;
        }
        else if (IsFirstRun)
        {
            // On the first run the value goes into the format held by the section's revision, not
            // its current properties; the as cast gives null if that format is not
            // SectionProperties.
            sectPr = document.LastSection.SectPr.FormatRevision.GetFormat() as SectionProperties;
        }
        else
        {
            sectPr = document.LastSection.SectPr;
        }

        // The table is built once and shared through LookupTables, so later calls skip this block.
        if (LookupTables.NumberFormatIndex == null)
        {
            // The capacity of 17 equals the number of entries added below.
            Dictionary<string, int> map = new Dictionary<string, int>(17);
            map.Add(BookmarkStart.DecodeString("", key), 0);
            map.Add(BookmarkStart.DecodeString("", key), 1);
            map.Add(BookmarkStart.DecodeString("", key), 2);
            map.Add(BookmarkStart.DecodeString("", key), 3);
            map.Add(BookmarkStart.DecodeString("", key), 4);
            map.Add(BookmarkStart.DecodeString("", key), 5);
            map.Add(BookmarkStart.DecodeString("", key), 6);
            map.Add(BookmarkStart.DecodeString("", key), 7);
            map.Add(BookmarkStart.DecodeString("", key), 8);
            map.Add(BookmarkStart.DecodeString("", key), 9);
            map.Add(BookmarkStart.DecodeString("", key), 10);
            map.Add(BookmarkStart.DecodeString("", key), 11);
            map.Add(BookmarkStart.DecodeString("", key), 12);
            map.Add(BookmarkStart.DecodeString("", key), 13);
            map.Add(BookmarkStart.DecodeString("", key), 14);
            map.Add(BookmarkStart.DecodeString("", key), 15);
            map.Add(BookmarkStart.DecodeString("", key), 16);
            LookupTables.NumberFormatIndex = map;
        }

        int index;
        // A value not in the table ends the call without changing any options.
        if (!LookupTables.NumberFormatIndex.TryGetValue(value, out index))
        {
            return;
        }

        FootnoteNumberFormat format;
        // The index picks the enum value; for example, a value mapped to 3 gives LowerCaseRoman.
        // The table only yields 0 to 16, so default is reached only if the table is changed.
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

        if (isFootnote)
        {
            if (isSection)
            {
                sectPr.GetFootnoteOptions().SetNumberFormat(format);
            }
            else
            {
                document.FootnoteOptions.SetNumberFormat(format);
            }
        }
        else
        {
            if (isSection)
            {
                sectPr.GetEndnoteOptions().SetNumberFormat(format);
            }
            else
            {
                document.EndnoteOptions.SetNumberFormat(format);
            }
        }
    }
}
