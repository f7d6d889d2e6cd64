/*
 * Decides whether one inline layout element fits in the given area and builds its layout box, a
 * split, or a break result. Floating shapes and text runs whose line height, grid pitch or spacing
 * exceeds the area height return early with a break. Footnotes are laid out first so their height
 * can be reserved. The measured size is then adjusted by the area, frame and empty-paragraph rules
 * and run through a chain of fit tests, each of which can only turn the result to "fits". The
 * result goes out through shared fields: enum263_0 holds the break kind, bool_3 an overflow flag,
 * sizeF_0 the size that overflowed, and class623_0 the box.
 */
using WelriTec;
using WelriTec.Documents;
using WelriTec.Fields;
using WelriTec.Interface;
using System;
using System.Collections.Generic;
using System.Drawing;

internal partial class InlineItemLayouter : BlockLayouter
{
    /// <summary>
    /// Every exit except one returns class623_0. The exception is the fragment placed beside a
    /// floating obstacle in the non-fitting branch, which FitTextFragment returns directly. Callers
    /// read the outcome from the break kind in enum263_0, and on a break from bool_3 and sizeF_0.
    /// </summary>
    public override BoundsBox LayoutElement(RectangleF area)
    {
        // Scale and sizeF_0 are cleared first so values from an earlier call cannot survive into
        // an early return. sizeF_0 is only written again on the overflow paths.
        Scale = 0f;
        sizeF_0 = SizeF.Empty;
        method_17(area);
        // This copy of the original width is the split width for the fallback at 665. Only the
        // compression branch at 639 replaces it.
        float availableWidth = area.Width;
        ILayoutElement element = Host;
        // Two kinds of host take this path: a ShapeObject that is not inline, and an sprホ whose
        // method_57 result is set behind or in front of text. Each needs one line of its anchor
        // paragraph. That line's height comes from measuring a single space in the paragraph run
        // returned by method_83.
        if ((Host is ShapeObject && (Host as ShapeObject).TextWrappingStyle != TextWrappingStyle.Inline) || (Host is sprホ && (Host as sprホ).method_57() != null && ((Host as sprホ).method_57().TextWrappingStyle == TextWrappingStyle.Behind || (Host as sprホ).method_57().TextWrappingStyle == TextWrappingStyle.InFrontOfText)))
        {
            Paragraph anchorParagraph = (Host as ParagraphBase).method_50();
            TextRange rt = anchorParagraph.method_83();
            SizeF spaceSize = method_5().method_409(rt, " ");
            float anchorLineHeight = spaceSize.Height;
            LineSpacingRule lineSpacingRule = anchorParagraph.Format.LineSpacingRule;
            // Worked example with a measured space height of 14. Exactly 18 gives 18. AtLeast 12
            // gives Math.Max(12, 14) = 14. Any other rule keeps 14.
            if (lineSpacingRule != LineSpacingRule.Exactly)
            {
                if (lineSpacingRule == LineSpacingRule.AtLeast)
                {
                    anchorLineHeight = Math.Max(anchorParagraph.Format.LineSpacing, anchorLineHeight);
                }
            }
            else
            {
                anchorLineHeight = anchorParagraph.Format.LineSpacing;
            }
            // A row with an exact height caps the anchor line. A 10-high row with a 14-high line
            // gives 10.
            if (anchorParagraph.IsInCell)
            {
                TableCell anchorCell = anchorParagraph.method_78();
                if (anchorCell.OwnerRow.RowFormat.HeightType == TableRowHeightType.Exactly)
                {
                    anchorLineHeight = Math.Min(anchorLineHeight, anchorCell.OwnerRow.RowFormat.Height);
                }
            }
            // When the anchor line is taller than the area, by more than the 0.75 passed to
            // smethod_8, the layout breaks without placing anything. bool_3 then records whether
            // the line is also taller than class622_0.method_11().
            if (FloatComparer.smethod_8(anchorLineHeight, area.Height, 0.75) > 0)
            {
                enum263_0 = BreakKind.const_1;
                bool_3 = (anchorLineHeight > class622_0.method_11().Height);
                return class623_0;
            }
        }
        // This stays empty unless the footnote branch lays out a note. It is added into neededSize
        // at 235.
        SizeF footnoteSize = SizeF.Empty;
        // The measured size is the starting point for all later tests. lineHeight follows the
        // measured height unless the paragraph uses exact spacing (77). It is read only by the
        // grid test at 470.
        SizeF size = element.imethod_3(method_5());
        float lineHeight = size.Height;
        GridPitchType pitchType = GridPitchType.NoGrid;
        if (element is TextRange || element is RangeWrapper)
        {
            RangeWrapper wrapper = element as RangeWrapper;
            // A RangeWrapper contributes its inner element from method_4. If a run belongs to an
            // empty paragraph, that paragraph is preferred over the one from method_50.
            ILayoutElement textSource = (element is TextRange) ? element : wrapper.method_4();
            TextRange textRange = textSource as TextRange;
            Paragraph textParagraph = (textRange.OwnerEmptyParagraph != null) ? textRange.OwnerEmptyParagraph : textRange.method_50();
            float lineSpacing = size.Height;
            if (textParagraph != null)
            {
                // The grid pitch is captured here so the late grid test at 470 can use it.
                pitchType = textParagraph.method_77().PageSetup.PitchType;
                LineSpacingRule spacingRule = textParagraph.Format.LineSpacingRule;
                // This repeats the anchor rule above with one difference: an exact spacing also
                // replaces lineHeight. Example: AtLeast 12 with a measured 9 gives a spacing of
                // 12, but lineHeight stays 9.
                if (spacingRule != LineSpacingRule.Exactly)
                {
                    if (spacingRule == LineSpacingRule.AtLeast)
                    {
                        lineSpacing = Math.Max(textParagraph.Format.LineSpacing, lineSpacing);
                    }
                }
                else
                {
                    lineSpacing = textParagraph.Format.LineSpacing;
                    lineHeight = lineSpacing;
                }
                // The grid check below applies only to paragraphs in an auto-height row with
                // horizontal text, inside a table that is not a text box.
                bool autoHeightRow = false;
                Table ownerTable = textParagraph.GetOwnerTable();
                if (ownerTable != null && !ownerTable.IsTextBox)
                {
                    TableCell ownerCell = textParagraph.method_78();
                    if (ownerCell != null && ownerCell.OwnerRow.HeightType == TableRowHeightType.Auto && ownerCell.CellFormat.TextDirection == TextDirection.HorizontalText)
                    {
                        autoHeightRow = true;
                    }
                }
                // When method_71 is false, the paragraph snaps to the grid without exact spacing,
                // and its section grid is LinesOnly with method_27 agreeing, the break happens as
                // soon as the section line pitch exceeds the area height.
                if (!textParagraph.method_71() && autoHeightRow && textParagraph.Format.SnapToGrid && textParagraph.Format.LineSpacingRule != LineSpacingRule.Exactly)
                {
                    Section gridSection = textParagraph.method_77();
                    bool snapsToGrid = method_27(textParagraph);
                    if ((gridSection != null && gridSection.PageSetup.PitchType == GridPitchType.LinesOnly) && snapsToGrid && FloatComparer.smethod_1(gridSection.PageSetup.LinePitch, area.Height, false) > 0)
                    {
                        enum263_0 = BreakKind.const_1;
                        bool_3 = (gridSection.PageSetup.LinePitch > class622_0.method_11().Height);
                        return class623_0;
                    }
                }
                // This breaks when the spacing is taller than the remaining area but still shorter
                // than the height of the page rectangle from method_98. The text can then move on
                // rather than being forced in. Multiple spacing and rows of exact height are
                // excluded. _enabled is set only on this path.
                if (!textParagraph.method_71() && textParagraph.Format.LineSpacingRule != LineSpacingRule.Multiple && FloatComparer.smethod_1(lineSpacing, area.Height, false) > 0 && FloatComparer.smethod_1(method_5().vmethod_0().method_98().Height, lineSpacing, false) > 0 && (!textParagraph.IsInCell || textParagraph.method_78().OwnerRow.RowFormat.HeightType != TableRowHeightType.Exactly))
                {
                    enum263_0 = BreakKind.const_1;
                    _enabled = true;
                    bool_3 = (lineSpacing > class622_0.method_11().Height);
                    if (bool_3)
                    {
                        sizeF_0 = size;
                    }
                    return class623_0;
                }
            }
        }
        // A real footnote whose layout properties report method_5 as false is laid out now. Its
        // body height can then be reserved on the current page together with its reference.
        if ((element is Footnote) && (element as Footnote).FootnoteType == FootnoteType.Footnote && !(element.imethod_0() as LayoutProperties).method_5())
        {
            Paragraph noteParagraph = (element as Footnote).OwnerParagraph;
            Section noteSection = noteParagraph.method_77();
            BlockLayouter noteLayouter = BlockLayouter.smethod_0((element as Footnote).TextBody, method_15());
            RectangleF pageArea = method_5().vmethod_0().method_98();
            // The note area starts at the page rectangle. It keeps the full page height for a
            // reference inside a cell, and otherwise only the remaining area height.
            RectangleF noteArea = new RectangleF(pageArea.X, pageArea.Y, pageArea.Width, noteParagraph.IsInCell ? pageArea.Height : area.Height);
            // Worked example: with no column entries, a 612-wide page with margins of 72 and 72
            // gives 612 - 72 - 72 = 468. A single column of nonzero width uses that width.
            // Anything else uses the width of method_144().method_11().
            if (noteSection.Columns.Count == 0)
            {
                noteArea.Width = noteSection.PageSetup.PageSize.Width - noteSection.PageSetup.Margins.Left - noteSection.PageSetup.Margins.Right;
            }
            else if (noteSection.Columns.Count == 1 && noteSection.Columns[0].Width != 0f)
            {
                noteArea.Width = noteSection.Columns[0].Width;
            }
            else
            {
                noteArea.Width = method_5().method_144().method_11().Width;
            }
            // When the current line item from method_6 is a Paragraph, its bounds height is taken
            // off the note area.
            if (_context.method_6().__n2b5a9ce37229da82c841e0f3() is Paragraph)
            {
                noteArea.Height -= _context.method_6().__nacd8b3b92b2a594483ba5d5b().Height;
            }
            // The first note on a page loses a fixed 12 from its area. This matches the extra 12
            // added at 238, where the count is 1 after that first box has been added.
            if (method_5().vmethod_0().method_14().Count == 0)
            {
                noteArea.Height -= 12f;
            }
            // If nothing is left for the note, method_17 receives the method_16 counter minus one,
            // and the line breaks with the overflow flag set.
            if (noteArea.Height <= 0f)
            {
                sprㅇ pageLayouter = method_5().vmethod_0();
                pageLayouter.method_17(pageLayouter.method_16() - 1);
                enum263_0 = BreakKind.const_1;
                bool_3 = true;
                return class623_0;
            }
            // method_156 is switched on only for the nested note layout and switched off straight
            // afterwards. Other layout calls therefore see it cleared.
            method_5().method_156(true);
            BoundsBox noteBox = noteLayouter.LayoutElement(noteArea);
            method_5().method_156(false);
            // When the note body is split, the leftover ElementWrapper is handed to method_43 to
            // continue later. When the note broke before placing any child, the same rollback as
            // at 140 is applied.
            if (noteLayouter.method_2() == BreakKind.const_2 && noteLayouter.method_1() is ElementWrapper)
            {
                method_5().method_43(noteLayouter.method_1() as ElementWrapper);
            }
            else if (noteLayouter.method_2() == BreakKind.const_1 && noteBox.__n7e9b26bfacc5b658214e59b0().Count == 0)
            {
                sprㅇ currentPageLayouter = method_5().vmethod_0();
                currentPageLayouter.method_17(currentPageLayouter.method_16() - 1);
                enum263_0 = BreakKind.const_1;
                bool_3 = true;
                return class623_0;
            }
            (element.imethod_0() as SectionLayoutInfo).method_34(noteBox.__nacd8b3b92b2a594483ba5d5b().Height);
            footnoteSize = noteBox.__nacd8b3b92b2a594483ba5d5b().Size;
            if (!method_5().vmethod_0().method_14().Contains(noteBox))
            {
                method_5().vmethod_0().method_14().method_7(noteBox);
            }
            (noteSection.interface18_0 as LayoutProperties).method_4(true);
            (noteParagraph.interface18_0 as LayoutProperties).method_4(true);
            (element.imethod_0() as LayoutProperties).method_6(true);
            // For a reference inside a cell, the row and its table each add the note height to
            // their stored method_7 value. Example: 20 + 30 = 50.
            if (noteParagraph.IsInCell)
            {
                ((noteParagraph.Owner.Owner as TableRow).interface18_0 as LayoutProperties).method_4(true);
                LayoutProperties rowInfo = (noteParagraph.Owner.Owner as TableRow).interface18_0 as LayoutProperties;
                rowInfo.method_8(rowInfo.method_7() + noteBox.__nacd8b3b92b2a594483ba5d5b().Height);
                ((noteParagraph.Owner.Owner as TableRow).OwnerTable.interface18_0 as LayoutProperties).method_4(true);
                LayoutProperties tableInfo = (noteParagraph.Owner.Owner as TableRow).OwnerTable.interface18_0 as LayoutProperties;
                tableInfo.method_8(tableInfo.method_7() + noteBox.__nacd8b3b92b2a594483ba5d5b().Height);
            }
        }
        // A column break claims the whole remaining area height at zero width, so the rest of the
        // column is used up. Its box is reduced to an empty size at 709.
        if ((element is Break) && (element as Break).BreakType == BreakType.ColumnBreak)
        {
            size = new SizeF(0f, area.Height);
            Section breakSection = (element as Break).method_1();
            if (breakSection != null)
            {
                ((IElementHost)breakSection).imethod_0().imethod_77(true);
            }
        }
        // method_91 can change the area by reference, so every fit test below sees the adjusted
        // area.
        method_91(element, size, ref area);
        // hostRange is non-null only for a TextRange host or a RangeWrapper around one. Several
        // later branches depend on that.
        TextRange hostRange = (Host is TextRange) ? (Host as TextRange) : ((Host is RangeWrapper && (Host as RangeWrapper).method_4() is TextRange) ? ((Host as RangeWrapper).method_4() as TextRange) : null);
        FrameLayoutContext frame = element.imethod_0() as FrameLayoutContext;
        bool forceFit = false;
        // In a frame, a stored value that differs from the float.MinValue sentinel is passed to
        // frame.method_46. method_67 then may adjust the area and size by reference, and it
        // decides forceFit.
        if (frame != null)
        {
            if (hostRange != null)
            {
                Paragraph frameParagraph = (hostRange.OwnerParagraph != null) ? hostRange.OwnerParagraph : ((hostRange.OwnerEmptyParagraph != null) ? hostRange.OwnerEmptyParagraph : null);
                if (frameParagraph != null && frameParagraph.Format.IsFrame && (frameParagraph.interface18_0 as LineLayoutInfo).method_70() != -3.40282347E+38f)
                {
                    frame.method_46(frameParagraph, (frameParagraph.interface18_0 as LineLayoutInfo).method_70(), frame);
                }
            }
            forceFit = method_67(ref area, ref size);
            // Under these border conditions the host text is turned into a single tab. This needs
            // hostRange, so it applies only to a text host inside a frame.
            if (hostRange != null && ((interface16_0 as CellBorders).method_3() || (interface16_0 as CellBorders).method_6()))
            {
                hostRange.Text = "\t";
            }
        }
        // A horizontal-rule shape always clears forceFit on this path. Any other element ORs in
        // method_26 of the current line's item, so an earlier true is kept.
        if (Context.method_6().__n7e9b26bfacc5b658214e59b0().method_0() != null)
        {
            if (element is ShapeObject && (element as ShapeObject).HorizontalRule.method_0())
            {
                forceFit = false;
            }
            else
            {
                forceFit |= Context.method_6().__n7e9b26bfacc5b658214e59b0().method_0().method_26();
            }
        }
        bool clientLayOut;
        if (method_3().imethod_2() && class622_0.method_3() != 0.0)
        {
            clientLayOut = (class622_0.method_2() != 0.0);
        }
        else
        {
            clientLayOut = false;
        }
        // The right edge uses the size before any width additions. It is read only by the frame
        // test at 265.
        float rightEdge = area.X + size.Width;
        SizeF neededSize = size;
        // The needed height includes the note. Example: a 14-high run with a 40-high note needs
        // 54, or 66 when this is the page's only note box.
        neededSize.Height += footnoteSize.Height;
        if (footnoteSize.Height != 0f && method_5().vmethod_0().method_14().Count == 1)
        {
            neededSize.Height += 12f;
        }
        bool useNeededSize = false;
        if (hostRange != null)
        {
            // When the host starts at position 0 and holds the whole run text, the paragraph's
            // method_85 width is added to the needed width. An empty-paragraph mark whose
            // imethod_36 is true instead takes the width of "w" in the break character format, and
            // that needed size replaces size at 259.
            string hostText = (Host is TextRange) ? (Host as TextRange).Text : (Host as ITextContent).imethod_5();
            Paragraph hostParagraph = hostRange.OwnerParagraph;
            if (hostRange.StartPos == 0 && !string.IsNullOrEmpty(hostText) && hostText == hostRange.Text && hostParagraph != null)
            {
                sprハ paragraphInfo = ((IElementHost)hostParagraph).imethod_0() as sprハ;
                neededSize.Width += paragraphInfo.method_85();
            }
            else if (hostParagraph == null && hostRange.OwnerEmptyParagraph != null && Host.imethod_0().imethod_36())
            {
                Paragraph emptyParagraph = hostRange.OwnerEmptyParagraph;
                SizeF markSize = method_5().method_407("w", emptyParagraph.BreakCharacterFormat);
                neededSize.Width = markSize.Width;
                useNeededSize = true;
            }
        }
        // method_73 decides the overflow from neededSize, which includes note height and added
        // widths. The following tests then compare the plain size against class622_0.method_11().
        bool exceeds = method_73(neededSize);
        size = (useNeededSize ? neededSize : size);
        bool fits;
        if (!exceeds)
        {
            fits = true;
        }
        else if (frame != null && rightEdge <= frame.class642_0.method_6() && size.Height <= class622_0.method_11().Height)
        {
            fits = true;
        }
        else if (size.Width < class622_0.method_11().Width && size.Height <= class622_0.method_11().Height)
        {
            fits = true;
        }
        else
        {
            fits = (element is Symbol) && size.Width < class622_0.method_11().Width && size.Height <= class622_0.method_11().Height;
        }
        // When method_13 has no width and method_40 holds, a paragraph outside a cell still
        // accepts PAGE or NUMPAGES fields. It also accepts a run directly before such a field, or
        // a run between a field separator and a field end.
        if (class622_0.method_13().Width <= 0f && !fits && method_40())
        {
            Paragraph fieldParagraph = method_46(element);
            object candidate = element;
            if (fieldParagraph != null && !fieldParagraph.IsInCell && ((candidate is TextRange && (candidate as TextRange).GetNextWidgetSibling() is Field && ((candidate as TextRange).GetNextWidgetSibling() as Field).DocumentObjectType == DocumentObjectType.Field && ((((candidate as TextRange).GetNextWidgetSibling() as Field).Type == FieldType.FieldPage) || ((candidate as TextRange).GetNextWidgetSibling() as Field).Type == FieldType.FieldNumPages)) || (candidate is Field && (candidate as Field).DocumentObjectType == DocumentObjectType.Field && (((candidate as Field).Type == FieldType.FieldPage) || (candidate as Field).Type == FieldType.FieldNumPages)) || (candidate is TextRange && (candidate as TextRange).GetNextWidgetSibling() is FieldMark && ((candidate as TextRange).GetNextWidgetSibling() as FieldMark).Type == FieldMarkType.FieldEnd && (candidate as TextRange).GetPreviousWidgetSibling() is FieldMark && ((candidate as TextRange).GetPreviousWidgetSibling() as FieldMark).Type == FieldMarkType.FieldSeparator)))
            {
                fits = true;
            }
        }
        // An empty paragraph mark that is the only item of a cell is forced to fit. This applies
        // when that cell sits in a nested table whose row has positive height and the area has
        // positive height.
        if (!fits && element is TextRange && (element as TextRange).OwnerEmptyParagraph != null && (element as TextRange).OwnerEmptyParagraph.IsInCell && area.Height > 0f && (element as TextRange).OwnerEmptyParagraph.OwnerTextBody != null && (element as TextRange).OwnerEmptyParagraph.OwnerTextBody.Items.Count <= 1 && (element as TextRange).OwnerEmptyParagraph.GetOwnerTable().IsInCell && ((element as TextRange).OwnerEmptyParagraph.GetOwnerTable().Owner.Owner as TableRow).Height > 0f)
        {
            fits = true;
        }
        // An area less than 1 high still accepts a run from a paragraph in a cell of a table that
        // is a frame.
        if (!fits && area.Height < 1f)
        {
            Paragraph cellParagraph = null;
            if (element is TextRange || (element is RangeWrapper && (element as RangeWrapper).method_4() is TextRange))
            {
                TextRange cellRange = (element is TextRange) ? (element as TextRange) : ((element as RangeWrapper).method_4() as TextRange);
                if (cellRange.OwnerParagraph != null)
                {
                    cellParagraph = cellRange.OwnerParagraph;
                }
                else if (cellRange.OwnerEmptyParagraph != null)
                {
                    cellParagraph = cellRange.OwnerEmptyParagraph;
                }
            }
            if (cellParagraph != null && cellParagraph.IsInCell && cellParagraph.GetOwnerTable() != null && cellParagraph.GetOwnerTable().IsFrame)
            {
                fits = true;
            }
        }
        // BookmarkEnd and forced fits are accepted here, before any text-specific rescue.
        if (!fits && (element is BookmarkEnd | forceFit))
        {
            fits = true;
        }
        // fitsTrimmed marks a fit reached only by dropping the last character. Placement at 484
        // then uses method_63 instead of FitTextFragment.
        bool fitsTrimmed = false;
        if (!fits)
        {
            if (element is TextRange || element is RangeWrapper)
            {
                string elementText = (element is TextRange) ? (element as TextRange).Text : ((element is RangeWrapper) ? (element as ITextContent).imethod_5() : null);
                TextRange elementRange = (element is TextRange) ? (element as TextRange) : ((element is RangeWrapper) ? ((element as RangeWrapper).method_4() as TextRange) : null);
                string trimmedText = (!string.IsNullOrEmpty(elementText)) ? elementText.TrimEnd(new char[]
                {
                    ' '
                }).TrimEnd(new char[]
                {
                    '　'
                }) : string.Empty;
                if (!fits && trimmedText.Length >= 1)
                {
                    // If sprㄼ accepts the last character, the text without it is measured; a
                    // single character is measured whole. A single character may overhang the area
                    // by up to half its own width, which is passed as the tolerance to smethod_6.
                    if (sprㄼ.smethod_5(elementRange, false, trimmedText[trimmedText.Length - 1]) || (Context.method_6().method_34() && sprㄼ.smethod_2(trimmedText[trimmedText.Length - 1])))
                    {
                        string headText = (trimmedText.Length == 1) ? trimmedText : trimmedText.Substring(0, trimmedText.Length - 1);
                        if (!string.IsNullOrEmpty(headText) || trimmedText.Length == 1)
                        {
                            SizeF headSize = method_5().method_409(elementRange, headText);
                            if (FloatComparer.smethod_9(area.Width, 0.75) > 0 && FloatComparer.smethod_7(headSize.Height, area.Height) <= 0 && (FloatComparer.smethod_7(headSize.Width, area.Width) <= 0 || (trimmedText.Length == 1 && FloatComparer.smethod_6(headSize.Width, area.Width, headSize.Width / 2f) <= 0)))
                            {
                                fits = true;
                                fitsTrimmed = true;
                            }
                        }
                    }
                }
                // Text without tabs that does not belong to an empty paragraph fits when its
                // trimmed measurement lies inside the area. A trimmed empty text only needs its
                // height to fit. imethod_50 must hold and there must be no line breaks.
                // imethod_59(true) then records that the fit came from trimming.
                if (!fits && !string.IsNullOrEmpty(elementText) && !elementText.Contains("\t") && elementRange != null && elementRange.OwnerEmptyParagraph == null)
                {
                    elementText = elementText.TrimEnd(new char[]
                    {
                        ' '
                    }).TrimEnd(new char[]
                    {
                        '　'
                    });
                    SizeF textSize = method_5().method_409(elementRange, elementText);
                    if (((elementText.Length > 0 && area.Width > 0f && area.Height > 0f && textSize.Width <= area.Width && textSize.Height <= area.Height) || (elementText.Length <= 0 && area.Height > 0f && textSize.Height <= area.Height)) && element.imethod_0().imethod_50() && !elementText.Contains("\n") && !elementText.Contains("\r"))
                    {
                        fits = true;
                        element.imethod_0().imethod_59(true);
                    }
                }
                if (!fits && elementRange != null)
                {
                    Section textSection = elementRange.method_1();
                    if (textSection != null)
                    {
                        // An element taller than the section's ClientHeight and taller than
                        // class622_0.method_11() is placed anyway instead of being broken.
                        if (FloatComparer.smethod_6(size.Height, textSection.PageSetup.ClientHeight, 0.005f) > 0 && FloatComparer.smethod_6(size.Height, class622_0.method_11().Height, 0.005f) > 0)
                        {
                            fits = true;
                        }
                        else if (FloatComparer.smethod_8(size.Height, class622_0.method_11().Height, 0.5) <= 0 && elementRange.SplitOwnerTextRange != null)
                        {
                            if (elementRange.CharacterCategory == OpacityKind.Value1 || (!string.IsNullOrEmpty(elementText) && elementText.Length == 1 && sprㄼ.smethod_1(elementText[0])))
                            {
                                List<sprㄾ> currentMarks = (element is TextRange) ? (element as TextRange).CompressedPunctuations : ((element is RangeWrapper) ? (element as RangeWrapper).method_9() : null);
                                List<sprㄾ> nextMarks = null;
                                string nextText = string.Empty;
                                IDocumentObject followingSibling = elementRange.GetNextWidgetSibling();
                                if (followingSibling is TextRange)
                                {
                                    nextMarks = (followingSibling as TextRange).CompressedPunctuations;
                                    nextText = (followingSibling as TextRange).Text;
                                }
                                if ((currentMarks != null && currentMarks.Count > 0) || (nextMarks != null && nextMarks.Count > 0))
                                {
                                    float compressLimit = 0f;
                                    float compressWidth = 0f;
                                    float compressExtra = 0f;
                                    // method_92 is called only when the section allows compression
                                    // or bool_43 is set. It returns the compressed width and fills
                                    // the limit and extra values by reference.
                                    if (textSection.PageSetup.CharacterSpacingControl != CharacterSpacing.doNotCompress || textSection.Document.Settings.bool_43)
                                    {
                                        compressWidth = Context.method_6().method_92(Host, method_5(), (elementRange.OwnerParagraph != null) ? elementRange.OwnerParagraph.Format.TopLinePunctuation : false, ref compressLimit, ref compressExtra);
                                    }
                                    // Worked example: width 60 over 5 characters gives charWidth
                                    // 12. With area 50 and compressWidth 4, the run must stay
                                    // under 54 + 12 * 1.5 = 72 to enter. It must also be no wider
                                    // than 50 plus the limit.
                                    float charWidth = size.Width / (float)elementText.Length;
                                    float maxWidth = area.Width + compressLimit;
                                    float compressedWidth = area.Width + compressWidth;
                                    if (compressLimit > 0f && FloatComparer.smethod_9(area.Width, 0.75) > 0 && FloatComparer.smethod_8(size.Width, maxWidth, 0.75) <= 0 && FloatComparer.smethod_8(size.Width, compressedWidth + charWidth * 1.5, 0.005) < 0)
                                    {
                                        // Fitting within the compressed width is enough. Otherwise
                                        // the last mark of this run is prepared with method_17
                                        // when method_10 asks for it. Its method_9 value is then
                                        // added once for Value1 or three times for Value0 before
                                        // comparing with maxWidth.
                                        if (FloatComparer.smethod_8(size.Width, compressedWidth, 0.75) <= 0)
                                        {
                                            fits = true;
                                        }
                                        else if (currentMarks != null && currentMarks.Count > 0 && !string.IsNullOrEmpty(elementText) && char.IsPunctuation(elementText, elementText.Length - 1))
                                        {
                                            MergeState state = sprㄼ.smethod_0(elementText[elementText.Length - 1]);
                                            sprㄾ mark = currentMarks[currentMarks.Count - 1];
                                            if (mark.method_10())
                                            {
                                                mark.method_17(elementRange, method_5());
                                            }
                                            if (state == MergeState.Value1)
                                            {
                                                if (FloatComparer.smethod_8(size.Width + mark.method_9(), maxWidth, 0.75) <= 0)
                                                {
                                                    fits = true;
                                                }
                                            }
                                            else if (state == MergeState.Value0 && FloatComparer.smethod_8(size.Width + mark.method_9() * 3f, maxWidth, 0.75) <= 0)
                                            {
                                                fits = true;
                                            }
                                        }
                                        else if (nextMarks != null && nextMarks.Count > 0 && !string.IsNullOrEmpty(nextText) && char.IsPunctuation(nextText, 0))
                                        {
                                            MergeState nextState = sprㄼ.smethod_0(nextText[0]);
                                            sprㄾ nextMark = nextMarks[0];
                                            if (nextMark.method_10())
                                            {
                                                nextMark.method_17(followingSibling as TextRange, method_5());
                                            }
                                            if (nextState == MergeState.Value1)
                                            {
                                                float widthWithMark = size.Width + nextMark.method_9();
                                                if (FloatComparer.smethod_9(size.Width - area.Width, nextMark.method_4()) <= 0 && FloatComparer.smethod_8(widthWithMark, maxWidth, 0.75) <= 0)
                                                {
                                                    fits = true;
                                                }
                                            }
                                            else if (nextState == MergeState.Value0)
                                            {
                                                float widthWithMarks = size.Width + nextMark.method_9() * 3f;
                                                if (FloatComparer.smethod_9(size.Width - area.Width, nextMark.method_4()) <= 0 && FloatComparer.smethod_8(widthWithMarks, maxWidth, 0.75) <= 0)
                                                {
                                                    fits = true;
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
            // A shape with TextWrappingStyleEx const_0 fits when its overflow past
            // class622_0.method_11() is smaller than the compression allowance from method_92.
            if (!fits && element is ShapeObject && (element as ShapeObject).TextWrappingStyleEx == EnumShapeTextWrappingStyleEx.const_0)
            {
                ShapeObject shape = element as ShapeObject;
                Section shapeSection = shape.method_1();
                if (shapeSection != null)
                {
                    float shapeCompress = 0f;
                    float shapeExtra = 0f;
                    if (shapeSection.PageSetup.CharacterSpacingControl != CharacterSpacing.doNotCompress || shapeSection.Document.Settings.bool_43)
                    {
                        Context.method_6().method_92(Host, method_5(), (shape.OwnerParagraph != null) ? shape.OwnerParagraph.Format.TopLinePunctuation : false, ref shapeCompress, ref shapeExtra);
                        if (shapeCompress > 0f && FloatComparer.smethod_8(size.Width - class622_0.method_11().Width, shapeCompress, 0.75) < 0)
                        {
                            fits = true;
                        }
                    }
                }
            }
            // With a document grid, an element narrower than class622_0.method_11() fits when the
            // line height plus 1.5 is still below that height.
            if (!fits && lineHeight + 1.5f < class622_0.method_11().Height && (pitchType == GridPitchType.CharsAndLine || pitchType == GridPitchType.LinesOnly) && size.Width < class622_0.method_11().Width)
            {
                fits = true;
            }
        }
        // A merge field containing a newline that overflows by more than 1 in either direction is
        // refused, even after a rescue above.
        if (fits && element is MergeField && (element as MergeField).Text.Contains("\n") && (size.Width - class622_0.method_11().Width > 1f || size.Height - class622_0.method_11().Height > 1f))
        {
            fits = false;
        }
        // Placement tries the trimmed fit, then FitTextFragment unless forceFit is set. The
        // floating-shape layout runs only when neither produced a box and no break was set.
        if (fits)
        {
            BoundsBox result = null;
            if (fitsTrimmed)
            {
                result = method_63(Host, class622_0.method_13().Width);
            }
            if (result == null && !forceFit)
            {
                result = FitTextFragment(Host, size, area, class622_0.method_13().Width);
            }
            if (result == null && enum263_0 != BreakKind.const_1)
            {
                LayoutFloatingShape(size, element);
                if (forceFit)
                {
                    class623_0.method_27(forceFit);
                }
                class623_0.method_7(fitsTrimmed);
                string fragmentText = (element is TextRange) ? (element as TextRange).Text : ((element is RangeWrapper) ? (element as ITextContent).imethod_5() : null);
                RectangleF placedBounds = class623_0.__nacd8b3b92b2a594483ba5d5b();
                TextRange fragmentRange = (element is TextRange) ? (element as TextRange) : ((element is RangeWrapper) ? ((element as RangeWrapper).method_4() as TextRange) : null);
                // An empty-paragraph box narrower than a space is widened to a space. After a
                // table that wraps text, the box becomes square using the space height. Example: a
                // space of 3 by 12 becomes 12 by 12.
                if (fragmentRange != null && fragmentRange.OwnerEmptyParagraph != null)
                {
                    SizeF blankSize = method_5().method_409(fragmentRange, " ");
                    if (FloatComparer.smethod_6(placedBounds.Width, blankSize.Width, 0.005f) < 0)
                    {
                        Paragraph blankParagraph = fragmentRange.OwnerEmptyParagraph;
                        if (blankParagraph.PreviousSibling is Table && (blankParagraph.PreviousSibling as Table).TableFormat.WrapTextAround)
                        {
                            blankSize = new SizeF(blankSize.Height, blankSize.Height);
                        }
                        placedBounds = new RectangleF(placedBounds.Location, blankSize);
                        if (fragmentText == null)
                        {
                            fragmentText = string.Empty;
                        }
                    }
                }
                // method_68 returns the floating object overlapping the placed box. Text is split
                // around it only for a real wrapping style. A lone tab in this run or the previous
                // run skips the split, and so does a field whose FieldLayoutInfo reports
                // method_39.
                FloatingLayoutInfo floating = method_5().vmethod_0().method_68(placedBounds, class623_0.__n2b5a9ce37229da82c841e0f3());
                IDocumentObject previousSibling = (Host is TextRange && (Host as TextRange).GetPreviousWidgetSibling() != null) ? (Host as TextRange).GetPreviousWidgetSibling() : null;
                string previousText = (previousSibling is TextRange) ? (previousSibling as TextRange).Text : string.Empty;
                if ((class623_0.__n2b5a9ce37229da82c841e0f3() is TextRange || class623_0.__n2b5a9ce37229da82c841e0f3() is RangeWrapper) && !floating.method_0().IsEmpty && floating.method_2().method_0() != TextWrappingStyle.Inline && floating.method_2().method_0() != TextWrappingStyle.Behind && floating.method_2().method_0() != TextWrappingStyle.InFrontOfText && fragmentText != null
                    && (!fragmentText.Contains("\t") || fragmentText.Length != 1)
                    && (previousText == null || !previousText.Contains("\t") || previousText.Length != 1)
                    && (!(class623_0.__n2b5a9ce37229da82c841e0f3() is Field) || (class623_0.__n2b5a9ce37229da82c841e0f3().imethod_0() is FieldLayoutInfo && !(class623_0.__n2b5a9ce37229da82c841e0f3().imethod_0() as FieldLayoutInfo).method_39())))
                {
                    ITextContent content = Host as ITextContent;
                    // The split runs only when the height fits class622_0.method_11(), is within
                    // 0.5 of it, or method_74 allows it. Otherwise the line breaks and the size is
                    // kept when bool_3 is set.
                    if (content != null && (size.Height <= class622_0.method_11().Height || Math.Abs(class622_0.method_11().Height - size.Height) <= 0.5 || method_74()))
                    {
                        method_100(content, class622_0.method_13().Width);
                        RectangleF placed = class623_0.__nacd8b3b92b2a594483ba5d5b();
                        // A box reaching below the float is clipped to the float's bottom.
                        // Example: a box at Y 100, 20 high, with the float bottom at 115 becomes
                        // 15 high.
                        if (FloatComparer.smethod_9(placed.Bottom, floating.method_0().Bottom) > 0)
                        {
                            float clippedHeight = placed.Height - (placed.Bottom - floating.method_0().Bottom);
                            class623_0.Bounds = new RectangleF(placed.Location, new SizeF(placed.Width, clippedHeight));
                            // A clipped empty text box that starts at the left edge of an empty
                            // current line is flagged on its element with imethod_43.
                            if (Context != null && Context.method_6() != null && Context.method_6().__n7e9b26bfacc5b658214e59b0().Count == 0 && FloatComparer.smethod_9(Context.method_6().__nacd8b3b92b2a594483ba5d5b().Left, class623_0.__nacd8b3b92b2a594483ba5d5b().Left) == 0 && class623_0.__n2b5a9ce37229da82c841e0f3() is ITextContent && string.IsNullOrEmpty((class623_0.__n2b5a9ce37229da82c841e0f3() as ITextContent).imethod_5()))
                            {
                                element.imethod_0().imethod_43(true);
                            }
                        }
                    }
                    else
                    {
                        enum263_0 = BreakKind.const_1;
                        bool_3 = (size.Height > class622_0.method_11().Height);
                        if (bool_3)
                        {
                            sizeF_0 = size;
                        }
                    }
                }
                else
                {
                    // Without a float, the break kind is const_4 when the line reports method_48
                    // and method_3 does not report imethod_52; otherwise it is const_3. A PAGE
                    // field then takes the current page number from the document layouter and
                    // copies it to its SourceField.
                    LineLayoutInfo line = method_3() as LineLayoutInfo;
                    if ((line != null && line.method_48()) && !method_3().imethod_52())
                    {
                        enum263_0 = BreakKind.const_4;
                    }
                    else
                    {
                        enum263_0 = BreakKind.const_3;
                        if (method_9() is Field && ((method_9() as Field).Type == FieldType.FieldPage))
                        {
                            Field field = method_9() as Field;
                            int currentPageNum = field.Document.DocLayoter.vmethod_0().method_41();
                            (method_9() as Field).CurrentPageNum = currentPageNum;
                            if (field.SourceField != null)
                            {
                                field.SourceField.CurrentPageNum = currentPageNum;
                            }
                        }
                    }
                }
            }
            else
            {
                // A box produced by method_63 or FitTextFragment becomes the result directly,
                // without the floating-shape layout.
                class623_0 = result;
                method_41();
            }
        }
        else
        {
            // Not fitting: when this run and the previous run meet mid-word, with no space or
            // punctuation on either side, the run is first tried beside a wrapping float.
            IDocumentObject priorSibling = null;
            IDocumentObject followingWidget = null;
            if (Host is TextRange)
            {
                TextRange currentRange = Host as TextRange;
                priorSibling = currentRange.GetPreviousWidgetSibling();
                followingWidget = currentRange.GetNextWidgetSibling();
            }
            string priorText = (priorSibling is TextRange) ? (priorSibling as TextRange).Text : string.Empty;
            string currentText = (Host is TextRange) ? (Host as TextRange).Text : string.Empty;
            if (followingWidget is TextRange)
            {
                string followingText = (followingWidget as TextRange).Text;
            }
            if (!string.IsNullOrEmpty(currentText) && !currentText.StartsWith(" ") && currentText.Length > 0 && !char.IsPunctuation(currentText, 0) && !string.IsNullOrEmpty(priorText) && !priorText.EndsWith(" ") && priorText.Length > 0 && !char.IsPunctuation(priorText, priorText.Length - 1))
            {
                float availableSpace = 0f;
                RectangleF originalArea = area;
                RectangleF shapeArea = new RectangleF(area.Location, size);
                FloatingLayoutInfo obstacle = method_5().vmethod_0().method_68(shapeArea, Host);
                if (Host is TextRange && !obstacle.method_0().IsEmpty && obstacle.method_2().method_0() != TextWrappingStyle.Inline && obstacle.method_2().method_0() != TextWrappingStyle.Behind && obstacle.method_2().method_0() != TextWrappingStyle.InFrontOfText)
                {
                    // The space is what lies between the area start and the obstacle, or between
                    // the obstacle and the right edge of method_13. Example: area X 72 with the
                    // obstacle at X 200 leaves 128.
                    if (area.X < obstacle.method_0().X)
                    {
                        availableSpace = obstacle.method_0().X - area.X;
                    }
                    else
                    {
                        availableSpace = class622_0.method_13().Right - obstacle.method_0().Right;
                        shapeArea.X = obstacle.method_0().Right;
                    }
                    BoundsBox fragment = FitTextFragment(Host, size, originalArea, availableSpace);
                    if (fragment != null)
                    {
                        return fragment;
                    }
                }
            }
            // A text host is split when its height fits class622_0.method_11() or is within 0.5 of
            // it. It is also split when method_74 allows it, or when the run can split and that
            // height is positive.
            ITextContent textContent = Host as ITextContent;
            bool canSplit = (Host is TextRange || Host is RangeWrapper) ? Host.imethod_0().imethod_2() : false;
            if (textContent != null && (FloatComparer.smethod_9(size.Height, class622_0.method_11().Height) <= 0 || Math.Abs(class622_0.method_11().Height - size.Height) <= 0.5 || method_74() || (canSplit && FloatComparer.smethod_9(class622_0.method_11().Height, 0.0) > 0)))
            {
                float shift = 0f;
                TextRange splitRange = (Host is TextRange) ? (Host as TextRange) : ((Host is RangeWrapper && (Host as RangeWrapper).method_4() is TextRange) ? ((Host as RangeWrapper).method_4() as TextRange) : null);
                Section splitSection = splitRange.method_1();
                // For justified paragraphs in documents where method_8 is at least 15, the line is
                // first updated through method_46 with method_90.
                if (splitSection != null && splitSection.Document.Settings.method_8() >= 15 && splitRange.OwnerParagraph != null && splitRange.OwnerParagraph.Format.HorizontalAlignment == HorizontalAlignment.Justify)
                {
                    Context.method_6().method_46(Context.method_6().method_90(method_5()));
                }
                // With compression allowed, both rectangles are widened leftward by the shift from
                // method_91. Example: X 72 and width 400 with a shift of 3 become X 69 and width
                // 403. The split width also gains the extra width.
                if (splitSection != null && (splitSection.PageSetup.CharacterSpacingControl != CharacterSpacing.doNotCompress || splitSection.Document.Settings.bool_43))
                {
                    float extraWidth = 0f;
                    shift = Context.method_6().method_91(Host, method_5(), (splitRange.OwnerParagraph != null) ? splitRange.OwnerParagraph.Format.TopLinePunctuation : false, ref extraWidth);
                    RectangleF lineArea = class622_0.method_13();
                    RectangleF previousArea = new RectangleF(lineArea.Location, lineArea.Size);
                    class622_0.method_14(new RectangleF(class622_0.method_13().X - shift, class622_0.method_13().Y, class622_0.method_13().Width + shift, class622_0.method_13().Height));
                    class622_0.method_12(new RectangleF(class622_0.method_11().X - shift, class622_0.method_11().Y, class622_0.method_11().Width + shift, class622_0.method_11().Height));
                    availableWidth = class622_0.method_11().Width + extraWidth;
                    method_100(textContent, availableWidth);
                    // If the split box ends up left of the old line start while its right edge
                    // stays within the line, method_84 moves it back to the old start. It keeps
                    // the method_83 size when that is non-empty, otherwise the bounds size.
                    if (class623_0 != null && FloatComparer.smethod_6(class623_0.__nacd8b3b92b2a594483ba5d5b().Right, class622_0.method_13().Right, 0.005f) <= 0 && FloatComparer.smethod_6(class623_0.__nacd8b3b92b2a594483ba5d5b().X, previousArea.X, 0.005f) < 0)
                    {
                        PointF location = previousArea.Location;
                        SizeF boxSize;
                        if (!class623_0.method_83().IsEmpty)
                        {
                            boxSize = class623_0.method_83().Size;
                        }
                        else
                        {
                            boxSize = class623_0.__nacd8b3b92b2a594483ba5d5b().Size;
                        }
                        class623_0.method_84(new RectangleF(location, boxSize));
                    }
                }
                else if (splitRange.Text.Length == 1 && sprㄼ.smethod_1(splitRange.Text[0]) && !sprㄼ.smethod_7(splitRange.Text[0]))
                {
                    class623_0 = new BoundsBox(new RangeWrapper(element as IElementSource, string.Empty));
                    class623_0.Bounds = new RectangleF((float)(class622_0.method_11().X - method_3().imethod_0().method_0()), (float)(class622_0.method_11().Y - method_3().imethod_0().method_4()), 0f, 0f);
                    interface8_0 = new RangeWrapper(element as IElementSource, splitRange.Text);
                    enum263_0 = BreakKind.const_2;
                }
                else
                {
                    method_100(textContent, availableWidth);
                }
                // With a shift of 0 this leaves the rectangle unchanged. method_41 runs after
                // every split path here.
                class622_0.method_12(new RectangleF(class622_0.method_11().X - shift, class622_0.method_11().Y, class622_0.method_11().Width + shift, class622_0.method_11().Height));
                method_41();
            }
            else if (Host is DocPicture && Host.imethod_0().imethod_40() && (FloatComparer.smethod_9(size.Height, class622_0.method_11().Height) <= 0 || Math.Abs(class622_0.method_11().Height - size.Height) <= 0.5))
            {
                DocPicture picture = Host as DocPicture;
                TextRange pictureRange = new TextRange(picture.Document);
                pictureRange.SetOwner(picture.Owner);
                pictureRange.CharacterFormat = picture.CharacterFormat;
                class623_0 = new BoundsBox(new RangeWrapper(pictureRange, string.Empty));
                SizeF pictureSize = ((ILayoutElement)pictureRange).imethod_3(method_5());
                class623_0.Bounds = new RectangleF(area.Location, pictureSize);
                enum263_0 = BreakKind.const_2;
                Host.imethod_0().imethod_41(false);
            }
            else
            {
                // Anything else breaks the line. The size is kept when it is taller than
                // class622_0.method_11(), and method_38 runs afterwards.
                enum263_0 = BreakKind.const_1;
                bool_3 = (size.Height > class622_0.method_11().Height);
                if (bool_3)
                {
                    sizeF_0 = size;
                }
                method_38();
            }
        }
        // vmethod_1 runs on every path that reaches the end; the early returns above skip it.
        vmethod_1();
        if (class623_0 != null)
        {
            class623_0.method_48(method_5().field_0);
            if (element is Break && (element as Break).BreakType == BreakType.LineBreak)
            {
                class623_0.method_39(true);
            }
            // When method_5 reports method_151, two cases get method_15(true). The first is an
            // inline picture in a document where method_8 is below 15 whose right edge passes the
            // page width beyond the 20 given to smethod_8. The second is a fitting OLE object
            // wider than class622_0.method_11() that runs past the page width.
            if (method_5().method_151() && class623_0.__n2b5a9ce37229da82c841e0f3() is DocPicture && (class623_0.__n2b5a9ce37229da82c841e0f3() as DocPicture).Document.Settings.method_8() < 15 && (class623_0.__n2b5a9ce37229da82c841e0f3() as DocPicture).TextWrappingStyle == TextWrappingStyle.Inline && FloatComparer.smethod_8(class623_0.__nacd8b3b92b2a594483ba5d5b().Right, method_5().vmethod_0().method_38().PageSize.Width, 20.0) > 0)
            {
                class623_0.method_15(true);
            }
            else if (method_5().method_151() && class623_0.__n2b5a9ce37229da82c841e0f3() is DocOleObject && size.Width > class622_0.method_11().Width && class622_0.method_11().X + size.Width > method_5().vmethod_0().method_38().PageSize.Width && fits)
            {
                class623_0.method_15(true);
            }
            if (element is Break && (element as Break).BreakType == BreakType.ColumnBreak)
            {
                PointF breakLocation = class623_0.__nacd8b3b92b2a594483ba5d5b().Location;
                class623_0.Bounds = new RectangleF(breakLocation, SizeF.Empty);
            }
            // For an empty-paragraph mark that did not fit, the box bottom is moved to the stored
            // imethod_38 position. Example: stored 114, bottom 110, height 12 gives a gap of 4 and
            // a height of 16. Stored 106 gives a gap of -4 and a height of 8.
            if (useNeededSize && !fits && element.imethod_0().imethod_36() && element.imethod_0().imethod_38() != -3.40282347E+38f)
            {
                float gap = element.imethod_0().imethod_38() - class623_0.__nacd8b3b92b2a594483ba5d5b().Bottom;
                if (FloatComparer.smethod_8(gap, 0.0, 0.005) != 0 && FloatComparer.smethod_8(gap, class623_0.__nacd8b3b92b2a594483ba5d5b().Height, 0.005) < 0)
                {
                    PointF boxLocation = class623_0.__nacd8b3b92b2a594483ba5d5b().Location;
                    class623_0.Bounds = new RectangleF(boxLocation, new SizeF(class623_0.__nacd8b3b92b2a594483ba5d5b().Width, class623_0.__nacd8b3b92b2a594483ba5d5b().Height + gap));
                    element.imethod_0().imethod_43(true);
                }
            }
        }
        return class623_0;
    }
}
