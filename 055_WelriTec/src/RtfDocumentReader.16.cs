/*
 * Turns parsed RTF text and control values into document objects, working on paragraph, character
 * and column state shared across the reader. Incoming text tokens are filtered by their leading
 * marker, and only a rewritten string reaches ProcessTextToken; one branch also lowers the shared
 * nestingDepth counter. Paragraph changes swap the current paragraph and character state: a hidden
 * paragraph saves both and starts from defaults, while a normal break flushes pending text, adds
 * the finished paragraph to the body and builds a successor that inherits its style, direct
 * format, list format and some colours. Column widths and shading textures are derived from page
 * margins and numeric shading values.
 */
using System;
using WelriTec;
using WelriTec.Collections;
using WelriTec.Documents;
using WelriTec.Formatting;
using WelriTec.Interface;

internal partial class RtfDocumentReader : IDisposable
{
    /// <summary>
    /// Calculates the width of a column from the width of the page, the width
    /// of the left and right margin and the number of columns.
    /// </summary>
    /// <param name="columnCount">The number of columns.</param>
    /// <returns>Returns the width of one column.</returns>
    private float GetColumnWidth(int columnCount)
    {
        // A margin with no value counts as zero, so a state with no margins uses the full page
        // width.
        float leftMargin = currentColumnState.GetLeftMargin().HasValue ? currentColumnState.GetLeftMargin().Value : 0f;
        float rightMargin = currentColumnState.GetRightMargin().HasValue ? currentColumnState.GetRightMargin().Value : 0f;
        float width = currentColumnState.PageSize.Width - (leftMargin + rightMargin);
        // A fixed gap of 36 is taken out for each space between columns, then the rest is split
        // evenly; for example a 612 wide page with margins of 72 and 72 and two columns gives 468,
        // minus 36 is 432, so each column is 216, and one column takes no gap at all. With a
        // column count of zero the float division throws nothing and yields an infinite or NaN
        // width.
        float result = width - 36 * (columnCount - 1);
        float columnwidth = result / columnCount;
        return columnwidth;
    }

    /// <summary>
    /// Identifies if a string is a text, if it has special characters inside
    /// or contains special indicators, and passes the resulting text on.
    /// </summary>
    /// <param name="text">The input string.</param>
    private void HandleText(string text)
    {
        string[] parts;
        string[] pieces;
        string str = null;
        // Text is examined only when no list is pending, or inside a footnote or header part; in
        // every other case str stays null and nothing is forwarded.
        if (!hasPendingList || isFootnote || isHeaderPart)
        {
            // The && short-circuits, so DecrementNestingDepth runs only when the marker matches;
            // if it does close a level it returns true, this branch is skipped and the next
            // branches are tried with the depth already lowered.
            if (text.StartsWith(ColumnCollection.b("", 15)) && !DecrementNestingDepth())
            {
                hasPendingControl = true;
                str = UnescapeText(text);
            }
            else if (text.StartsWith(ColumnCollection.b("", 15)) && text.Length > 3)
            {
                // Keeps everything after the first three characters; the length check guarantees
                // the remainder is not empty.
                str = text.Substring(3, text.Length - 3);
            }
            else if (text.StartsWith(ColumnCollection.b("", 15)) && text.Length > 3)
            {
                str = UnescapeText(text);
            }
            else if (text.StartsWith(ColumnCollection.b("", 15)))
            {
                // Every occurrence of the marker, not just the leading one, becomes the character
                // U+001E.
                char xz = '\u001E';
                str = text.Replace(ColumnCollection.b("", 15), xz.ToString());
            }
            else if (text.StartsWith(ColumnCollection.b("", 15)))
            {
                // Every occurrence of the marker becomes a non-breaking space (char 160).
                str = text.Replace(ColumnCollection.b("", 15), (char)160 + "");
            }
            else if (text.StartsWith(ColumnCollection.b("", 15)))
            {
                str = text;
            }
            else if (text.StartsWith(ColumnCollection.b("", 15)))
            {
                str = text;
            }
            else if (text.StartsWith(ColumnCollection.b("", 15)))
            {
                // The split must yield exactly two entries with a non-empty second one, whose
                // characters then act as separators on the whole text, and the second non-empty
                // piece is forwarded; for example separators ";" on "x;y;" give pieces x and y, so
                // y is used.
                parts = SplitFontEntries(text);
                if (parts.Length == 2 && parts[1] != string.Empty)
                {
                    pieces = text.Split(parts[1].ToCharArray(), StringSplitOptions.RemoveEmptyEntries);
                    if (pieces.Length > 1)
                    {
                        str = pieces[1];
                    }
                }
            }
        }

        // Only a branch that set str leads to any output; unmatched text is dropped silently.
        if (str != null)
        {
            ProcessTextToken(str);
        }
    }

    /// <summary>
    /// Closes one level of nesting if any level is open.
    /// </summary>
    /// <returns>Returns true if a level was closed.</returns>
    private bool DecrementNestingDepth()
    {
        // The depth never goes below zero; the false result lets the caller tell that nothing was
        // open.
        if (nestingDepth <= 0)
        {
            return false;
        }

        nestingDepth--;
        return true;
    }

    /// <summary>
    /// Maps a shading value, given in hundredths of a percent, to a texture style.
    /// </summary>
    /// <param name="shading">The shading value.</param>
    /// <returns>Returns the matching texture style, or none.</returns>
    private TextureStyle GetTextureStyle(int shading)
    {
        // Only exact multiples of 250 from 250 to 9750 match, each step being 2.5 percent, so 1250
        // maps to 12.5 percent; 0, 10000, negatives and values in between such as 1300 all fall to
        // none.
        switch (shading)
        {
            case 250:
                return TextureStyle.Texture2Pt5Percent;
            case 500:
                return TextureStyle.Texture5Percent;
            case 750:
                return TextureStyle.Texture7Pt5Percent;
            case 1000:
                return TextureStyle.Texture10Percent;
            case 1250:
                return TextureStyle.Texture12Pt5Percent;
            case 1500:
                return TextureStyle.Texture15Percent;
            case 1750:
                return TextureStyle.Texture17Pt5Percent;
            case 2000:
                return TextureStyle.Texture20Percent;
            case 2250:
                return TextureStyle.Texture22Pt5Percent;
            case 2500:
                return TextureStyle.Texture25Percent;
            case 2750:
                return TextureStyle.Texture27Pt5Percent;
            case 3000:
                return TextureStyle.Texture30Percent;
            case 3250:
                return TextureStyle.Texture32Pt5Percent;
            case 3500:
                return TextureStyle.Texture35Percent;
            case 3750:
                return TextureStyle.Texture37Pt5Percent;
            case 4000:
                return TextureStyle.Texture40Percent;
            case 4250:
                return TextureStyle.Texture42Pt5Percent;
            case 4500:
                return TextureStyle.Texture45Percent;
            case 4750:
                return TextureStyle.Texture47Pt5Percent;
            case 5000:
                return TextureStyle.Texture50Percent;
            case 5250:
                return TextureStyle.Texture52Pt5Percent;
            case 5500:
                return TextureStyle.Texture55Percent;
            case 5750:
                return TextureStyle.Texture57Pt5Percent;
            case 6000:
                return TextureStyle.Texture60Percent;
            case 6250:
                return TextureStyle.Texture62Pt5Percent;
            case 6500:
                return TextureStyle.Texture65Percent;
            case 6750:
                return TextureStyle.Texture67Pt5Percent;
            case 7000:
                return TextureStyle.Texture70Percent;
            case 7250:
                return TextureStyle.Texture72Pt5Percent;
            case 7500:
                return TextureStyle.Texture75Percent;
            case 7750:
                return TextureStyle.Texture77Pt5Percent;
            case 8000:
                return TextureStyle.Texture80Percent;
            case 8250:
                return TextureStyle.Texture82Pt5Percent;
            case 8500:
                return TextureStyle.Texture85Percent;
            case 8750:
                return TextureStyle.Texture87Pt5Percent;
            case 9000:
                return TextureStyle.Texture90Percent;
            case 9250:
                return TextureStyle.Texture92Pt5Percent;
            case 9500:
                return TextureStyle.Texture95Percent;
            case 9750:
                return TextureStyle.Texture97Pt5Percent;
            default:
                return TextureStyle.TextureNone;
        }
    }

    /// <summary>
    /// Saves the current paragraph and character state and begins a new
    /// hidden paragraph.
    /// </summary>
    private void BeginHiddenParagraph()
    {
        bookmarkNameStack.Push(ColumnCollection.b("", 14));
        // Numbering is continued and the base format copied while the old paragraph is still
        // current, so the clone taken next carries these settings.
        if (isListNumbering && CurrentStyleName == ColumnCollection.b("", 14))
        {
            GetCurrentParagraph().ListFormat.ContinueListNumbering();
            CopyParagraphFormat(baseFormat, GetCurrentParagraph().Format);
        }

        // The clone and the saved character state are taken before currentParagraph and
        // characterStyle are replaced below, so they hold the state of the paragraph being left.
        clonedParagraph = GetCurrentParagraph().Clone() as Paragraph;
        savedParagraphState = characterStyle.Clone2();
        characterStyle = new CharFormatState();
        currentParagraph = new Paragraph(document);
        ApplyDefaultParagraphFormat(GetCurrentParagraph().Format);
        // Fresh, empty backups keep list formats of the previous paragraph from being written into
        // the hidden one.
        characterFormatBackup = new CharacterFormat(document);
        paragraphFormatBackup = new ParagraphFormat(document);
        isHidden = true;
    }

    /// <summary>
    /// Finishes the current paragraph and starts a new one that keeps the
    /// style, list and colour settings of the previous one.
    /// </summary>
    private void StartNewParagraph()
    {
        // Per-paragraph state is reset on every break, including the early return below.
        hasRestartedList = false;
        cellNames.Clear();
        if (GetCurrentParagraph().ListFormat.CurrentListStyle != null && isListNumbering)
        {
            // The backed-up formats are written into the current list level before the paragraph
            // is finished, so its list level keeps them.
            CopyParagraphFormat(paragraphFormatBackup, GetCurrentParagraph().ListFormat.CurrentListLevel.ParagraphFormat);
            CopyCharacterFormat(characterFormatBackup, GetCurrentParagraph().ListFormat.CurrentListLevel.CharacterFormat);
        }

        elementDepth = 0;
        // The format of the finishing paragraph is kept and copied into the new paragraph further
        // down.
        baseFormat = GetCurrentParagraph().Format;
        IParagraph previous = GetCurrentParagraph();
        // While a list is pending, or the style name matches, the current paragraph stays open and
        // is not added to the body unless spacing is pending.
        if ((hasPendingList || CurrentStyleName == ColumnCollection.b("", 11)) && !hasPendingSpacing)
        {
            return;
        }

        // Pending text is flushed first so it ends up in the paragraph being added, not in its
        // successor.
        FlushPendingText();
        AddParagraphToBody(GetCurrentParagraph());
        currentParagraph = new Paragraph(document);
        ApplyDefaultParagraphFormat(currentParagraph.Format);
        if (previous != null && previous.StyleName != null)
        {
            ((IStyleHolder)currentParagraph).ApplyStyle(previous.StyleName);
        }

        // Direct formatting is copied after the style is applied so it overrides the style; tab
        // stops are then cleared so they do not carry over.
        CopyParagraphFormat(baseFormat, GetCurrentParagraph().Format);
        currentParagraph.Format.Tabs.Clear();
        // The list format is inherited only when the previous paragraph had a list style,
        // numbering is active and the previous group name differs from the marker.
        if (previous != null && previous.ListFormat.CurrentListStyle != null && isListNumbering
            && GetPreviousGroupName() != ColumnCollection.b("", 11))
        {
            GetCurrentParagraph().ListFormat.ApplyListFormat(previous.ListFormat);
        }

        // The character state is restored only when the current group name matches the marker.
        if (GetCurrentGroupName() != ColumnCollection.b("", 11))
        {
            return;
        }

        // The fore colour survives only when Strikethrough is set and the back colour only when
        // SmallCaps is set; otherwise an empty RtfColor is used and the restored state keeps its
        // own colours.
        RtfColor foreColor = characterStyle != null && characterStyle.Strikethrough ? characterStyle.ForeColor : new RtfColor();
        RtfColor backColor = characterStyle != null && characterStyle.SmallCaps ? characterStyle.BackColor : new RtfColor();
        // savedState overwrites characterStyle, after which any kept non-empty colours are put
        // back on top.
        CopyCharFormatState(savedState, characterStyle);
        if (!foreColor.GetIsEmpty())
        {
            characterStyle.ForeColor = foreColor;
        }

        if (!backColor.GetIsEmpty())
        {
            characterStyle.BackColor = backColor;
        }
    }
}
