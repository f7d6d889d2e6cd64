internal partial class DocumentConverter : System.IDisposable
{
    /// <summary>
    /// Looks up a border control name in a shared table of forty indices and acts on the result.
    /// Indices 0 to 15 set the converter's page and table border target flags, and index 11 instead
    /// sets the page border offset mode from value. Indices 16 to 39 are handed to ApplyBorders.
    /// The flags are instance fields, so the selection made here persists after the call returns.
    /// The token parameter is not read.
    /// </summary>
    private void ApplyPageBorder(string token, string name, string value)
    {
        // Key passed to BookmarkStart.b for every string decoded in this method, both the table
        // names and the three value comparisons in case 11.
        int key = 10;

        // A null name would make TryGetValue throw ArgumentNullException, so it is rejected before
        // the lookup.
        if (name == null)
        {
            return;
        }

        // The name-to-index table lives in the static LookupTables.ahzl and is built only by a
        // call that finds it null; later calls and other instances reuse it.
        if (LookupTables.ahzl == null)
        {
            // Capacity 40 matches the forty entries added below, indices 0 to 39, so the
            // dictionary does not grow while it is being filled.
            System.Collections.Generic.Dictionary<string, int> table = new System.Collections.Generic.Dictionary<string, int>(40);

            // Dictionary.Add throws ArgumentException on a duplicate key, so every decoded name
            // must be distinct. If one is not, the table is never stored and each later call
            // rebuilds it and throws again.
            table.Add(WelriTec.BookmarkStart.b("", key), 0);

            table.Add(WelriTec.BookmarkStart.b("", key), 1);

            table.Add(WelriTec.BookmarkStart.b("", key), 2);

            table.Add(WelriTec.BookmarkStart.b("", key), 3);

            table.Add(WelriTec.BookmarkStart.b("", key), 4);

            table.Add(WelriTec.BookmarkStart.b("", key), 5);

            table.Add(WelriTec.BookmarkStart.b("", key), 6);

            table.Add(WelriTec.BookmarkStart.b("", key), 7);

            table.Add(WelriTec.BookmarkStart.b("", key), 8);

            table.Add(WelriTec.BookmarkStart.b("", key), 9);

            table.Add(WelriTec.BookmarkStart.b("", key), 10);

            table.Add(WelriTec.BookmarkStart.b("", key), 11);

            table.Add(WelriTec.BookmarkStart.b("", key), 12);

            table.Add(WelriTec.BookmarkStart.b("", key), 13);

            table.Add(WelriTec.BookmarkStart.b("", key), 14);

            table.Add(WelriTec.BookmarkStart.b("", key), 15);

            table.Add(WelriTec.BookmarkStart.b("", key), 16);

            table.Add(WelriTec.BookmarkStart.b("", key), 17);

            table.Add(WelriTec.BookmarkStart.b("", key), 18);

            table.Add(WelriTec.BookmarkStart.b("", key), 19);

            table.Add(WelriTec.BookmarkStart.b("", key), 20);

            table.Add(WelriTec.BookmarkStart.b("", key), 21);

            table.Add(WelriTec.BookmarkStart.b("", key), 22);

            table.Add(WelriTec.BookmarkStart.b("", key), 23);

            table.Add(WelriTec.BookmarkStart.b("", key), 24);

            table.Add(WelriTec.BookmarkStart.b("", key), 25);

            table.Add(WelriTec.BookmarkStart.b("", key), 26);

            table.Add(WelriTec.BookmarkStart.b("", key), 27);

            table.Add(WelriTec.BookmarkStart.b("", key), 28);

            table.Add(WelriTec.BookmarkStart.b("", key), 29);

            table.Add(WelriTec.BookmarkStart.b("", key), 30);

            table.Add(WelriTec.BookmarkStart.b("", key), 31);

            table.Add(WelriTec.BookmarkStart.b("", key), 32);

            table.Add(WelriTec.BookmarkStart.b("", key), 33);

            table.Add(WelriTec.BookmarkStart.b("", key), 34);

            table.Add(WelriTec.BookmarkStart.b("", key), 35);

            table.Add(WelriTec.BookmarkStart.b("", key), 36);

            table.Add(WelriTec.BookmarkStart.b("", key), 37);

            table.Add(WelriTec.BookmarkStart.b("", key), 38);

            table.Add(WelriTec.BookmarkStart.b("", key), 39);

            // Assigned only after all forty entries are added, so other code never sees a partly
            // filled table through the field.
            LookupTables.ahzl = table;
        }

        int index;

        // A name not in the table leaves every flag and the page setup unchanged.
        if (!LookupTables.ahzl.TryGetValue(name, out index))
        {
            return;
        }

        switch (index)
        {
            // Cases 0 to 5 each select exactly one table target: top, bottom, left, right, inside
            // horizontal or inside vertical. All nine other flags are cleared, page sides
            // included.
            case 0:
                applyTableTop = true;
                applyTableBottom = false;
                applyTableLeft = false;
                applyTableRight = false;
                applyPageRight = false;
                applyPageBottom = false;
                applyPageLeft = false;
                applyPageTop = false;
                applyInsideHorizontal = false;
                applyInsideVertical = false;
                break;

            case 1:
                applyTableTop = false;
                applyTableBottom = true;
                applyTableLeft = false;
                applyTableRight = false;
                applyPageRight = false;
                applyPageBottom = false;
                applyPageLeft = false;
                applyPageTop = false;
                applyInsideHorizontal = false;
                applyInsideVertical = false;
                break;

            case 2:
                applyTableTop = false;
                applyTableBottom = false;
                applyTableLeft = true;
                applyTableRight = false;
                applyPageRight = false;
                applyPageBottom = false;
                applyPageLeft = false;
                applyPageTop = false;
                applyInsideHorizontal = false;
                applyInsideVertical = false;
                break;

            case 3:
                applyTableTop = false;
                applyTableBottom = false;
                applyTableLeft = false;
                applyTableRight = true;
                applyPageRight = false;
                applyPageBottom = false;
                applyPageLeft = false;
                applyPageTop = false;
                applyInsideHorizontal = false;
                applyInsideVertical = false;
                break;

            case 4:
                applyTableTop = false;
                applyTableBottom = false;
                applyTableLeft = false;
                applyTableRight = false;
                applyPageRight = false;
                applyPageBottom = false;
                applyPageLeft = false;
                applyPageTop = false;
                applyInsideHorizontal = true;
                applyInsideVertical = false;
                break;

            case 5:
                applyTableTop = false;
                applyTableBottom = false;
                applyTableLeft = false;
                applyTableRight = false;
                applyPageRight = false;
                applyPageBottom = false;
                applyPageLeft = false;
                applyPageTop = false;
                applyInsideVertical = true;
                applyInsideHorizontal = false;
                break;

            // Cases 6 to 9 each select exactly one page side and clear the nine other flags,
            // including both inside flags.
            case 6:
                applyPageTop = true;
                applyPageBottom = false;
                applyPageLeft = false;
                applyPageRight = false;
                applyInsideHorizontal = false;
                applyInsideVertical = false;
                applyTableTop = false;
                applyTableBottom = false;
                applyTableLeft = false;
                applyTableRight = false;
                break;

            case 7:
                applyPageBottom = true;
                applyPageLeft = false;
                applyPageRight = false;
                applyPageTop = false;
                applyInsideHorizontal = false;
                applyInsideVertical = false;
                applyTableTop = false;
                applyTableBottom = false;
                applyTableLeft = false;
                applyTableRight = false;
                break;

            case 8:
                applyPageLeft = true;
                applyPageRight = false;
                applyPageTop = false;
                applyPageBottom = false;
                applyInsideHorizontal = false;
                applyInsideVertical = false;
                applyTableTop = false;
                applyTableBottom = false;
                applyTableLeft = false;
                applyTableRight = false;
                break;

            case 9:
                applyPageRight = true;
                applyPageBottom = false;
                applyPageLeft = false;
                applyPageTop = false;
                applyInsideHorizontal = false;
                applyInsideVertical = false;
                applyTableTop = false;
                applyTableBottom = false;
                applyTableLeft = false;
                applyTableRight = false;
                break;

            // Selects all four page sides at once and clears the four table sides. Unlike cases 0
            // to 9, it leaves applyInsideHorizontal and applyInsideVertical as they were.
            case 10:
                applyPageTop = true;
                applyPageBottom = true;
                applyPageLeft = true;
                applyPageRight = true;
                applyTableTop = false;
                applyTableBottom = false;
                applyTableLeft = false;
                applyTableRight = false;
                break;

            // Sets applyInside and compares value with three decoded strings in turn. Only the
            // first match changes PageSetup; any other value, including null, leaves PageSetup as
            // it was.
            case 11:
                this.applyInside = true;

                if (value == WelriTec.BookmarkStart.b("", key))
                {
                    // First match: the offset is measured from the text and the front-page border
                    // is turned off.
                    this.whj().PageSetup.PageBorderOffsetFrom = WelriTec.PageBorderOffsetFrom.Text;

                    this.whj().PageSetup.IsFrontPageBorder = false;
                }
                else if (value == WelriTec.BookmarkStart.b("", key))
                {
                    // Second match: the offset is measured from the page edge with the front-page
                    // border on. The third match differs only by turning it off.
                    this.whj().PageSetup.PageBorderOffsetFrom = WelriTec.PageBorderOffsetFrom.PageEdge;

                    this.whj().PageSetup.IsFrontPageBorder = true;
                }
                else if (value == WelriTec.BookmarkStart.b("", key))
                {
                    this.whj().PageSetup.PageBorderOffsetFrom = WelriTec.PageBorderOffsetFrom.PageEdge;

                    this.whj().PageSetup.IsFrontPageBorder = false;
                }
                break;

            // Cases 12 to 15 select one page side as cases 6 to 9 do, but like case 10 they do not
            // touch the two inside flags, so an earlier inside selection survives.
            case 12:
                applyPageTop = true;
                applyPageBottom = false;
                applyPageLeft = false;
                applyPageRight = false;
                applyTableTop = false;
                applyTableBottom = false;
                applyTableLeft = false;
                applyTableRight = false;
                break;

            case 13:
                applyPageTop = false;
                applyPageBottom = false;
                applyPageLeft = true;
                applyPageRight = false;
                applyTableTop = false;
                applyTableBottom = false;
                applyTableLeft = false;
                applyTableRight = false;
                break;

            case 14:
                applyPageTop = false;
                applyPageBottom = true;
                applyPageLeft = false;
                applyPageRight = false;
                applyTableTop = false;
                applyTableBottom = false;
                applyTableLeft = false;
                applyTableRight = false;
                break;

            case 15:
                applyPageTop = false;
                applyPageBottom = false;
                applyPageLeft = false;
                applyPageRight = true;
                applyTableTop = false;
                applyTableBottom = false;
                applyTableLeft = false;
                applyTableRight = false;
                break;

            // These twenty-four indices set no flags here; ApplyBorders receives the original name
            // and value instead.
            case 16:
            case 17:
            case 18:
            case 19:
            case 20:
            case 21:
            case 22:
            case 23:
            case 24:
            case 25:
            case 26:
            case 27:
            case 28:
            case 29:
            case 30:
            case 31:
            case 32:
            case 33:
            case 34:
            case 35:
            case 36:
            case 37:
            case 38:
            case 39:
                this.ApplyBorders(name, value);
                break;
        }
    }

    /// <summary>
    /// Copies a parsed CellFormat onto a document TableCell. Back color and borders are copied
    /// first, then the width chosen by the RTF width type, then the remaining cell properties one
    /// by one.
    /// </summary>
    private void ApplyCellFormat(WelriTec.TableCell cell, WelriTec.Formatting.CellFormat format)
    {
        cell.CellFormat.BackColor = format.BackColor;

        format.Borders.aitu(cell.CellFormat.Borders);

        // A width type outside these four cases leaves the cell's Width, Scaling and WidthType
        // untouched.
        switch (format.RtfCellWidthType)
        {
            case WelriTec.WidthType.None:
            case WelriTec.WidthType.Auto:
                // Under a fixed layout, a positive CellWidth is kept as a twip width. A zero or
                // negative width, or any other layout, gives an auto width type while CellWidth is
                // still copied. Example: Fixed layout with CellWidth 0 takes the else branch.
                if (this.whu().LayoutType == WelriTec.Documents.LayoutType.Fixed && format.CellWidth > 0f)
                {
                    cell.Width = format.CellWidth;

                    cell.WidthType = WidthType2.Twip;
                }
                else
                {
                    cell.Width = format.CellWidth;

                    cell.WidthType = WidthType2.Auto;
                }
                break;

            case WelriTec.WidthType.Percentage:
                // When the width was already calculated, the stored CellScaling is used as it is.
                // Otherwise the raw value is read as fiftieths of a percent, so 2500 becomes a
                // scaling of 50.
                if (format.IsRtfCellwidthCalc)
                {
                    cell.Scaling = format.CellScaling;
                }
                else
                {
                    cell.Scaling = format.RtfCellWidth / 50f;
                }

                cell.WidthType = WidthType2.Percentage;
                break;

            case WelriTec.WidthType.Twip:
                if (format.IsRtfCellwidthCalc)
                {
                    cell.Width = format.CellWidth;
                }
                else
                {
                    // A raw width not yet calculated is divided by 20, so 1440 gives a width of
                    // 72.
                    cell.Width = format.RtfCellWidth / 20f;
                }

                cell.WidthType = WidthType2.Twip;
                break;
        }

        // Everything from here is copied with no check, including the four padding sides and both
        // merge states, so the cell's own values are always overwritten.
        cell.CellFormat.FitText = format.FitText;

        cell.CellFormat.ForeColor = format.ForeColor;

        cell.CellFormat.IsAutoResized = format.IsAutoResized;

        cell.CellFormat.SamePaddingsAsTable = format.SamePaddingsAsTable;

        cell.CellFormat.Paddings.Bottom = format.Paddings.Bottom;

        cell.CellFormat.Paddings.Right = format.Paddings.Right;

        cell.CellFormat.Paddings.Left = format.Paddings.Left;

        cell.CellFormat.Paddings.Top = format.Paddings.Top;

        cell.CellFormat.TextDirection = format.TextDirection;

        cell.CellFormat.TextWrap = format.TextWrap;

        cell.CellFormat.VerticalAlignment = format.VerticalAlignment;

        cell.CellFormat.VerticalMerge = format.VerticalMerge;

        cell.CellFormat.HorizontalMerge = format.HorizontalMerge;

        cell.CellFormat.TextureStyle = format.TextureStyle;

        cell.CellFormat.Cellx = format.Cellx;
    }

    /// <summary>
    /// Routes the row's format through ApplyRowFormat, which writes into the row's existing
    /// RowFormat rather than replacing it.
    /// </summary>
    private void ApplyTableRowFormat(WelriTec.TableRow row, WelriTec.Formatting.RowFormat format)
    {
        this.ApplyRowFormat(row.RowFormat, format);
    }

    /// <summary>
    /// Merges source into target. Properties guarded by HasValue are copied only when source has
    /// them set; otherwise target keeps its current value. The cell spacing flag, layout type,
    /// wrap, positioning, paddings, borders and grid widths are copied unconditionally.
    /// </summary>
    private void ApplyRowFormat(WelriTec.Formatting.RowFormat target, WelriTec.Formatting.RowFormat source)
    {
        if (source.HasValue(103))
        {
            target.IsAutoResized = source.IsAutoResized;
        }

        if (source.HasValue(108))
        {
            target.BackColor = source.BackColor;
        }

        if (source.HasValue(4380))
        {
            target.Bidi = source.Bidi;
        }

        if (source.HasValue(4290))
        {
            target.CellSpacingEx = source.CellSpacingEx;
        }

        // HasCellSpacing is copied without a guard, so it follows source even when the
        // CellSpacingEx copy above was skipped.
        target.HasCellSpacing = source.HasCellSpacing;

        if (source.HasValue(4010))
        {
            target.HorizontalAlignment = source.HorizontalAlignment;
        }

        if (source.HasValue(4120))
        {
            target.Height = source.Height;
        }

        if (source.HasValue(103))
        {
            target.IsAutoResized = source.IsAutoResized;
        }

        if (source.HasValue(4360))
        {
            target.IsBreakAcrossPages = source.IsBreakAcrossPages;
        }

        target.LayoutType = source.LayoutType;

        if (source.HasValue(4340))
        {
            target.LeftIndent = source.LeftIndent;
        }

        if (source.HasValue(110))
        {
            target.TextureStyle = source.TextureStyle;
        }

        // WrapTextAround is passed through epj rather than assigned to a property.
        target.epj(source.WrapTextAround);

        if (source.HasValue(107))
        {
            target.RowIndent = source.RowIndent;
        }

        // Each of the eleven positioning fields is assigned on target's own Positioning object,
        // one at a time, so that object itself is kept.
        target.Positioning.TableOverlap = source.Positioning.TableOverlap;

        target.Positioning.DistanceFromBottom = source.Positioning.DistanceFromBottom;

        target.Positioning.DistanceFromLeft = source.Positioning.DistanceFromLeft;

        target.Positioning.DistanceFromRight = source.Positioning.DistanceFromRight;

        target.Positioning.DistanceFromTop = source.Positioning.DistanceFromTop;

        target.Positioning.HorizPositionAbs = source.Positioning.HorizPositionAbs;

        target.Positioning.HorizPositionEx = source.Positioning.HorizPositionEx;

        target.Positioning.HorizRelationTo = source.Positioning.HorizRelationTo;

        target.Positioning.VertPositionAbs = source.Positioning.VertPositionAbs;

        target.Positioning.VertPositionEx = source.Positioning.VertPositionEx;

        target.Positioning.VertRelationTo = source.Positioning.VertRelationTo;

        target.LayoutType = source.LayoutType;

        // Paddings and all six border sides go through the helpers below, field by field, so
        // target keeps its own Paddings and Border objects.
        this.ApplyPaddings(target.Paddings, source.Paddings);

        this.ApplyBorder(target.Borders.Left, source.Borders.Left);

        this.ApplyBorder(target.Borders.Right, source.Borders.Right);

        this.ApplyBorder(target.Borders.Top, source.Borders.Top);

        this.ApplyBorder(target.Borders.Bottom, source.Borders.Bottom);

        this.ApplyBorder(target.Borders.Horizontal, source.Borders.Horizontal);

        this.ApplyBorder(target.Borders.Vertical, source.Borders.Vertical);

        target.GridAfterWidth = source.GridAfterWidth;

        target.GridBeforeWidth = source.GridBeforeWidth;

        target.TablePreferredWidthInfo = source.TablePreferredWidthInfo;
    }

    /// <summary>
    /// Copies the four padding sides from source to target; nothing else on target changes.
    /// </summary>
    private void ApplyPaddings(WelriTec.Formatting.Paddings target, WelriTec.Formatting.Paddings source)
    {
        target.Left = source.Left;

        target.Right = source.Right;

        target.Top = source.Top;

        target.Bottom = source.Bottom;
    }

    /// <summary>
    /// Copies only the border type, color and line width; any other setting on the target border
    /// keeps its value.
    /// </summary>
    private void ApplyBorder(WelriTec.Formatting.Border target, WelriTec.Formatting.Border source)
    {
        target.BorderType = source.BorderType;

        target.Color = source.Color;

        target.LineWidth = source.LineWidth;
    }

    /// <summary>
    /// Appends a paragraph to the current body and then flushes any pending paragraphs after it.
    /// Before adding the paragraph, it adds each ColorTable tab that the paragraph's tab collection
    /// lacks. It ends by setting currentParagraph to null.
    /// </summary>
    private void BuildSectionContent(WelriTec.Interface.IParagraph paragraph)
    {
        // AddTab runs only when cls returns false for the same three values from the entry, so
        // repeated calls with the same table add each tab at most once.
        if (this.ColorTable.Count > 0)
        {
            foreach (System.Collections.Generic.KeyValuePair<int, CellStyleState> entry in this.ColorTable)
            {
                if (!paragraph.Format.Tabs.cls(entry.Value.wpr(), entry.Value.wps(), entry.Value.wpt()))
                {
                    paragraph.Format.Tabs.AddTab(entry.Value.wpr(), entry.Value.wps(), entry.Value.wpt());
                }
            }
        }

        if (this.currentSection == null)
        {
            this.whj().PageSetup.EqualColumnWidth = true;

            this.currentBody = this.currentSection.Body;
        }

        // When currentBody is unset, it is taken from currentSection, so the paragraph lands in
        // that section's body.
        if (this.currentBody == null)
        {
            this.currentBody = this.currentSection.Body;
        }

        this.currentBody.Items.Add(paragraph);

        this.currentIndex = this.isInTable;

        // defaultFormat now refers to this paragraph's format object. ApplyRunFormat is then
        // called with the paragraph mark's character format and CurrentBuilder.
        this.defaultFormat = paragraph.Format;

        this.ApplyRunFormat(paragraph.BreakCharacterFormat, this.CurrentBuilder);

        // Pending paragraphs are added after the new one, in list order, each with the same
        // ApplyRunFormat step. The list is then cleared so that no pending paragraph is added
        // twice.
        if (this.PendingParagraphs.Count > 0)
        {
            foreach (WelriTec.Documents.Paragraph pending in this.PendingParagraphs)
            {
                this.currentBody.Items.Add(pending);

                this.ApplyRunFormat(pending.BreakCharacterFormat, this.CurrentBuilder);
            }

            this.PendingParagraphs.Clear();
        }

        // currentParagraph is set to null only after the paragraph and every pending one have been
        // added.
        this.currentParagraph = null;
    }
}
