/*
 * Lays out a section's content column by column and page by page, and records values for headings,
 * TOC entries and page fields while it does. The explicit interface method runs once per column
 * request. It decides whether a new page must start, and if so builds page layouts and headers and
 * footers and calls ResetColumns. It then gets the column rectangle through GetNextColumn and
 * GetColumnRect and advances columnIndex. These methods share columnIndex, accumulatedHeight,
 * bottomOffset, availableHeight, bottomMargin and the pass flags. GetSectionHeight and
 * CalculateColumnHeight estimate a height that caps columns when forceBreak is set.
 */
using System;
using System.Drawing;
using System.Globalization;

using WelriTec;
using WelriTec.Documents;
using WelriTec.Fields;
using WelriTec.Interface;

/// <summary>
/// LayOut Section and it's children widget on one page
/// </summary>
internal partial class DocumentLayouter : IHasSource, System.IDisposable
{
    /// <summary>
    /// Resolves the item to a paragraph, either directly or through the owner that oyz() returns
    /// for a LayoutContainer. A paragraph counts as a heading only when it has text, its outline
    /// level is not Body, and document.TOC.iz returns false for it. nsd() then maps it to
    /// nrt().sdg() + 1, and a repeat visit overwrites the earlier value instead of adding a
    /// duplicate key.
    /// </summary>
    private bool TrackHeadingParagraph(LayoutItem item)
    {
        bool isHeading = false;
        Paragraph paragraph = null;
        object source = item;

        if (source is Paragraph)
        {
            paragraph = source as Paragraph;
        }
        else if (source is LayoutContainer)
        {
            object owner = (source as LayoutContainer).oyz();
            if (owner is Paragraph)
                paragraph = owner as Paragraph;
        }

        if (paragraph != null)
        {
            Document document = paragraph.Document;
            if (!string.IsNullOrEmpty(paragraph.Text)
                && paragraph.Format.OutlineLevel != OutlineLevel.Body
                && !document.TOC.iz(paragraph))
            {
                isHeading = true;
                if (nsd().ContainsKey(paragraph))
                    nsd()[paragraph] = nrt().sdg() + 1;
                else
                    nsd().Add(paragraph, nrt().sdg() + 1);
            }

            // When the same heading paragraph arrives twice in a row, the last nsc() entry is
            // dropped, so the caller's append leaves only one value for it.
            if (isHeading && ReferenceEquals(paragraph, lastParagraph) && nsc().Count > 0)
                nsc().RemoveAt(nsc().Count - 1);
        }

        // This is assigned even when it is null, so any non-paragraph item in between breaks the
        // consecutive match.
        lastParagraph = paragraph;
        return isHeading;
    }

    /// <summary>
    /// Finds the field either from the box container or from a TextPiece's wvi() source.
    /// </summary>
    private void OnFieldLayout(object sender, LayoutBox3 box)
    {
        IField field = null;
        object container = box.Container();

        if (container is IField)
        {
            field = container as IField;
        }
        else if (container is TextPiece)
        {
            object source = (container as TextPiece).wvi();
            if (source is IField)
                field = source as IField;
        }

        // Boxes with no field only feed heading tracking, and a value goes into nsc() only during
        // a full layout.
        if (field == null)
        {
            if (IsFullLayout && TrackHeadingParagraph(box.Container()))
                nsc().Add(nrt().sdg() + 1);
            return;
        }

        // Hyperlinks return before isFirstPage is set.
        if (field.Type == FieldType.FieldHyperlink)
            return;

        if (field.Type == FieldType.FieldPage)
        {
            // The box shows the field's current text. In a partial layout the field's text is then
            // replaced with nrt().sdg() + 1 as a string, for example 3 when sdg() gives 2.
            box.Label((field as TextRange).Text);
            if (IsPartialLayout)
            {
                Field pageField = field as Field;
                int pageNumber = nrt().sdg() + 1;
                pageField.ps(pageNumber.ToString());
            }
        }
        else if (field.Type == FieldType.FieldNumPages)
        {
            // The NumPages box is hidden and handed to nrt() together with its field, instead of
            // being drawn with its current text.
            nrt().sct(field);
            nrt().scs(box);
            box.IsHidden(true);
        }
        else if (field.Type == FieldType.FieldSectionPages)
        {
            nrt().scl(field);
            nrt().scs(box);
            box.IsHidden(true);
        }
        else if (field.Type == FieldType.FieldTOCEntry && IsFullLayout && nse())
        {
            nsc().Add(nrt().sdg() + 1);
        }

        isFirstPage = true;
    }

    /// <summary>
    /// Joins the Text of every TextRange in field.Range.mbn() and skips other items. It returns an
    /// empty string when there are none.
    /// </summary>
    private string GetFieldText(Field field)
    {
        string text = string.Empty;
        foreach (ParagraphBase item in field.Range.mbn())
        {
            if (item is TextRange)
                text += (item as TextRange).Text;
        }
        return text;
    }

    bool IHasSource.__n5feceb66ffc86f38d952786c(out RectangleF pageBounds, out RectangleF columnBounds, ref int columnNumber, ref bool sectionStart, bool isContinuous)
    {
        int layout_column_count = nrv().Columns.Count;

        // A non-continuous request starts again from the first column and from zero accumulated
        // height.
        if (!isContinuous)
        {
            columnIndex = 0;
            accumulatedHeight = 0f;
        }

        bool pageFilled = false;
        // A section with no columns is treated as having one. For example, with 2 columns and
        // columnIndex 2, the test 2 > 1 makes columnsExhausted true.
        bool columnsExhausted = layout_column_count == 0
            ? columnIndex > 0
            : columnIndex > layout_column_count - 1;
        bool breakFound = nrj(ref pageFilled);
        bool startNewPage = columnsExhausted || breakFound;
        LayoutPageBreaks();

        // A needed new page is built only when bottomOffset has reached availableHeight, or when
        // this is neither a section start nor a page nrj reported as filled. balanceColumns forces
        // a new page in any case.
        if ((startNewPage && (bottomOffset == availableHeight || (!sectionStart && !pageFilled))) || balanceColumns)
        {
            CreatePageLayouts();
            LayoutHeadersAndFooters();
            ResetColumns();
        }

        pageBounds = nrt().sds();
        columnBounds = GetNextColumn(isContinuous);
        sectionStart = PrepareSectionLayout(sectionStart);

        // At the first column of a continuous section whose column widths differ, the column spans
        // the sum of the widths. For example, 200 + 300 gives 500, and that total also becomes
        // baseHeight, the divisor in CalculateColumnHeight.
        if (sectionStart && !forceBreak && nrv().Columns.Count > 1 && columnIndex == 0 && isContinuous
            && !nrv().PageSetup.EqualColumnWidth && !AreColumnWidthsUniform())
        {
            float total_width = 0f;
            for (int index = 0; index < nrv().Columns.Count; index++)
            {
                total_width += nrv().Columns[index].Width;
            }
            columnBounds.Width = total_width;
            baseHeight = total_width;
        }

        // Under forceBreak the capping height is computed once, at the first column, and every
        // column's height is limited to it.
        if (forceBreak)
        {
            if (columnIndex == 0)
                lastOffset = GetSectionHeight();

            sectionStart = false;
            if (columnBounds.Height > lastOffset)
                columnBounds.Height = lastOffset;
        }

        lastLocation = columnBounds.Location;
        // The caller gets the index before the increment, so the first column reports 0.
        columnNumber = columnIndex;
        columnIndex++;

        // An empty rectangle signals that no column could be produced.
        return !columnBounds.Equals(RectangleF.Empty);
    }

    /// <summary>
    /// Gets the next column rectangle and restarts page numbering where the section asks for it.
    /// </summary>
    /// <returns></returns>
    private RectangleF GetNextColumn(bool isContinuous)
    {
        // When the column cannot hold the first line in a section with no break, a new page is
        // started and the rectangle is fetched again.
        RectangleF columnRect = GetColumnRect(isContinuous);
        float firstLineHeight = GetFirstLineHeight();

        if (columnRect.Height < firstLineHeight && nrv().BreakCode == SectionBreakType.NoBreak)
        {
            CreatePageLayouts();
            LayoutHeadersAndFooters();
            ResetColumns();
            return GetColumnRect(isContinuous);
        }

        // Page counting and numbering below apply only to balanced sections with no break.
        if (!isBalanced || nrv().BreakCode != SectionBreakType.NoBreak)
            return columnRect;

        Section section = nrv() as Section;
        section.SectionCountPages += 1;

        // A restart needs a previous sibling section and firstPass. ResetColumns clears firstPass,
        // so the check fails until firstPass is set again.
        bool restartNumbering = currentSection.PageSetup.RestartPageNumbering
            && currentSection.PreviousSibling != null
            && firstPass;

        if (!restartNumbering)
        {
            // Without a restart, the starting number is applied only when pageBaseNumber is still
            // 0 or this is the section's first counted page, and only when the number is positive.
            if (pageBaseNumber != 0 && section.SectionCountPages != 1)
                return columnRect;

            if (currentSection.PageSetup.PageStartingNumber <= 0)
                return columnRect;
        }

        // With a starting number of 5, scs receives 4. pageBaseNumber is then read back from
        // now.sdg() plus one, and the column state restarts.
        now.scs(currentSection.PageSetup.PageStartingNumber - 1);
        pageBaseNumber = now.sdg();
        pageBaseNumber++;
        accumulatedHeight = 0f;
        columnIndex = 0;

        return columnRect;
    }

    /// <summary>
    /// This method also used to get column rect
    /// </summary>
    /// <returns></returns>
    private RectangleF GetColumnRect(bool isContinuous)
    {
        RectangleF a = RectangleF.Empty;
        Section section = nrv() as Section;

        // In a section with a break, or when isEnabled is set, the rectangle comes straight from
        // nrt().scl, and the top Y and full height are recorded for later calls. During relayout
        // with a stored height, the first and last columns lose bottomOffset, while middle columns
        // take section.Height. For example, with 3 columns, index 1 gets section.Height.
        if (nrv().BreakCode != SectionBreakType.NoBreak || isEnabled)
        {
            a = nrt().scl(columnIndex, ref accumulatedHeight);
            if (section.ReLayout && section.Height > 0f)
            {
                if (isFirstPass || columnIndex <= 0 || columnIndex >= section.Columns.Count - 1)
                    a.Height -= bottomOffset;
                else
                    a.Height = section.Height;
            }
            bottomMargin = a.Y;
            isFirstPass = false;
            // Clearing the flags sends the next call for a section with no break through the else
            // branch.
            isEnabled = false;
            availableHeight = a.Height;
        }
        else
        {
            // In a section with no break, only the first pass records the top Y and the available
            // height, and later passes pass forceBreak and isContinuous on to scl.
            if (isFirstPass)
            {
                a = nrt().scl(columnIndex, ref accumulatedHeight);
                bottomMargin = a.Y;
                if (section.ReLayout && section.Height > 0f)
                    a.Height = section.Height;
                else
                    availableHeight = a.Height;
            }
            else
            {
                a = nrt().scl(columnIndex, ref accumulatedHeight, forceBreak, isContinuous);
            }

            // The column starts below the content already placed. For example, a top of 72 and
            // bottomOffset 100 give Y = 172, and an availableHeight of 600 leaves a height of 500.
            a.Y = bottomMargin + bottomOffset;

            if (section.ReLayout && section.Height > 0f)
            {
                if (isFirstPass || columnIndex <= 0 || columnIndex >= section.Columns.Count - 1)
                    a.Height -= bottomOffset;
                else
                    a.Height = section.Height;
            }
            else
            {
                a.Height = availableHeight - bottomOffset;
            }
        }

        if (currentSection is Section && (currentSection as Section).TextDirection == TextDirection.RightToLeft)
        {
            // Switch width and height for RightToLeft text direction
            a = new RectangleF(a.X, a.Y, a.Height, a.Width);
        }

        return a;
    }

    /// <summary>
    /// Clears the per-page column state. Setting isFirstPass makes the next GetColumnRect read a
    /// fresh top position and height.
    /// </summary>
    private void ResetColumns()
    {
        columnHeights.Clear();
        leftGaps.Clear();
        flags.Clear();
        breakOffsets.Clear();
        childHeightTotal = 0f;
        bottomOffset = 0f;
        lastOffset = 0f;
        isFirstPass = true;
        balanceColumns = false;
        forceBreak = false;
        firstPass = false;
    }

    /// <summary>
    /// Get Total height of the section
    /// return height
    /// </summary>
    private float GetSectionHeight()
    {
        // The current lists are assigned to DocumentLayouter2's static fields before being
        // cleared.
        DocumentLayouter2.jtu = columnRects;
        DocumentLayouter2.jtv = wrappingStyles;
        columnRects.Clear();
        wrappingStyles.Clear();

        int layout_column_count = nrv().Columns.Count;
        float total_columns_width = 0f;

        // With equal widths, leftGaps are summed until the sum reaches the remaining columns'
        // share of childHeightTotal. For example, 900 over 3 columns from index 0 gives a target
        // of 300, and gaps of 120 stop at 360.
        if (nrv().PageSetup.EqualColumnWidth || AreColumnWidthsUniform())
        {
            foreach (float gap in leftGaps)
            {
                total_columns_width += gap;
                if (total_columns_width >= childHeightTotal / (layout_column_count - columnIndex))
                    break;
            }
        }
        else
        {
            total_columns_width = CalculateColumnHeight();
        }

        if (columnWidths != null)
        {
            foreach (float temp_width in columnWidths)
            {
                total_columns_width += temp_width;
            }
            columnWidths.Clear();
        }

        // The result is rounded up, so 360.2 becomes 361.
        return (float)System.Math.Ceiling((double)total_columns_width);
    }

    /// <summary>
    /// Height of a column when the column widths differ.
    /// </summary>
    private float CalculateColumnHeight()
    {
        float total_columns_width = 0f;
        int min_widget_column_index = FindMinWidthColumn();
        int max_widget_columns_index = FindMaxWidthColumn();
        float firstLineHeight = GetFirstLineHeight();

        // This is the width difference between the widest and the narrowest column.
        float procol_width = nrv().Columns[max_widget_columns_index].Width - nrv().Columns[min_widget_column_index].Width;

        // This branch is taken when the widest column is less than twice the narrowest, and the
        // order of their indices picks the formula.
        if (procol_width < nrv().Columns[min_widget_column_index].Width)
        {
            if (max_widget_columns_index >= min_widget_column_index)
            {
                total_columns_width = procol_width * childHeightTotal / baseHeight
                    + procol_width * nrv().Columns[min_widget_column_index].Width / (nrv().Columns.Count * nrv().Columns[max_widget_columns_index].Width);
                total_columns_width -= firstLineHeight;
            }
            else
            {
                total_columns_width = procol_width * childHeightTotal / baseHeight
                    + nrv().Columns.Count * nrv().Columns[max_widget_columns_index].Width / (procol_width * nrv().Columns[min_widget_column_index].Width);
            }

            float ratio = nrv().Columns[max_widget_columns_index].Width / nrv().Columns[min_widget_column_index].Width;
            // Only the decimal digits of the width ratio are used. For example, widths 300 and 200
            // give 1.5 and the digits "5", and with 2 columns and childHeightTotal 900 the
            // fraction is 5 × 900 / (2 × 10) = 225. A whole ratio has no '.', so the fraction
            // stays 0.
            string[] max_min = ratio.ToString(CultureInfo.InvariantCulture).Split(new char[] { '.' });
            float fraction = 0f;
            if (max_min.Length > 1)
            {
                fraction = (float)(Convert.ToDouble(max_min[1], CultureInfo.InvariantCulture) * childHeightTotal)
                    / (nrv().Columns.Count * (float)System.Math.Pow(10d, (double)max_min[1].Length));
            }
            total_columns_width -= fraction;
        }
        else
        {
            // When the widest column is at least twice the narrowest, the height comes from
            // baseHeight scaled by childHeightTotal over the narrowest width. The summed width
            // deviations are then subtracted.
            float max_width = baseHeight * childHeightTotal / nrv().Columns[min_widget_column_index].Width - childHeightTotal;
            float total_width = 0f;
            for (int index = 0; index < nrv().Columns.Count; index++)
            {
                total_width += (2 * nrv().Columns.Count - 1) * System.Math.Abs(nrv().Columns[index].Width - nrv().Columns[min_widget_column_index].Width);
            }

            total_columns_width = max_width - (nrv().Columns.Count - 1) * total_width;
        }

        return total_columns_width;
    }
}
