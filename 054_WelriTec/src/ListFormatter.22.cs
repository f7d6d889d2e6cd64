/*
 * Translates formatting keywords into document model settings: the page's vertical alignment, a
 * paragraph's outline level, and borders on paragraphs, section pages, table cells and rows.
 * ApplyBorders picks the borders a keyword targets from flags held on the instance. It passes each
 * one to ApplyBorder, which handles width, spacing and color keywords and treats any other keyword
 * as a style name resolved by ParseBorderStyle. ParseBorderStyle builds its name table once into a
 * shared static field and reuses it on later calls. ParseColumns separately turns a counted,
 * semicolon separated list into decoded path segments.
 */
using System;
using System.Collections.Generic;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Formatting;

internal partial class ListFormatter : IDisposable
{
    /// <summary>
    /// Parses a semicolon separated list whose second item holds the number of path segments that follow.
    /// </summary>
    /// <param name="value">The list to parse.</param>
    private ScoreCalculator[] ParseColumns(string value)
    {
        // Trimming first keeps outer whitespace out of the first and last items; the split keeps
        // empty items between adjacent semicolons.
        string[] parts = value.Trim().Split(new char[] { ';' });
        // Without both a leading item and the count item there is nothing to read, so an empty
        // array is returned instead of indexing parts[1].
        if (parts.Length < 2)
            return new ScoreCalculator[0];
        int count = NumberParser.ParseInt32(parts[1]);
        // A negative count is treated as zero, giving an empty result instead of an invalid array
        // size.
        if (count < 0)
            count = 0;
        // Caps the count at the number of items present after the first two. Example: "x;3;10;20"
        // splits into four parts, so a declared count of 3 becomes Math.Min(3, 2) = 2 and only 10
        // and 20 are decoded.
        count = Math.Min(count, parts.Length - 2);
        ScoreCalculator[] segments = new ScoreCalculator[count];
        for (int i = 0; i < count; i++)
        {
            // Segment codes start at index 2, after the leading item and the count item; any items
            // past the count are ignored.
            int code = NumberParser.ParseInt32(parts[2 + i]);
            segments[i] = ShapePathCodec.DecodePathSegment(code);
        }
        return segments;
    }

    /// <summary>
    /// Sets the vertical alignment of the current page layout.
    /// </summary>
    /// <param name="group">The enclosing group.</param>
    /// <param name="property">The alignment keyword.</param>
    /// <param name="propertyValue">The keyword parameter.</param>
    private void SetPageAlignment(string group, string property, string propertyValue)
    {
        // Keywords not listed here leave the layout's alignment unchanged.
        switch (property)
        {
            case "valign-bottom":
                layout.VerticalAlignment = PageAlignment.Bottom;
                break;
            case "valign-bottom-alt":
                layout.VerticalAlignment = PageAlignment.Bottom;
                break;
            case "valign-top":
                layout.VerticalAlignment = PageAlignment.Top;
                break;
            case "valign-center":
                layout.VerticalAlignment = PageAlignment.Middle;
                break;
            case "valign-justify":
                layout.VerticalAlignment = PageAlignment.Justified;
                break;
        }
    }

    /// <summary>
    /// Sets the outline level of the current paragraph.
    /// </summary>
    /// <param name="group">The enclosing group.</param>
    /// <param name="property">The outline keyword.</param>
    /// <param name="propertyValue">The level number.</param>
    private void SetOutlineLevel(string group, string property, string propertyValue)
    {
        // Values 1 to 9 select the matching outline level; anything else, such as 0 or 10, resets
        // the paragraph to body text. A null string converts to 0 and so also gives Body, while
        // non-numeric text makes Convert.ToInt32 throw a FormatException.
        switch (Convert.ToInt32(propertyValue))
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
    /// Maps a border style keyword to a border style.
    /// </summary>
    /// <param name="name">The border style keyword.</param>
    private BorderStyle ParseBorderStyle(string name)
    {
        // A null name cannot be used as a dictionary key, so it maps straight to None.
        if (name == null)
            return BorderStyle.None;

        // The table is built lazily on the first call and stored in the static LookupTables.ahyo,
        // so later calls on any instance reuse it.
        if (LookupTables.ahyo == null)
        {
            // The dictionary uses the default string comparer, so lookups are case sensitive:
            // "Single" and "Thick" match only with those capitals.
            Dictionary<string, int> borderDic = new Dictionary<string, int>(20);

            borderDic.Add("none", 0);
            borderDic.Add("Single", 1);
            borderDic.Add("Thick", 2);
            borderDic.Add("dotted", 3);
            borderDic.Add("thick-thin-small-gap", 4);
            borderDic.Add("dashed", 5);
            borderDic.Add("thin-thick-thin-medium-gap", 6);
            borderDic.Add("thin-thick-small-gap", 7);
            borderDic.Add("thick-thin-large-gap", 8);
            borderDic.Add("thin-thick-large-gap", 9);
            borderDic.Add("dot-dash", 10);
            borderDic.Add("dot-dot-dash", 11);
            borderDic.Add("thick-thin-medium-gap", 12);
            borderDic.Add("thin-thick-medium-gap", 13);
            borderDic.Add("outset", 14);
            borderDic.Add("inset", 15);
            borderDic.Add("hidden", 16);
            borderDic.Add("electron-border", 17);
            borderDic.Add("dashed-small-gap", 18);
            borderDic.Add("groove", 19);

            LookupTables.ahyo = borderDic;
        }
        int keyValue;
        // Each keyword maps to an integer code that the switch below turns into a BorderStyle; a
        // name missing from the table falls through to None at the end.
        if (LookupTables.ahyo.TryGetValue(name, out keyValue))
        {
            switch (keyValue)
            {
                case 0:
                    return BorderStyle.None;
                case 1:
                    return BorderStyle.Single;
                case 2:
                    return BorderStyle.Thick;
                case 3:
                    return BorderStyle.Double;
                case 4:
                    return BorderStyle.Dot;
                case 5:
                    return BorderStyle.DashSmallGap;
                case 6:
                    return BorderStyle.DashLargeGap;
                case 7:
                    return BorderStyle.DotDotDash;
                case 8:
                    return BorderStyle.ThickThinMediumGap;
                case 9:
                    return BorderStyle.ThickThinSmallGap;
                case 10:
                    return BorderStyle.ThinThickSmallGap;
                case 11:
                    return BorderStyle.ThinThickThinSmallGap;
                case 12:
                    return BorderStyle.ThinThickMediumGap;
                case 13:
                    return BorderStyle.ThinThickThinMediumGap;
                case 14:
                    return BorderStyle.ThickThinLargeGap;
                case 15:
                    return BorderStyle.ThinThickLargeGap;
                case 16:
                    return BorderStyle.Emboss3D;
                case 17:
                    return BorderStyle.Engrave3D;
                case 18:
                    return BorderStyle.Cleared;
                case 19:
                    return BorderStyle.Cleared;
                default:
                    return BorderStyle.None;
            }
        }

        // Reached for unknown names, so ApplyBorder sets an unrecognised style keyword's border
        // type to None instead of keeping the earlier type.
        return BorderStyle.None;
    }

    /// <summary>
    /// Formats a single border.
    /// </summary>
    /// <param name="border">Indicates the object to format.</param>
    /// <param name="property">Border keyword.</param>
    /// <param name="propertyValue">Keyword parameter.</param>
    private void ApplyBorder(Border border, string property, string propertyValue)
    {
        switch (property)
        {
            case "border-width":
                // Width and spacing values both go through ParseTwipsToPoints before being stored
                // on the border.
                float borderWidth = ParseTwipsToPoints(propertyValue);
                border.LineWidth = borderWidth;
                break;
            case "border-spacing":
                float borderSpace = ParseTwipsToPoints(propertyValue);
                border.Space = borderSpace;
                break;
            case "border-color":
                // The value is an index into IndexedScopes; it becomes the current color only when
                // it is non-negative, below the entry count and present as a key.
                int colorIndex = Convert.ToInt32(propertyValue);
                if (colorIndex > -1 && IndexedScopes.Count > colorIndex && IndexedScopes.ContainsKey(colorIndex))
                {
                    SetCurrentColor(IndexedScopes[colorIndex]);
                }
                // The border always takes the current color, so an index that fails the check
                // gives the border whichever color was current before.
                border.Color = GetCurrentColor().ToColor();
                break;
            default:
                // Any keyword other than the three above is taken as a border style name.
                border.BorderType = ParseBorderStyle(property);
                break;
        }
    }

    /// <summary>
    /// Applies a border keyword to every border that is currently selected.
    /// </summary>
    /// <param name="property">Border keyword.</param>
    /// <param name="propertyValue">Keyword parameter.</param>
    private void ApplyBorders(string property, string propertyValue)
    {
        // The branches are exclusive and checked in order. The spacing flag sends the keyword to
        // the current cell and row borders; otherwise the style flag sends it to the current
        // section's page borders; otherwise it goes to the current paragraph's borders. Within a
        // branch, each set flag applies the same keyword to one border, so several borders can
        // change in one call, and none change if no flag is set.
        if (hasBorderSpacing)
        {
            if (hasRightBorder)
                ApplyBorder(GetCurrentCellFormat().Borders.Bottom, property, propertyValue);
            if (hasBottomBorder)
                ApplyBorder(GetCurrentCellFormat().Borders.Left, property, propertyValue);
            if (hasTopBorder)
                ApplyBorder(GetCurrentCellFormat().Borders.Top, property, propertyValue);
            if (hasLeftBorder)
                ApplyBorder(GetCurrentCellFormat().Borders.Right, property, propertyValue);
            // Only this branch reads the vertical, horizontal, inside, outside, shadow and frame
            // flags; the other two branches ignore them.
            if (hasVerticalBorder)
                ApplyBorder(GetCurrentRowFormat().Borders.Horizontal, property, propertyValue);
            if (hasHorizontalBorder)
                ApplyBorder(GetCurrentRowFormat().Borders.Vertical, property, propertyValue);
            if (hasInsideBorder)
                ApplyBorder(GetCurrentRowFormat().Borders.Top, property, propertyValue);
            if (hasOutsideBorder)
                ApplyBorder(GetCurrentRowFormat().Borders.Bottom, property, propertyValue);
            if (hasShadow)
                ApplyBorder(GetCurrentRowFormat().Borders.Left, property, propertyValue);
            if (hasFrame)
                ApplyBorder(GetCurrentRowFormat().Borders.Right, property, propertyValue);
        }
        else if (hasBorderStyle)
        {
            if (hasRightBorder)
                ApplyBorder(GetCurrentSection().PageSetup.Borders.Bottom, property, propertyValue);
            if (hasBottomBorder)
                ApplyBorder(GetCurrentSection().PageSetup.Borders.Left, property, propertyValue);
            if (hasTopBorder)
                ApplyBorder(GetCurrentSection().PageSetup.Borders.Top, property, propertyValue);
            if (hasLeftBorder)
                ApplyBorder(GetCurrentSection().PageSetup.Borders.Right, property, propertyValue);
        }
        else
        {
            // Paragraph borders are the default target, used when neither the spacing flag nor the
            // style flag is set.
            if (hasRightBorder)
                ApplyBorder(GetCurrentParagraph().Format.Borders.Bottom, property, propertyValue);
            if (hasBottomBorder)
                ApplyBorder(GetCurrentParagraph().Format.Borders.Left, property, propertyValue);
            if (hasTopBorder)
                ApplyBorder(GetCurrentParagraph().Format.Borders.Top, property, propertyValue);
            if (hasLeftBorder)
                ApplyBorder(GetCurrentParagraph().Format.Borders.Right, property, propertyValue);
        }
    }
}
