/*
 * Builds the document tree as the reader closes and opens nested tables, and applies list styles,
 * page setup and floating-shape properties to it. EnsureTable and EndTable share tableStack,
 * currentTable, currentRow and currentBody: EnsureTable pushes enclosing tables and makes a fresh
 * table with one row and one cell, and EndTable pops the parent and puts the finished table into
 * the parent's last cell or into the outer body. ApplyPageSetup copies the values gathered in
 * currentColumns onto the section's PageSetup. ApplyShapeProperty matches a property name against
 * a lazily built lookup table and sets fields of layout, but only while isFloating is true.
 */
using System;
using System.Collections.Generic;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Formatting;
using WelriTec.Interface;

internal partial class RtfReader : IDisposable
{
    /// <summary>
    /// Closes the current table. A nonzero depth means a nested table ends: the parent is popped
    /// and becomes current again, and the finished table is added to the parent's last cell. Depth
    /// zero means the outermost table ends: the body saved in bodyStack2 (or the section body) is
    /// restored, and the table is added there.
    /// </summary>
    private void EndTable(int depth)
    {
        Table parentTable = null;

        // The parent is popped only for a nested close, so a depth-zero close leaves any entries
        // on tableStack untouched.
        if (tableStack.Count > 0 && depth > 0)
        {
            parentTable = tableStack.Pop();
        }

        if (depth != 0)
        {
            Table finishedTable = currentTable as Table;
            currentTable = parentTable;

            // With no parent left, the nested table goes into the section body instead of a cell.
            if (currentTable != null)
            {
                currentRow = currentTable.LastRow;
                currentBody = currentTable.LastCell;
            }
            else
            {
                currentRow = null;
                currentBody = currentSection.Body;
            }

            currentBody.Items.Add(finishedTable);
            if (finishedTable != null)
            {
                finishedTable.CompleteLayout();
            }
            return;
        }

        // Restores the body that was current before the top-level table began; the section body is
        // the fallback when nothing was saved.
        if (bodyStack2.Count > 0)
        {
            currentBody = bodyStack2.Pop();
        }
        else
        {
            currentBody = currentSection.Body;
        }

        if (currentTable != null)
        {
            // The table-level format takes the first row's format, so a table with no rows keeps
            // its own TableFormat.
            if (currentTable.FirstRow != null)
            {
                currentTable.TableFormat.ImportContainer(currentTable.FirstRow.RowFormat);
            }

            currentBody.Items.Add(currentTable);
            (currentTable as Table).CompleteLayout();
        }

        // Resetting these means the next table content starts a new table rather than extending
        // this one.
        currentTable = null;
        currentRow = null;
        lastItemIndex = depth;
    }

    /// <summary>
    /// Builds tables until the current table sits at the requested depth, with depth - 1 ancestors
    /// on tableStack. The do-while always makes at least one new table. Example: depth 3 with no
    /// current table gives table A (stack 0), then pushes A and makes B (stack 1), then pushes B
    /// and makes C (stack 2), and stops with C current.
    /// </summary>
    private void EnsureTable(int depth)
    {
        do
        {
            // An existing table is kept as the parent before being replaced, so it can be restored
            // by EndTable.
            if (currentTable != null)
            {
                tableStack.Push(currentTable as Table);
            }

            currentTable = new Table(document);
            // Each new table starts with one row and one cell, and that cell becomes the body that
            // receives the following items.
            currentRow = currentTable.AddRow(false, false);
            currentBody = currentRow.AddCell(false);
        }
        while (tableStack.Count < depth - 1);
    }

    /// <summary>
    /// Scans listNameAliases for the first key equal to styleName and stops there. If no key
    /// matches, listFormat is left unchanged.
    /// </summary>
    private void ApplyListStyle(string styleName, string groupName, string value, ListFormat listFormat)
    {
        foreach (KeyValuePair<string, string> alias in listNameAliases)
        {
            if (alias.Key == styleName)
            {
                var aliasStyle = alias.Value;
                listFormat.ApplyStyle(aliasStyle);

                // The level is reset to 0 after the alias style is applied, so the level always
                // starts at the top level for an aliased style.
                listFormat.ListLevelNumber = 0;
                // LFOStyleName is set only when the string map has an entry for the same style
                // name. Otherwise it keeps its earlier value.
                if (GetStringMap().ContainsKey(styleName))
                {
                    listFormat.LFOStyleName = GetStringMap()[styleName];
                }
                break;
            }
        }
    }

    /// <summary>
    /// Copies the gathered section settings into the page setup. Each margin is written only when
    /// it is present and not negative, so a missing or negative value leaves the earlier margin in
    /// place.
    /// </summary>
    private void ApplyPageSetup()
    {
        float? margin = currentColumns.GetBottomMargin();

        if (margin != null && margin >= 0)
        {
            GetOrCreateSection().PageSetup.Margins.Bottom = (float)currentColumns.GetBottomMargin();
        }

        margin = currentColumns.GetLeftMargin();

        if (margin != null && margin >= 0)
        {
            GetOrCreateSection().PageSetup.Margins.Left = (float)currentColumns.GetLeftMargin();
        }

        margin = currentColumns.GetRightMargin();

        if (margin != null && margin >= 0)
        {
            GetOrCreateSection().PageSetup.Margins.Right = (float)currentColumns.GetRightMargin();
        }

        margin = currentColumns.GetTopMargin();

        if (margin != null && margin >= 0)
        {
            GetOrCreateSection().PageSetup.Margins.Top = (float)currentColumns.GetTopMargin();
        }

        margin = currentColumns.GetGutter();

        if (margin != null && margin >= 0)
        {
            GetOrCreateSection().PageSetup.Margins.Gutter = (float)currentColumns.GetGutter();
        }

        GetOrCreateSection().PageSetup.GutterAtTop = currentColumns.TitlePage;

        // A page size with a zero or negative dimension is ignored, and the existing size is kept.
        if (currentColumns.PageSize.Width > 0 && currentColumns.PageSize.Height > 0)
        {
            GetOrCreateSection().PageSetup.PageSize = currentColumns.PageSize;
        }

        GetOrCreateSection().PageSetup.HeaderDistance = currentColumns.TopInset;
        GetOrCreateSection().PageSetup.FooterDistance = currentColumns.BottomInset;

        GetOrCreateSection().PageSetup.DefaultTabWidth = currentColumns.SideInset;

        GetOrCreateSection().PageSetup.VerticalAlignment = currentColumns.PageAlignment;

        // Landscape is applied only when the gathered width exceeds the height. A landscape flag
        // with a portrait-shaped size leaves the orientation as it was.
        if (currentColumns.Orientation == PageOrientation.Landscape
            && currentColumns.PageSize.Width > currentColumns.PageSize.Height)
        {
            GetOrCreateSection().PageSetup.Orientation = currentColumns.Orientation;
        }
    }

    /// <summary>
    /// Applies one shape property to layout. Nothing happens unless isFloating is already true, or
    /// if the name is null or not in the lookup table. Numeric values are parsed with Convert or
    /// long.Parse, so non-numeric text throws.
    /// </summary>
    private void ApplyShapeProperty(string groupName, string propertyName, string value)
    {
        if (!isFloating)
        {
            return;
        }

        string name = propertyName;
        if (name == null)
        {
            return;
        }

        // The name table is built once on first use and kept in KeywordTables.TokenTable166. Each
        // entry is passed through BookmarkStart.DecryptString with argument 2 and mapped to its
        // array position, which is the case number used in the switch below.
        if (KeywordTables.TokenTable166 == null)
        {
            string[] propertyNames =
            {
                "r~+22422,",
                "",
                "z}d,12222",
                "高度",
                "",
                "宽度",
                "&r+#2(",
                "下边距",
                "上边距",
                "右边距",
                "",
                "z*d1_-&,",
                "",
                "",
                "*x|(#2|r%~",
                "",
                "",
                ",x&-&222!+",
                "z}22",
                "+$z%x22x2+",
                "0#z&+2$1-)1",
                "p}x(222~+",
                "-*z*~22x2+",
                "^$}+4x",
                "+){22x2+",
                "lm~y'0^",
                ",!1+4x",
                "pwvy.1--_y",
                "r1xv.1,_y",
                "PositionV",
                "0|)2+#($r1",
                "-}2+0x%1~",
                "-}0z'|",
                "",
                "Z坐标",
                "定位"
            };

            Dictionary<string, int> table = new Dictionary<string, int>(36);
            for (int i = 0; i < propertyNames.Length; i++)
            {
                table.Add(BookmarkStart.DecryptString(propertyNames[i], 2), i);
            }
            KeywordTables.TokenTable166 = table;
        }

        int index;
        if (!KeywordTables.TokenTable166.TryGetValue(name, out index))
        {
            return;
        }

        switch (index)
        {
            case 0:
            case 1:
                isFloating = false;
                break;

            case 2:
                isFloating = true;
                break;

            case 3:
                layout.SetRelativeWidth(Convert.ToSingle(value));
                break;

            case 4:
                layout.SetRelativeHeight(Convert.ToSingle(value));
                break;

            case 5:
                layout.SetVerticalOffset(TwipsToPoints(value));
                break;

            case 6:
                layout.SetHorizontalOffset(TwipsToPoints(value));
                break;

            case 7:
                layout.ChildLeft = TwipsToPoints(value);
                break;

            case 8:
                layout.ChildTop = TwipsToPoints(value);
                break;

            case 9:
                layout.ChildWidth = TwipsToPoints(value);
                break;

            case 10:
                layout.ChildHeight = TwipsToPoints(value);
                break;

            case 11:
                layout.ZOrder = Convert.ToInt32(value);
                break;

            case 12:
                layout.RelativeIndex = Convert.ToInt32(value);
                break;

            case 13:
                layout.LayoutFlags = long.Parse(value);
                break;

            // Only values 1 to 5 select a wrapping style. Any other number leaves WrappingStyle
            // unchanged.
            case 14:
                switch (Convert.ToInt32(value))
                {
                    case 1:
                        layout.WrappingStyle = TextWrappingStyle.TopAndBottom;
                        break;
                    case 2:
                        layout.WrappingStyle = TextWrappingStyle.Square;
                        break;
                    case 3:
                        layout.WrappingStyle = TextWrappingStyle.InFrontOfText;
                        break;
                    case 4:
                        layout.WrappingStyle = TextWrappingStyle.Tight;
                        break;
                    case 5:
                        layout.WrappingStyle = TextWrappingStyle.Through;
                        break;
                    default:
                        break;
                }
                break;

            // Values 0 to 3 select the wrap side. Other numbers leave WrappingType unchanged.
            case 15:
                switch (Convert.ToInt32(value))
                {
                    case 0:
                        layout.WrappingType = TextWrappingType.Both;
                        break;
                    case 1:
                        layout.WrappingType = TextWrappingType.Left;
                        break;
                    case 2:
                        layout.WrappingType = TextWrappingType.Right;
                        break;
                    case 3:
                        layout.WrappingType = TextWrappingType.Largest;
                        break;
                    default:
                        break;
                }
                break;

            // Clearing both flags lets the fallback anchors in cases 20 and 24 take effect again.
            case 16:
                verticalOriginSet = false;
                horizontalOriginSet = false;
                break;

            case 17:
                layout.VerticalAnchor = VerticalOrigin.Paragraph;
                verticalOriginSet = true;
                break;

            case 18:
                layout.VerticalAnchor = VerticalOrigin.Margin;
                verticalOriginSet = true;
                break;

            case 19:
                layout.VerticalAnchor = VerticalOrigin.Page;
                verticalOriginSet = true;
                break;

            // A page anchor is applied here only as a default, when no explicit vertical anchor
            // has been set since the last reset.
            case 20:
                if (!verticalOriginSet)
                {
                    layout.VerticalAnchor = VerticalOrigin.Page;
                }
                break;

            case 21:
                layout.HorizontalAnchor = HorizontalOrigin.Page;
                horizontalOriginSet = true;
                break;

            case 22:
                layout.HorizontalAnchor = HorizontalOrigin.Margin;
                horizontalOriginSet = true;
                break;

            case 23:
                layout.HorizontalAnchor = HorizontalOrigin.Column;
                horizontalOriginSet = true;
                break;

            // Same fallback as case 20, for the horizontal anchor.
            case 24:
                if (!horizontalOriginSet)
                {
                    layout.HorizontalAnchor = HorizontalOrigin.Page;
                }
                break;

            case 25:
                layout.Width = TwipsToPoints(value);
                break;

            case 26:
                layout.Height = TwipsToPoints(value);
                break;

            // This width is used only when no width has been set yet. When a section page setup
            // exists, the page width is subtracted. Example: if TwipsToPoints(value) gives 700 and
            // the page width is 612, the width becomes 88.
            case 27:
                if (layout.Width != 0f)
                {
                    break;
                }

                if (GetOrCreateSection() == null || GetOrCreateSection().PageSetup == null)
                {
                    layout.Width = TwipsToPoints(value);
                }
                else
                {
                    layout.Width = TwipsToPoints(value) - GetOrCreateSection().PageSetup.PageSize.Width;
                }
                break;

            // Same as case 27 for height, subtracting the page height when a page setup exists.
            case 28:
                if (layout.Height != 0f)
                {
                    break;
                }

                if (GetOrCreateSection() == null || GetOrCreateSection().PageSetup == null)
                {
                    layout.Height = TwipsToPoints(value);
                }
                else
                {
                    layout.Height = TwipsToPoints(value) - GetOrCreateSection().PageSetup.PageSize.Height;
                }
                break;

            // The shape is locked only for a value of exactly 1. Any other number unlocks it.
            case 29:
                layout.IsLocked = Convert.ToInt32(value) == 1;
                break;

            case 30:
                layout.VerticalAlignment = ShapeVerticalAlignment.Top;
                break;

            case 31:
                layout.VerticalAlignment = ShapeVerticalAlignment.Center;
                break;

            case 32:
                layout.VerticalAlignment = ShapeVerticalAlignment.Bottom;
                break;

            case 33:
                layout.ScaleX = Convert.ToInt32(value);
                break;

            case 34:
                layout.ScaleY = 1;
                break;

            case 35:
                layout.Rotation = Convert.ToInt32(value);
                break;

            default:
                break;
        }
    }
}
