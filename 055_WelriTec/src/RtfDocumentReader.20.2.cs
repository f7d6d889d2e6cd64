/*
 * Applies border keywords read from a document to the border model being built. A keyword is
 * looked up in a shared name-to-index table. Indices 1–11 set selector flags that persist between
 * calls and choose which edges later commands affect. Indices 0 and 12–31 then write a border
 * type, line width, spacing or colour to those edges. When isTableOpen is set, the writes go to
 * CurrentTableFormat() and CurrentCellFormat(); otherwise they go to CurrentParagraph().Format. A
 * selector must therefore arrive before the style, width, space or colour commands that should use
 * it.
 */
using System;
using System.Collections.Generic;

internal partial class RtfDocumentReader : IDisposable
{
    /// <summary>
    /// Handles one border keyword (propertyName) with its optional value. The edge flags are
    /// fields, so the effect of a call depends on the selector calls made before it. A style, width
    /// or colour keyword changes every edge whose flag is still set.
    /// </summary>
    private void ApplyBorderProperty(string elementName, string propertyName, string value)
    {
        string key = propertyName;
        // A null keyword is ignored and leaves every flag and format unchanged.
        if (key == null)
        {
            return;
        }

        // The lookup table is built on the first call that finds the field null and is reused
        // afterwards. Its indices must stay in step with the case labels of the switch below.
        if (StyleTables.BorderPropertyKeys == null)
        {
            // Dictionary.Add throws on a duplicate key, so every key added here must be distinct.
            // The capacity of 32 matches the 32 entries, indices 0 to 31.
            Dictionary<string, int> keys = new Dictionary<string, int>(32);
            keys.Add(WelriTec.BookmarkStart.b("", 11), 0);
            keys.Add(WelriTec.BookmarkStart.b("", 11), 1);
            keys.Add(WelriTec.BookmarkStart.b("", 11), 2);
            keys.Add(WelriTec.BookmarkStart.b("", 11), 3);
            keys.Add(WelriTec.BookmarkStart.b("", 11), 4);
            keys.Add(WelriTec.BookmarkStart.b("", 11), 5);
            keys.Add("DocumentSplit", 6);
            keys.Add(WelriTec.BookmarkStart.b("", 11), 7);
            keys.Add(WelriTec.BookmarkStart.b("", 11), 8);
            keys.Add(WelriTec.BookmarkStart.b("", 11), 9);
            keys.Add(WelriTec.BookmarkStart.b("", 11), 10);
            keys.Add(WelriTec.BookmarkStart.b("", 11), 11);
            keys.Add(WelriTec.BookmarkStart.b("", 11), 12);
            keys.Add(WelriTec.BookmarkStart.b("", 11), 13);
            keys.Add(WelriTec.BookmarkStart.b("", 11), 14);
            keys.Add(WelriTec.BookmarkStart.b("", 11), 15);
            keys.Add(WelriTec.BookmarkStart.b("", 11), 16);
            keys.Add(WelriTec.BookmarkStart.b("", 11), 17);
            keys.Add(WelriTec.BookmarkStart.b("", 11), 18);
            keys.Add(WelriTec.BookmarkStart.b("", 11), 19);
            keys.Add(WelriTec.BookmarkStart.b("", 11), 20);
            keys.Add(WelriTec.BookmarkStart.b("", 11), 21);
            keys.Add(WelriTec.BookmarkStart.b("", 11), 22);
            keys.Add(WelriTec.BookmarkStart.b("", 11), 23);
            keys.Add("Marker_NextPage", 24);
            keys.Add(WelriTec.BookmarkStart.b("", 11), 25);
            keys.Add(WelriTec.BookmarkStart.b("", 11), 26);
            keys.Add(WelriTec.BookmarkStart.b("", 11), 27);
            keys.Add(WelriTec.BookmarkStart.b("", 11), 28);
            keys.Add(WelriTec.BookmarkStart.b("", 11), 29);
            keys.Add(WelriTec.BookmarkStart.b("", 11), 30);
            keys.Add(WelriTec.BookmarkStart.b("", 11), 31);
            // The table is stored only after it is fully built, so the field never holds a partly
            // filled dictionary.
            StyleTables.BorderPropertyKeys = keys;
        }

        int index;
        // Unknown keywords return quietly, which leaves the selector flags as they were for any
        // later keywords.
        if (!StyleTables.BorderPropertyKeys.TryGetValue(key, out index))
        {
            return;
        }

        // Cases 1–11 only set selector flags. Cases 0 and 12–31 act on whichever edges those flags
        // currently select.
        switch (index)
        {
            case 0:
                // Case 0 clears cell edges only and does nothing outside a table. It does not
                // consult the table-level or inside-line flags.
                if (!isTableOpen)
                {
                    return;
                }
                // In every write below, hasOpenRun selects the bottom edge, hasOpenSpan the left,
                // hasOpenParagraph the top and hasOpenBlock the right edge.
                if (hasOpenRun)
                {
                    CurrentCellFormat().Borders.Bottom.BorderType = WelriTec.Documents.BorderStyle.Cleared;
                }
                if (hasOpenSpan)
                {
                    CurrentCellFormat().Borders.Left.BorderType = WelriTec.Documents.BorderStyle.Cleared;
                }
                if (hasOpenParagraph)
                {
                    CurrentCellFormat().Borders.Top.BorderType = WelriTec.Documents.BorderStyle.Cleared;
                }
                if (hasOpenBlock)
                {
                    CurrentCellFormat().Borders.Right.BorderType = WelriTec.Documents.BorderStyle.Cleared;
                }
                return;

            case 1:
                // Cases 1–4 each select exactly one outer table edge and clear all other flags, so
                // a later style applies to that edge alone. For example, case 1 followed by case
                // 12 inside a table sets only CurrentTableFormat().Borders.Top.BorderType to
                // Single.
                applyTableTop = true;
                applyTableBottom = false;
                applyTableLeft = false;
                applyTableRight = false;
                hasOpenBlock = false;
                hasOpenRun = false;
                hasOpenSpan = false;
                hasOpenParagraph = false;
                applyInsideHorizontal = false;
                applyInsideVertical = false;
                return;

            case 2:
                applyTableTop = false;
                applyTableBottom = true;
                applyTableLeft = false;
                applyTableRight = false;
                hasOpenBlock = false;
                hasOpenRun = false;
                hasOpenSpan = false;
                hasOpenParagraph = false;
                applyInsideHorizontal = false;
                applyInsideVertical = false;
                return;

            case 3:
                applyTableTop = false;
                applyTableBottom = false;
                applyTableLeft = true;
                applyTableRight = false;
                hasOpenBlock = false;
                hasOpenRun = false;
                hasOpenSpan = false;
                hasOpenParagraph = false;
                applyInsideHorizontal = false;
                applyInsideVertical = false;
                return;

            case 4:
                applyTableTop = false;
                applyTableBottom = false;
                applyTableLeft = false;
                applyTableRight = true;
                hasOpenBlock = false;
                hasOpenRun = false;
                hasOpenSpan = false;
                hasOpenParagraph = false;
                applyInsideHorizontal = false;
                applyInsideVertical = false;
                return;

            case 5:
                // Cases 5 and 6 select the inside horizontal and inside vertical lines of the
                // table. All other flags are cleared.
                applyTableTop = false;
                applyTableBottom = false;
                applyTableLeft = false;
                applyTableRight = false;
                hasOpenBlock = false;
                hasOpenRun = false;
                hasOpenSpan = false;
                hasOpenParagraph = false;
                applyInsideHorizontal = true;
                applyInsideVertical = false;
                return;

            case 6:
                applyTableTop = false;
                applyTableBottom = false;
                applyTableLeft = false;
                applyTableRight = false;
                hasOpenBlock = false;
                hasOpenRun = false;
                hasOpenSpan = false;
                hasOpenParagraph = false;
                applyInsideVertical = true;
                applyInsideHorizontal = false;
                return;

            case 7:
                // Cases 7–10 each select one cell or paragraph edge: case 7 the top, 8 the bottom,
                // 9 the left and 10 the right. Every other selector is cleared.
                hasOpenParagraph = true;
                hasOpenRun = false;
                hasOpenSpan = false;
                hasOpenBlock = false;
                applyInsideHorizontal = false;
                applyInsideVertical = false;
                applyTableTop = false;
                applyTableBottom = false;
                applyTableLeft = false;
                applyTableRight = false;
                return;

            case 8:
                hasOpenRun = true;
                hasOpenSpan = false;
                hasOpenBlock = false;
                hasOpenParagraph = false;
                applyInsideHorizontal = false;
                applyInsideVertical = false;
                applyTableTop = false;
                applyTableBottom = false;
                applyTableLeft = false;
                applyTableRight = false;
                return;

            case 9:
                hasOpenSpan = true;
                hasOpenBlock = false;
                hasOpenParagraph = false;
                hasOpenRun = false;
                applyInsideHorizontal = false;
                applyInsideVertical = false;
                applyTableTop = false;
                applyTableBottom = false;
                applyTableLeft = false;
                applyTableRight = false;
                return;

            case 10:
                hasOpenBlock = true;
                hasOpenRun = false;
                hasOpenSpan = false;
                hasOpenParagraph = false;
                applyInsideHorizontal = false;
                applyInsideVertical = false;
                applyTableTop = false;
                applyTableBottom = false;
                applyTableLeft = false;
                applyTableRight = false;
                return;

            case 11:
                // Case 11 selects all four cell or paragraph edges at once and clears the outer
                // table edges. It leaves applyInsideHorizontal and applyInsideVertical as they
                // were, so an inside line selected earlier stays selected too.
                hasOpenParagraph = true;
                hasOpenRun = true;
                hasOpenSpan = true;
                hasOpenBlock = true;
                applyTableTop = false;
                applyTableBottom = false;
                applyTableLeft = false;
                applyTableRight = false;
                return;

            case 12:
                // Cases 12–28 set a line type through ApplyBorderStyle. The same style is passed
                // for table and paragraph use in every case except 27 and 28.
                ApplyBorderStyle(WelriTec.Documents.BorderStyle.Single, WelriTec.Documents.BorderStyle.Single);
                return;

            case 13:
                ApplyBorderStyle(WelriTec.Documents.BorderStyle.Thick, WelriTec.Documents.BorderStyle.Thick);
                return;

            case 14:
                ApplyBorderStyle(WelriTec.Documents.BorderStyle.Double, WelriTec.Documents.BorderStyle.Double);
                return;

            case 15:
                ApplyBorderStyle(WelriTec.Documents.BorderStyle.Dot, WelriTec.Documents.BorderStyle.Dot);
                return;

            case 16:
                ApplyBorderStyle(WelriTec.Documents.BorderStyle.DashSmallGap, WelriTec.Documents.BorderStyle.DashSmallGap);
                return;

            case 17:
                ApplyBorderStyle(WelriTec.Documents.BorderStyle.DashLargeGap, WelriTec.Documents.BorderStyle.DashLargeGap);
                return;

            case 18:
                ApplyBorderStyle(WelriTec.Documents.BorderStyle.DotDotDash, WelriTec.Documents.BorderStyle.DotDotDash);
                return;

            case 19:
            // Two keywords share each of these branches, so both indices produce the same border
            // type.
            case 20:
                ApplyBorderStyle(WelriTec.Documents.BorderStyle.ThickThinMediumGap, WelriTec.Documents.BorderStyle.ThickThinMediumGap);
                return;

            case 21:
            case 22:
                ApplyBorderStyle(WelriTec.Documents.BorderStyle.ThinThickMediumGap, WelriTec.Documents.BorderStyle.ThinThickMediumGap);
                return;

            case 23:
                ApplyBorderStyle(WelriTec.Documents.BorderStyle.ThickThinLargeGap, WelriTec.Documents.BorderStyle.ThickThinLargeGap);
                return;

            case 24:
                ApplyBorderStyle(WelriTec.Documents.BorderStyle.ThinThickLargeGap, WelriTec.Documents.BorderStyle.ThinThickLargeGap);
                return;

            case 25:
                ApplyBorderStyle(WelriTec.Documents.BorderStyle.Emboss3D, WelriTec.Documents.BorderStyle.Emboss3D);
                return;

            case 26:
                ApplyBorderStyle(WelriTec.Documents.BorderStyle.Engrave3D, WelriTec.Documents.BorderStyle.Engrave3D);
                return;

            case 27:
            case 28:
                // Here a table or cell edge gets Cleared while a paragraph edge gets None. This is
                // the only place where the two arguments differ.
                ApplyBorderStyle(WelriTec.Documents.BorderStyle.Cleared, WelriTec.Documents.BorderStyle.None);
                return;

            case 29:
                // The value is converted once, and the result goes to every selected edge. It uses
                // the same routing as ApplyBorderStyle: table-level flags apply only while a table
                // is open.
                float width = TwipsStringToPoints(value);
                // Inside a table, the outer and inside flags write to the table format and the
                // four edge flags write to the current cell's format. The same value can land on
                // several targets in one call.
                if (isTableOpen)
                {
                    if (applyInsideHorizontal)
                    {
                        CurrentTableFormat().Borders.Horizontal.LineWidth = width;
                    }
                    if (applyInsideVertical)
                    {
                        CurrentTableFormat().Borders.Vertical.LineWidth = width;
                    }
                    if (applyTableTop)
                    {
                        CurrentTableFormat().Borders.Top.LineWidth = width;
                    }
                    if (applyTableBottom)
                    {
                        CurrentTableFormat().Borders.Bottom.LineWidth = width;
                    }
                    if (applyTableLeft)
                    {
                        CurrentTableFormat().Borders.Left.LineWidth = width;
                    }
                    if (applyTableRight)
                    {
                        CurrentTableFormat().Borders.Right.LineWidth = width;
                    }
                    if (hasOpenRun)
                    {
                        CurrentCellFormat().Borders.Bottom.LineWidth = width;
                    }
                    if (hasOpenSpan)
                    {
                        CurrentCellFormat().Borders.Left.LineWidth = width;
                    }
                    if (hasOpenParagraph)
                    {
                        CurrentCellFormat().Borders.Top.LineWidth = width;
                    }
                    if (hasOpenBlock)
                    {
                        CurrentCellFormat().Borders.Right.LineWidth = width;
                    }
                }
                else
                {
                    // Outside a table only the four edge flags are read. A selector from cases 1–6
                    // therefore makes width, space and style keywords write nothing here.
                    if (hasOpenRun)
                    {
                        CurrentParagraph().Format.Borders.Bottom.LineWidth = width;
                    }
                    if (hasOpenSpan)
                    {
                        CurrentParagraph().Format.Borders.Left.LineWidth = width;
                    }
                    if (hasOpenParagraph)
                    {
                        CurrentParagraph().Format.Borders.Top.LineWidth = width;
                    }
                    if (hasOpenBlock)
                    {
                        CurrentParagraph().Format.Borders.Right.LineWidth = width;
                    }
                }
                return;

            case 30:
                // Spacing follows the same conversion and routing as the line width in case 29,
                // but it writes the Space property.
                float space = TwipsStringToPoints(value);
                if (isTableOpen)
                {
                    if (applyInsideHorizontal)
                    {
                        CurrentTableFormat().Borders.Horizontal.Space = space;
                    }
                    if (applyInsideVertical)
                    {
                        CurrentTableFormat().Borders.Vertical.Space = space;
                    }
                    if (applyTableTop)
                    {
                        CurrentTableFormat().Borders.Top.Space = space;
                    }
                    if (applyTableBottom)
                    {
                        CurrentTableFormat().Borders.Bottom.Space = space;
                    }
                    if (applyTableLeft)
                    {
                        CurrentTableFormat().Borders.Left.Space = space;
                    }
                    if (applyTableRight)
                    {
                        CurrentTableFormat().Borders.Right.Space = space;
                    }
                    if (hasOpenRun)
                    {
                        CurrentCellFormat().Borders.Bottom.Space = space;
                    }
                    if (hasOpenSpan)
                    {
                        CurrentCellFormat().Borders.Left.Space = space;
                    }
                    if (hasOpenParagraph)
                    {
                        CurrentCellFormat().Borders.Top.Space = space;
                    }
                    if (hasOpenBlock)
                    {
                        CurrentCellFormat().Borders.Right.Space = space;
                    }
                }
                else
                {
                    if (hasOpenRun)
                    {
                        CurrentParagraph().Format.Borders.Bottom.Space = space;
                    }
                    if (hasOpenSpan)
                    {
                        CurrentParagraph().Format.Borders.Left.Space = space;
                    }
                    if (hasOpenParagraph)
                    {
                        CurrentParagraph().Format.Borders.Top.Space = space;
                    }
                    if (hasOpenBlock)
                    {
                        CurrentParagraph().Format.Borders.Right.Space = space;
                    }
                }
                return;

            case 31:
                // Convert.ToInt32 throws FormatException on a non-numeric value and returns 0 for
                // null, so a missing value looks up index 0.
                int colorIndex = Convert.ToInt32(value);
                // Each entry whose key equals the index is passed to SelectBorderColor. If nothing
                // matches, no new selection is made and the writes below use whatever
                // CurrentBorderColor() already returns.
                foreach (KeyValuePair<int, BorderColor> entry in NumberedLists)
                {
                    if (entry.Key == colorIndex)
                    {
                        SelectBorderColor(entry.Value);
                    }
                }
                // GetColor() is called separately for each selected edge. Every edge written in
                // this call receives the colour of the same current selection.
                if (isTableOpen)
                {
                    if (applyInsideHorizontal)
                    {
                        CurrentTableFormat().Borders.Horizontal.Color = CurrentBorderColor().GetColor();
                    }
                    if (applyInsideVertical)
                    {
                        CurrentTableFormat().Borders.Vertical.Color = CurrentBorderColor().GetColor();
                    }
                    if (applyTableTop)
                    {
                        CurrentTableFormat().Borders.Top.Color = CurrentBorderColor().GetColor();
                    }
                    if (applyTableBottom)
                    {
                        CurrentTableFormat().Borders.Bottom.Color = CurrentBorderColor().GetColor();
                    }
                    if (applyTableLeft)
                    {
                        CurrentTableFormat().Borders.Left.Color = CurrentBorderColor().GetColor();
                    }
                    if (applyTableRight)
                    {
                        CurrentTableFormat().Borders.Right.Color = CurrentBorderColor().GetColor();
                    }
                    if (hasOpenRun)
                    {
                        CurrentCellFormat().Borders.Bottom.Color = CurrentBorderColor().GetColor();
                    }
                    if (hasOpenSpan)
                    {
                        CurrentCellFormat().Borders.Left.Color = CurrentBorderColor().GetColor();
                    }
                    if (hasOpenParagraph)
                    {
                        CurrentCellFormat().Borders.Top.Color = CurrentBorderColor().GetColor();
                    }
                    if (hasOpenBlock)
                    {
                        CurrentCellFormat().Borders.Right.Color = CurrentBorderColor().GetColor();
                    }
                }
                else
                {
                    // The paragraph branch again reads only the four edge flags, matching
                    // ApplyBorderStyle and cases 29 and 30.
                    if (hasOpenRun)
                    {
                        CurrentParagraph().Format.Borders.Bottom.Color = CurrentBorderColor().GetColor();
                    }
                    if (hasOpenSpan)
                    {
                        CurrentParagraph().Format.Borders.Left.Color = CurrentBorderColor().GetColor();
                    }
                    if (hasOpenParagraph)
                    {
                        CurrentParagraph().Format.Borders.Top.Color = CurrentBorderColor().GetColor();
                    }
                    if (hasOpenBlock)
                    {
                        CurrentParagraph().Format.Borders.Right.Color = CurrentBorderColor().GetColor();
                    }
                }
                return;

            default:
                // Only indices 0–31 exist in the table, so this branch is reached only if the
                // table and the case labels get out of step.
                return;
        }
    }

    /// <summary>
    /// Writes a border type to every edge selected by the current flags. style goes to table and
    /// cell borders when isTableOpen is set; paragraphStyle goes to the current paragraph
    /// otherwise. Callers pass different values only for cases 27 and 28.
    /// </summary>
    private void ApplyBorderStyle(WelriTec.Documents.BorderStyle style, WelriTec.Documents.BorderStyle paragraphStyle)
    {
        // The table branch can write to CurrentTableFormat() and CurrentCellFormat() in the same
        // call. Case 11 followed by a style, for example, sets all four cell edges and any inside
        // line still selected.
        if (isTableOpen)
        {
            if (applyInsideHorizontal)
            {
                CurrentTableFormat().Borders.Horizontal.BorderType = style;
            }
            if (applyInsideVertical)
            {
                CurrentTableFormat().Borders.Vertical.BorderType = style;
            }
            if (applyTableTop)
            {
                CurrentTableFormat().Borders.Top.BorderType = style;
            }
            if (applyTableBottom)
            {
                CurrentTableFormat().Borders.Bottom.BorderType = style;
            }
            if (applyTableLeft)
            {
                CurrentTableFormat().Borders.Left.BorderType = style;
            }
            if (applyTableRight)
            {
                CurrentTableFormat().Borders.Right.BorderType = style;
            }
            if (hasOpenRun)
            {
                CurrentCellFormat().Borders.Bottom.BorderType = style;
            }
            if (hasOpenSpan)
            {
                CurrentCellFormat().Borders.Left.BorderType = style;
            }
            if (hasOpenParagraph)
            {
                CurrentCellFormat().Borders.Top.BorderType = style;
            }
            if (hasOpenBlock)
            {
                CurrentCellFormat().Borders.Right.BorderType = style;
            }
        }
        else
        {
            // Table-level and inside-line flags are not read in this branch, so a table-edge
            // selector made before leaving the table has no effect on paragraphs.
            if (hasOpenRun)
            {
                CurrentParagraph().Format.Borders.Bottom.BorderType = paragraphStyle;
            }
            if (hasOpenSpan)
            {
                CurrentParagraph().Format.Borders.Left.BorderType = paragraphStyle;
            }
            if (hasOpenParagraph)
            {
                CurrentParagraph().Format.Borders.Top.BorderType = paragraphStyle;
            }
            if (hasOpenBlock)
            {
                CurrentParagraph().Format.Borders.Right.BorderType = paragraphStyle;
            }
        }
    }
}
