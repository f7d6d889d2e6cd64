internal partial class DocumentLayouter : LayoutBase, System.IDisposable
{
    private System.Drawing.RectangleF GetColumnBounds(bool continuePrevious)
    {
        System.Drawing.RectangleF a = System.Drawing.RectangleF.Empty;

        if (ejb().BreakCode != WelriTec.Documents.SectionBreakType.NoBreak || hasPendingBreak)
        {
            a = eiz().lie(bodyRowIndex, ref bodyBottom);

            if ((ejb() as DocumentElement2).__n6b86b273ff34fce19d6b804e().__n5f9c4ab08cac7457e9111a30()
                && (ejb() as DocumentElement2).__n6b86b273ff34fce19d6b804e().__n35135aaa6cc23891b40cb3f3() > 0f)
            {
                // A fixed column height is in force here. The first column, an index at or below
                // 0, or an index at or past the last column loses columnSpacing from its height; a
                // middle column takes the fixed height instead. With 3 columns, index 1 gets the
                // fixed height, while 0 and 2 are shortened by the spacing.
                if (isFirstColumn || bodyRowIndex <= 0 || bodyRowIndex >= ejb().Columns.Count - 1)
                {
                    a.Height -= columnSpacing;
                }
                else
                {
                    a.Height = (ejb() as DocumentElement2).__n6b86b273ff34fce19d6b804e().__n35135aaa6cc23891b40cb3f3();
                }
            }

            // The top of this column becomes the baseline for later columns in the no-break path,
            // which are placed at separatorGap + columnSpacing. pageBodyHeight is saved after the
            // height adjustment above.
            separatorGap = a.Y;
            isFirstColumn = false;
            hasPendingBreak = false;
            pageBodyHeight = a.Height;
        }
        else
        {
            if (isFirstColumn)
            {
                // With no section break, only the first column fetches fresh bounds and resets the
                // baseline. pageBodyHeight is updated only when no fixed column height applies, so
                // later columns can size themselves from it.
                a = eiz().lie(bodyRowIndex, ref bodyBottom);
                separatorGap = a.Y;

                if ((ejb() as DocumentElement2).__n6b86b273ff34fce19d6b804e().__n5f9c4ab08cac7457e9111a30()
                    && (ejb() as DocumentElement2).__n6b86b273ff34fce19d6b804e().__n35135aaa6cc23891b40cb3f3() > 0f)
                {
                    a.Height = (ejb() as DocumentElement2).__n6b86b273ff34fce19d6b804e().__n35135aaa6cc23891b40cb3f3();
                }
                else
                {
                    pageBodyHeight = a.Height;
                }
            }
            else
            {
                // Later columns pass isContinuous and continuePrevious on to lie, and keep the
                // baseline recorded by the first column.
                a = eiz().lie(bodyRowIndex, ref bodyBottom, isContinuous, continuePrevious);
            }

            // Every no-break column, the first included, starts one spacing below the baseline.
            // For example, a baseline of 72 and a spacing of 10 give Y = 82.
            a.Y = separatorGap + columnSpacing;

            if ((ejb() as DocumentElement2).__n6b86b273ff34fce19d6b804e().__n5f9c4ab08cac7457e9111a30()
                && (ejb() as DocumentElement2).__n6b86b273ff34fce19d6b804e().__n35135aaa6cc23891b40cb3f3() > 0f)
            {
                if (isFirstColumn || bodyRowIndex <= 0 || bodyRowIndex >= ejb().Columns.Count - 1)
                {
                    a.Height -= columnSpacing;
                }
                else
                {
                    a.Height = (ejb() as DocumentElement2).__n6b86b273ff34fce19d6b804e().__n35135aaa6cc23891b40cb3f3();
                }
            }
            else
            {
                // Without a fixed height, the column is shortened by the same spacing it was moved
                // down. For the first column this keeps its bottom edge in place: a baseline of 72
                // and a pageBodyHeight of 600 give Y 82 and height 590, so the bottom stays at
                // 672.
                a.Height = pageBodyHeight - columnSpacing;
            }
        }

        // For right-to-left sections, width and height are swapped while X and Y are kept.
        if (currentSection is WelriTec.Section
            && (currentSection as WelriTec.Section).TextDirection == WelriTec.Documents.TextDirection.RightToLeft)
        {
            a = new System.Drawing.RectangleF(a.X, a.Y, a.Height, a.Width);
        }

        return a;
    }
    /// <summary>
    /// Clears the balancing collections and counters. Setting isFirstColumn to true makes the next
    /// GetColumnBounds call take its first-column path again.
    /// </summary>
    private void ResetLayoutState()
    {
        blockHeights.Clear();
        cellHeights.Clear();
        pageBreakFlags.Clear();
        breakOffsets.Clear();
        accumulatedHeight = 0f;
        columnSpacing = 0f;
        extraSpacing = 0f;
        isFirstColumn = true;
        isLayoutDone = false;
        isContinuous = false;
        hasMultipleSections = false;
    }
    private float GetBalancedColumnHeight()
    {
        // The floating-object lists captured in ShouldStartNewSection are handed back to
        // FloatingObjectLayouter before the height is computed.
        FloatingObjectLayouter.oyy = savedBounds;
        FloatingObjectLayouter.oyz = savedWrapping;
        savedBounds.Clear();
        savedWrapping.Clear();

        int a = ejb().Columns.Count;
        float binChunk = 0f;

        // For equal widths, cell heights are summed until they reach this column's share of the
        // remaining height. For example, accumulatedHeight 900 with 3 columns and bodyRowIndex 0
        // gives a target of 300; heights 120, 100 and 90 stop the sum at 310.
        if (ejb().PageSetup.EqualColumnWidth || AreColumnWidthsEqual())
        {
            foreach (float local in cellHeights)
            {
                binChunk += local;

                if (binChunk >= accumulatedHeight / (a - bodyRowIndex))
                    break;
            }
        }
        else
        {
            binChunk = CalculateColumnBalance();
        }

        // Each value in columnWidths is added to the result. The list is then emptied so the same
        // values are not counted on the next call.
        if (columnWidths != null)
        {
            foreach (float local1 in columnWidths)
            {
                binChunk += local1;
            }

            columnWidths.Clear();
        }

        // The result is rounded up, so 310.2 becomes 311.
        return (float)System.Math.Ceiling(binChunk);
    }
    /// <summary>
    /// Estimates a balanced column height for unequal widths from the narrowest and widest columns,
    /// the accumulated content height and lastWidth. A correction based on the fractional part of
    /// the width ratio is then subtracted.
    /// </summary>
    private float CalculateColumnBalance()
    {
        float result;
        int colindex1 = this.FindNarrowestColumnIndex();
        int colindex2 = this.FindWidestColumnIndex();
        float maxh3 = this.GetFirstItemHeight();
        float maxw = ejb().Columns[colindex2].Width - ejb().Columns[colindex1].Width;

        // If the narrowest and widest columns differ by less than the narrowest width, the early
        // formula is returned and the ratio correction is skipped. Widths of 100 and 150 give a
        // difference of 50, which is below 100, so they take this path.
        if (maxw < ejb().Columns[colindex1].Width)
        {
            float baseHeight = this.lastWidth * this.accumulatedHeight / ejb().Columns[colindex1].Width - this.accumulatedHeight;
            float intz2 = 0f;

            for (int i = 0; i < ejb().Columns.Count; i++)
            {
                // Each column adds (2n − 1) times its width gap to the narrowest column, where n
                // is the column count; the narrowest column itself adds 0.
                intz2 += (2 * ejb().Columns.Count - 1) *
                    System.Math.Abs(ejb().Columns[i].Width - ejb().Columns[colindex1].Width);
            }

            return baseHeight - (ejb().Columns.Count - 1) * intz2;
        }

        // This branch applies when the widest column's index is not before the narrowest's; only
        // this branch subtracts the first item's height.
        if (colindex2 >= colindex1)
        {
            result = maxw * this.accumulatedHeight / this.lastWidth + maxw * ejb().Columns[colindex1].Width /
                (ejb().Columns.Count * ejb().Columns[colindex2].Width);
            result -= maxh3;
        }
        else
        {
            result = maxw * this.accumulatedHeight / this.lastWidth + ejb().Columns.Count * ejb().Columns[colindex2].Width /
                (maxw * ejb().Columns[colindex1].Width);
        }

        float ratio = ejb().Columns[colindex2].Width / ejb().Columns[colindex1].Width;
        // The fractional digits of the ratio are read from its invariant-culture text. Widths 150
        // and 100 give "1.5", so the digits are "5"; with accumulatedHeight 900 and 2 columns,
        // xoff = 5 × 900 / (2 × 10) = 225. A whole-number ratio has no '.', so xoff stays 0.
        string[] intz1 = ratio.ToString(System.Globalization.CultureInfo.InvariantCulture).Split('.');
        float xoff = 0f;

        if (intz1.Length > 1)
            xoff = (float)(System.Convert.ToDouble(intz1[1]) * this.accumulatedHeight) / (ejb().Columns.Count * (float)System.Math.Pow(10, intz1[1].Length));

        return result - xoff;
    }
    /// <summary>
    /// Measures the line height for the break-character format of the body's first paragraph, or of
    /// the first cell's paragraph when the body starts with a table. Any other first item yields 0.
    /// </summary>
    private float GetFirstItemHeight()
    {
        int keyIndex = 8;
        float maxS = 0f;
        System.Drawing.SizeF intz3;

        if (ejb().Body.Items.FirstItem is WelriTec.Documents.Paragraph)
        {
            WelriTec.Documents.Paragraph intz1 = ejb().Body.Items.FirstItem as WelriTec.Documents.Paragraph;

            // eic() chooses between measuring with a resolved format and measuring with the
            // format's font directly.
            if (this.PageRenderer.eic())
                intz3 = this.PageRenderer.MeasureText(WelriTec.BookmarkStart.b("ɔ", keyIndex), this.PageRenderer.ResolveFormat(intz1.BreakCharacterFormat), null);
            else
                intz3 = this.PageRenderer.MeasureTextWithFont(WelriTec.BookmarkStart.b("ɔ", keyIndex), intz1.BreakCharacterFormat.Font, null);

            maxS = intz3.Height;
        }
        else if (ejb().Body.Items.FirstItem is WelriTec.Table)
        {
            WelriTec.Table table = ejb().Body.Items.FirstItem as WelriTec.Table;
            WelriTec.Documents.Paragraph firstRowFirstPara = table.Rows[0].Cells[0].ayw();

            if (firstRowFirstPara != null)
            {
                if (this.PageRenderer.eic())
                    intz3 = this.PageRenderer.MeasureText(WelriTec.BookmarkStart.b("ɔ", keyIndex), this.PageRenderer.ResolveFormat(firstRowFirstPara.BreakCharacterFormat), null);
                else
                    intz3 = this.PageRenderer.MeasureTextWithFont(WelriTec.BookmarkStart.b("ɔ", keyIndex), firstRowFirstPara.BreakCharacterFormat.Font, null);

                maxS = intz3.Height;
            }

            // The sign of the row height is dropped, so both -20 and 20 become 20.
            float rowHeight = table.Rows[0].Height >= 0f ? table.Rows[0].Height : -1f * table.Rows[0].Height;

            // An Exactly row caps the result at its row height, and an AtLeast row raises the
            // result to its row height; any other case keeps the measured height.
            if (table.Rows[0].HeightType == WelriTec.Documents.TableRowHeightType.Exactly && rowHeight < maxS)
                return rowHeight;

            if (table.Rows[0].HeightType == WelriTec.Documents.TableRowHeightType.AtLeast && rowHeight > maxS)
                return rowHeight;
        }

        return maxS;
    }
    /// <summary>
    /// Compares every column to the first with exact float equality. Columns[0] is read first, so
    /// at least one column is needed.
    /// </summary>
    private bool AreColumnWidthsEqual()
    {
        float width = ejb().Columns[0].Width;

        foreach (WelriTec.Column column in ejb().Columns)
        {
            if (width != column.Width)
            {
                return false;
            }

            width = column.Width;
        }

        return true;
    }
    /// <summary>
    /// Returns false on every path. Its effects are through fields: when this is the last section,
    /// the next section has a break, or there is at most one column, isContinuous is cleared.
    /// </summary>
    private bool ShouldStartNewSection(bool startNew)
    {
        int index = ejb().Document.Sections.IndexOf(ejb());

        if (ejb().Document.Sections.Count - 1 <= index)
        {
            startNew = false;
            isContinuous = false;
            return startNew;
        }

        WelriTec.Interface.ISection iSec = ejb().Document.Sections[index + 1];

        if (iSec.BreakCode != WelriTec.Documents.SectionBreakType.NoBreak || ejb().Columns.Count <= 1)
        {
            startNew = false;
            isContinuous = false;
            return startNew;
        }

        startNew = false;

        if (savedBounds == null)
        {
            savedBounds = new System.Collections.Generic.List<System.Drawing.RectangleF>();
        }

        // When a continuous multi-column section follows, the current floating-object lists are
        // kept so that GetBalancedColumnHeight can restore them.
        savedBounds = FloatingObjectLayouter.oyy;

        if (savedWrapping == null)
        {
            savedWrapping = new System.Collections.Generic.List<WelriTec.Documents.TextWrappingStyle>();
        }

        savedWrapping = FloatingObjectLayouter.oyz;

        // Layout flags are reset once per section: only at the first column, and only the first
        // time this section index is seen.
        if (bodyRowIndex == 0 && lastSectionIndex != index)
        {
            isLayoutDone = false;
            isContinuous = false;
            lastSectionIndex = index;
        }

        return startNew;
    }
    void LayoutBase.__n5feceb66ffc86f38d952786c(LayoutItem item)
    {
        // The tree pass runs before the item is handed to eiz().lii().ivi.
        this.LayoutItemTree(item);
        this.eiz().lii().ivi(item);
    }
    private void LayoutItemTree(LayoutItem root)
    {
        // Only direct children owned by a Section, directly or through an ElementWrapper whose
        // crh() is a Section, are examined. For each one, its last child must be a table, and that
        // table's last child is passed on.
        for (int i = 0; i < root.Children().Count; i++)
        {
            LayoutItem intz1 = root.Children().ivk(i);

            if (intz1 == null)
                continue;

            bool ownedBySection = intz1.Owner() is WelriTec.Section;

            if (!ownedBySection)
            {
                ElementWrapper wrapper = intz1.Owner() as ElementWrapper;
                ownedBySection = wrapper != null && wrapper.crh() is WelriTec.Section;
            }

            if (!ownedBySection || intz1.Children().Count <= 0)
                continue;

            LayoutItem intz2 = intz1.Children().ivk(intz1.Children().Count - 1);

            if (!(intz2.Owner() is WelriTec.Table) || intz2.Children().Count <= 0)
                continue;

            LayoutItem paraCol = intz2.Children().ivk(intz2.Children().Count - 1);
            ResetTableCellStates(paraCol);
        }
    }
    /// <summary>
    /// For each child owned by a TableCell, agyx(false) is called on the cell owner's
    /// CellBorderFormat; other children are skipped.
    /// </summary>
    private void ResetTableCellStates(LayoutItem row)
    {
        for (int i = 0; i < row.Children().Count; i++)
        {
            LayoutItem intz1 = row.Children().ivk(i);

            if (intz1 != null && intz1.Owner() is WelriTec.TableCell)
            {
                (row.Children().ivk(i).Owner().__n6b86b273ff34fce19d6b804e() as CellBorderFormat).agyx(false);
            }
        }
    }
    bool LayoutBase.__n5feceb66ffc86f38d952786c(ElementWrapper wrapper, LayoutState state, LayoutItem item, ref bool handled)
    {
        int secIndex = 17;

        // A null wrapper or an empty wrapper throws before anything else is read.
        if (wrapper == null)
            throw new System.ArgumentNullException(WelriTec.BookmarkStart.b("ȟƒǖ", secIndex));

        if (wrapper.__n4e07408562bedb8b60ce05c1() < 1)
            throw new WelriTec.Documents.DLSException(WelriTec.BookmarkStart.b("", secIndex));

        // The section is taken from the wrapper's first element, either directly or through an
        // ElementWrapper's crh().
        object intz1 = wrapper.__n5feceb66ffc86f38d952786c(0);
        WelriTec.Interface.ISection intz2 = intz1 as WelriTec.Interface.ISection;
        ElementWrapper intz3 = intz1 as ElementWrapper;

        if (intz2 == null && intz3 != null)
            intz2 = intz3.crh() as WelriTec.Interface.ISection;

        bool added = AddSectionHeight(intz2, item, handled);

        // Returns false without switching sections when AddSectionHeight reports no addition for a
        // known section and handled is already set.
        if (!added && intz2 != null && handled)
            return false;

        if (intz2 == null && intz3 != null)
            intz2 = intz3.crh() as WelriTec.Interface.ISection;

        handled = AddBreakHeight(item, handled, added);

        // The exception is thrown only after AddBreakHeight has run.
        if (intz2 == null)
            throw new WelriTec.Documents.DLSException(WelriTec.BookmarkStart.b("ȟƒǖ", secIndex));

        if (currentSection != intz2)
        {
            // The page offset is read from the previous section before currentSection is replaced,
            // so this call must stay ahead of the assignment.
            UpdateLayoutItems(Pages.Count - (currentSection as DocumentElement2).__n6b86b273ff34fce19d6b804e().__n624b60c58c9d8bfb6ff1886c());

            currentSection = intz2;

            (currentSection as DocumentElement2).__n6b86b273ff34fce19d6b804e().__n785f3ec7eb32f30b90cd0fcf(false);
            (currentSection as DocumentElement2).__n6b86b273ff34fce19d6b804e().__n535fa30d7e25dd8a49f15367(false);
            (currentSection as DocumentElement2).__n6b86b273ff34fce19d6b804e().__nc2356069e9d1e79ca9243781(false);

            ResetState();

            ApplyNoteOptions(false, 0);
            // restartNumbering is true only on the call that switches to a new section; the next
            // call for the same section sets it back to false.
            restartNumbering = true;

            return true;
        }

        restartNumbering = false;
        return true;
    }
}
