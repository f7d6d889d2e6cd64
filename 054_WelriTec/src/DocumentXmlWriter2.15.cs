/*
 * Adds table-of-contents anchors to heading paragraphs during XML output. WriteHeadingEntry takes
 * the level either from the document's TOC style map or from digits in a style name that matches a
 * chapter id. NextAnchorId supplies the id, which is written as an attribute and stored in
 * pageAnchors, and the shared anchorCounter keeps ids unique across calls.
 */
using System;
using WelriTec;
using WelriTec.Documents;

internal partial class DocumentXmlWriter2
{
    private int currentListId = -1;
    private bool isBodyWritten = true;

    /// <summary>
    /// The id attribute goes on whatever element xmlWriter has open, so call this after that start
    /// element and before its content.
    /// </summary>
    private void WriteHeadingEntry(Paragraph paragraph)
    {
        if (!isStyleWritten)
            return;

        if (string.IsNullOrEmpty(paragraph.Text))
            return;

        // Process TOC
        if (document.HasTOC && !document.TOC.UseHeadingStyles)
        {
            foreach (int tocLevelNumber in document.TOC.TOCStyles.Keys)
            {
                if (document.TOC.TOCStyles[tocLevelNumber].Name == paragraph.StyleName)
                {
                    // A level above EPubHeadingLevels skips only this entry, and the remaining TOC
                    // keys are still checked.
                    if (tocLevelNumber > document.HtmlExportOptions.EPubHeadingLevels)
                        continue;

                    string anchorId = NextAnchorId();
                    xmlWriter.WriteAttributeString("id", anchorId);
                    // The key joins level and id, so level 2 with id "Id5" gives "toc_2Id5".
                    pageAnchors.Add(string.Format("toc_{0}{1}", tocLevelNumber, anchorId),
                                    StripSeparators(paragraph.Text));
                    return;
                }
            }
        }//Process Headings
        else
        {
            if (!IsExcludedStyle(paragraph.StyleName))
                return;

            int tocLevelNumber = ParseHeadingLevel(paragraph.StyleName);
            if (tocLevelNumber > document.HtmlExportOptions.EPubHeadingLevels)
                return;

            string anchorId = NextAnchorId();
            xmlWriter.WriteAttributeString("id", anchorId);
            pageAnchors.Add(string.Format("toc_{0}{1}", tocLevelNumber.ToString(), anchorId),
                                        StripSeparators(paragraph.Text));
        }
    }

    private bool IsExcludedStyle(string styleName)
    {
        bool isHeadingStyle = false;
        foreach (string s in chapterIds)
        {
            string name = s;
            // Lowercasing and dropping spaces means "Heading 1" is tested as "heading1" against
            // each chapter id as a substring.
            string paraStyleName = styleName.ToLower().Replace(" ", string.Empty);
            if (paraStyleName.Contains(name))
                isHeadingStyle = true;
        }
        return isHeadingStyle;
    }

    private string StripSeparators(string text)
    {
        text = text.Replace("", string.Empty);
        return text;
    }

    private int ParseHeadingLevel(string styleName)
    {
        if (styleName.Contains(","))
        {
            styleName = styleName.Split(',')[0];
        }
        if (styleName.Contains("+"))
        {
            styleName = styleName.Split('+')[0];
        }
        string num = "";
        char[] arrString = styleName.ToCharArray();
        // Digits before the first underscore are concatenated, so "Heading 2,Body" gives 2 and
        // "H1_3" gives 1.
        foreach (char c in arrString)
        {
            if (c == '_')
                break;
            int digit;
            if (int.TryParse(c.ToString(), out digit))
                num += digit.ToString();
        }
        // With no digit before the underscore, num stays empty and int.Parse throws a
        // FormatException.
        return int.Parse(num);
    }

    internal string NextAnchorId()
    {
        // With anchorCounter at 5 this returns "Id5" and leaves the counter at 6.
        string s = string.Concat("Id", anchorCounter);
        anchorCounter++;
        return s;
    }
}
