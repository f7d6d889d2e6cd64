/*
 * Marks heading paragraphs with generated "_Toc" ids and records each one's level and text in
 * bookmarkNames. WriteHeadingBookmark picks the level in one of two ways. When the document has a
 * TOC that does not use heading styles, it looks the paragraph's style up in the TOC style table.
 * Otherwise it matches the style name against epubHeadings and parses digits from it. Levels above
 * EPubHeadingLevels get no bookmark.
 */
using WelriTec;
using WelriTec.Documents;
using WelriTec.Fields;
using System;
using System.Linq;

internal partial class DocumentXmlWriter
{
    private int defaultLevel = -1;
    private bool hasSections = true;

    public DocumentXmlWriter()
    {
    }

    static DocumentXmlWriter()
    {
        syncRoot = new object();
        imageExtensions = null;
    }

    private void WriteHeadingBookmark(Paragraph paragraph)
    {
        // When headings are off or the text is empty, no id is written and no entry is recorded.
        if (!includeHeadings || string.IsNullOrEmpty(paragraph.Text))
            return;
        int exportHiddenTOC = document.HtmlExportOptions.EPubHeadingLevels;
        if (document.HasTOC && (!document.TOC.UseHeadingStyles))
        {
            //TOC styles
            foreach (int item in document.TOC.TOCStyles.Keys)
            {
                // Only the first matching TOC style gets a bookmark, because of the break. Its key
                // is used as the level.
                if (item <= document.HtmlExportOptions.EPubHeadingLevels && this.document.TOC.TOCStyles[item].Name == paragraph.StyleName)
                {
                    string bookmarkName = NextBookmarkName();
                    writer.WriteAttributeString("id", bookmarkName);
                    // The key is "level-name": level 2 with "_Toc5" gives "2-_Toc5". Colons are
                    // stripped from the stored text.
                    bookmarkNames.Add(string.Format("{0}-{1}", item, bookmarkName), CleanBookmarkText(paragraph.Text));
                    break;
                }
            }
            // This returns even when no TOC style matched, so heading style names are never
            // checked on this path.
            return;
        }
        //Directly create the bookmark if the paragraph's level is the related heading level.
        else
        {
            if (IsHeadingStyleName(paragraph.StyleName))
            {
                int titleLevel = ParseHeadingLevel(paragraph.StyleName);
                if (titleLevel <= exportHiddenTOC)
                {
                    string bookmarkName = NextBookmarkName();
                    writer.WriteAttributeString("id", bookmarkName);
                    bookmarkNames.Add(string.Format("{0}-{1}", titleLevel.ToString(), bookmarkName), CleanBookmarkText(paragraph.Text));
                }
            }
            return;
        }
    }
    private bool IsHeadingStyleName(string s)
    {
        bool isHeadingStyleName = false;
        string[] values = epubHeadings;
        foreach (string value in values)
        {
            // This is a substring test on the lowercased name with spaces removed, so "Heading 2"
            // is tested as "heading2".
            if (s.ToLower().Replace(" ", string.Empty).Contains(value))
            {
                isHeadingStyleName = true;
                break;
            }
        }
        return isHeadingStyleName;
    }
    private string CleanBookmarkText(string input)
    {
        input = input.Replace(":", string.Empty);
        return input;
    }
    private int ParseHeadingLevel(string s)
    {
        // "Heading 2,Title" is cut to "Heading 2", and its digit gives 2. Digits are joined, so
        // "Heading 12" gives 12. Reading stops at '_'.
        if (s.Contains("+"))
            s = s.Split('+')[0];
        if (s.Contains(","))
            s = s.Split(',')[0];
        char[] bookmarks = s.ToCharArray();
        string str = string.Empty;
        int i;
        foreach (char c in bookmarks)
        {
            if (c == '_')
                break;
            if (int.TryParse(c.ToString(), out i))
                str += i;
        }
        // Throws FormatException when no digit comes before '_' or the end of the name.
        return int.Parse(str);
    }
    internal string NextBookmarkName()
    {
        // Post-increment returns "_Toc" plus the current counter, then advances it, so consecutive
        // calls yield distinct names.
        return string.Format("_Toc{0}", bookmarkCounter++);
    }
}
