/*
 * Turns a worksheet table's built-in style into colors and borders on one cell's GridStyleInfo, so
 * a grid showing the sheet can draw table headers, stripes and borders. ApplyTableStyles looks for
 * the first table whose range holds the whole cell range, and only acts when the cell's built-in
 * style is Normal. A cell on the table's first row goes through the header path, and any other
 * cell goes through the body path. Each path reads its colors and border choices from a set of
 * switch lookups keyed by the table's built-in style, then passes them to SetCellBorders. The
 * class keeps no state between calls, and every lookup sets its out values on every path through
 * its switch.
 */
using System.Collections.Generic;
using System.Windows.Media;
using MellaRio.Core;
using MellaRio;
using Spire.Spreadsheet.Grid;

/// <summary>
/// Holds no fields, so one instance can style any number of cells from any sheet. Each call reads
/// only the table, the passed style and the lookup switches, and it writes only into the passed
/// GridStyleInfo.
/// </summary>
class TableStyler
{
    #region Nested Types

    /// <summary>
    /// Names which sides of a cell SetCellBorders gives a pen. The two border lookups return one of
    /// these with a color, and the body path also passes Bottom and Right directly for a table's
    /// last row and last column.
    /// </summary>
    protected enum TableBorderStyle
    {
        /// <summary>
        /// None sets no side and leaves any existing border in place. TopBottom and LeftRight each
        /// set a pair of sides.
        /// </summary>
        None, Top, Bottom, Right, Left, TopBottom,
        /// <summary>
        /// All is applied through the style's All border rather than through four separate side
        /// assignments.
        /// </summary>
        LeftRight, All
    }

    #endregion Nested Types

    #region Methods

    #region Public

    /// <summary>
    /// Returns true once a table that holds the cell has styled it, and false otherwise. False
    /// comes back when the sheet has no tables, when no table holds the whole range, or when the
    /// cell's built-in style is not Normal. The range decides which table applies and whether the
    /// header or body path runs, but only the passed GridStyleInfo is changed.
    /// </summary>
    public bool ApplyTableStyles(IXLSRange cell, GridStyleInfo gridbaseStyleInfo, IWorksheet sheet)
    {
        // When there are no list objects, the loop is skipped and the method returns false without
        // touching the style.
        if (sheet.ListObjects.Count > 0)
        {
            // The using block disposes the enumerator on every exit, including the early return
            // from inside the loop once a table has matched.
            using (IEnumerator<IListObject> enumerator = sheet.ListObjects.GetEnumerator())
            {

                while (enumerator.MoveNext())
                {
                    IListObject curTable = enumerator.Current;
                    // Location gives the table's bounds, with the first row holding the header.
                    // The body path later measures row and column offsets from this same location.
                    IXLSRange tableRange = curTable.Location;

                    // The built-in style is read before the containment test but is only used once
                    // a table has been chosen.
                    TableBuiltInStyles tableStyle = curTable.BuiltInTableStyle;

                    // The table must hold the cell range on all four sides, or the next table is
                    // tried. For example, a table spanning columns 2 to 5 and rows 2 to 10 skips a
                    // cell at row 1, because Row 2 > 1. It also skips a range covering columns 4
                    // to 6, because LastColumn 5 < 6.
                    if (tableRange.Column > cell.Column
                        || tableRange.LastColumn < cell.LastColumn
                        || tableRange.Row > cell.Row
                        || tableRange.LastRow < cell.LastRow)
                        continue;
                    // The flag is set only for cells whose built-in style is Normal. This test
                    // does not depend on the table, so once it fails here it fails for every later
                    // table as well, and the method ends up returning false.
                    bool h = false;
                    if (cell.BuiltInStyle == BuiltInStyles.Normal)
                        h = true;
                    if (!h)
                        continue;
                    // The header path runs when the cell's first row equals the table's first row.
                    // For a table starting at row 3, a cell at row 3 gets header colors and
                    // borders, and a cell at row 4 gets body stripes and borders.
                    if (tableRange.Row == cell.Row)
                        ApplyTableRegionStyle(curTable, gridbaseStyleInfo, tableStyle);
                    else
                        ApplyTableCellStyle(curTable, gridbaseStyleInfo, tableStyle);

                    // Only the first table in enumeration order that holds the cell styles it. Any
                    // later table that overlaps the same cell is never consulted.
                    return true;
                }
            }
        }
        // This is reached when no table matched or when the cell's built-in style was not Normal.
        // In either case the style is left as it was.
        return false;
    }

    #endregion Public

    #region Protected

    /// <summary>
    /// Sets Table body style
    /// </summary>
    protected void ApplyTableCellStyle(IListObject table, GridStyleInfo style, TableBuiltInStyles tableStyle)
    {
        // Offsets are measured from the table's top-left cell using the style's own row and column
        // indices, so the header row has row offset 0 and the first data row has offset 1. For
        // example, for a table at row 5, style row 6 gives rowIndex 1 and style row 7 gives
        // rowIndex 2.
        int rowIndex = style.RowIndex - table.Location.Row;
        int colIndex = style.ColumnIndex - table.Location.Column;
        // Both colors and the flag are overwritten by GetStripeColors, which sets all three out
        // values for every style value. The flag later decides whether the first and last columns
        // get a solid fill.
        bool stripedStyle = false;
        Color foreColor, backColor;
        // foreColor is the stripe color and backColor is the alternate fill. For every Light
        // style, for Medium1 to 7 and 15 to 21, and for the default case, backColor is
        // Transparent, so alternate cells show no fill.
        GetStripeColors(tableStyle, out foreColor, out backColor, out stripedStyle);

        #region Stripes
        // When both stripe kinds are on, rows win. An odd row offset always gets foreColor, and on
        // even rows the column decides. For example, rowIndex 2 with colIndex 1 gives backColor,
        // rowIndex 2 with colIndex 2 gives foreColor, and rowIndex 1 gives foreColor in any
        // column.
        if (table.ShowTableStyleRowStripes && table.ShowTableStyleColumnStripes)
        {
            // Because the header sits at offset 0, the first data row has an odd offset and takes
            // the stripe color whenever row stripes are on.
            if (rowIndex % 2 != 0)
                style.Background = new SolidColorBrush(foreColor);
            else if (colIndex % 2 != 0)
                style.Background = new SolidColorBrush(backColor);
            else
                style.Background = new SolidColorBrush(foreColor);
        }
        else if (table.ShowTableStyleColumnStripes)
        {
            // With column stripes only, the table's first column has offset 0, which is even, so
            // it takes foreColor. The second column takes backColor, and the pattern alternates
            // from there.
            if (colIndex % 2 != 0)
                style.Background = new SolidColorBrush(backColor);
            else
                style.Background = new SolidColorBrush(foreColor);
        }
        else if (table.ShowTableStyleRowStripes)
        {
            // With row stripes only, offset 1 (the first data row) takes foreColor, offset 2 takes
            // backColor, and so on.
            if (rowIndex % 2 != 0)
                style.Background = new SolidColorBrush(foreColor);
            else
                style.Background = new SolidColorBrush(backColor);
        }
        else
        {
            // With no stripes shown, every body cell gets backColor. That means a Transparent
            // brush for all styles whose backColor is Transparent, and a solid fill for Medium8 to
            // 14, Medium22 to 28 and every Dark style.
            style.Background = new SolidColorBrush(backColor);
        }
        #endregion Stripes

        #region FirstColumnStyle
        // A solid first-column fill replaces the stripe color only when the style is flagged as
        // striped, which is Medium8 to 21 and Dark1 to 7. For example, Medium9 with
        // DisplayFirstColumn set gives that column the color (79,129,189). For Medium22 the flag
        // is false, so DisplayFirstColumn changes nothing.
        if (stripedStyle && table.DisplayFirstColumn && style.ColumnIndex == table.Location.Column)
        {
            style.Background = new SolidColorBrush(GetBackgroundColor(tableStyle));
        }
        #endregion FirstColumnStyle

        #region LastColumnStyle
        // This works like the first-column rule and uses the same GetBackgroundColor value. In a
        // one-column table both tests can pass, and the second assignment gives the same color as
        // the first.
        if (stripedStyle && table.DisplayLastColumn && style.ColumnIndex == table.Location.LastColumn)
        {
            style.Background = new SolidColorBrush(GetBackgroundColor(tableStyle));
        }
        #endregion LastColumnStyle

        // Body text color is set after all background choices and does not depend on stripes or
        // column position. It is white only for Dark1 to 7, matching their darker stripe fills.
        style.Foreground = new SolidColorBrush(GetFontColor(tableStyle));
        TableBorderStyle borderStyle;
        Color borderColor;
        // Body borders come from GetBorderInfo, not from GetTotalBorderInfo, which the header path
        // uses. The color found here is also reused for the last-row and last-column edges below.
        GetBorderInfo(tableStyle, out borderStyle, out borderColor);
        // All four sides are cleared first because SetCellBorders only assigns sides and never
        // removes them. Without this, sides already on the style would stay wherever the body
        // border style does not set them, for example every side under None.
        style.Borders.Top = null;
        style.Borders.Bottom = null;
        style.Borders.Left = null;
        style.Borders.Right = null;
        // This applies the style-wide body border. The edge rules below can only add sides on top
        // of it.
        SetCellBorders(style, borderStyle, borderColor);

        #region LastRowStyle
        // The last row adds a bottom pen on top of the body border, in the same color. With Light8
        // the TopBottom border already sets Bottom, so nothing visible changes. With Light1 the
        // border is None and the color is Transparent, so the added bottom pen is transparent.
        if (style.RowIndex == table.Location.LastRow)
        {
            SetCellBorders(style, TableBorderStyle.Bottom, borderColor);
        }
        #endregion LastRowStyle

        // The last column likewise adds a right pen in the body border color. A cell in the
        // bottom-right corner gets both the bottom and the right additions.
        if (style.ColumnIndex == table.Location.LastColumn)
        {
            SetCellBorders(style, TableBorderStyle.Right, borderColor);
        }
    }

    /// <summary>
    /// Sets Table header style
    /// </summary>
    protected void ApplyTableRegionStyle(IListObject table, GridStyleInfo style, TableBuiltInStyles tableStyle)
    {
        // Header fill comes from the same lookup that colors the first and last body columns. For
        // example, Medium2 gives (79,129,189). Light1 to 7 give Transparent, so their header shows
        // no fill.
        style.Background = new SolidColorBrush(GetBackgroundColor(tableStyle));
        // Header text uses its own lookup, which for most styles contrasts with the header fill.
        // For example, it is white on the Medium1 to 21 fills and black on the Medium22 to 28
        // tints.
        style.Foreground = new SolidColorBrush(GetHighlightColor(tableStyle));
        TableBorderStyle borderStyle;
        Color borderColor;
        // Header borders come from GetTotalBorderInfo, which is often heavier than the body
        // border. For example, Light1 has no body border but gets a black TopBottom border on the
        // header, and Dark1 to 7 get a white Bottom border on the header but no body border.
        GetTotalBorderInfo(tableStyle, out borderStyle, out borderColor);
        // Unlike the body path, existing borders are not cleared here. Sides that borderStyle does
        // not name keep whatever pens the style already had, and None leaves all four as they
        // were.
        SetCellBorders(style, borderStyle, borderColor);
    }

    /// <summary>
    /// Gives each named side its own 0.5-thick Pen with a new solid brush in borderColor. It only
    /// adds pens and never clears a side, so callers that need a clean slate must null the borders
    /// first, as the body path does.
    /// </summary>
    protected void SetCellBorders(GridStyleInfo style, TableBorderStyle borderStyle, Color borderColor)
    {
        switch (borderStyle)
        {
            // None does nothing. A Transparent color from the lookups paired with None therefore
            // has no effect here.
            case TableBorderStyle.None:
                break;
            case TableBorderStyle.Top:
                style.Borders.Top = new Pen(new SolidColorBrush(borderColor), 0.5);
                break;
            case TableBorderStyle.Bottom:
                style.Borders.Bottom = new Pen(new SolidColorBrush(borderColor), 0.5);
                break;
            case TableBorderStyle.Left:
                style.Borders.Left = new Pen(new SolidColorBrush(borderColor), 0.5);
                break;
            case TableBorderStyle.Right:
                style.Borders.Right = new Pen(new SolidColorBrush(borderColor), 0.5);
                break;
            // Top and bottom each get a separate Pen and brush instance rather than one shared
            // pen.
            case TableBorderStyle.TopBottom:
                style.Borders.Top = new Pen(new SolidColorBrush(borderColor), 0.5);
                style.Borders.Bottom = new Pen(new SolidColorBrush(borderColor), 0.5);
                break;
            case TableBorderStyle.LeftRight:
                style.Borders.Left = new Pen(new SolidColorBrush(borderColor), 0.5);
                style.Borders.Right = new Pen(new SolidColorBrush(borderColor), 0.5);
                break;
            // Uses the style's All border in one assignment instead of setting Top, Bottom, Left
            // and Right one by one.
            case TableBorderStyle.All:
                style.Borders.All = new Pen(new SolidColorBrush(borderColor), 0.5);
                break;
            // Any value outside the named members falls here and leaves the style unchanged.
            default:
                break;
        }
    }

    /// <summary>
    /// Supplies the body border for a built-in style as a side selection plus a color. Both out
    /// values are set on every branch, including the default branch for styles not listed. Light
    /// styles step from no border, to TopBottom, to All. Medium styles mix TopBottom, All and None
    /// in blocks of seven, and every Dark style has no body border.
    /// </summary>
    protected void GetBorderInfo(TableBuiltInStyles tableStyle, out TableBorderStyle borderStyle, out Color borderColor)
    {
        switch (tableStyle)
        {
            #region Light
            // Light1 to 7 draw no body border, and their Transparent color also reaches the
            // last-row and last-column pens in ApplyTableCellStyle.
            case TableBuiltInStyles.TableStyleLight1:
            case TableBuiltInStyles.TableStyleLight2:
            case TableBuiltInStyles.TableStyleLight3:
            case TableBuiltInStyles.TableStyleLight4:
            case TableBuiltInStyles.TableStyleLight5:
            case TableBuiltInStyles.TableStyleLight6:
            case TableBuiltInStyles.TableStyleLight7:
                borderStyle = TableBorderStyle.None;
                borderColor = Colors.Transparent;
                break;
            // Light8 to 14 draw TopBottom borders. Each style has its own color, running black,
            // then (79,129,189), (192,80,77), (155,187,89), (128,100,162), (75,172,198) and
            // (247,150,70).
            case TableBuiltInStyles.TableStyleLight8:
                borderStyle = TableBorderStyle.TopBottom;
                borderColor = Colors.Black;
                break;
            case TableBuiltInStyles.TableStyleLight9:
                borderStyle = TableBorderStyle.TopBottom;
                borderColor = Color.FromArgb(255, 79, 129, 189);
                break;
            case TableBuiltInStyles.TableStyleLight10:
                borderStyle = TableBorderStyle.TopBottom;
                borderColor = Color.FromArgb(255, 192, 80, 77);
                break;
            case TableBuiltInStyles.TableStyleLight11:
                borderStyle = TableBorderStyle.TopBottom;
                borderColor = Color.FromArgb(255, 155, 187, 89);
                break;
            case TableBuiltInStyles.TableStyleLight12:
                borderStyle = TableBorderStyle.TopBottom;
                borderColor = Color.FromArgb(255, 128, 100, 162);
                break;
            case TableBuiltInStyles.TableStyleLight13:
                borderStyle = TableBorderStyle.TopBottom;
                borderColor = Color.FromArgb(255, 75, 172, 198);
                break;
            case TableBuiltInStyles.TableStyleLight14:
                borderStyle = TableBorderStyle.TopBottom;
                borderColor = Color.FromArgb(255, 247, 150, 70);
                break;
            // Light15 to 21 switch to borders on every side, using the same color sequence as
            // Light8 to 14.
            case TableBuiltInStyles.TableStyleLight15:
                borderStyle = TableBorderStyle.All;
                borderColor = Color.FromArgb(255, 0, 0, 0);
                break;
            case TableBuiltInStyles.TableStyleLight16:
                borderStyle = TableBorderStyle.All;
                borderColor = Color.FromArgb(255, 79, 129, 189);
                break;
            case TableBuiltInStyles.TableStyleLight17:
                borderStyle = TableBorderStyle.All;
                borderColor = Color.FromArgb(255, 192, 80, 77);
                break;
            case TableBuiltInStyles.TableStyleLight18:
                borderStyle = TableBorderStyle.All;
                borderColor = Color.FromArgb(255, 155, 187, 89);
                break;
            case TableBuiltInStyles.TableStyleLight19:
                borderStyle = TableBorderStyle.All;
                borderColor = Color.FromArgb(255, 128, 100, 162);
                break;
            case TableBuiltInStyles.TableStyleLight20:
                borderStyle = TableBorderStyle.All;
                borderColor = Color.FromArgb(255, 75, 172, 198);
                break;
            case TableBuiltInStyles.TableStyleLight21:
                borderStyle = TableBorderStyle.All;
                borderColor = Color.FromArgb(255, 247, 150, 70);
                break;
            #endregion Light

            #region Medium
            // Medium1 to 7 use TopBottom borders in lighter versions of that sequence, starting at
            // black and then (149,179,215).
            case TableBuiltInStyles.TableStyleMedium1:
                borderStyle = TableBorderStyle.TopBottom;
                borderColor = Color.FromArgb(255, 0, 0, 0);
                break;
            case TableBuiltInStyles.TableStyleMedium2:
                borderStyle = TableBorderStyle.TopBottom;
                borderColor = Color.FromArgb(255, 149, 179, 215);
                break;
            case TableBuiltInStyles.TableStyleMedium3:
                borderStyle = TableBorderStyle.TopBottom;
                borderColor = Color.FromArgb(255, 218, 150, 148);
                break;
            case TableBuiltInStyles.TableStyleMedium4:
                borderStyle = TableBorderStyle.TopBottom;
                borderColor = Color.FromArgb(255, 196, 215, 155);
                break;
            case TableBuiltInStyles.TableStyleMedium5:
                borderStyle = TableBorderStyle.TopBottom;
                borderColor = Color.FromArgb(255, 177, 160, 199);
                break;
            case TableBuiltInStyles.TableStyleMedium6:
                borderStyle = TableBorderStyle.TopBottom;
                borderColor = Color.FromArgb(255, 146, 205, 220);
                break;
            case TableBuiltInStyles.TableStyleMedium7:
                borderStyle = TableBorderStyle.TopBottom;
                borderColor = Color.FromArgb(255, 250, 191, 143);
                break;
            // Medium8 to 14 all share a white border on every side. This is the same for each of
            // the seven, unlike the per-style colors around them.
            case TableBuiltInStyles.TableStyleMedium8:
            case TableBuiltInStyles.TableStyleMedium9:
            case TableBuiltInStyles.TableStyleMedium10:
            case TableBuiltInStyles.TableStyleMedium11:
            case TableBuiltInStyles.TableStyleMedium12:
            case TableBuiltInStyles.TableStyleMedium13:
            case TableBuiltInStyles.TableStyleMedium14:
                borderStyle = TableBorderStyle.All;
                borderColor = Colors.White;
                break;
            // Medium15 is the only style in its block with a border, a black one on every side.
            case TableBuiltInStyles.TableStyleMedium15:
                borderStyle = TableBorderStyle.All;
                borderColor = Colors.Black;
                break;
            // Medium16 to 21 draw no body border, so their cells show only fills plus the last-row
            // and last-column edges, which use a Transparent pen here.
            case TableBuiltInStyles.TableStyleMedium16:
            case TableBuiltInStyles.TableStyleMedium17:
            case TableBuiltInStyles.TableStyleMedium18:
            case TableBuiltInStyles.TableStyleMedium19:
            case TableBuiltInStyles.TableStyleMedium20:
            case TableBuiltInStyles.TableStyleMedium21:
                borderStyle = TableBorderStyle.None;
                borderColor = Colors.Transparent;
                break;
            // Medium22 to 28 use borders on every side, in the same color order as Medium1 to 7.
            case TableBuiltInStyles.TableStyleMedium22:
                borderStyle = TableBorderStyle.All;
                borderColor = Color.FromArgb(255, 0, 0, 0);
                break;
            case TableBuiltInStyles.TableStyleMedium23:
                borderStyle = TableBorderStyle.All;
                borderColor = Color.FromArgb(255, 149, 179, 215);
                break;
            case TableBuiltInStyles.TableStyleMedium24:
                borderStyle = TableBorderStyle.All;
                borderColor = Color.FromArgb(255, 218, 150, 148);
                break;
            case TableBuiltInStyles.TableStyleMedium25:
                borderStyle = TableBorderStyle.All;
                borderColor = Color.FromArgb(255, 196, 215, 155);
                break;
            case TableBuiltInStyles.TableStyleMedium26:
                borderStyle = TableBorderStyle.All;
                borderColor = Color.FromArgb(255, 177, 160, 199);
                break;
            case TableBuiltInStyles.TableStyleMedium27:
                borderStyle = TableBorderStyle.All;
                borderColor = Color.FromArgb(255, 146, 205, 220);
                break;
            case TableBuiltInStyles.TableStyleMedium28:
                borderStyle = TableBorderStyle.All;
                borderColor = Color.FromArgb(255, 250, 191, 143);
                break;
            #endregion Medium

            #region Dark
            // Every Dark style draws no body border and relies on fills alone.
            case TableBuiltInStyles.TableStyleDark1:
            case TableBuiltInStyles.TableStyleDark2:
            case TableBuiltInStyles.TableStyleDark3:
            case TableBuiltInStyles.TableStyleDark4:
            case TableBuiltInStyles.TableStyleDark5:
            case TableBuiltInStyles.TableStyleDark6:
            case TableBuiltInStyles.TableStyleDark7:
            case TableBuiltInStyles.TableStyleDark8:
            case TableBuiltInStyles.TableStyleDark9:
            case TableBuiltInStyles.TableStyleDark10:
            case TableBuiltInStyles.TableStyleDark11:
                borderStyle = TableBorderStyle.None;
                borderColor = Colors.Transparent;
                break;
            #endregion Dark

            // Any built-in style not listed, such as None or a value this switch lacks, gets
            // borders on every side in (149,179,215), the same as Medium23.
            default:
                borderStyle = TableBorderStyle.All;
                borderColor = Color.FromArgb(255, 149, 179, 215);
                break;
        }
    }

    /// <summary>
    /// Supplies the header-row border, set on every branch like GetBorderInfo. It is only used by
    /// ApplyTableRegionStyle, so changing it never affects body cells.
    /// </summary>
    protected void GetTotalBorderInfo(TableBuiltInStyles tableStyle, out TableBorderStyle borderStyle, out Color borderColor)
    {
        switch (tableStyle)
        {
            #region Light
            // Light1 to 7 give the header a TopBottom border even though their body has none. The
            // colors follow the same sequence GetBorderInfo uses for Light8 to 14.
            case TableBuiltInStyles.TableStyleLight1:
                borderStyle = TableBorderStyle.TopBottom;
                borderColor = Colors.Black;
                break;
            case TableBuiltInStyles.TableStyleLight2:
                borderStyle = TableBorderStyle.TopBottom;
                borderColor = Color.FromArgb(255, 79, 129, 189);
                break;
            case TableBuiltInStyles.TableStyleLight3:
                borderStyle = TableBorderStyle.TopBottom;
                borderColor = Color.FromArgb(255, 192, 80, 77);
                break;
            case TableBuiltInStyles.TableStyleLight4:
                borderStyle = TableBorderStyle.TopBottom;
                borderColor = Color.FromArgb(255, 155, 187, 89);
                break;
            case TableBuiltInStyles.TableStyleLight5:
                borderStyle = TableBorderStyle.TopBottom;
                borderColor = Color.FromArgb(255, 128, 100, 162);
                break;
            case TableBuiltInStyles.TableStyleLight6:
                borderStyle = TableBorderStyle.TopBottom;
                borderColor = Color.FromArgb(255, 75, 172, 198);
                break;
            case TableBuiltInStyles.TableStyleLight7:
                borderStyle = TableBorderStyle.TopBottom;
                borderColor = Color.FromArgb(255, 247, 150, 70);
                break;
            // From Light8 through Light21, the header has borders on every side in the per-style
            // color sequence.
            case TableBuiltInStyles.TableStyleLight8:
                borderStyle = TableBorderStyle.All;
                borderColor = Color.FromArgb(255, 0, 0, 0);
                break;
            case TableBuiltInStyles.TableStyleLight9:
                borderStyle = TableBorderStyle.All;
                borderColor = Color.FromArgb(255, 79, 129, 189);
                break;
            case TableBuiltInStyles.TableStyleLight10:
                borderStyle = TableBorderStyle.All;
                borderColor = Color.FromArgb(255, 192, 80, 77);
                break;
            case TableBuiltInStyles.TableStyleLight11:
                borderStyle = TableBorderStyle.All;
                borderColor = Color.FromArgb(255, 155, 187, 89);
                break;
            case TableBuiltInStyles.TableStyleLight12:
                borderStyle = TableBorderStyle.All;
                borderColor = Color.FromArgb(255, 128, 100, 162);
                break;
            case TableBuiltInStyles.TableStyleLight13:
                borderStyle = TableBorderStyle.All;
                borderColor = Color.FromArgb(255, 75, 172, 198);
                break;
            case TableBuiltInStyles.TableStyleLight14:
                borderStyle = TableBorderStyle.All;
                borderColor = Color.FromArgb(255, 247, 150, 70);
                break;
            case TableBuiltInStyles.TableStyleLight15:
                borderStyle = TableBorderStyle.All;
                borderColor = Color.FromArgb(255, 0, 0, 0);
                break;
            case TableBuiltInStyles.TableStyleLight16:
                borderStyle = TableBorderStyle.All;
                borderColor = Color.FromArgb(255, 79, 129, 189);
                break;
            case TableBuiltInStyles.TableStyleLight17:
                borderStyle = TableBorderStyle.All;
                borderColor = Color.FromArgb(255, 192, 80, 77);
                break;
            case TableBuiltInStyles.TableStyleLight18:
                borderStyle = TableBorderStyle.All;
                borderColor = Color.FromArgb(255, 155, 187, 89);
                break;
            case TableBuiltInStyles.TableStyleLight19:
                borderStyle = TableBorderStyle.All;
                borderColor = Color.FromArgb(255, 128, 100, 162);
                break;
            case TableBuiltInStyles.TableStyleLight20:
                borderStyle = TableBorderStyle.All;
                borderColor = Color.FromArgb(255, 75, 172, 198);
                break;
            case TableBuiltInStyles.TableStyleLight21:
                borderStyle = TableBorderStyle.All;
                borderColor = Color.FromArgb(255, 247, 150, 70);
                break;
            #endregion Light

            #region Medium
            // Medium1 to 7 headers have borders on every side, where their body cells only get top
            // and bottom.
            case TableBuiltInStyles.TableStyleMedium1:
                borderStyle = TableBorderStyle.All;
                borderColor = Color.FromArgb(255, 0, 0, 0);
                break;
            case TableBuiltInStyles.TableStyleMedium2:
                borderStyle = TableBorderStyle.All;
                borderColor = Color.FromArgb(255, 149, 179, 215);
                break;
            case TableBuiltInStyles.TableStyleMedium3:
                borderStyle = TableBorderStyle.All;
                borderColor = Color.FromArgb(255, 218, 150, 148);
                break;
            case TableBuiltInStyles.TableStyleMedium4:
                borderStyle = TableBorderStyle.All;
                borderColor = Color.FromArgb(255, 196, 215, 155);
                break;
            case TableBuiltInStyles.TableStyleMedium5:
                borderStyle = TableBorderStyle.All;
                borderColor = Color.FromArgb(255, 177, 160, 199);
                break;
            case TableBuiltInStyles.TableStyleMedium6:
                borderStyle = TableBorderStyle.All;
                borderColor = Color.FromArgb(255, 146, 205, 220);
                break;
            case TableBuiltInStyles.TableStyleMedium7:
                borderStyle = TableBorderStyle.All;
                borderColor = Color.FromArgb(255, 250, 191, 143);
                break;
            // Medium8 to 14 headers have white borders on every side, given as an explicit white
            // ARGB rather than the named color, matching their body border.
            case TableBuiltInStyles.TableStyleMedium8:
            case TableBuiltInStyles.TableStyleMedium9:
            case TableBuiltInStyles.TableStyleMedium10:
            case TableBuiltInStyles.TableStyleMedium11:
            case TableBuiltInStyles.TableStyleMedium12:
            case TableBuiltInStyles.TableStyleMedium13:
            case TableBuiltInStyles.TableStyleMedium14:
                borderStyle = TableBorderStyle.All;
                borderColor = Color.FromArgb(255, 255, 255, 255);
                break;
            case TableBuiltInStyles.TableStyleMedium15:
                borderStyle = TableBorderStyle.All;
                borderColor = Color.FromArgb(255, 0, 0, 0);
                break;
            // Medium16 to 21 headers get a black TopBottom border even though their body cells
            // have none.
            case TableBuiltInStyles.TableStyleMedium16:
            case TableBuiltInStyles.TableStyleMedium17:
            case TableBuiltInStyles.TableStyleMedium18:
            case TableBuiltInStyles.TableStyleMedium19:
            case TableBuiltInStyles.TableStyleMedium20:
            case TableBuiltInStyles.TableStyleMedium21:
                borderStyle = TableBorderStyle.TopBottom;
                borderColor = Color.FromArgb(255, 0, 0, 0);
                break;
            case TableBuiltInStyles.TableStyleMedium22:
                borderStyle = TableBorderStyle.All;
                borderColor = Color.FromArgb(255, 0, 0, 0);
                break;
            case TableBuiltInStyles.TableStyleMedium23:
                borderStyle = TableBorderStyle.All;
                borderColor = Color.FromArgb(255, 149, 179, 215);
                break;
            case TableBuiltInStyles.TableStyleMedium24:
                borderStyle = TableBorderStyle.All;
                borderColor = Color.FromArgb(255, 218, 150, 148);
                break;
            case TableBuiltInStyles.TableStyleMedium25:
                borderStyle = TableBorderStyle.All;
                borderColor = Color.FromArgb(255, 196, 215, 155);
                break;
            case TableBuiltInStyles.TableStyleMedium26:
                borderStyle = TableBorderStyle.All;
                borderColor = Color.FromArgb(255, 177, 160, 199);
                break;
            case TableBuiltInStyles.TableStyleMedium27:
                borderStyle = TableBorderStyle.All;
                borderColor = Color.FromArgb(255, 146, 205, 220);
                break;
            case TableBuiltInStyles.TableStyleMedium28:
                borderStyle = TableBorderStyle.All;
                borderColor = Color.FromArgb(255, 250, 191, 143);
                break;
            #endregion Medium

            #region Dark
            // Dark1 to 7 headers get only a white bottom border, which separates the header from
            // the first data row.
            case TableBuiltInStyles.TableStyleDark1:
            case TableBuiltInStyles.TableStyleDark2:
            case TableBuiltInStyles.TableStyleDark3:
            case TableBuiltInStyles.TableStyleDark4:
            case TableBuiltInStyles.TableStyleDark5:
            case TableBuiltInStyles.TableStyleDark6:
            case TableBuiltInStyles.TableStyleDark7:
                borderStyle = TableBorderStyle.Bottom;
                borderColor = Color.FromArgb(255, 255, 255, 255);
                break;
            // Dark8 to 11 headers draw no border at all.
            case TableBuiltInStyles.TableStyleDark8:
            case TableBuiltInStyles.TableStyleDark9:
            case TableBuiltInStyles.TableStyleDark10:
            case TableBuiltInStyles.TableStyleDark11:
                borderStyle = TableBorderStyle.None;
                borderColor = Colors.Transparent;
                break;
            #endregion Dark

            // The fallback matches GetBorderInfo's default, so an unlisted style has the same
            // border on its header and its body.
            default:
                borderStyle = TableBorderStyle.All;
                borderColor = Color.FromArgb(255, 149, 179, 215);
                break;
        }
    }

    /// <summary>
    /// Supplies the two body fills used by ApplyTableCellStyle and whether the style counts as
    /// striped. foreColor is the stripe fill, backColor is the alternate fill, and the flag enables
    /// solid first and last column fills. All three out values are set on every branch.
    /// </summary>
    protected void GetStripeColors(TableBuiltInStyles tableStyle, out Color foreColor, out Color backColor, out bool isStripedStyle)
    {
        switch (tableStyle)
        {
            #region Light
            // Light1 to 7 use a pale per-style tint for stripes over a Transparent alternate. The
            // flag is false, so the first and last columns keep their stripe colors.
            case TableBuiltInStyles.TableStyleLight1:
                foreColor = Color.FromArgb(255, 217, 217, 217);
                backColor = Colors.Transparent;
                isStripedStyle = false;
                break;
            case TableBuiltInStyles.TableStyleLight2:
                foreColor = Color.FromArgb(255, 220, 230, 241);
                backColor = Colors.Transparent;
                isStripedStyle = false;
                break;
            case TableBuiltInStyles.TableStyleLight3:
                foreColor = Color.FromArgb(255, 242, 220, 219);
                backColor = Colors.Transparent;
                isStripedStyle = false;
                break;
            case TableBuiltInStyles.TableStyleLight4:
                foreColor = Color.FromArgb(255, 235, 241, 222);
                backColor = Colors.Transparent;
                isStripedStyle = false;
                break;
            case TableBuiltInStyles.TableStyleLight5:
                foreColor = Color.FromArgb(255, 228, 223, 236);
                backColor = Colors.Transparent;
                isStripedStyle = false;
                break;
            case TableBuiltInStyles.TableStyleLight6:
                foreColor = Color.FromArgb(255, 218, 238, 243);
                backColor = Colors.Transparent;
                isStripedStyle = false;
                break;
            case TableBuiltInStyles.TableStyleLight7:
                foreColor = Color.FromArgb(255, 253, 233, 217);
                backColor = Colors.Transparent;
                isStripedStyle = false;
                break;
            // Light8 to 14 have both fills Transparent, so every body cell gets a Transparent
            // brush whatever the stripe settings are.
            case TableBuiltInStyles.TableStyleLight8:
            case TableBuiltInStyles.TableStyleLight9:
            case TableBuiltInStyles.TableStyleLight10:
            case TableBuiltInStyles.TableStyleLight11:
            case TableBuiltInStyles.TableStyleLight12:
            case TableBuiltInStyles.TableStyleLight13:
            case TableBuiltInStyles.TableStyleLight14:
                foreColor = Colors.Transparent;
                backColor = Colors.Transparent;
                isStripedStyle = false;
                break;
            // Light15 to 21 repeat the tints of Light1 to 7, so their bodies look the same and
            // they differ only in borders and header colors.
            case TableBuiltInStyles.TableStyleLight15:
                foreColor = Color.FromArgb(255, 217, 217, 217);
                backColor = Colors.Transparent;
                isStripedStyle = false;
                break;
            case TableBuiltInStyles.TableStyleLight16:
                foreColor = Color.FromArgb(255, 220, 230, 241);
                backColor = Colors.Transparent;
                isStripedStyle = false;
                break;
            case TableBuiltInStyles.TableStyleLight17:
                foreColor = Color.FromArgb(255, 242, 220, 219);
                backColor = Colors.Transparent;
                isStripedStyle = false;
                break;
            case TableBuiltInStyles.TableStyleLight18:
                foreColor = Color.FromArgb(255, 235, 241, 222);
                backColor = Colors.Transparent;
                isStripedStyle = false;
                break;
            case TableBuiltInStyles.TableStyleLight19:
                foreColor = Color.FromArgb(255, 228, 223, 236);
                backColor = Colors.Transparent;
                isStripedStyle = false;
                break;
            case TableBuiltInStyles.TableStyleLight20:
                foreColor = Color.FromArgb(255, 218, 238, 243);
                backColor = Colors.Transparent;
                isStripedStyle = false;
                break;
            case TableBuiltInStyles.TableStyleLight21:
                foreColor = Color.FromArgb(255, 253, 233, 217);
                backColor = Colors.Transparent;
                isStripedStyle = false;
                break;
            #endregion Light

            #region Medium
            // Medium1 to 7 use the same tints as Light1 to 7 over a Transparent alternate.
            case TableBuiltInStyles.TableStyleMedium1:
                foreColor = Color.FromArgb(255, 217, 217, 217);
                backColor = Colors.Transparent;
                isStripedStyle = false;
                break;
            case TableBuiltInStyles.TableStyleMedium2:
                foreColor = Color.FromArgb(255, 220, 230, 241);
                backColor = Colors.Transparent;
                isStripedStyle = false;
                break;
            case TableBuiltInStyles.TableStyleMedium3:
                foreColor = Color.FromArgb(255, 242, 220, 219);
                backColor = Colors.Transparent;
                isStripedStyle = false;
                break;
            case TableBuiltInStyles.TableStyleMedium4:
                foreColor = Color.FromArgb(255, 235, 241, 222);
                backColor = Colors.Transparent;
                isStripedStyle = false;
                break;
            case TableBuiltInStyles.TableStyleMedium5:
                foreColor = Color.FromArgb(255, 228, 223, 236);
                backColor = Colors.Transparent;
                isStripedStyle = false;
                break;
            case TableBuiltInStyles.TableStyleMedium6:
                foreColor = Color.FromArgb(255, 218, 238, 243);
                backColor = Colors.Transparent;
                isStripedStyle = false;
                break;
            case TableBuiltInStyles.TableStyleMedium7:
                foreColor = Color.FromArgb(255, 253, 233, 217);
                backColor = Colors.Transparent;
                isStripedStyle = false;
                break;
            // Medium8 to 14 pair a deeper stripe tint with a lighter alternate and are flagged as
            // striped. For example, Medium9 gives stripes (184,204,228) and alternate
            // (220,230,241), with first and last columns filled (79,129,189) when shown.
            case TableBuiltInStyles.TableStyleMedium8:
                foreColor = Color.FromArgb(255, 166, 166, 166);
                backColor = Color.FromArgb(255, 217, 217, 217);
                isStripedStyle = true;
                break;
            case TableBuiltInStyles.TableStyleMedium9:
                foreColor = Color.FromArgb(255, 184, 204, 228);
                backColor = Color.FromArgb(255, 220, 230, 241);
                isStripedStyle = true;
                break;
            case TableBuiltInStyles.TableStyleMedium10:
                foreColor = Color.FromArgb(255, 230, 184, 183);
                backColor = Color.FromArgb(255, 242, 220, 219);
                isStripedStyle = true;
                break;
            case TableBuiltInStyles.TableStyleMedium11:
                foreColor = Color.FromArgb(255, 216, 228, 188);
                backColor = Color.FromArgb(255, 235, 241, 222);
                isStripedStyle = true;
                break;
            case TableBuiltInStyles.TableStyleMedium12:
                foreColor = Color.FromArgb(255, 204, 192, 218);
                backColor = Color.FromArgb(255, 228, 223, 236);
                isStripedStyle = true;
                break;
            case TableBuiltInStyles.TableStyleMedium13:
                foreColor = Color.FromArgb(255, 183, 222, 232);
                backColor = Color.FromArgb(255, 218, 238, 243);
                isStripedStyle = true;
                break;
            case TableBuiltInStyles.TableStyleMedium14:
                foreColor = Color.FromArgb(255, 252, 213, 180);
                backColor = Color.FromArgb(255, 253, 233, 217);
                isStripedStyle = true;
                break;
            // Medium15 to 21 share one grey stripe (217,217,217) over Transparent and are flagged
            // as striped, so their first and last columns take the per-style header color from
            // GetBackgroundColor.
            case TableBuiltInStyles.TableStyleMedium15:
            case TableBuiltInStyles.TableStyleMedium16:
            case TableBuiltInStyles.TableStyleMedium17:
            case TableBuiltInStyles.TableStyleMedium18:
            case TableBuiltInStyles.TableStyleMedium19:
            case TableBuiltInStyles.TableStyleMedium20:
            case TableBuiltInStyles.TableStyleMedium21:
                foreColor = Color.FromArgb(255, 217, 217, 217);
                backColor = Colors.Transparent;
                isStripedStyle = true;
                break;
            // Medium22 to 28 use the same fill pairs as Medium8 to 14 but are not flagged as
            // striped, so the first and last columns keep their stripe fills.
            case TableBuiltInStyles.TableStyleMedium22:
                foreColor = Color.FromArgb(255, 166, 166, 166);
                backColor = Color.FromArgb(255, 217, 217, 217);
                isStripedStyle = false;
                break;
            case TableBuiltInStyles.TableStyleMedium23:
                foreColor = Color.FromArgb(255, 184, 204, 228);
                backColor = Color.FromArgb(255, 220, 230, 241);
                isStripedStyle = false;
                break;
            case TableBuiltInStyles.TableStyleMedium24:
                foreColor = Color.FromArgb(255, 230, 184, 183);
                backColor = Color.FromArgb(255, 242, 220, 219);
                isStripedStyle = false;
                break;
            case TableBuiltInStyles.TableStyleMedium25:
                foreColor = Color.FromArgb(255, 216, 228, 188);
                backColor = Color.FromArgb(255, 235, 241, 222);
                isStripedStyle = false;
                break;
            case TableBuiltInStyles.TableStyleMedium26:
                foreColor = Color.FromArgb(255, 204, 192, 218);
                backColor = Color.FromArgb(255, 228, 223, 236);
                isStripedStyle = false;
                break;
            case TableBuiltInStyles.TableStyleMedium27:
                foreColor = Color.FromArgb(255, 183, 222, 232);
                backColor = Color.FromArgb(255, 218, 238, 243);
                isStripedStyle = false;
                break;
            case TableBuiltInStyles.TableStyleMedium28:
                foreColor = Color.FromArgb(255, 252, 213, 180);
                backColor = Color.FromArgb(255, 253, 233, 217);
                isStripedStyle = false;
                break;
            #endregion Medium

            #region Dark
            // Dark1 to 7 pair a darker stripe with a mid-tone alternate and are flagged as
            // striped. Their body text is white, as set by GetFontColor.
            case TableBuiltInStyles.TableStyleDark1:
                foreColor = Color.FromArgb(255, 64, 64, 64);
                backColor = Color.FromArgb(255, 115, 115, 115);
                isStripedStyle = true;
                break;
            case TableBuiltInStyles.TableStyleDark2:
                foreColor = Color.FromArgb(255, 54, 96, 146);
                backColor = Color.FromArgb(255, 79, 129, 189);
                isStripedStyle = true;
                break;
            case TableBuiltInStyles.TableStyleDark3:
                foreColor = Color.FromArgb(255, 150, 54, 52);
                backColor = Color.FromArgb(255, 192, 80, 77);
                isStripedStyle = true;
                break;
            case TableBuiltInStyles.TableStyleDark4:
                foreColor = Color.FromArgb(255, 118, 147, 60);
                backColor = Color.FromArgb(255, 155, 187, 89);
                isStripedStyle = true;
                break;
            case TableBuiltInStyles.TableStyleDark5:
                foreColor = Color.FromArgb(255, 96, 73, 122);
                backColor = Color.FromArgb(255, 128, 100, 162);
                isStripedStyle = true;
                break;
            case TableBuiltInStyles.TableStyleDark6:
                foreColor = Color.FromArgb(255, 49, 134, 155);
                backColor = Color.FromArgb(255, 75, 172, 198);
                isStripedStyle = true;
                break;
            case TableBuiltInStyles.TableStyleDark7:
                foreColor = Color.FromArgb(255, 226, 107, 10);
                backColor = Color.FromArgb(255, 247, 150, 70);
                isStripedStyle = true;
                break;
            // Dark8 to 11 use light fill pairs and are not flagged as striped. Their body text is
            // black.
            case TableBuiltInStyles.TableStyleDark8:
                foreColor = Color.FromArgb(255, 166, 166, 166);
                backColor = Color.FromArgb(255, 217, 217, 217);
                isStripedStyle = false;
                break;
            case TableBuiltInStyles.TableStyleDark9:
                foreColor = Color.FromArgb(255, 184, 204, 228);
                backColor = Color.FromArgb(255, 220, 230, 241);
                isStripedStyle = false;
                break;
            case TableBuiltInStyles.TableStyleDark10:
                foreColor = Color.FromArgb(255, 216, 228, 188);
                backColor = Color.FromArgb(255, 235, 241, 222);
                isStripedStyle = false;
                break;
            case TableBuiltInStyles.TableStyleDark11:
                foreColor = Color.FromArgb(255, 183, 222, 232);
                backColor = Color.FromArgb(255, 218, 238, 243);
                isStripedStyle = false;
                break;
            #endregion Dark

            // An unlisted style gets a (220,230,241) stripe over Transparent and is not treated as
            // striped.
            default:
                foreColor = Color.FromArgb(255, 220, 230, 241);
                backColor = Colors.Transparent;
                isStripedStyle = false;
                break;
        }
    }

    /// <summary>
    /// Returns the body text color, applied to every body cell after its fill is chosen. It is
    /// black for every case except Light2 to 7, which use per-style colors, and Dark1 to 7, which
    /// use white.
    /// </summary>
    protected Color GetFontColor(TableBuiltInStyles tableStyle)
    {
        switch (tableStyle)
        {
            // Light1 to 7 return the same colors that GetHighlightColor gives their headers, so
            // header and body text match for these styles.
            case TableBuiltInStyles.TableStyleLight1:
                return Colors.Black;
            case TableBuiltInStyles.TableStyleLight2:
                return Color.FromArgb(255, 54, 96, 146);
            case TableBuiltInStyles.TableStyleLight3:
                return Color.FromArgb(255, 150, 54, 52);
            case TableBuiltInStyles.TableStyleLight4:
                return Color.FromArgb(255, 118, 147, 60);
            case TableBuiltInStyles.TableStyleLight5:
                return Color.FromArgb(255, 96, 73, 122);
            case TableBuiltInStyles.TableStyleLight6:
                return Color.FromArgb(255, 49, 134, 155);
            case TableBuiltInStyles.TableStyleLight7:
                return Color.FromArgb(255, 226, 107, 10);
            // Light8 to 21 have black body text, even where GetHighlightColor makes the header
            // text white.
            case TableBuiltInStyles.TableStyleLight8:
            case TableBuiltInStyles.TableStyleLight9:
            case TableBuiltInStyles.TableStyleLight10:
            case TableBuiltInStyles.TableStyleLight11:
            case TableBuiltInStyles.TableStyleLight12:
            case TableBuiltInStyles.TableStyleLight13:
            case TableBuiltInStyles.TableStyleLight14:
            case TableBuiltInStyles.TableStyleLight15:
            case TableBuiltInStyles.TableStyleLight16:
            case TableBuiltInStyles.TableStyleLight17:
            case TableBuiltInStyles.TableStyleLight18:
            case TableBuiltInStyles.TableStyleLight19:
            case TableBuiltInStyles.TableStyleLight20:
            case TableBuiltInStyles.TableStyleLight21:
                return Colors.Black;
            // Every Medium style has black body text, which sits on the pale stripe tints from
            // GetStripeColors.
            case TableBuiltInStyles.TableStyleMedium1:
            case TableBuiltInStyles.TableStyleMedium2:
            case TableBuiltInStyles.TableStyleMedium3:
            case TableBuiltInStyles.TableStyleMedium4:
            case TableBuiltInStyles.TableStyleMedium5:
            case TableBuiltInStyles.TableStyleMedium6:
            case TableBuiltInStyles.TableStyleMedium7:
            case TableBuiltInStyles.TableStyleMedium8:
            case TableBuiltInStyles.TableStyleMedium9:
            case TableBuiltInStyles.TableStyleMedium10:
            case TableBuiltInStyles.TableStyleMedium11:
            case TableBuiltInStyles.TableStyleMedium12:
            case TableBuiltInStyles.TableStyleMedium13:
            case TableBuiltInStyles.TableStyleMedium14:
            case TableBuiltInStyles.TableStyleMedium15:
            case TableBuiltInStyles.TableStyleMedium16:
            case TableBuiltInStyles.TableStyleMedium17:
            case TableBuiltInStyles.TableStyleMedium18:
            case TableBuiltInStyles.TableStyleMedium19:
            case TableBuiltInStyles.TableStyleMedium20:
            case TableBuiltInStyles.TableStyleMedium21:
            case TableBuiltInStyles.TableStyleMedium22:
            case TableBuiltInStyles.TableStyleMedium23:
            case TableBuiltInStyles.TableStyleMedium24:
            case TableBuiltInStyles.TableStyleMedium25:
            case TableBuiltInStyles.TableStyleMedium26:
            case TableBuiltInStyles.TableStyleMedium27:
            case TableBuiltInStyles.TableStyleMedium28:
                return Colors.Black;
            // Dark8 to 11 have light body fills and therefore black text.
            case TableBuiltInStyles.TableStyleDark8:
            case TableBuiltInStyles.TableStyleDark9:
            case TableBuiltInStyles.TableStyleDark10:
            case TableBuiltInStyles.TableStyleDark11:
                return Colors.Black;
            // Dark1 to 7 have darker stripe fills such as (54,96,146) and therefore white text.
            case TableBuiltInStyles.TableStyleDark1:
            case TableBuiltInStyles.TableStyleDark2:
            case TableBuiltInStyles.TableStyleDark3:
            case TableBuiltInStyles.TableStyleDark4:
            case TableBuiltInStyles.TableStyleDark5:
            case TableBuiltInStyles.TableStyleDark6:
            case TableBuiltInStyles.TableStyleDark7:
                return Colors.White;
            // Unlisted styles default to black body text, unlike GetHighlightColor, which defaults
            // to white.
            default:
                return Colors.Black;
        }
    }

    /// <summary>
    /// Returns the header text color used by ApplyTableRegionStyle. It is set against the header
    /// fill from GetBackgroundColor: white where that fill is a strong color, black where it is
    /// white or a pale tint.
    /// </summary>
    protected Color GetHighlightColor(TableBuiltInStyles tableStyle)
    {
        switch (tableStyle)
        {
            // Light1 to 7 have Transparent header fills, so their header text carries the style
            // color instead.
            case TableBuiltInStyles.TableStyleLight1:
                return Colors.Black;
            case TableBuiltInStyles.TableStyleLight2:
                return Color.FromArgb(255, 54, 96, 146);
            case TableBuiltInStyles.TableStyleLight3:
                return Color.FromArgb(255, 150, 54, 52);
            case TableBuiltInStyles.TableStyleLight4:
                return Color.FromArgb(255, 118, 147, 60);
            case TableBuiltInStyles.TableStyleLight5:
                return Color.FromArgb(255, 96, 73, 122);
            case TableBuiltInStyles.TableStyleLight6:
                return Color.FromArgb(255, 49, 134, 155);
            case TableBuiltInStyles.TableStyleLight7:
                return Color.FromArgb(255, 226, 107, 10);
            // Light8 to 14 headers are filled with black or a strong color, so the text is white.
            case TableBuiltInStyles.TableStyleLight8:
            case TableBuiltInStyles.TableStyleLight9:
            case TableBuiltInStyles.TableStyleLight10:
            case TableBuiltInStyles.TableStyleLight11:
            case TableBuiltInStyles.TableStyleLight12:
            case TableBuiltInStyles.TableStyleLight13:
            case TableBuiltInStyles.TableStyleLight14:
                return Colors.White;
            // Light15 to 21 headers are filled white, so the text is black.
            case TableBuiltInStyles.TableStyleLight15:
            case TableBuiltInStyles.TableStyleLight16:
            case TableBuiltInStyles.TableStyleLight17:
            case TableBuiltInStyles.TableStyleLight18:
            case TableBuiltInStyles.TableStyleLight19:
            case TableBuiltInStyles.TableStyleLight20:
            case TableBuiltInStyles.TableStyleLight21:
                return Colors.Black;
            // Medium1 to 21 headers use strong fills, so the text is white.
            case TableBuiltInStyles.TableStyleMedium1:
            case TableBuiltInStyles.TableStyleMedium2:
            case TableBuiltInStyles.TableStyleMedium3:
            case TableBuiltInStyles.TableStyleMedium4:
            case TableBuiltInStyles.TableStyleMedium5:
            case TableBuiltInStyles.TableStyleMedium6:
            case TableBuiltInStyles.TableStyleMedium7:
            case TableBuiltInStyles.TableStyleMedium8:
            case TableBuiltInStyles.TableStyleMedium9:
            case TableBuiltInStyles.TableStyleMedium10:
            case TableBuiltInStyles.TableStyleMedium11:
            case TableBuiltInStyles.TableStyleMedium12:
            case TableBuiltInStyles.TableStyleMedium13:
            case TableBuiltInStyles.TableStyleMedium14:
            case TableBuiltInStyles.TableStyleMedium15:
            case TableBuiltInStyles.TableStyleMedium16:
            case TableBuiltInStyles.TableStyleMedium17:
            case TableBuiltInStyles.TableStyleMedium18:
            case TableBuiltInStyles.TableStyleMedium19:
            case TableBuiltInStyles.TableStyleMedium20:
            case TableBuiltInStyles.TableStyleMedium21:
                return Colors.White;
            // Medium22 to 28 headers use pale tints, so the text is black.
            case TableBuiltInStyles.TableStyleMedium22:
            case TableBuiltInStyles.TableStyleMedium23:
            case TableBuiltInStyles.TableStyleMedium24:
            case TableBuiltInStyles.TableStyleMedium25:
            case TableBuiltInStyles.TableStyleMedium26:
            case TableBuiltInStyles.TableStyleMedium27:
            case TableBuiltInStyles.TableStyleMedium28:
                return Colors.Black;
            // Every Dark header has white text over a black or strong fill.
            case TableBuiltInStyles.TableStyleDark1:
            case TableBuiltInStyles.TableStyleDark2:
            case TableBuiltInStyles.TableStyleDark3:
            case TableBuiltInStyles.TableStyleDark4:
            case TableBuiltInStyles.TableStyleDark5:
            case TableBuiltInStyles.TableStyleDark6:
            case TableBuiltInStyles.TableStyleDark7:
            case TableBuiltInStyles.TableStyleDark8:
            case TableBuiltInStyles.TableStyleDark9:
            case TableBuiltInStyles.TableStyleDark10:
            case TableBuiltInStyles.TableStyleDark11:
                return Colors.White;
            // The default is white, matching the default header fill (79,129,189) returned by
            // GetBackgroundColor.
            default:
                return Colors.White;
        }
    }

    /// <summary>
    /// Returns the header fill. ApplyTableCellStyle also uses it for the first and last body
    /// columns of striped styles, so changing a value here changes both places.
    /// </summary>
    protected Color GetBackgroundColor(TableBuiltInStyles tableStyle)
    {
        switch (tableStyle)
        {
            #region Light

            // Light1 to 7 return Transparent, so their header has no fill and the style shows only
            // through the header's TopBottom border and colored text.
            case TableBuiltInStyles.TableStyleLight1:
            case TableBuiltInStyles.TableStyleLight2:
            case TableBuiltInStyles.TableStyleLight3:
            case TableBuiltInStyles.TableStyleLight4:
            case TableBuiltInStyles.TableStyleLight5:
            case TableBuiltInStyles.TableStyleLight6:
            case TableBuiltInStyles.TableStyleLight7:
                return Colors.Transparent;
            // Light8 to 14 fill the header with the same colors GetBorderInfo uses for their body
            // borders. For example, Light9 fills and borders with (79,129,189).
            case TableBuiltInStyles.TableStyleLight8:
                return Colors.Black;
            case TableBuiltInStyles.TableStyleLight9:
                return Color.FromArgb(255, 79, 129, 189);
            case TableBuiltInStyles.TableStyleLight10:
                return Color.FromArgb(255, 192, 80, 77);
            case TableBuiltInStyles.TableStyleLight11:
                return Color.FromArgb(255, 155, 187, 89);
            case TableBuiltInStyles.TableStyleLight12:
                return Color.FromArgb(255, 128, 100, 162);
            case TableBuiltInStyles.TableStyleLight13:
                return Color.FromArgb(255, 75, 172, 198);
            case TableBuiltInStyles.TableStyleLight14:
                return Color.FromArgb(255, 247, 150, 70);
            // Light15 to 21 return white, given as an explicit ARGB, which is why their header
            // text is black.
            case TableBuiltInStyles.TableStyleLight15:
            case TableBuiltInStyles.TableStyleLight16:
            case TableBuiltInStyles.TableStyleLight17:
            case TableBuiltInStyles.TableStyleLight18:
            case TableBuiltInStyles.TableStyleLight19:
            case TableBuiltInStyles.TableStyleLight20:
            case TableBuiltInStyles.TableStyleLight21:
                return Color.FromArgb(255, 255, 255, 255);
            #endregion Light

            #region Medium
            // Medium1 to 21 repeat one seven-color run three times: black, (79,129,189),
            // (192,80,77), (155,187,89), (128,100,162), (75,172,198) and (247,150,70). This fill
            // is what a striped Medium8 to 21 style also gives its shown first and last columns.
            case TableBuiltInStyles.TableStyleMedium1:
                return Color.FromArgb(255, 0, 0, 0);
            case TableBuiltInStyles.TableStyleMedium2:
                return Color.FromArgb(255, 79, 129, 189);
            case TableBuiltInStyles.TableStyleMedium3:
                return Color.FromArgb(255, 192, 80, 77);
            case TableBuiltInStyles.TableStyleMedium4:
                return Color.FromArgb(255, 155, 187, 89);
            case TableBuiltInStyles.TableStyleMedium5:
                return Color.FromArgb(255, 128, 100, 162);
            case TableBuiltInStyles.TableStyleMedium6:
                return Color.FromArgb(255, 75, 172, 198);
            case TableBuiltInStyles.TableStyleMedium7:
                return Color.FromArgb(255, 247, 150, 70);
            case TableBuiltInStyles.TableStyleMedium8:
                return Color.FromArgb(255, 0, 0, 0);
            case TableBuiltInStyles.TableStyleMedium9:
                return Color.FromArgb(255, 79, 129, 189);
            case TableBuiltInStyles.TableStyleMedium10:
                return Color.FromArgb(255, 192, 80, 77);
            case TableBuiltInStyles.TableStyleMedium11:
                return Color.FromArgb(255, 155, 187, 89);
            case TableBuiltInStyles.TableStyleMedium12:
                return Color.FromArgb(255, 128, 100, 162);
            case TableBuiltInStyles.TableStyleMedium13:
                return Color.FromArgb(255, 75, 172, 198);
            case TableBuiltInStyles.TableStyleMedium14:
                return Color.FromArgb(255, 247, 150, 70);
            case TableBuiltInStyles.TableStyleMedium15:
                return Color.FromArgb(255, 0, 0, 0);
            case TableBuiltInStyles.TableStyleMedium16:
                return Color.FromArgb(255, 79, 129, 189);
            case TableBuiltInStyles.TableStyleMedium17:
                return Color.FromArgb(255, 192, 80, 77);
            case TableBuiltInStyles.TableStyleMedium18:
                return Color.FromArgb(255, 155, 187, 89);
            case TableBuiltInStyles.TableStyleMedium19:
                return Color.FromArgb(255, 128, 100, 162);
            case TableBuiltInStyles.TableStyleMedium20:
                return Color.FromArgb(255, 75, 172, 198);
            case TableBuiltInStyles.TableStyleMedium21:
                return Color.FromArgb(255, 247, 150, 70);
            // Medium22 to 28 return the same tint that GetStripeColors gives them as backColor.
            // For example, Medium23 returns (220,230,241) for both.
            case TableBuiltInStyles.TableStyleMedium22:
                return Color.FromArgb(255, 217, 217, 217);
            case TableBuiltInStyles.TableStyleMedium23:
                return Color.FromArgb(255, 220, 230, 241);
            case TableBuiltInStyles.TableStyleMedium24:
                return Color.FromArgb(255, 242, 220, 219);
            case TableBuiltInStyles.TableStyleMedium25:
                return Color.FromArgb(255, 235, 241, 222);
            case TableBuiltInStyles.TableStyleMedium26:
                return Color.FromArgb(255, 228, 223, 236);
            case TableBuiltInStyles.TableStyleMedium27:
                return Color.FromArgb(255, 218, 238, 243);
            case TableBuiltInStyles.TableStyleMedium28:
                return Color.FromArgb(255, 253, 233, 217);
            #endregion Medium

            #region Dark
            // Dark1 to 8 give the header a black fill. For Dark1 to 7 this black also fills the
            // shown first and last columns, because those styles are flagged as striped.
            case TableBuiltInStyles.TableStyleDark1:
            case TableBuiltInStyles.TableStyleDark2:
            case TableBuiltInStyles.TableStyleDark3:
            case TableBuiltInStyles.TableStyleDark4:
            case TableBuiltInStyles.TableStyleDark5:
            case TableBuiltInStyles.TableStyleDark6:
            case TableBuiltInStyles.TableStyleDark7:
            case TableBuiltInStyles.TableStyleDark8:
                return Color.FromArgb(255, 0, 0, 0);
            // Dark9 to 11 take individual colors from the seven-color run: (192,80,77),
            // (128,100,162) and (247,150,70).
            case TableBuiltInStyles.TableStyleDark9:
                return Color.FromArgb(255, 192, 80, 77);
            case TableBuiltInStyles.TableStyleDark10:
                return Color.FromArgb(255, 128, 100, 162);
            case TableBuiltInStyles.TableStyleDark11:
                return Color.FromArgb(255, 247, 150, 70);
            #endregion Dark

            // Unlisted styles get (79,129,189), the same fill as Medium2, Medium9 and Medium16.
            default:
                return Color.FromArgb(255, 79, 129, 189);
        }
    }

    #endregion Protected

    #endregion Methods
}
