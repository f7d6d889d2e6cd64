internal partial class SheetRecordWriter {
    private void BuildPasses() {
        // Initialize and ResetBlocks run before any pass or element writes into the blocks.
        // Otherwise the tables applied at the end could include cells collected by an earlier
        // call.
        Initialize();
        ApplyFieldNames();
        // Two exclusive paths. An uninitialised context runs the preset chosen by the style id,
        // and an initialised one applies the custom style elements. Both paths fall through to the
        // ReconcileBorders calls at the end.
        if (!context.IsInitialized) {
            // The switch has no default case. An unlisted style id applies no preset formats, but
            // the tables are still applied below.
            switch (context.CellStyles.GetKind()) {
            case NumberFormatId.Format0:
                ApplyLabelStyles();
                break;
            case NumberFormatId.Format1:
                ApplyDetailStyles();
                break;
            case NumberFormatId.Format2:
                BuildShadowPass();
                break;
            case NumberFormatId.Format3:
                BuildDepthPass();
                break;
            case NumberFormatId.Format4:
                BuildLightingPass();
                break;
            case NumberFormatId.Format5:
                BuildPostPass();
                break;
            case NumberFormatId.Format6:
                BuildOverlayPass();
                break;
            case NumberFormatId.Format7:
                ExportFirstLayout();
                break;
            case NumberFormatId.Format8:
                ExportSecondLayout();
                break;
            case NumberFormatId.Format9:
                ExportThirdLayout();
                break;
            case NumberFormatId.Format10:
                ExportFourthLayout();
                break;
            case NumberFormatId.Format11:
                ExportFifthLayout();
                break;
            case NumberFormatId.Format12:
                ExportAllSections();
                break;
            case NumberFormatId.Format13:
                ExportSummary();
                break;
            case NumberFormatId.Format14:
                // the Table3 preset's formats are held nowhere (no unused preset of SheetRecordWriter is left for it)
#if MELLARIO_UNSETTLED_PIVOTTABLE3PRESET
                FillFormulaRanges();
#endif
                break;
            case NumberFormatId.Format15:
                RenderTableBody();
                break;
            case NumberFormatId.Format16:
                RenderColumnHeaders();
                break;
            case NumberFormatId.Format17:
                RenderFooterRows();
                break;
            case NumberFormatId.Format18:
                ProcessRecord();
                break;
            case NumberFormatId.Format19:
                ProcessSecondPass();
                break;
            case NumberFormatId.Format20:
                ProcessThirdPass();
                break;
            case NumberFormatId.Format21:
                ApplyCompactStyles();
                break;
            }
        } else {
            // the custom style's first step is held nowhere (ApplyRowLabelStyles may be it, but its compact test is held nowhere)
#if MELLARIO_UNSETTLED_PIVOTCUSTOMSTYLE
            ApplyCustomStyle();
#endif
            // Returning here skips both ReconcileBorders calls below, so an initialised context with no
            // custom style writes nothing to either grid.
            if (context.Value() == null) {
                return;
            }
            // Each custom element is optional. It is applied only when it exists and carries a
            // format, so a missing element leaves that region untouched.
            CellReference2 element = context.Value().Entries().FindByKey(CommentKind.Region0);
            if (element != null && element.GetValue() != null) {
                WriteAllBlocks(element.GetValue());
            }
            element = context.Value().Entries().FindByKey(CommentKind.Region1);
            if (element != null && element.GetValue() != null) {
                WriteRowBlocks(element.GetValue());
            }
            element = context.Value().Entries().FindByKey(CommentKind.Region2);
            if (element != null && element.GetValue() != null) {
                WriteRowBlocksAlt(element.GetValue());
            }

            CellReference2 first = context.Value().Entries().FindByKey(CommentKind.Region3);
            CellReference2 second = context.Value().Entries().FindByKey(CommentKind.Region4);
            // The row range is written if either element has a format. The missing side is passed
            // as null with index 1, so WriteRowRange must accept a null format.
            if ((first != null && first.GetValue() != null) || (second != null && second.GetValue() != null)) {
                CellFormat7 firstFormat = null;
                CellFormat7 secondFormat = null;
                if (first != null && first.GetValue() != null) {
                    firstFormat = first.GetValue();
                }
                if (second != null && second.GetValue() != null) {
                    secondFormat = second.GetValue();
                }
                // When the first element is absent or has no format, its index defaults to 1.
                // Index() is read only when a format was found.
                int firstIndex = 1;
                if (firstFormat != null) {
                    firstIndex = first.Index;
                }
                int secondIndex = 1;
                if (secondFormat != null) {
                    secondIndex = second.Index;
                }
                WriteRowRange(firstFormat, secondFormat, firstIndex, secondIndex);
            }

            first = context.Value().Entries().FindByKey(CommentKind.Region5);
            second = context.Value().Entries().FindByKey(CommentKind.Region6);
            // The column range is written if either element has a format. The missing side is
            // passed as null.
            if ((first != null && first.GetValue() != null) || (second != null && second.GetValue() != null)) {
                CellFormat7 firstFormat = null;
                CellFormat7 secondFormat = null;
                if (first != null && first.GetValue() != null) {
                    firstFormat = first.GetValue();
                }
                if (second != null && second.GetValue() != null) {
                    secondFormat = second.GetValue();
                }
                // Unlike the row range above, the index is taken from any element that exists,
                // even one whose format is null. A null format can therefore carry a non-default
                // index here.
                int firstIndex = 1;
                if (first != null) {
                    firstIndex = first.Index;
                }
                int secondIndex = 1;
                if (second != null) {
                    secondIndex = second.Index;
                }
                WriteColumnRange(firstFormat, secondFormat, firstIndex, secondIndex);
            }

            // The remaining single elements are applied in a fixed order after the range groups. A
            // later write to an overlapping block may replace an earlier one.
            element = context.Value().Entries().FindByKey(CommentKind.Region8);
            if (element != null && element.GetValue() != null) {
                WriteTopBlocks(element.GetValue());
            }
            element = context.Value().Entries().FindByKey(CommentKind.Region9);
            if (element != null && element.GetValue() != null) {
                WriteRowBlocks2(element.GetValue());
            }
            element = context.Value().Entries().FindByKey(CommentKind.Region11);
            if (element != null && element.GetValue() != null) {
                WriteColumnBlocks(element.GetValue());
            }

            first = context.Value().Entries().FindByKey(CommentKind.Region15);
            second = context.Value().Entries().FindByKey(CommentKind.Region16);
            CellReference2 third = context.Value().Entries().FindByKey(CommentKind.Region17);
            // The three label formats are written together if any one is present. Absent ones are
            // passed as null.
            if ((first != null && first.GetValue() != null) || (second != null && second.GetValue() != null) || (third != null && third.GetValue() != null)) {
                CellFormat7 firstFormat = null;
                CellFormat7 secondFormat = null;
                CellFormat7 thirdFormat = null;
                if (first != null && first.GetValue() != null) {
                    firstFormat = first.GetValue();
                }
                if (second != null && second.GetValue() != null) {
                    secondFormat = second.GetValue();
                }
                if (third != null && third.GetValue() != null) {
                    thirdFormat = third.GetValue();
                }
                ReadLabelRanges(firstFormat, secondFormat, thirdFormat);
            }

            element = context.Value().Entries().FindByKey(CommentKind.Region18);
            if (element != null && element.GetValue() != null) {
                WriteColumnLabels(element.GetValue());
            }

            first = context.Value().Entries().FindByKey(CommentKind.Region19);
            second = context.Value().Entries().FindByKey(CommentKind.Region20);
            third = context.Value().Entries().FindByKey(CommentKind.Region21);
            if ((first != null && first.GetValue() != null) || (second != null && second.GetValue() != null) || (third != null && third.GetValue() != null)) {
                CellFormat7 firstFormat = null;
                CellFormat7 secondFormat = null;
                CellFormat7 thirdFormat = null;
                if (first != null && first.GetValue() != null) {
                    firstFormat = first.GetValue();
                }
                if (second != null && second.GetValue() != null) {
                    secondFormat = second.GetValue();
                }
                if (third != null && third.GetValue() != null) {
                    thirdFormat = third.GetValue();
                }
                WriteRowLabels(firstFormat, secondFormat, thirdFormat);
            }

            first = context.Value().Entries().FindByKey(CommentKind.Region22);
            second = context.Value().Entries().FindByKey(CommentKind.Region23);
            third = context.Value().Entries().FindByKey(CommentKind.Region24);
            if ((first != null && first.GetValue() != null) || (second != null && second.GetValue() != null) || (third != null && third.GetValue() != null)) {
                CellFormat7 firstFormat = null;
                CellFormat7 secondFormat = null;
                CellFormat7 thirdFormat = null;
                if (first != null && first.GetValue() != null) {
                    firstFormat = first.GetValue();
                }
                if (second != null && second.GetValue() != null) {
                    secondFormat = second.GetValue();
                }
                if (third != null && third.GetValue() != null) {
                    thirdFormat = third.GetValue();
                }
                WriteBlock(firstFormat, secondFormat, thirdFormat);
            }

            first = context.Value().Entries().FindByKey(CommentKind.Region25);
            second = context.Value().Entries().FindByKey(CommentKind.Region26);
            third = context.Value().Entries().FindByKey(CommentKind.Region27);
            if ((first != null && first.GetValue() != null) || (second != null && second.GetValue() != null) || (third != null && third.GetValue() != null)) {
                CellFormat7 firstFormat = null;
                CellFormat7 secondFormat = null;
                CellFormat7 thirdFormat = null;
                if (first != null && first.GetValue() != null) {
                    firstFormat = first.GetValue();
                }
                if (second != null && second.GetValue() != null) {
                    secondFormat = second.GetValue();
                }
                if (third != null && third.GetValue() != null) {
                    thirdFormat = third.GetValue();
                }
                WriteSpan(firstFormat, secondFormat, thirdFormat);
            }

            // Borders are drawn last among the custom elements, after all fills and labels have
            // been collected.
            element = context.Value().Entries().FindByKey(CommentKind.Region28);
            if (element != null && element.GetValue() != null) {
                DrawColumnBorders(element.GetValue());
            }
            element = context.Value().Entries().FindByKey(CommentKind.Region29);
            if (element != null && element.GetValue() != null) {
                DrawRangeBorders(element.GetValue());
            }
        }
        // The secondary grid is written only when flushPending is set. It takes the neighbour
        // links, one column per name and a fixed second size of 2.
        if (flushPending) {
            ReconcileBorders(context.SecondaryGrid, borderNeighbourLinks, context.Names().GetCount(), 2);
        }
        // The main grid is always written after either path, including when the switch matched no
        // preset. In that case it receives whatever the blocks hold after ResetBlocks.
        ReconcileBorders(context.Grid, cellTables, columnCount, columnCount2);
    }
    /// <summary>
    /// This preset writes no all-cell block or row labels. It starts with the row blocks.
    /// </summary>
    private void BuildShadowPass() {
        // Each preset fetches the application workbook context so that StyleFactory can build its
        // formats against it.
        WorkbookContext workbook = context.Book.Parent.GetApplication().GetContext();
        CellFormat7 rowFormat = StyleFactory.BuildFourCellFooterStyle(workbook);
        // One row format is shared by both row block writers, so plain and alternate rows look the
        // same in this preset.
        WriteRowBlocks(rowFormat);
        WriteRowBlocksAlt(rowFormat);
        CellFormat7 rightFormat = StyleFactory.BuildWhiteFilledStyle(workbook);
        WriteRightBlocks(rightFormat);
        CellFormat7 bodyFormat = StyleFactory.BuildWhiteFilledStyleWithBorder(workbook);
        WriteLeftBlocks(bodyFormat);
        CellFormat7 border1 = StyleFactory.BuildBoldBorderedStyle(workbook);
        CellFormat7 border2 = StyleFactory.BuildDelegatedBoldStyle(workbook);
        CellFormat7 border3 = StyleFactory.BuildBorderStyleFive(workbook);
        CellFormat7 border4 = StyleFactory.BuildBoldStyleSeven(workbook);
        CellFormat7 border5 = StyleFactory.BuildBoldStyle(workbook);
        CellFormat7 border6 = StyleFactory.BuildGreyFilledBorderedStyle(workbook);
        CellFormat7 border7 = StyleFactory.BuildGreyFilledStyle(workbook);
        CellFormat7 border8 = StyleFactory.BuildBoldGreyFilledStyle(workbook);
        // DrawCellBorders takes eleven format slots in a fixed order. A null passes nothing for
        // that slot in this preset.
        DrawCellBorders(border1, border2, border3, border4, null, border5, border6, border7, border8, null, null);
        CellFormat7 rangeFormat = StyleFactory.BuildBoldCellStyle(workbook);
        DrawRangeBorders(rangeFormat);
        // This is the only preset shown that also draws vertical borders.
        CellFormat7 verticalFormat = StyleFactory.BuildWhiteFilledCellStyle(workbook);
        DrawVerticalBorders(verticalFormat);
    }
    /// <summary>
    /// Unlike the shadow preset, this one first fills all cells, then layers row, right, body and
    /// label formats on top.
    /// </summary>
    private void BuildDepthPass() {
        WorkbookContext workbook = context.Book.Parent.GetApplication().GetContext();
        CellFormat7 allFormat = StyleFactory.BuildTwoCellLabelStyleB(workbook);
        WriteAllBlocks(allFormat);
        CellFormat7 rowFormat = StyleFactory.BuildFooterStyleDelegate(workbook);
        WriteRowBlocks(rowFormat);
        WriteRowBlocksAlt(rowFormat);
        CellFormat7 rightFormat = StyleFactory.BuildBoldWhiteStyle(workbook);
        WriteRightBlocks(rightFormat);
        CellFormat7 bodyFormat = StyleFactory.BuildBoldWhiteBorderedStyle(workbook);
        WriteLeftBlocks(bodyFormat);
        CellFormat7 label1 = StyleFactory.BuildYellowFillStyle(workbook);
        CellFormat7 label2 = StyleFactory.BuildBoldOnlyStyleB(workbook);
        CellFormat7 label3 = StyleFactory.BuildDarkGreyCellStyle(workbook);
        // Row labels take three formats in the same order as the custom path's WriteRowLabels
        // call.
        WriteRowLabels(label1, label2, label3);
        CellFormat7 border1 = StyleFactory.BuildYellowBoldStyle(workbook);
        CellFormat7 border2 = StyleFactory.BuildBoldBorderStyle(workbook);
        CellFormat7 border3 = StyleFactory.BuildBoldOnlyStyle(workbook);
        CellFormat7 border4 = StyleFactory.BuildDarkGreyStyle(workbook);
        CellFormat7 border5 = StyleFactory.BuildDarkGreyFillStyle(workbook);
        CellFormat7 border6 = StyleFactory.BuildDarkGreyBorderStyle(workbook);
        CellFormat7 border7 = StyleFactory.BuildDarkGreyTextStyle(workbook);
        DrawCellBorders(border1, null, null, border2, null, border3, border4, null, border5, border6, border7);
        CellFormat7 rangeFormat = StyleFactory.BuildBoldTwoCellStyle(workbook);
        DrawRangeBorders(rangeFormat);
    }
    private void BuildLightingPass() {
        WorkbookContext workbook = context.Book.Parent.GetApplication().GetContext();
        CellFormat7 rowFormat = StyleFactory.BuildFooterStyleDelegateB(workbook);
        WriteRowBlocks(rowFormat);
        WriteRowBlocksAlt(rowFormat);
        CellFormat7 rightFormat = StyleFactory.BuildBoldWhiteCellStyle(workbook);
        WriteRightBlocks(rightFormat);
        CellFormat7 bodyFormat = StyleFactory.BuildBoldWhiteBorderedCellStyle(workbook);
        WriteLeftBlocks(bodyFormat);
        CellFormat7 border1 = StyleFactory.BuildGreyTextCellStyle(workbook);
        CellFormat7 border2 = StyleFactory.BuildSingleCellStyleSix(workbook);
        CellFormat7 border3 = StyleFactory.BuildBoldOnlyStyleC(workbook);
        CellFormat7 border4 = StyleFactory.BuildGreyBoldCellStyle(workbook);
        CellFormat7 border5 = StyleFactory.BuildSingleCellStyleFive(workbook);
        CellFormat7 border6 = StyleFactory.BuildBoldSingleCellStyle(workbook);
        // The same format objects fill more than one border slot here: border1 in the first and
        // third, border3 in the fourth and sixth.
        DrawCellBorders(border1, border2, border1, border3, null, border3, border4, border5, border6, null, null);
        CellFormat7 rangeFormat = StyleFactory.BuildWhiteGreyCellStyle(workbook);
        DrawRangeBorders(rangeFormat);
    }
    /// <summary>
    /// Same step order as the depth preset, without the all-cell fill.
    /// </summary>
    private void BuildPostPass() {
        WorkbookContext workbook = context.Book.Parent.GetApplication().GetContext();
        CellFormat7 rowFormat = StyleFactory.BuildFooterStyleDelegateC(workbook);
        WriteRowBlocks(rowFormat);
        WriteRowBlocksAlt(rowFormat);
        CellFormat7 rightFormat = StyleFactory.BuildPurpleFillStyle(workbook);
        WriteRightBlocks(rightFormat);
        CellFormat7 bodyFormat = StyleFactory.BuildPurpleBorderedStyle(workbook);
        WriteLeftBlocks(bodyFormat);
        CellFormat7 label1 = StyleFactory.BuildLavenderFillStyle(workbook);
        CellFormat7 label2 = StyleFactory.BuildBlueCellStyle(workbook);
        CellFormat7 label3 = StyleFactory.CreateBlueHeaderBorderedStyle(workbook);
        WriteRowLabels(label1, label2, label3);
        CellFormat7 border1 = StyleFactory.CreateLightBlueAccentStyle(workbook);
        CellFormat7 border2 = StyleFactory.CreateSteelBorderedStyle(workbook);
        CellFormat7 border3 = StyleFactory.CreateBoldBlueFillStyle(workbook);
        CellFormat7 border4 = StyleFactory.CreateBlueFillStyle(workbook);
        CellFormat7 border5 = StyleFactory.CreateBlueFillPatternStyle(workbook);
        CellFormat7 border6 = StyleFactory.CreateBlueFillPlainStyle(workbook);
        DrawCellBorders(border1, null, null, border2, null, null, border3, null, border4, border5, border6);
        CellFormat7 rangeFormat = StyleFactory.CreateWhiteBlueBorderStyle(workbook);
        DrawRangeBorders(rangeFormat);
    }
    /// <summary>
    /// Same step order as the post preset, with its own set of formats.
    /// </summary>
    private void BuildOverlayPass() {
        WorkbookContext workbook = context.Book.Parent.GetApplication().GetContext();
        CellFormat7 rowFormat = StyleFactory.CreateDelegatedDefaultStyleA(workbook);
        WriteRowBlocks(rowFormat);
        WriteRowBlocksAlt(rowFormat);
        CellFormat7 rightFormat = StyleFactory.CreateDelegatedStyleB(workbook);
        WriteRightBlocks(rightFormat);
        CellFormat7 bodyFormat = StyleFactory.CreateDelegatedStyleC(workbook);
        WriteLeftBlocks(bodyFormat);
        CellFormat7 label1 = StyleFactory.CreateGreyBorderStyle(workbook);
        CellFormat7 label2 = StyleFactory.CreateBlackTextBorderStyle(workbook);
        CellFormat7 label3 = StyleFactory.CreateGreyTextBorderStyle(workbook);
        WriteRowLabels(label1, label2, label3);
        CellFormat7 border1 = StyleFactory.CreateGreyPatternStyle(workbook);
        CellFormat7 border2 = StyleFactory.CreateBlackTextSteelStyle(workbook);
        CellFormat7 border3 = StyleFactory.CreateBoldOnlyStyle2(workbook);
        CellFormat7 border4 = StyleFactory.CreateGreyBoldFillStyle(workbook);
        CellFormat7 border5 = StyleFactory.CreateGreyFillStyle3(workbook);
        CellFormat7 border6 = StyleFactory.CreateDarkGreyFillPatternStyle(workbook);
        CellFormat7 border7 = StyleFactory.CreateDarkGreyFillStyle(workbook);
        DrawCellBorders(border1, null, null, border2, null, border3, border4, null, border5, border6, border7);
        CellFormat7 rangeFormat = StyleFactory.CreateWhiteBlackBorderStyle(workbook);
        DrawRangeBorders(rangeFormat);
    }
}
