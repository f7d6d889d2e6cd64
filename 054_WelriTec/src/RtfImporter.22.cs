internal partial class RtfImporter : System.IDisposable {
    /// <summary>
    /// Sets the cell's width mode and size from the parsed RTF width type, then copies the visual
    /// properties. A width type outside the four handled cases leaves the cell's width untouched.
    /// </summary>
    private void ApplyCellFormat(WelriTec.TableCell cell, WelriTec.Formatting.CellFormat format) {
        switch (format.RtfCellWidthType) {
        case WelriTec.WidthType.None:
        case WelriTec.WidthType.Auto:
            // Auto or unset widths become a fixed point width only when the layout from jic() is
            // Fixed and a positive CellWidth is known. Otherwise the cell is reset to width 0 with
            // Auto sizing.
            if (jic().LayoutType != WelriTec.Documents.LayoutType.Fixed) {
                cell.Width = 0f;
                cell.WidthType = WelriTec.FtsWidth.Auto;
            } else if (format.CellWidth > 0f) {
                cell.Width = format.CellWidth;
                cell.WidthType = WelriTec.FtsWidth.Point;
            } else {
                cell.Width = 0f;
                cell.WidthType = WelriTec.FtsWidth.Auto;
            }
            break;
        case WelriTec.WidthType.Percentage:
            // A calculated width uses the precomputed scaling. A raw value is divided by 50, so an
            // RtfCellWidth of 2500 gives a scaling of 50 and 5000 gives 100.
            if (format.IsRtfCellwidthCalc) {
                cell.Scaling = format.CellScaling;
            } else {
                cell.Scaling = format.RtfCellWidth / 50f;
            }
            cell.WidthType = WelriTec.FtsWidth.Percentage;
            break;
        case WelriTec.WidthType.Twip:
            // Both branches end in point widths. The raw value is in twips, so 1440 gives 72
            // points.
            if (format.IsRtfCellwidthCalc) {
                cell.Width = format.CellWidth;
                cell.WidthType = WelriTec.FtsWidth.Point;
            } else {
                cell.Width = format.RtfCellWidth / 20f;
                cell.WidthType = WelriTec.FtsWidth.Point;
            }
            break;
        }
        cell.CellFormat.BackColor = format.BackColor;
        // The cell gets a new Borders instance, and each side is filled by copying its type, color
        // and width. The cell's borders are never assigned the source's Borders object itself.
        cell.CellFormat.Borders = new WelriTec.Documents.Borders();
        CopyBorder(cell.CellFormat.Borders.Left, format.Borders.Left);
        CopyBorder(cell.CellFormat.Borders.Right, format.Borders.Right);
        CopyBorder(cell.CellFormat.Borders.Top, format.Borders.Top);
        CopyBorder(cell.CellFormat.Borders.Bottom, format.Borders.Bottom);
        cell.CellFormat.FitText = format.FitText;
        cell.CellFormat.ForeColor = format.ForeColor;
        cell.CellFormat.IsAutoResized = format.IsAutoResized;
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
    }
    /// <summary>
    /// Row formatting goes entirely through CopyRowFormat onto the row's existing RowFormat.
    /// </summary>
    private void ApplyRowFormat(WelriTec.TableRow row, WelriTec.Formatting.RowFormat format) {
        CopyRowFormat(row.RowFormat, format);
    }
    /// <summary>
    /// Guarded properties are copied only when the source reports a value for their numeric key, so
    /// unset source properties leave the target's current values in place. LayoutType and
    /// WrapTextAround are copied unconditionally, and paddings and all six borders are always
    /// transferred.
    /// </summary>
    private void CopyRowFormat(WelriTec.Formatting.RowFormat target, WelriTec.Formatting.RowFormat source) {
        if (source.HasValue(103)) {
            target.IsAutoResized = source.IsAutoResized;
        }
        if (source.HasValue(108)) {
            target.BackColor = source.BackColor;
        }
        if (source.HasValue(104)) {
            target.Bidi = source.Bidi;
        }
        if (source.HasValue(52)) {
            target.CellSpacing = source.CellSpacing;
        }
        if (source.HasValue(105)) {
            target.HorizontalAlignment = source.HorizontalAlignment;
        }
        if (source.HasValue(2)) {
            target.Height = source.Height;
        }
        if (source.HasValue(103)) {
            target.IsAutoResized = source.IsAutoResized;
        }
        if (source.HasValue(106)) {
            target.IsBreakAcrossPages = source.IsBreakAcrossPages;
        }
        target.LayoutType = source.LayoutType;
        if (source.HasValue(53)) {
            target.LeftIndent = source.LeftIndent;
        }
        if (source.HasValue(110)) {
            target.TextureStyle = source.TextureStyle;
        }
        target.WrapTextAround = source.WrapTextAround;
        if (source.HasValue(107)) {
            target.RowIndent = source.RowIndent;
        }
        // The positioning fields use their own key set on the Positioning object, checked
        // independently of the row-level keys above.
        if (source.Positioning.HasValue(66)) {
            target.Positioning.DistanceFromBottom = source.Positioning.DistanceFromBottom;
        }
        if (source.Positioning.HasValue(67)) {
            target.Positioning.DistanceFromLeft = source.Positioning.DistanceFromLeft;
        }
        if (source.Positioning.HasValue(68)) {
            target.Positioning.DistanceFromRight = source.Positioning.DistanceFromRight;
        }
        if (source.Positioning.HasValue(65)) {
            target.Positioning.DistanceFromTop = source.Positioning.DistanceFromTop;
        }
        if (source.Positioning.HasValue(59)) {
            target.Positioning.HorizPositionAbs = source.Positioning.HorizPositionAbs;
        }
        if (source.Positioning.HasValue(61)) {
            target.Positioning.HorizPosition = source.Positioning.HorizPosition;
        }
        if (source.Positioning.HasValue(63)) {
            target.Positioning.HorizRelationTo = source.Positioning.HorizRelationTo;
        }
        if (source.Positioning.HasValue(60)) {
            target.Positioning.VertPositionAbs = source.Positioning.VertPositionAbs;
        }
        if (source.Positioning.HasValue(62)) {
            target.Positioning.VertPosition = source.Positioning.VertPosition;
        }
        if (source.Positioning.HasValue(64)) {
            target.Positioning.VertRelationTo = source.Positioning.VertRelationTo;
        }
        target.LayoutType = source.LayoutType;
        target.Paddings.ImportContainer(source.Paddings);
        CopyBorder(target.Borders.Left, source.Borders.Left);
        CopyBorder(target.Borders.Right, source.Borders.Right);
        CopyBorder(target.Borders.Top, source.Borders.Top);
        CopyBorder(target.Borders.Bottom, source.Borders.Bottom);
        CopyBorder(target.Borders.Horizontal, source.Borders.Horizontal);
        CopyBorder(target.Borders.Vertical, source.Borders.Vertical);
    }
    /// <summary>
    /// Only type, color and line width are copied. Any other border properties on the target keep
    /// their values.
    /// </summary>
    private void CopyBorder(WelriTec.Formatting.Border target, WelriTec.Formatting.Border source) {
        target.BorderType = source.BorderType;
        target.Color = source.Color;
        target.LineWidth = source.LineWidth;
    }
    /// <summary>
    /// Stores a finished paragraph in the current body, creating the first section on demand, and
    /// then records the paragraph's format as the base for later paragraphs.
    /// </summary>
    private void AddParagraph(WelriTec.Interface.IParagraph paragraph) {
        if (BorderStyles.Count > 0) {
            foreach (System.Collections.Generic.KeyValuePair<int, ParagraphProps> item in BorderStyles) {
                // For each BorderStyles entry, a tab built from the entry's joo, jop and joq
                // values is added unless wle returns true for those same values. This keeps a
                // paragraph that already holds the tab from getting a second copy.
                if (!paragraph.Format.Tabs.wle(item.Value.joo(), item.Value.jop(), item.Value.joq())) {
                    paragraph.Format.Tabs.AddTab(item.Value.joo(), item.Value.jop(), item.Value.joq());
                }
            }
        }
        // The first paragraph before any section exists creates one with equal column widths and
        // makes its body current.
        if (currentSection == null) {
            currentSection = document.AddSection();
            currentSection.PageSetup.EqualColumnWidth = true;
            currentBody = currentSection.Body;
        }
        // Covers a section that exists while no body has been selected yet.
        if (currentBody == null) {
            currentBody = currentSection.Body;
        }
        currentBody.Items.Add(paragraph);
        // The depth is synchronised with the pending item count once the paragraph is placed.
        pendingDepth = pendingItemCount;
        baseParagraphFormat = paragraph.Format;
        // The paragraph-end mark takes the character format in effect at this point.
        // currentParagraph is then cleared, so the next paragraph must be created fresh.
        ApplyCharacterFormat(paragraph.BreakCharacterFormat, CurrentFormat);
        currentParagraph = null;
    }
    /// <summary>
    /// After the section is appended, the body of the document's last section becomes current.
    /// </summary>
    private void AddSection(WelriTec.Interface.ISection section) {
        document.ChildObjects.Add(section);
        currentBody = document.LastSection.Body;
    }
    /// <summary>
    /// Convert.ToInt32 throws for non-numeric or out-of-range text. Twips are divided by 20 in
    /// float arithmetic, so "-360" gives -18 points and "30" gives 1.5.
    /// </summary>
    private float TwipsToPoints(string value) {
        int twips = System.Convert.ToInt32(value);
        float points = System.Convert.ToSingle(twips / 20f);
        return points;
    }
    /// <summary>
    /// Splits a control word into letters (index 0) and numeric characters (index 1). Digits are
    /// collected wherever they occur, so "fs24" gives "fs" and "24", "li-720" gives "li" and
    /// "-720", and "a1b2" gives "ab" and "12". An element with no characters stays null.
    /// </summary>
    private string[] SplitTextAndNumber(string value) {
        string[] parts = new string[2];
        for (int i = 0; i < value.Length; i++) {
            char c = value[i];
            if (char.IsDigit(c)) {
                parts[1] += c;
                continue;
            }
            // A minus sign joins the number only when a digit follows it. A trailing or isolated
            // '-' stays in the text part.
            if (IsNegativeNumberAt(value, i)) {
                parts[1] += c;
                continue;
            }
            parts[0] += c;
        }
        return parts;
    }
    private bool IsNegativeNumberAt(string value, int index) {
        // The index check comes before reading index + 1, so a '-' in the last position returns
        // false instead of reading past the end.
        if (value[index] == '-' && index < value.Length - 1) {
            return char.IsDigit(value[index + 1]);
        }
        return false;
    }
    /// <summary>
    /// Resets the paragraph-end mark's character format and then reapplies only the current
    /// properties that are set. A zero size, an empty font name and Color.Empty are all skipped.
    /// </summary>
    private void ApplyBreakCharacterFormat(WelriTec.Interface.IParagraph paragraph) {
        paragraph.BreakCharacterFormat.ClearFormatting();
        if (CurrentFormat.FontSize > 0f) {
            paragraph.BreakCharacterFormat.FontSize = CurrentFormat.FontSize;
        }
        if (CurrentFormat.FontName.Length > 0) {
            paragraph.BreakCharacterFormat.FontName = CurrentFormat.FontName;
        }
        // Bold and italic are applied only in the True state. Any other state leaves them as they
        // were after the clear.
        if (CurrentFormat.BoldState == RtfImporter.ThreeState.True) {
            paragraph.BreakCharacterFormat.Bold = true;
        }
        if (CurrentFormat.ItalicState == RtfImporter.ThreeState.True) {
            paragraph.BreakCharacterFormat.Italic = true;
        }
        if (CurrentFormat.TextColor != System.Drawing.Color.Empty) {
            paragraph.BreakCharacterFormat.TextColor = CurrentFormat.TextColor;
        }
        if (CurrentFormat.Highlight != System.Drawing.Color.Empty) {
            paragraph.BreakCharacterFormat.HighlightColor = CurrentFormat.Highlight;
        }
        if (CurrentFormat.NoUnderlineState == RtfImporter.ThreeState.True) {
            paragraph.BreakCharacterFormat.UnderlineStyle = WelriTec.Documents.UnderlineStyle.Single;
        }
    }
}
