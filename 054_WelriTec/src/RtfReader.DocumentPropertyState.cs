/*
 * Turns RTF border, outline-level and page-alignment control words into formatting on the document
 * being built. ApplyBorders uses a set of reader flags to choose which object receives a border
 * keyword: the current cell and row formats, the section's page borders, or the current paragraph.
 * It passes each chosen Border to ApplyBorder. ApplyBorder either sets width, spacing or colour
 * from the numeric parameter, or falls through to GetBorderStyle, which resolves the keyword to a
 * BorderStyle through a lookup table built on first use and kept in KeywordTables.
 */
using System;
using System.Collections.Generic;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Formatting;

internal partial class RtfReader
{
    #region Methods

    /****************
    * Borders
    * ****************/
    private BorderStyle GetBorderStyle(string text)
    {
        // Returned when text is null or not in the table, so an unrecognised keyword yields None
        // rather than an error.
        BorderStyle borderType = BorderStyle.None;
        int typeKey;
        if (text == null)
        {
            return borderType;
        }

        // The table is built once, on the first call, and shared through KeywordTables; later
        // calls only look keywords up.
        if (KeywordTables.TokenTable169 == null)
        {
            KeywordTables.TokenTable169 = new Dictionary<string, int>(20)
            {
                {RtfVisitorConstant.RtfBrdrnone, 0},
                {RtfVisitorConstant.RtfBrdrs, 1},
                {RtfVisitorConstant.RtfBrdrth,2},
                {RtfVisitorConstant.RtfBrdrdb,3},
                {RtfVisitorConstant.RtfBrdrdashsm, 4},
                {RtfVisitorConstant.RtfBrdrdashd, 5},
                {RtfVisitorConstant.RtfBrdrdashdd, 6},
                {RtfVisitorConstant.RtfBrdrdot, 7},
                {RtfVisitorConstant.RtfBrdrhair, 8},
                {RtfVisitorConstant.RtfBrdrinset, 9},
                {RtfVisitorConstant.RtfBrdroutset, 10},
                {RtfVisitorConstant.RtfBrdrtriple, 11},
                {RtfVisitorConstant.RtfBrdrinsset, 12},
                {RtfVisitorConstant.RtfBrdroutdb, 13},
                {RtfVisitorConstant.RtfBrdrthtnmg, 14},
                {RtfVisitorConstant.RtfBrdrthtnsg, 15},
                {RtfVisitorConstant.RtfBrdrtnthtnmg, 16},
                {RtfVisitorConstant.RtfBrdrtnthtnsg, 17 },
                {RtfVisitorConstant.RtfBrdrtnthtnlg, 18},
                {RtfVisitorConstant.RtfBrdrwavydb, 19}

            };
        }
        // The integer from the table selects the switch case, so a keyword added to the table also
        // needs a matching case here, or it comes back as None.
        if (KeywordTables.TokenTable169.TryGetValue(text, out typeKey))
        {
            switch (typeKey)
            {
                case 0:
                    borderType = BorderStyle.None;
                    break;
                case 1:
                    borderType = BorderStyle.Single;
                    break;
                case 2:
                    borderType = BorderStyle.Thick;
                    break;
                case 3:
                    borderType = BorderStyle.Double;
                    break;
                case 4:
                    borderType = BorderStyle.Dot;
                    break;
                case 5:
                    borderType = BorderStyle.DashSmallGap;
                    break;
                case 6:
                    borderType = BorderStyle.DashLargeGap;
                    break;
                case 7:
                    borderType = BorderStyle.DotDotDash;
                    break;
                case 8:
                    borderType = BorderStyle.ThickThinMediumGap;
                    break;
                case 9:
                    borderType = BorderStyle.ThickThinSmallGap;
                    break;
                case 10:
                    borderType = BorderStyle.ThinThickSmallGap;
                    break;
                case 11:
                    borderType = BorderStyle.ThinThickThinSmallGap;
                    break;
                case 12:
                    borderType = BorderStyle.ThinThickMediumGap;
                    break;
                case 13:
                    borderType = BorderStyle.ThinThickThinMediumGap;
                    break;
                case 14:
                    borderType = BorderStyle.ThickThinLargeGap;
                    break;
                case 15:
                    borderType = BorderStyle.ThinThickLargeGap;
                    break;
                case 16:
                    borderType = BorderStyle.Emboss3D;
                    break;
                case 17:
                    borderType = BorderStyle.Engrave3D;
                    break;
                // Values 18 and 19 both produce Cleared, so two different keywords give the same
                // style.
                case 18:
                    borderType = BorderStyle.Cleared;
                    break;
                case 19:
                    borderType = BorderStyle.Cleared;
                    break;
            }
        }
        return borderType;
    }

    private void SetOutlineLevel(string keyword, string text, string parameter)
    {
        // Convert.ToInt32 returns 0 for a null string and throws FormatException for non-numeric
        // text; a 0 lands in the default branch.
        int level = Convert.ToInt32(parameter);
        switch (level)
        {
            case 1:
                GetOrCreateParagraph().Format.OutlineLevel = OutlineLevel.Level1;
                break;
            case 2:
                GetOrCreateParagraph().Format.OutlineLevel = OutlineLevel.Level2;
                break;
            case 3:
                GetOrCreateParagraph().Format.OutlineLevel = OutlineLevel.Level3;
                break;
            case 4:
                GetOrCreateParagraph().Format.OutlineLevel = OutlineLevel.Level4;
                break;
            case 5:
                GetOrCreateParagraph().Format.OutlineLevel = OutlineLevel.Level5;
                break;
            case 6:
                GetOrCreateParagraph().Format.OutlineLevel = OutlineLevel.Level6;
                break;
            case 7:
                GetOrCreateParagraph().Format.OutlineLevel = OutlineLevel.Level7;
                break;
            case 8:
                GetOrCreateParagraph().Format.OutlineLevel = OutlineLevel.Level8;
                break;
            case 9:
                GetOrCreateParagraph().Format.OutlineLevel = OutlineLevel.Level9;
                break;
            // Any value outside 1 to 9, such as 0, 10 or -1, sets the paragraph to body text
            // instead of an outline level.
            default:
                GetOrCreateParagraph().Format.OutlineLevel = OutlineLevel.Body;
                break;
        }
    }
    private void SetPageAlignment(string keyword, string text, string parameter)
    {
        // Text that matches none of the cases leaves currentColumns.PageAlignment at its previous
        // value.
        switch (text)
        {
            case RtfVisitorConstant.RtfUpa02:
                currentColumns.PageAlignment = PageAlignment.Top;
                break;
            case RtfVisitorConstant.RtfUpa1:
                currentColumns.PageAlignment = PageAlignment.Middle;
                break;
            case RtfVisitorConstant.RtfUpa2:
                currentColumns.PageAlignment = PageAlignment.Bottom;
                break;
            // This keyword and the one above both give Bottom.
            case RtfVisitorConstant.RtfVertal:
                currentColumns.PageAlignment = PageAlignment.Bottom;
                break;
            case RtfVisitorConstant.RtfUpa3:
                currentColumns.PageAlignment = PageAlignment.Justified;
                break;
        }
    }
    #endregion

    #region Handler
    /// <summary>
    /// Updates one Border from a single keyword and its parameter; ApplyBorders calls it once for
    /// each side whose flag is set.
    /// </summary>
    private void ApplyBorder(Border border, string text, string parameter)
    {
        int key;
        string borderType = text;
        switch (borderType)
        {
            // Width, spacing and colour keywords return early, so they never change BorderType;
            // only the remaining keywords reach GetBorderStyle.
            case RtfVisitorConstant.RtfBrdrw:
                border.LineWidth = TwipsToPoints(parameter);
                return;
            case RtfVisitorConstant.RtfBrdrsp:
                border.Space = this.TwipsToPoints(parameter);
                return;
            case RtfVisitorConstant.RtfBrdrcf:
                key = System.Convert.ToInt32(parameter);
                // The index must be non-negative, below the count and present as a key. Example:
                // with keys 0, 1 and 2, a parameter of 5 skips SetCellInfo, and the colour comes
                // from whatever cell info was already current.
                if (key > -1 && this.cellInfoByIndex.Count > key && this.cellInfoByIndex.ContainsKey(key))
                {
                    SetCellInfo(this.cellInfoByIndex[key]);
                }
                // Runs even when the index check fails, so the colour is always taken from the
                // current cell info.
                border.Color = GetCellInfo().ToColor();
                return;
        }
        // Any keyword not matched above resets the style, and unknown text sets it to
        // BorderStyle.None.
        border.BorderType = GetBorderStyle(text);
    }
    private void ApplyBorders(string text, string parameter)
    {
        // The target is chosen in priority order: applyDefaults sends the keyword to the cell and
        // row formats, otherwise applyOutline sends it to the section's page borders, otherwise it
        // goes to the current paragraph.
        if (this.applyDefaults)
        {
            // Each flag is checked on its own, so one keyword can update several sides at once. In
            // all three branches applyFormatBorders maps to Bottom, applyLeftEdges to Left,
            // hasPendingBorder to Top and applyRightEdges to Right.
            if (this.applyFormatBorders)
            {
                this.ApplyBorder(GetCurrentCellFormat().Borders.Bottom, text, parameter);
            }
            if (this.applyLeftEdges)
            {
                this.ApplyBorder(GetCurrentCellFormat().Borders.Left, text, parameter);
            }
            if (this.hasPendingBorder)
            {
                this.ApplyBorder(GetCurrentCellFormat().Borders.Top, text, parameter);
            }
            if (this.applyRightEdges)
            {
                this.ApplyBorder(GetCurrentCellFormat().Borders.Right, text, parameter);
            }
            // Horizontal, vertical and outer row edges exist only in this branch; the section and
            // paragraph branches ignore these flags.
            if (this.applyHorizontalEdges)
            {
                this.ApplyBorder(GetRowFormat().Borders.Horizontal, text, parameter);
            }
            if (this.applyVerticalEdges)
            {
                this.ApplyBorder(GetRowFormat().Borders.Vertical, text, parameter);
            }
            if (this.applyTopEdges)
            {
                this.ApplyBorder(GetRowFormat().Borders.Top, text, parameter);
            }
            if (this.applyBottomEdges)
            {
                this.ApplyBorder(GetRowFormat().Borders.Bottom, text, parameter);
            }
            if (this.applyLeftBorder)
            {
                this.ApplyBorder(GetRowFormat().Borders.Left, text, parameter);
            }
            if (this.applyRightBorder)
            {
                this.ApplyBorder(GetRowFormat().Borders.Right, text, parameter);
            }
        }
        else if (this.applyOutline)
        {
            // The page has only four sides here, so the row-level flags have no effect in this
            // branch.
            if (this.applyFormatBorders)
            {
                this.ApplyBorder(GetOrCreateSection().PageSetup.Borders.Bottom, text, parameter);
            }
            if (this.applyLeftEdges)
            {
                this.ApplyBorder(GetOrCreateSection().PageSetup.Borders.Left, text, parameter);
            }
            if (this.hasPendingBorder)
            {
                this.ApplyBorder(GetOrCreateSection().PageSetup.Borders.Top, text, parameter);
            }
            if (this.applyRightEdges)
            {
                this.ApplyBorder(GetOrCreateSection().PageSetup.Borders.Right, text, parameter);
            }
        }
        else
        {
            // Fallback used when neither applyDefaults nor applyOutline is set; borders go to the
            // paragraph returned by GetOrCreateParagraph.
            if (this.applyFormatBorders)
            {
                this.ApplyBorder(GetOrCreateParagraph().Format.Borders.Bottom, text, parameter);
            }
            if (this.applyLeftEdges)
            {
                this.ApplyBorder(GetOrCreateParagraph().Format.Borders.Left, text, parameter);
            }
            if (this.hasPendingBorder)
            {
                this.ApplyBorder(GetOrCreateParagraph().Format.Borders.Top, text, parameter);
            }
            if (this.applyRightEdges)
            {
                this.ApplyBorder(GetOrCreateParagraph().Format.Borders.Right, text, parameter);
            }
        }
    }
    #endregion
}
