/*
 * Turns keyword and text values into WelriTec document settings: point lists, palette entries,
 * vertical page alignment, paragraph outline levels and borders. ApplyBorders uses the converter's
 * flag fields to pick which borders to change. It then hands each selected border to ApplyBorder,
 * which sets a width, spacing or color, or else passes the keyword to ParseBorderStyle for the
 * line style. ParseBorderStyle keeps its lookup table in a static field shared by every instance
 * and fills it on first use. The alignment, outline and border methods change whatever paragraph,
 * cell, row, section or import state the converter's current-state accessors return, so they act
 * on the target that is current when they run.
 */
using System;
using System.Collections.Generic;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Formatting;

internal partial class DocumentConverter : IDisposable
{
    /// <summary>
    /// Keyword-to-style lookup shared by all converter instances; it stays null until the first
    /// ParseBorderStyle call with a non-null keyword builds it.
    /// </summary>
    private static Dictionary<string, BorderStyle> borderStyleNames;

    /// <summary>
    /// Reads a semicolon-separated string whose second field is a point count and whose later
    /// fields are comma-separated integer pairs. The count is capped by the fields actually
    /// present, so "0;3;10,20;30,40" gives min(3, 2) = 2 points, (10,20) and (30,40). A string with
    /// fewer than two fields, a pair without a comma or a non-integer value throws.
    /// </summary>
    private PathPoint2[] ParseRanges(string value)
    {
        string[] parts = value.Trim().Split(new char[] { ';' });
        // A negative declared count makes the array allocation below throw.
        int count = Math.Min(int.Parse(parts[1]), parts.Length - 2);
        PathPoint2[] points = new PathPoint2[count];
        for (int i = 2; i < parts.Length && i - 2 < points.Length; i++)
        {
            string item = parts[i];
            // The strings returned by BookmarkStart.b are stripped from the pair before it is
            // split on the comma.
            item = item.Replace(BookmarkStart.b("", 16), string.Empty).Replace(BookmarkStart.b("", 16), string.Empty);
            string[] coordinates = item.Split(new char[] { ',' });
            points[i - 2] = new PathPoint2(int.Parse(coordinates[0]), int.Parse(coordinates[1]));
        }
        return points;
    }

    /// <summary>
    /// Uses the same layout as ParseRanges, but each field from index 2 on is one integer that
    /// PaletteEntryFactory.Create turns into an entry. Because count is capped at parts.Length - 2,
    /// index 2 + i stays inside the array; for example, "x;5;7;9" yields two entries, built from 7
    /// and 9.
    /// </summary>
    private PathSegment[] ParsePalette(string value)
    {
        string[] parts = value.Trim().Split(new char[] { ';' });
        int count = Math.Min(NumberParser2.ParseInt(parts[1]), parts.Length - 2);
        PathSegment[] entries = new PathSegment[count];
        for (int i = 0; i < count; i++)
        {
            int entry = NumberParser2.ParseInt(parts[2 + i]);
            entries[i] = PaletteEntryFactory.Create(entry);
        }
        return entries;
    }

    /// <summary>
    /// Only the keyword decides the result. A null keyword, or one equal to none of the
    /// BookmarkStart.b strings, leaves the import state's vertical alignment as it was.
    /// </summary>
    private void ApplyPageAlignment(string name, string keyword, string value)
    {
        string alignment = keyword;
        if (alignment == null)
        {
            return;
        }
        if (alignment == BookmarkStart.b("", 5) || alignment == BookmarkStart.b("", 5))
        {
            CurrentImportState.VerticalAlignment = PageAlignment.Bottom;
        }
        else if (alignment == BookmarkStart.b("", 5))
        {
            CurrentImportState.VerticalAlignment = PageAlignment.Top;
        }
        else if (alignment == BookmarkStart.b("", 5))
        {
            CurrentImportState.VerticalAlignment = PageAlignment.Middle;
        }
        else if (alignment == BookmarkStart.b("", 5))
        {
            CurrentImportState.VerticalAlignment = PageAlignment.Justified;
        }
    }

    /// <summary>
    /// Convert.ToInt32 turns a null value into 0 and throws on a non-numeric string. Levels 1
    /// through 9 map to the matching outline level, and any other number, such as 0, 10 or -1,
    /// makes the current paragraph body text.
    /// </summary>
    private void ApplyOutlineLevel(string name, string keyword, string value)
    {
        int level = Convert.ToInt32(value);
        switch (level)
        {
            case 1:
                GetCurrentParagraph().Format.OutlineLevel = OutlineLevel.Level1;
                break;
            case 2:
                GetCurrentParagraph().Format.OutlineLevel = OutlineLevel.Level2;
                break;
            case 3:
                GetCurrentParagraph().Format.OutlineLevel = OutlineLevel.Level3;
                break;
            case 4:
                GetCurrentParagraph().Format.OutlineLevel = OutlineLevel.Level4;
                break;
            case 5:
                GetCurrentParagraph().Format.OutlineLevel = OutlineLevel.Level5;
                break;
            case 6:
                GetCurrentParagraph().Format.OutlineLevel = OutlineLevel.Level6;
                break;
            case 7:
                GetCurrentParagraph().Format.OutlineLevel = OutlineLevel.Level7;
                break;
            case 8:
                GetCurrentParagraph().Format.OutlineLevel = OutlineLevel.Level8;
                break;
            case 9:
                GetCurrentParagraph().Format.OutlineLevel = OutlineLevel.Level9;
                break;
            default:
                GetCurrentParagraph().Format.OutlineLevel = OutlineLevel.Body;
                break;
        }
    }

    /// <summary>
    /// A null or unknown keyword gives BorderStyle.None, so style lookup never fails on unmatched
    /// input. The table is built once with capacity 20 and stored in the static field, and later
    /// calls only look keywords up.
    /// </summary>
    private BorderStyle ParseBorderStyle(string keyword)
    {
        if (keyword == null)
        {
            return BorderStyle.None;
        }
        if (borderStyleNames == null)
        {
            Dictionary<string, BorderStyle> names = new Dictionary<string, BorderStyle>(20);
            names.Add(BookmarkStart.b("", 18), BorderStyle.None);
            names.Add(BookmarkStart.b("", 18), BorderStyle.Single);
            names.Add(BookmarkStart.b("", 18), BorderStyle.Thick);
            names.Add(BookmarkStart.b("", 18), BorderStyle.Double);
            names.Add(BookmarkStart.b("", 18), BorderStyle.Dot);
            names.Add(BookmarkStart.b("", 18), BorderStyle.DashSmallGap);
            names.Add(BookmarkStart.b("", 18), BorderStyle.DashLargeGap);
            names.Add(BookmarkStart.b("", 18), BorderStyle.DotDotDash);
            names.Add(BookmarkStart.b("", 18), BorderStyle.ThickThinMediumGap);
            names.Add(BookmarkStart.b("", 18), BorderStyle.ThickThinSmallGap);
            names.Add(BookmarkStart.b("", 18), BorderStyle.ThinThickSmallGap);
            names.Add(BookmarkStart.b("", 18), BorderStyle.ThinThickThinSmallGap);
            names.Add(BookmarkStart.b("", 18), BorderStyle.ThinThickMediumGap);
            names.Add(BookmarkStart.b("", 18), BorderStyle.ThinThickThinMediumGap);
            names.Add(BookmarkStart.b("", 18), BorderStyle.ThickThinLargeGap);
            names.Add(BookmarkStart.b("", 18), BorderStyle.ThinThickLargeGap);
            names.Add(BookmarkStart.b("", 18), BorderStyle.Emboss3D);
            names.Add(BookmarkStart.b("", 18), BorderStyle.Engrave3D);
            names.Add(BookmarkStart.b("", 18), BorderStyle.Cleared);
            names.Add(BookmarkStart.b("", 18), BorderStyle.Cleared);
            borderStyleNames = names;
        }
        BorderStyle style;
        if (!borderStyleNames.TryGetValue(keyword, out style))
        {
            return BorderStyle.None;
        }
        return style;
    }

    /// <summary>
    /// Handles one border keyword. Three BookmarkStart.b keywords set the line width, the spacing
    /// or the color. Every other keyword, including null, is read as a line style name. As a
    /// result, a keyword that is neither one of these attributes nor a known style sets BorderType
    /// to None.
    /// </summary>
    private void ApplyBorder(Border border, string keyword, string value)
    {
        string name = keyword;
        if (name != null)
        {
            if (name == BookmarkStart.b("", 11))
            {
                border.LineWidth = ParseTwips(value);
                return;
            }
            if (name == BookmarkStart.b("", 11))
            {
                border.Space = ParseTwips(value);
                return;
            }
            if (name == BookmarkStart.b("", 11))
            {
                // The color index is used only when it is non-negative, below ListTable.Count and
                // present as a key. In that case SelectColor updates the format state first. The
                // border color is then always read from GetFormatState().GetColor(). For example,
                // index 5 with a three-entry ListTable skips SelectColor, and the border takes
                // whatever color the format state already holds.
                int colorIndex = Convert.ToInt32(value);
                if (colorIndex > -1 && ListTable.Count > colorIndex && ListTable.ContainsKey(colorIndex))
                {
                    SelectColor(ListTable[colorIndex]);
                }
                border.Color = GetFormatState().GetColor();
                return;
            }
        }
        border.BorderType = ParseBorderStyle(keyword);
    }

    /// <summary>
    /// When applyOutline is set, the four applyPage* flags address the current cell's borders and
    /// the inside and table flags address the current row's borders. Otherwise, applyInside sends
    /// the applyPage* flags to the current section's page borders. Failing both, those flags go to
    /// the current paragraph's borders. Several flags can be set at once, so a single keyword may
    /// update several borders in one call.
    /// </summary>
    private void ApplyBorders(string keyword, string value)
    {
        if (applyOutline)
        {
            if (applyPageBottom)
            {
                ApplyBorder(GetCurrentCellFormat().Borders.Bottom, keyword, value);
            }
            if (applyPageLeft)
            {
                ApplyBorder(GetCurrentCellFormat().Borders.Left, keyword, value);
            }
            if (applyPageTop)
            {
                ApplyBorder(GetCurrentCellFormat().Borders.Top, keyword, value);
            }
            if (applyPageRight)
            {
                ApplyBorder(GetCurrentCellFormat().Borders.Right, keyword, value);
            }
            if (applyInsideHorizontal)
            {
                ApplyBorder(GetCurrentRowFormat().Borders.Horizontal, keyword, value);
            }
            if (applyInsideVertical)
            {
                ApplyBorder(GetCurrentRowFormat().Borders.Vertical, keyword, value);
            }
            if (applyTableTop)
            {
                ApplyBorder(GetCurrentRowFormat().Borders.Top, keyword, value);
            }
            if (applyTableBottom)
            {
                ApplyBorder(GetCurrentRowFormat().Borders.Bottom, keyword, value);
            }
            if (applyTableLeft)
            {
                ApplyBorder(GetCurrentRowFormat().Borders.Left, keyword, value);
            }
            if (applyTableRight)
            {
                ApplyBorder(GetCurrentRowFormat().Borders.Right, keyword, value);
            }
        }
        else if (applyInside)
        {
            // Here, and in the paragraph branch below, only the four applyPage* flags are
            // consulted.
            if (applyPageBottom)
            {
                ApplyBorder(GetCurrentSection().PageSetup.Borders.Bottom, keyword, value);
            }
            if (applyPageLeft)
            {
                ApplyBorder(GetCurrentSection().PageSetup.Borders.Left, keyword, value);
            }
            if (applyPageTop)
            {
                ApplyBorder(GetCurrentSection().PageSetup.Borders.Top, keyword, value);
            }
            if (applyPageRight)
            {
                ApplyBorder(GetCurrentSection().PageSetup.Borders.Right, keyword, value);
            }
        }
        else
        {
            if (applyPageBottom)
            {
                ApplyBorder(GetCurrentParagraph().Format.Borders.Bottom, keyword, value);
            }
            if (applyPageLeft)
            {
                ApplyBorder(GetCurrentParagraph().Format.Borders.Left, keyword, value);
            }
            if (applyPageTop)
            {
                ApplyBorder(GetCurrentParagraph().Format.Borders.Top, keyword, value);
            }
            if (applyPageRight)
            {
                ApplyBorder(GetCurrentParagraph().Format.Borders.Right, keyword, value);
            }
        }
    }
}
