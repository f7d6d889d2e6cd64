/*
 * Helpers for a list formatter that turn raw text and numbers into formatting decisions. They
 * parse numbers that follow a prefix, pick a style whose name carries a level number, look up
 * level labels, work out equal column widths from the page layout and map shading values to
 * texture styles. PrepareTextSegment reads the shared bookmark, hyperlink, break and group flags,
 * routes text by its leading marker and passes any resulting segment to ProcessToken.
 * StartListItem snapshots the current paragraph and format state, then resets them for a new list
 * item.
 */
using System;
using System.Collections.Generic;
using System.Text;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Formatting;
using WelriTec.Interface;

internal partial class ListFormatter
{
    private bool ExceedsLimit(string prefix, string text)
    {
        // An empty prefix or text gives -1, so it returns false.
        return ParseNumberAfterPrefix(prefix, text) > 15;
    }

    private int ParseNumberAfterPrefix(string prefix, string text)
    {
        if (string.IsNullOrEmpty(prefix) || string.IsNullOrEmpty(text))
        {
            return -1;
        }
        int number = -1;
        // Replace strips every occurrence of the prefix, not only a leading one; "lvl12" with
        // prefix "lvl" gives 12. When TryParse fails, it writes 0 into number, so unparsable text
        // returns 0, not -1.
        int.TryParse(text.Replace(prefix, string.Empty), out number);
        return number;
    }

    private string FindStyleByLevel(int level, Dictionary<string, WelriTec.Documents.Style> styles)
    {
        if (level < 0 || styles == null)
        {
            return string.Empty;
        }
        // Returns the first key, in dictionary enumeration order, whose number equals level.
        foreach (string name in styles.Keys)
        {
            StringBuilder digits = new StringBuilder();
            // Digits are gathered from the whole name and joined, so "Heading 1" yields 1 but
            // "List2Level3" yields 23.
            foreach (char ch in name)
            {
                if (char.IsNumber(ch))
                {
                    digits.Append(ch);
                }
            }
            if (digits.Length <= 0)
            {
                continue;
            }
            int number = -1;
            // Digit runs too long for an int fail to parse and leave number at 0.
            int.TryParse(digits.ToString(), out number);
            if (number > -1 && level == number)
            {
                return name;
            }
        }
        return string.Empty;
    }

    private string GetLevelLabel(int level)
    {
        // A missing level gives an empty label rather than an exception.
        if (fontNames == null || fontNames.Count == 0 || !fontNames.ContainsKey(level))
        {
            return string.Empty;
        }
        return fontNames[level];
    }

    private float ComputeColumnWidth(int columnCount)
    {
        // A layout value with no setting counts as 0.
        float leftMargin = layout.GetLeftMargin().HasValue ? layout.GetLeftMargin().Value : 0f;
        float rightMargin = layout.GetRightMargin().HasValue ? layout.GetRightMargin().Value : 0f;
        float gutter = layout.GetGutter().HasValue ? layout.GetGutter().Value : 0f;
        float available = layout.PageSize.Width - (leftMargin + rightMargin) - gutter;
        // Adjacent columns are separated by a fixed 36 units. Example: width 612, margins 72 each,
        // no gutter, 3 columns gives (468 - 72) / 3 = 132. columnCount must be at least 1; 0
        // divides by zero.
        float withoutSpacing = available - 36 * (columnCount - 1);
        return withoutSpacing / columnCount;
    }

    private void PrepareTextSegment(string text)
    {
        int stringKey = 1;
        string segment = null;
        // Text is ignored when the document has bookmarks but none, no hyperlink, no pending break
        // and no open group is active.
        bool skip = hasBookmarks && !inBookmark && !inHyperlink && !isPendingBreak
            && (groupStack == null || groupStack.Count <= 0);
        if (!skip)
        {
            // TryPopNesting runs as part of this test, so a positive depth is decremented and
            // control falls to the following branches.
            if (text.StartsWith(BookmarkStart.b("", stringKey)) && !TryPopNesting())
            {
                if (isPendingBreak)
                {
                    // After a pending break the decoder is reset to the default one, or to the
                    // system default encoding's decoder if none is set.
                    activeDecoder = defaultDecoder != null ? defaultDecoder : Encoding.Default.GetDecoder();
                }
                isFirstRun = true;
                segment = DecodeEscapedText(text);
            }
            else if (text.StartsWith(BookmarkStart.b("", stringKey)) && text.Length > 3)
            {
                // Drops exactly three leading characters.
                segment = text.Substring(3, text.Length - 3);
            }
            else if (text.StartsWith(BookmarkStart.b("", stringKey)) && text.Length > 3)
            {
                segment = DecodeEscapedText(text);
            }
            else if (text.StartsWith(BookmarkStart.b("", stringKey)))
            {
                char separator = '\u001E';
                segment = text.Replace(BookmarkStart.b("", stringKey), separator.ToString());
            }
            else if (text.StartsWith(BookmarkStart.b("", stringKey)))
            {
                char nonBreakingSpace = '\u00A0';
                segment = text.Replace(BookmarkStart.b("", stringKey), nonBreakingSpace.ToString());
            }
            else if (text.StartsWith(BookmarkStart.b("", stringKey)))
            {
                segment = text;
            }
            else if (text.StartsWith(BookmarkStart.b("", stringKey)))
            {
                segment = text;
            }
            else if (text.StartsWith(BookmarkStart.b("", stringKey)))
            {
                // With exactly two arguments and a non-empty second one, the text is split on the
                // characters of that argument and the second piece is kept; otherwise segment
                // stays null.
                string[] arguments = SplitFieldArguments(text);
                if (arguments.Length == 2 && arguments[1] != string.Empty)
                {
                    string[] pieces = text.Split(arguments[1].ToCharArray(), StringSplitOptions.RemoveEmptyEntries);
                    if (pieces.Length > 1)
                    {
                        segment = pieces[1];
                    }
                }
            }
        }
        // No matching branch leaves segment null, so nothing reaches ProcessToken.
        if (segment != null)
        {
            ProcessToken(segment);
        }
    }

    private bool TryPopNesting()
    {
        // At depth 0 nothing changes and false is returned, so the depth never goes negative.
        if (currentDepth <= 0)
        {
            return false;
        }
        currentDepth = currentDepth - 1;
        return currentDepth >= 0;
    }

    private TextureStyle ToTextureStyle(int value)
    {
        // Values are hundredths of a percent: 250 is 2.5%, 5000 is 50%. Any value that is not a
        // multiple of 250 between 250 and 9750 gives TextureNone.
        switch (value)
        {
            case 250: return TextureStyle.Texture2Pt5Percent;
            case 500: return TextureStyle.Texture5Percent;
            case 750: return TextureStyle.Texture7Pt5Percent;
            case 1000: return TextureStyle.Texture10Percent;
            case 1250: return TextureStyle.Texture12Pt5Percent;
            case 1500: return TextureStyle.Texture15Percent;
            case 1750: return TextureStyle.Texture17Pt5Percent;
            case 2000: return TextureStyle.Texture20Percent;
            case 2250: return TextureStyle.Texture22Pt5Percent;
            case 2500: return TextureStyle.Texture25Percent;
            case 2750: return TextureStyle.Texture27Pt5Percent;
            case 3000: return TextureStyle.Texture30Percent;
            case 3250: return TextureStyle.Texture32Pt5Percent;
            case 3500: return TextureStyle.Texture35Percent;
            case 3750: return TextureStyle.Texture37Pt5Percent;
            case 4000: return TextureStyle.Texture40Percent;
            case 4250: return TextureStyle.Texture42Pt5Percent;
            case 4500: return TextureStyle.Texture45Percent;
            case 4750: return TextureStyle.Texture47Pt5Percent;
            case 5000: return TextureStyle.Texture50Percent;
            case 5250: return TextureStyle.Texture52Pt5Percent;
            case 5500: return TextureStyle.Texture55Percent;
            case 5750: return TextureStyle.Texture57Pt5Percent;
            case 6000: return TextureStyle.Texture60Percent;
            case 6250: return TextureStyle.Texture62Pt5Percent;
            case 6500: return TextureStyle.Texture65Percent;
            case 6750: return TextureStyle.Texture67Pt5Percent;
            case 7000: return TextureStyle.Texture70Percent;
            case 7250: return TextureStyle.Texture72Pt5Percent;
            case 7500: return TextureStyle.Texture75Percent;
            case 7750: return TextureStyle.Texture77Pt5Percent;
            case 8000: return TextureStyle.Texture80Percent;
            case 8250: return TextureStyle.Texture82Pt5Percent;
            case 8500: return TextureStyle.Texture85Percent;
            case 8750: return TextureStyle.Texture87Pt5Percent;
            case 9000: return TextureStyle.Texture90Percent;
            case 9250: return TextureStyle.Texture92Pt5Percent;
            case 9500: return TextureStyle.Texture95Percent;
            case 9750: return TextureStyle.Texture97Pt5Percent;
            default: return TextureStyle.TextureNone;
        }
    }

    private void StartListItem()
    {
        int stringKey = 4;
        // The marker is pushed before anything else, so it is on ParseTrail even if later steps
        // throw.
        ParseTrail.Push(BookmarkStart.b("", stringKey));
        if (hasListStyle && currentKey == BookmarkStart.b("", stringKey))
        {
            GetCurrentParagraph().ListFormat.ContinueListNumbering();
            CopyParagraphFormat(baseParagraphFormat, GetCurrentParagraph().Format);
        }
        // The clones must be taken before activeBlock and currentParagraph are replaced below, or
        // the previous state is lost.
        clonedParagraph = GetCurrentParagraph().Clone() as Paragraph;
        previousListState = activeBlock.Clone();
        activeBlock = new FormatState();
        currentParagraph = new Paragraph(document);
        DisableWidowControl(GetCurrentParagraph().Format);
        characterFormat = new CharacterFormat(document);
        listParagraphFormat = new ParagraphFormat(document);
        inList = true;
    }
}
