/*
 * Helper routines for the document converter. They parse numbers out of prefixed strings, match
 * style names by the digits they contain, look up font names by key, and work out column widths
 * from the page size, margins and gutter. They also map shading values to texture styles and route
 * text segments through decoding before they reach ProcessText. BeginParagraph snapshots the
 * current paragraph and builder, then swaps in fresh paragraph, character and paragraph format
 * objects.
 */
using System;
using System.Collections.Generic;
using System.Text;
using WelriTec.Documents;
using WelriTec.Formatting;
using WelriTec.Interface;

internal partial class DocumentConverter : IDisposable
{
    /// <summary>
    /// True only when the number after the prefix is greater than 15; for example, a parsed value
    /// of 20 gives true. Empty input gives -1 and a non-numeric remainder gives 0, so both give
    /// false.
    /// </summary>
    bool ExceedsParsedLimit(string prefix, string value)
    {
        int b = ParseAfterPrefix(prefix, value);
        if (b > 15)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Replace removes every occurrence of the prefix, not just a leading one. TryParse sets b to 0
    /// when parsing fails, so -1 is returned only when either argument is null or empty.
    /// </summary>
    int ParseAfterPrefix(string prefix, string value)
    {
        if (String.IsNullOrEmpty(prefix) || String.IsNullOrEmpty(value))
        {
            return -1;
        }
        int b = -1;
        int.TryParse(value.Replace(prefix, string.Empty), out b);
        return b;
    }

    /// <summary>
    /// Joins all digit characters of each key wherever they occur, so a key of "s1x2" yields 12.
    /// The first key in dictionary enumeration order whose digits equal number is returned; a
    /// negative number or a null map gives an empty string.
    /// </summary>
    string FindStyleNameByNumber(int number, Dictionary<string, Style> styles)
    {
        if (number < 0 || styles == null)
        {
            return string.Empty;
        }
        foreach (string name in styles.Keys)
        {
            StringBuilder digits = new StringBuilder();
            for (int i = 0; i < name.Length; i++)
            {
                char c = name[i];
                if (char.IsNumber(c))
                {
                    digits.Append(c);
                }
            }
            if (digits.Length > 0)
            {
                int d = -1;
                int.TryParse(digits.ToString(), out d);
                if (d > -1 && number == d)
                {
                    return name;
                }
            }
        }
        return string.Empty;
    }

    /// <summary>
    /// A missing map, an empty map and a missing key all return an empty string, so callers cannot
    /// tell an absent entry from a stored empty name.
    /// </summary>
    string GetLookupValue(int key)
    {
        if (FontNames == null)
        {
            return string.Empty;
        }
        if (FontNames.Count == 0)
        {
            return string.Empty;
        }
        if (FontNames.ContainsKey(key))
        {
            return FontNames[key];
        }
        return string.Empty;
    }

    /// <summary>
    /// Missing margins and gutter count as 0, and adjacent columns are separated by 36 units. For
    /// example, a width of 612 with margins of 72 each leaves 468; with 2 columns that is (468 -
    /// 36) / 2 = 216. columnCount must be at least 1.
    /// </summary>
    float CalculateColumnWidth(int columnCount)
    {
        float left = CurrentImportState.GetLeftMargin().HasValue ? CurrentImportState.GetLeftMargin().Value : 0f;
        float right = CurrentImportState.GetRightMargin().HasValue ? CurrentImportState.GetRightMargin().Value : 0f;
        float gutter = CurrentImportState.GetGutter().HasValue ? CurrentImportState.GetGutter().Value : 0f;
        float d = CurrentImportState.PageSize.Width - (left + right) - gutter;
        float e = d - 36 * (columnCount - 1);
        return e / columnCount;
    }

    /// <summary>
    /// The prefix branches are tested in order and only the first match applies. a stays null when
    /// no branch matches, and then nothing is processed.
    /// </summary>
    void ProcessTextSegment(string text)
    {
        string[] parts;
        string[] pieces;
        string a = null;
        int key = 5;
        // Prefix matching only happens when at least one of these state flags is set or flagStack
        // is non-empty; otherwise the segment is ignored.
        if (!hasPendingParagraph || hasLayout || hasCaption || isBreakPending || (flagStack != null && flagStack.Count > 0))
        {
            // This branch is taken only once TryDecrementRemaining reports that the counter is
            // used up.
            if (text.StartsWith(WelriTec.BookmarkStart.DecodeString("", key)) && !TryDecrementRemaining())
            {
                // When a break is pending, the active decoder is reset before decoding:
                // defaultDecoder is used if present, otherwise a decoder from Encoding.Default.
                if (isBreakPending)
                {
                    if (defaultDecoder != null)
                    {
                        activeDecoder = defaultDecoder;
                    }
                    else
                    {
                        activeDecoder = Encoding.Default.GetDecoder();
                    }
                }
                isEscaped = true;
                a = DecodeText(text);
            }
            else if (text.StartsWith(WelriTec.BookmarkStart.DecodeString("", key)) && text.Length > 3)
            {
                // Drops the first three characters. The length check keeps the remainder
                // non-empty.
                a = text.Substring(3, text.Length - 3);
            }
            else if (text.StartsWith(WelriTec.BookmarkStart.DecodeString("", key)) && text.Length > 3)
            {
                a = DecodeText(text);
            }
            else if (text.StartsWith(WelriTec.BookmarkStart.DecodeString("", key)))
            {
                // Every occurrence of the prefix becomes the U+001E control character.
                a = text.Replace(WelriTec.BookmarkStart.DecodeString("", key), '\u001E'.ToString());
            }
            else if (text.StartsWith(WelriTec.BookmarkStart.DecodeString("", key)))
            {
                // Every occurrence of the prefix becomes a no-break space (U+00A0).
                a = text.Replace(WelriTec.BookmarkStart.DecodeString("", key), '\u00A0'.ToString());
            }
            else if (text.StartsWith(WelriTec.BookmarkStart.DecodeString("", key)))
            {
                a = text;
            }
            else if (text.StartsWith(WelriTec.BookmarkStart.DecodeString("", key)))
            {
                a = text;
            }
            else if (text.StartsWith(WelriTec.BookmarkStart.DecodeString("", key)))
            {
                // Split treats each character of parts[1] as a separator and drops empty entries.
                // For example, with "|" and text "x|y|z", the pieces are x, y and z, and "y" is
                // kept.
                parts = SplitFieldParts(text);
                if (parts.Length == 2 && parts[1] != string.Empty)
                {
                    pieces = text.Split(parts[1].ToCharArray(), System.StringSplitOptions.RemoveEmptyEntries);
                    if (pieces.Length > 1)
                    {
                        a = pieces[1];
                    }
                }
            }
        }
        if (a != null)
        {
            ProcessText(a);
        }
    }

    /// <summary>
    /// Returns false without changing anything when charOffset is zero or negative; otherwise it
    /// decrements it and returns true. Starting at 2, the calls give true, true, then false.
    /// </summary>
    bool TryDecrementRemaining()
    {
        if (charOffset <= 0)
        {
            return false;
        }
        int remaining = charOffset = charOffset - 1;
        if (remaining < 0)
        {
            return false;
        }
        return true;
    }

    /// <summary>
    /// The value is in hundredths of a percent in steps of 250, so 1250 maps to 12.5 percent. Any
    /// other value, including 0 or 1300, maps to TextureNone.
    /// </summary>
    WelriTec.TextureStyle MapTextureStyle(int value)
    {
        switch (value)
        {
            case 250:
                return WelriTec.TextureStyle.Texture2Pt5Percent;
            case 500:
                return WelriTec.TextureStyle.Texture5Percent;
            case 750:
                return WelriTec.TextureStyle.Texture7Pt5Percent;
            case 1000:
                return WelriTec.TextureStyle.Texture10Percent;
            case 1250:
                return WelriTec.TextureStyle.Texture12Pt5Percent;
            case 1500:
                return WelriTec.TextureStyle.Texture15Percent;
            case 1750:
                return WelriTec.TextureStyle.Texture17Pt5Percent;
            case 2000:
                return WelriTec.TextureStyle.Texture20Percent;
            case 2250:
                return WelriTec.TextureStyle.Texture22Pt5Percent;
            case 2500:
                return WelriTec.TextureStyle.Texture25Percent;
            case 2750:
                return WelriTec.TextureStyle.Texture27Pt5Percent;
            case 3000:
                return WelriTec.TextureStyle.Texture30Percent;
            case 3250:
                return WelriTec.TextureStyle.Texture32Pt5Percent;
            case 3500:
                return WelriTec.TextureStyle.Texture35Percent;
            case 3750:
                return WelriTec.TextureStyle.Texture37Pt5Percent;
            case 4000:
                return WelriTec.TextureStyle.Texture40Percent;
            case 4250:
                return WelriTec.TextureStyle.Texture42Pt5Percent;
            case 4500:
                return WelriTec.TextureStyle.Texture45Percent;
            case 4750:
                return WelriTec.TextureStyle.Texture47Pt5Percent;
            case 5000:
                return WelriTec.TextureStyle.Texture50Percent;
            case 5250:
                return WelriTec.TextureStyle.Texture52Pt5Percent;
            case 5500:
                return WelriTec.TextureStyle.Texture55Percent;
            case 5750:
                return WelriTec.TextureStyle.Texture57Pt5Percent;
            case 6000:
                return WelriTec.TextureStyle.Texture60Percent;
            case 6250:
                return WelriTec.TextureStyle.Texture62Pt5Percent;
            case 6500:
                return WelriTec.TextureStyle.Texture65Percent;
            case 6750:
                return WelriTec.TextureStyle.Texture67Pt5Percent;
            case 7000:
                return WelriTec.TextureStyle.Texture70Percent;
            case 7250:
                return WelriTec.TextureStyle.Texture72Pt5Percent;
            case 7500:
                return WelriTec.TextureStyle.Texture75Percent;
            case 7750:
                return WelriTec.TextureStyle.Texture77Pt5Percent;
            case 8000:
                return WelriTec.TextureStyle.Texture80Percent;
            case 8250:
                return WelriTec.TextureStyle.Texture82Pt5Percent;
            case 8500:
                return WelriTec.TextureStyle.Texture85Percent;
            case 8750:
                return WelriTec.TextureStyle.Texture87Pt5Percent;
            case 9000:
                return WelriTec.TextureStyle.Texture90Percent;
            case 9250:
                return WelriTec.TextureStyle.Texture92Pt5Percent;
            case 9500:
                return WelriTec.TextureStyle.Texture95Percent;
            case 9750:
                return WelriTec.TextureStyle.Texture97Pt5Percent;
            default:
                return WelriTec.TextureStyle.TextureNone;
        }
    }

    /// <summary>
    /// Continuing the numbering and copying defaultFormat happen before the snapshot below, so the
    /// saved paragraph includes them.
    /// </summary>
    void BeginParagraph()
    {
        int key = 8;
        StyleNameStack.Push(WelriTec.BookmarkStart.DecodeString("", key));
        if (isNumbered && currentBookmark == WelriTec.BookmarkStart.DecodeString("", key))
        {
            GetCurrentParagraph().ListFormat.ContinueListNumbering();
            CopyParagraphFormat(defaultFormat, GetCurrentParagraph().Format);
        }
        // The clones must be taken before the fields are replaced; otherwise the saved copies
        // would be the new empty objects.
        savedParagraph = GetCurrentParagraph().Clone() as Paragraph;
        savedState2 = CurrentBuilder.Clone();
        CurrentBuilder = new BreakFormat();
        currentParagraph = new WelriTec.Documents.Paragraph(document);
        // Widow control is disabled on the paragraph returned after currentParagraph was replaced.
        DisableWidowControl(GetCurrentParagraph().Format);
        characterFormat = new CharacterFormat(document);
        newParagraphFormat = new ParagraphFormat(document);
        hasPendingRun = true;
    }
}
