/*
 * Helper methods for the RTF reader turn style and list identifiers into names, compute column
 * widths from the page layout, map shading values to texture styles, and route text runs into
 * ProcessText. They share reader state fields such as currentDepth, activeDecoder, bookmarkStack
 * and the current paragraph and format objects. ProcessFieldText calls TryConsumeRemaining inside
 * its first condition, so checking that condition can lower currentDepth. StartNewList resets the
 * paragraph, character and context state and then sets inField.
 */
using System;
using System.Collections.Generic;
using System.Text;
using WelriTec;

internal partial class RtfDocumentReader : IDisposable
{
    #region Methods
    /// <summary>
    /// styleName is passed as the prefix and styleId as the input. For example, "s" and "s17" give
    /// 17, so the result is true. Input that is empty or null gives -1, which returns false.
    /// </summary>
    private bool IsParsedValueLarge(string styleName, string styleId)
    {
        int id = ParseSuffixNumber(styleName, styleId);
        return id > 15;
    }
    private int ParseSuffixNumber(string prefix, string input)
    {
        if (!string.IsNullOrEmpty(prefix) && !string.IsNullOrEmpty(input))
        {
            int result = -1;
            // Replace removes every occurrence of the prefix, not only a leading one. On failure
            // TryParse overwrites result with 0, so a non-numeric remainder returns 0 rather than
            // -1.
            int.TryParse(input.Replace(prefix, string.Empty), out result);
            return result;
        }
        return -1;
    }
    /// <summary>
    /// Returns the first key, in dictionary enumeration order, whose digits form the number id. A
    /// negative id, a null dictionary or no match returns an empty string.
    /// </summary>
    private string ResolveStyleName(int id, Dictionary<string, WelriTec.Documents.Style> styles)
    {
        if (id >= 0 && styles != null)
        {
            foreach (string key in styles.Keys)
            {
                // Digits are gathered from anywhere in the key and joined, so "s1a2" yields "12"
                // and would match id 12.
                StringBuilder sb = new StringBuilder();
                string temp = key;
                foreach (char c in temp)
                {
                    if (char.IsNumber(c))
                    {
                        sb.Append(c);
                    }
                }
                // Keys with no digits at all are skipped, so they can never match.
                if (sb.Length <= 0)
                    continue;
                int result = -1;
                // If TryParse fails, for example on a digit run too long for an int, result
                // becomes 0 and the key can match id 0.
                int.TryParse(sb.ToString(), out result);
                if (result > -1 && result == id)
                {
                    return key;
                }
            }
        }
        return string.Empty;
    }
    private string GetLevelName(int listNum)
    {
        // A missing list number, or a null or empty map, returns an empty string instead of
        // throwing.
        if (bookmarkNames != null && bookmarkNames.Count != 0 && bookmarkNames.ContainsKey(listNum))
            return bookmarkNames[listNum];
        return string.Empty;
    }
    private float CalculateColumnWidth(int sectCount)
    {
        // Layout values that are null count as zero.
        float leftMargin = pageLayout.wks() ?? 0f;
        float rightMargin = pageLayout.wkt() ?? 0f;
        float colSpace = pageLayout.wkq() ?? 0f;
        float tatalGap = pageLayout.wkl.Width - (leftMargin + rightMargin) - colSpace;
        // Subtracts 36 for each of the sectCount - 1 gaps between columns and splits the rest
        // evenly. For example, width 612, margins 72 and 72 and colSpace 0 give 468, and for 3
        // columns (468 - 72) / 3 = 132. A sectCount of 0 yields a non-finite float, not an
        // exception.
        float eachColWidth = tatalGap - (36 * (sectCount - 1));
        return eachColWidth / sectCount;
    }
    private void ProcessFieldText(string run)
    {
        int key = 9;
        string text = null;
        // Runs are handled only outside a paragraph, inside a list or picture, while a restart is
        // pending, or while formatStack has entries. Otherwise text stays null and nothing is
        // emitted.
        if (!inParagraph || inList || inPicture || isRestartPending || (formatStack != null && formatStack.Count > 0))
        {
            // Because of short-circuiting, TryConsumeRemaining runs only for runs that start with
            // the marker. This branch is taken only when currentDepth was already 0. When depth is
            // positive, the call decrements it and control falls to the later branches.
            if (run.StartsWith(WelriTec.BookmarkStart.b("GN", key)) && !TryConsumeRemaining())
            {
                // When a restart is pending, the decoder is reset first, to defaultDecoder if one
                // is set and otherwise to the platform default encoding's decoder. DecodeTextToken
                // then reads the run with that decoder.
                if (isRestartPending && defaultDecoder != null)
                {
                    activeDecoder = defaultDecoder;
                }
                else if (isRestartPending)
                {
                    activeDecoder = Encoding.Default.GetDecoder();
                }
                hasContent = true;
                text = DecodeTextToken(run);
            }
            else if (run.StartsWith(WelriTec.BookmarkStart.b("GN", key)) && (run.Length > 3))
            {
                // Drops the first three characters and keeps the rest as text.
                text = run.Substring(3, run.Length - 3);
            }
            else if (run.StartsWith(WelriTec.BookmarkStart.b("GN", key)) && (run.Length > 3))
            {
                text = DecodeTextToken(run);
            }
            else if (run.StartsWith(WelriTec.BookmarkStart.b("GN", key)))
            {
                // Reached for marker runs of at most three characters after a depth level was
                // consumed. The marker is replaced with the U+001E control character.
                text = run.Replace(WelriTec.BookmarkStart.b("GN", key), char.ConvertFromUtf32(30));
            }
            else if (run.StartsWith(WelriTec.BookmarkStart.b("GN", key)))
            {
                text = run.Replace(WelriTec.BookmarkStart.b("GN", key), char.ConvertFromUtf32(160));
            }
            else if (run.StartsWith(WelriTec.BookmarkStart.b("GN", key)))
            {
                text = run;
            }
            else if (run.StartsWith(WelriTec.BookmarkStart.b("GN", key)))
            {
                text = run;
            }
            else if (run.StartsWith(WelriTec.BookmarkStart.b("GN", key)))
            {
                string[] tempValue1 = SplitFontList(run);
                if (tempValue1.Length == 2 && tempValue1[1] != string.Empty)
                {
                    string[] tempValue = run.Split(tempValue1[1].ToCharArray(), System.StringSplitOptions.RemoveEmptyEntries);
                    if (tempValue.Length > 1)
                    {
                        text = tempValue[1];
                    }
                }
            }
        }
        // ProcessText is called only when one of the branches produced text.
        if (text != null)
        {
            ProcessText(text);
        }
    }
    /// <summary>
    /// Consumes one pending depth level. It returns true and decrements currentDepth only while the
    /// depth is positive, so the depth never goes below zero.
    /// </summary>
    private bool TryConsumeRemaining()
    {
        if (currentDepth > 0)
        {
            currentDepth--;
            return true;
        }
        return false;
    }
    private TextureStyle MapToTextureStyle(int pct)
    {
        // pct is matched in steps of 250, from 0 to 9750. Any other value, including negatives,
        // 10000 and values between steps, falls through to TextureNone.
        switch (pct)
        {
            case 0:
                {
                    return TextureStyle.TextureNone;
                }
            case 250:
                {
                    return TextureStyle.Texture2Pt5Percent;
                }
            case 500:
                {
                    return TextureStyle.Texture5Percent;
                }
            case 750:
                {
                    return TextureStyle.Texture7Pt5Percent;
                }
            case 1000:
                {
                    return TextureStyle.Texture10Percent;
                }
            case 1250:
                {
                    return TextureStyle.Texture12Pt5Percent;
                }
            case 1500:
                {
                    return TextureStyle.Texture15Percent;
                }
            case 1750:
                {
                    return TextureStyle.Texture17Pt5Percent;
                }
            case 2000:
                {
                    return TextureStyle.Texture20Percent;
                }
            case 2250:
                {
                    return TextureStyle.Texture22Pt5Percent;
                }
            case 2500:
                {
                    return TextureStyle.Texture25Percent;
                }
            case 2750:
                {
                    return TextureStyle.Texture27Pt5Percent;
                }
            case 3000:
                {
                    return TextureStyle.Texture30Percent;
                }
            case 3250:
                {
                    return TextureStyle.Texture32Pt5Percent;
                }
            case 3500:
                {
                    return TextureStyle.Texture35Percent;
                }
            case 3750:
                {
                    return TextureStyle.Texture37Pt5Percent;
                }
            case 4000:
                {
                    return TextureStyle.Texture40Percent;
                }
            case 4250:
                {
                    return TextureStyle.Texture42Pt5Percent;
                }
            case 4500:
                {
                    return TextureStyle.Texture45Percent;
                }
            case 4750:
                {
                    return TextureStyle.Texture47Pt5Percent;
                }
            case 5000:
                {
                    return TextureStyle.Texture50Percent;
                }
            case 5250:
                {
                    return TextureStyle.Texture52Pt5Percent;
                }
            case 5500:
                {
                    return TextureStyle.Texture55Percent;
                }
            case 5750:
                {
                    return TextureStyle.Texture57Pt5Percent;
                }
            case 6000:
                {
                    return TextureStyle.Texture60Percent;
                }
            case 6250:
                {
                    return TextureStyle.Texture62Pt5Percent;
                }
            case 6500:
                {
                    return TextureStyle.Texture65Percent;
                }
            case 6750:
                {
                    return TextureStyle.Texture67Pt5Percent;
                }
            case 7000:
                {
                    return TextureStyle.Texture70Percent;
                }
            case 7250:
                {
                    return TextureStyle.Texture72Pt5Percent;
                }
            case 7500:
                {
                    return TextureStyle.Texture75Percent;
                }
            case 7750:
                {
                    return TextureStyle.Texture77Pt5Percent;
                }
            case 8000:
                {
                    return TextureStyle.Texture80Percent;
                }
            case 8250:
                {
                    return TextureStyle.Texture82Pt5Percent;
                }
            case 8500:
                {
                    return TextureStyle.Texture85Percent;
                }
            case 8750:
                {
                    return TextureStyle.Texture87Pt5Percent;
                }
            case 9000:
                {
                    return TextureStyle.Texture90Percent;
                }
            case 9250:
                {
                    return TextureStyle.Texture92Pt5Percent;
                }
            case 9500:
                {
                    return TextureStyle.Texture95Percent;
                }
            case 9750:
                {
                    return TextureStyle.Texture97Pt5Percent;
                }
        }
        return TextureStyle.TextureNone;
    }
    private void StartNewList()
    {
        int key = 12;
        // The marker is pushed before any checks, so it is always on bookmarkStack when this
        // method returns.
        bookmarkStack.Push(WelriTec.BookmarkStart.b("GN", key));
        // Numbering continues only when a list is pending and currentName equals the same marker.
        // In that case baseFormat is also copied onto that paragraph's format.
        if (hasPendingList && currentName == WelriTec.BookmarkStart.b("GN", key))
        {
            wgl().ListFormat.ContinueListNumbering();
            CopyParagraphFormat(baseFormat, wgl().Format);
        }
        // The clone is taken before the paragraph and format state below is replaced, so it keeps
        // the formatting as it is at this point.
        clonedParagraph = (wgl().Clone()) as WelriTec.Documents.Paragraph;
        // The result of wjz() on the old context is kept in previousContext before currentContext
        // is replaced with a fresh BreakFormatSource.
        previousContext = currentContext.wjz();
        currentContext = new BreakFormatSource();
        // A new paragraph, character format and paragraph format are created for the document, so
        // formatting does not carry over from before the list.
        currentParagraph = new WelriTec.Documents.Paragraph(document);
        ResetParagraphFormat(wgl().Format);
        characterFormat = new WelriTec.Formatting.CharacterFormat(document);
        clonedFormat = new WelriTec.Formatting.ParagraphFormat(document);
        inField = true;
    }
    #endregion
}
