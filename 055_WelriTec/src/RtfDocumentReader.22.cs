/*
 * Maps border keywords onto the borders of paragraphs, table cells and rows. ApplyBorders looks
 * each keyword up in a static index built on first use. Keywords at indices 1 to 11 only set
 * pending flags that choose which border sides are targeted. The style, width, spacing and colour
 * keywords then push a value through ApplyToPendingBorders onto those sides. The flags are shared
 * instance state, so a selecting keyword must come before the value keywords it should affect, and
 * it stays in force until another selection replaces it; isInTable decides between
 * paragraph-plus-cell borders and the current row's borders.
 */
using System;
using System.Collections.Generic;
using WelriTec.Collections;
using WelriTec.Documents;
using WelriTec.Formatting;

internal partial class RtfDocumentReader : IDisposable
{
    /// <summary>
    /// Keyword-to-case map shared by all instances; it stays null until the first ApplyBorders call
    /// with a non-null keyword builds it.
    /// </summary>
    private static Dictionary<string, int> borderKeywordIndex;

    /// <summary>
    /// Maps each keyword string to its position in the array. Positions 0 to 34 are exactly the
    /// cases ApplyBorders switches on, so reordering entries changes which action each keyword
    /// triggers.
    /// </summary>
    private static Dictionary<string, int> BuildBorderKeywordIndex()
    {
        string[] keywords = new string[]
        {
            ColumnCollection.b("", 6),
            ColumnCollection.b("", 6),
            ColumnCollection.b("", 6),
            ColumnCollection.b("", 6),
            ColumnCollection.b("", 6),
            ColumnCollection.b("", 6),
            ColumnCollection.b("", 6),
            ColumnCollection.b("", 6),
            ColumnCollection.b("", 6),
            ColumnCollection.b("", 6),
            ColumnCollection.b("", 6),
            ColumnCollection.b("", 6),
            ColumnCollection.b("", 6),
            ColumnCollection.b("", 6),
            ColumnCollection.b("", 6),
            ColumnCollection.b("", 6),
            ColumnCollection.b("", 6),
            ColumnCollection.b("", 6),
            ColumnCollection.b("", 6),
            ColumnCollection.b("", 6),
            ColumnCollection.b("", 6),
            ColumnCollection.b("", 6),
            ColumnCollection.b("", 6),
            ColumnCollection.b("", 6),
            ColumnCollection.b("", 6),
            ColumnCollection.b("", 6),
            ColumnCollection.b("", 6),
            ColumnCollection.b("", 6),
            ColumnCollection.b("", 6),
            ColumnCollection.b("", 6),
            ColumnCollection.b("", 6),
            ColumnCollection.b("", 6),
            ColumnCollection.b("", 6),
            ColumnCollection.b("", 6),
            ColumnCollection.b("", 6)
        };

        // Add throws ArgumentException on a repeated key, so every entry must be a distinct
        // string.
        Dictionary<string, int> index = new Dictionary<string, int>(keywords.Length);
        for (int i = 0; i < keywords.Length; i++)
        {
            index.Add(keywords[i], i);
        }
        return index;
    }

    /// <summary>
    /// Handles one keyword with its optional value; token is not read here. A null keyword, or one
    /// absent from the index, returns without changing any state.
    /// </summary>
    private void ApplyBorders(string token, string keyword, string value)
    {
        if (keyword == null)
        {
            return;
        }
        if (borderKeywordIndex == null)
        {
            borderKeywordIndex = BuildBorderKeywordIndex();
        }

        int index;
        if (!borderKeywordIndex.TryGetValue(keyword, out index))
        {
            return;
        }

        switch (index)
        {
            // Only inside a table: sets every pending cell side to BorderStyle.None. Outside a
            // table this case does nothing.
            case 0:
                if (isInTable)
                {
                    ApplyToCellBorders(border => border.BorderType = BorderStyle.None);
                }
                break;
            // Cases 1 to 10 each clear the whole selection first, so exactly one flag is pending
            // afterwards and later value keywords touch only that side.
            case 1:
                ClearBorderSelection();
                topBorderPending = true;
                break;
            case 2:
                ClearBorderSelection();
                bottomBorderPending = true;
                break;
            case 3:
                ClearBorderSelection();
                leftBorderPending = true;
                break;
            case 4:
                ClearBorderSelection();
                rightBorderPending = true;
                break;
            case 5:
                ClearBorderSelection();
                horizontalBorderPending = true;
                break;
            case 6:
                ClearBorderSelection();
                verticalBorderPending = true;
                break;
            case 7:
                ClearBorderSelection();
                cellPending = true;
                break;
            case 8:
                ClearBorderSelection();
                rowPending = true;
                break;
            case 9:
                ClearBorderSelection();
                spanPending = true;
                break;
            case 10:
                ClearBorderSelection();
                mergePending = true;
                break;
            // Selects all four cell or row sides at once and drops the top, bottom, left and right
            // paragraph flags, but leaves the horizontal and vertical flags as they were. For
            // example, outside a table, this followed by index 14 sets Bottom, Left, Top and Right
            // of the current row to Double.
            case 11:
                cellPending = true;
                rowPending = true;
                spanPending = true;
                mergePending = true;
                topBorderPending = false;
                bottomBorderPending = false;
                leftBorderPending = false;
                rightBorderPending = false;
                break;
            // Cases 12 to 29 set the style only on sides already pending. With nothing selected
            // they change nothing.
            case 12:
                ApplyBorderStyle(BorderStyle.Single);
                break;
            case 13:
                ApplyBorderStyle(BorderStyle.Thick);
                break;
            case 14:
                ApplyBorderStyle(BorderStyle.Double);
                break;
            case 15:
                ApplyBorderStyle(BorderStyle.Dot);
                break;
            case 16:
                ApplyBorderStyle(BorderStyle.DashSmallGap);
                break;
            case 17:
                ApplyBorderStyle(BorderStyle.DashLargeGap);
                break;
            case 18:
                ApplyBorderStyle(BorderStyle.DotDotDash);
                break;
            case 19:
                ApplyBorderStyle(BorderStyle.ThickThinMediumGap);
                break;
            case 20:
                ApplyBorderStyle(BorderStyle.ThickThinSmallGap);
                break;
            case 21:
                ApplyBorderStyle(BorderStyle.ThinThickSmallGap);
                break;
            case 22:
                ApplyBorderStyle(BorderStyle.ThinThickThinSmallGap);
                break;
            case 23:
                ApplyBorderStyle(BorderStyle.ThinThickMediumGap);
                break;
            case 24:
                ApplyBorderStyle(BorderStyle.ThinThickThinMediumGap);
                break;
            case 25:
                ApplyBorderStyle(BorderStyle.ThickThinLargeGap);
                break;
            case 26:
                ApplyBorderStyle(BorderStyle.ThinThickLargeGap);
                break;
            case 27:
                ApplyBorderStyle(BorderStyle.ThinThickThinLargeGap);
                break;
            case 28:
                ApplyBorderStyle(BorderStyle.Emboss3D);
                break;
            case 29:
                ApplyBorderStyle(BorderStyle.Engrave3D);
                break;
            // Inside a table the pending paragraph and cell sides become Cleared. Outside a table
            // the pending row sides become None instead.
            case 30:
            case 31:
                if (isInTable)
                {
                    ApplyToParagraphBorders(border => border.BorderType = BorderStyle.Cleared);
                    ApplyToCellBorders(border => border.BorderType = BorderStyle.Cleared);
                }
                else
                {
                    ApplyToRowBorders(border => border.BorderType = BorderStyle.None);
                }
                break;
            case 32:
            {
                // The parsed width is captured once, and the same float is written to every
                // pending side.
                float width = ParseTwipsToPoints(value);
                ApplyToPendingBorders(border => border.LineWidth = width);
                break;
            }
            case 33:
            {
                float space = ParseTwipsToPoints(value);
                ApplyToPendingBorders(border => border.Space = space);
                break;
            }
            case 34:
            {
                // Convert.ToInt32 throws FormatException for non-numeric text and returns 0 for
                // null.
                int colorIndex = Convert.ToInt32(value);
                // An index that is out of range or missing from listEntries keeps the previously
                // stored border colour, which is still applied below.
                if (colorIndex > -1 && colorIndex < listEntries.Count && listEntries.ContainsKey(colorIndex))
                {
                    SetBorderColor(listEntries[colorIndex]);
                }
                // For example, value "2" with key 2 present stores that entry, then every pending
                // side gets its converted colour.
                ApplyToPendingBorders(border => border.Color = GetBorderColor().ToColor());
                break;
            }
        }
    }

    /// <summary>
    /// Resets all ten pending flags; no border is written.
    /// </summary>
    private void ClearBorderSelection()
    {
        topBorderPending = false;
        bottomBorderPending = false;
        leftBorderPending = false;
        rightBorderPending = false;
        horizontalBorderPending = false;
        verticalBorderPending = false;
        cellPending = false;
        rowPending = false;
        spanPending = false;
        mergePending = false;
    }

    /// <summary>
    /// Lets each style case set BorderType on whichever sides are pending.
    /// </summary>
    private void ApplyBorderStyle(BorderStyle style)
    {
        ApplyToPendingBorders(border => border.BorderType = style);
    }

    /// <summary>
    /// Routes one action to the targets for the current context. For example, after index 1 inside
    /// a table only the paragraph Top changes, because no cell flag is set. Outside a table the
    /// same selection changes nothing, since row borders read only the row, span, cell and merge
    /// flags.
    /// </summary>
    private void ApplyToPendingBorders(Action<Border> apply)
    {
        if (isInTable)
        {
            ApplyToParagraphBorders(apply);
            ApplyToCellBorders(apply);
        }
        else
        {
            ApplyToRowBorders(apply);
        }
    }

    /// <summary>
    /// Each pending flag maps to the same-named side of the paragraph format. GetParagraphFormat is
    /// called again for each side.
    /// </summary>
    private void ApplyToParagraphBorders(Action<Border> apply)
    {
        if (horizontalBorderPending)
        {
            apply(GetParagraphFormat().Borders.Horizontal);
        }
        if (verticalBorderPending)
        {
            apply(GetParagraphFormat().Borders.Vertical);
        }
        if (topBorderPending)
        {
            apply(GetParagraphFormat().Borders.Top);
        }
        if (bottomBorderPending)
        {
            apply(GetParagraphFormat().Borders.Bottom);
        }
        if (leftBorderPending)
        {
            apply(GetParagraphFormat().Borders.Left);
        }
        if (rightBorderPending)
        {
            apply(GetParagraphFormat().Borders.Right);
        }
    }

    /// <summary>
    /// The flags map to cell sides as follows: row to Bottom, span to Left, cell to Top and merge
    /// to Right. ApplyToRowBorders uses the same mapping.
    /// </summary>
    private void ApplyToCellBorders(Action<Border> apply)
    {
        if (rowPending)
        {
            apply(GetCellFormat().Borders.Bottom);
        }
        if (spanPending)
        {
            apply(GetCellFormat().Borders.Left);
        }
        if (cellPending)
        {
            apply(GetCellFormat().Borders.Top);
        }
        if (mergePending)
        {
            apply(GetCellFormat().Borders.Right);
        }
    }

    /// <summary>
    /// Same mapping as ApplyToCellBorders, but applied to the format of the row returned by
    /// GetCurrentRow.
    /// </summary>
    private void ApplyToRowBorders(Action<Border> apply)
    {
        if (rowPending)
        {
            apply(GetCurrentRow().Format.Borders.Bottom);
        }
        if (spanPending)
        {
            apply(GetCurrentRow().Format.Borders.Left);
        }
        if (cellPending)
        {
            apply(GetCurrentRow().Format.Borders.Top);
        }
        if (mergePending)
        {
            apply(GetCurrentRow().Format.Borders.Right);
        }
    }
}
