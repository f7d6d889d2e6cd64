internal partial class SheetRecordWriter
{
    /// <summary>
    /// Builds one layout in a fixed order: all blocks, the row pass and its alternate pass, right
    /// blocks, left blocks, cell borders, then range borders. Each style comes from StyleFactory,
    /// using one workbook context, just before the step that uses it. The exception is the ten
    /// border styles, which must all exist before the single DrawCellBorders call that takes them
    /// together.
    /// </summary>
    private void ExportFirstLayout()
    {
        WorkbookContext workbook;
        CellFormat7 blackBorderDual;
        CellFormat7 delegatedD;
        CellFormat7 brownAccent;
        CellFormat7 brownAccentPattern;
        CellFormat7 navyBorder;
        CellFormat7 navyBorderBold;
        CellFormat7 navyBorderAlt;
        CellFormat7 brownBorder;
        CellFormat7 brownBorderAlt;
        CellFormat7 greyBlackBorder;
        CellFormat7 navySteelBorder;
        CellFormat7 navyFill;
        CellFormat7 navyBorderAltFill;
        CellFormat7 navyDual;
        CellFormat7 multiBorder;
        // Every StyleFactory call below takes this one WorkbookContext value, reached through
        // context.Book.Owner each time the layout runs.
        workbook = context.Book.Owner.GetWorkbook().GetContext();
        blackBorderDual = StyleFactory.CreateBlackBorderDualStyle(workbook);
        this.WriteAllBlocks(blackBorderDual);
        delegatedD = StyleFactory.CreateDelegatedStyleD(workbook);
        // The same delegatedD value goes to both the row pass and the alternate row pass, so both
        // steps draw from one style.
        this.WriteRowBlocks(delegatedD);
        this.WriteRowBlocksAlt(delegatedD);
        brownAccent = StyleFactory.CreateBrownAccentStyle(workbook);
        this.WriteRightBlocks(brownAccent);
        brownAccentPattern = StyleFactory.CreateBrownAccentPatternStyle(workbook);
        this.WriteLeftBlocks(brownAccentPattern);
        navyBorder = StyleFactory.CreateNavyBorderStyle(workbook);
        navyBorderBold = StyleFactory.CreateNavyBorderBoldStyle(workbook);
        navyBorderAlt = StyleFactory.CreateNavyBorderAltStyle(workbook);
        brownBorder = StyleFactory.CreateBrownBorderStyle(workbook);
        brownBorderAlt = StyleFactory.CreateBrownBorderAltStyle(workbook);
        greyBlackBorder = StyleFactory.CreateGreyBlackBorderStyle(workbook);
        navySteelBorder = StyleFactory.CreateNavySteelBorderStyle(workbook);
        navyFill = StyleFactory.CreateNavyFillStyle(workbook);
        navyBorderAltFill = StyleFactory.CreateNavyBorderAltFillStyle(workbook);
        navyDual = StyleFactory.CreateNavyDualStyle(workbook);
        // DrawCellBorders takes eleven style slots by position. Here only the eighth slot is null,
        // so swapping two arguments would put a style into a different slot.
        this.DrawCellBorders(navyBorder, navyBorderBold, navyBorderAlt, brownBorder, brownBorderAlt, greyBlackBorder, navySteelBorder, null, navyFill, navyBorderAltFill, navyDual);
        multiBorder = StyleFactory.CreateMultiBorderStyle(workbook);
        // Every layout method in this file ends with DrawRangeBorders.
        this.DrawRangeBorders(multiBorder);
    }

    /// <summary>
    /// Runs the same sequence as ExportFirstLayout, declaring each style where it is created. It
    /// also adds a WriteRowLabels step with three styles between the left blocks and the cell
    /// borders.
    /// </summary>
    private void ExportSecondLayout()
    {
        WorkbookContext workbook = context.Book.Owner.GetWorkbook().GetContext();
        CellFormat7 blackDual = StyleFactory.CreateBlackDualStyle(workbook);
        this.WriteAllBlocks(blackDual);
        CellFormat7 delegatedE = StyleFactory.CreateDelegatedStyleE(workbook);
        this.WriteRowBlocks(delegatedE);
        this.WriteRowBlocksAlt(delegatedE);
        CellFormat7 delegatedF = StyleFactory.CreateDelegatedStyleF(workbook);
        this.WriteRightBlocks(delegatedF);
        CellFormat7 delegatedG = StyleFactory.CreateDelegatedStyleG(workbook);
        this.WriteLeftBlocks(delegatedG);
        CellFormat7 whiteBlackTwelve = StyleFactory.CreateWhiteBlackTwelveStyle(workbook);
        CellFormat7 silverBorder = StyleFactory.CreateSilverBorderStyle(workbook);
        CellFormat7 boldFontOnly = StyleFactory.CreateBoldFontOnlyStyle(workbook);
        // The three label styles are created just before this call and are not used again in this
        // layout.
        this.WriteRowLabels(whiteBlackTwelve, silverBorder, boldFontOnly);
        CellFormat7 whiteBlackBorderTwelve = StyleFactory.CreateWhiteBlackBorderTwelveStyle(workbook);
        CellFormat7 silverBlackDual = StyleFactory.CreateSilverBlackDualStyle(workbook);
        CellFormat7 blackDualTen = StyleFactory.CreateBlackDualTenStyle(workbook);
        CellFormat7 boldFontPlain = StyleFactory.CreateBoldFontPlainStyle(workbook);
        CellFormat7 navyBlackPair = StyleFactory.CreateNavyBlackPairStyle(workbook);
        CellFormat7 blackSingle = StyleFactory.CreateBlackSingleStyle(workbook);
        // Five of the eleven slots are null here: the second, third, fifth, sixth and eighth.
        this.DrawCellBorders(whiteBlackBorderTwelve, null, null, silverBlackDual, null, null, blackDualTen, null, boldFontPlain, navyBlackPair, blackSingle);
        CellFormat7 blackBoldPair = StyleFactory.CreateBlackBoldPairStyle(workbook);
        this.DrawRangeBorders(blackBoldPair);
    }

    /// <summary>
    /// Has no WriteAllBlocks step and starts with the two row passes. It then adds a
    /// WriteMergedBlocks step, in which each style is paired with a CommentKind value.
    /// </summary>
    private void ExportThirdLayout()
    {
        WorkbookContext workbook = context.Book.Owner.GetWorkbook().GetContext();
        CellFormat7 delegatedH = StyleFactory.CreateDelegatedStyleH(workbook);
        this.WriteRowBlocks(delegatedH);
        this.WriteRowBlocksAlt(delegatedH);
        CellFormat7 whiteGreyBorder = StyleFactory.CreateWhiteGreyBorderStyle(workbook);
        this.WriteRightBlocks(whiteGreyBorder);
        CellFormat7 whiteGreyBorderBrown = StyleFactory.CreateWhiteGreyBorderBrownStyle(workbook);
        this.WriteLeftBlocks(whiteGreyBorderBrown);
        CellFormat7 whiteSteelBorder = StyleFactory.CreateWhiteSteelBorderStyle(workbook);
        CellFormat7 blackDualTwelve = StyleFactory.CreateBlackDualTwelveStyle(workbook);
        CellFormat7 blackDualSeven = StyleFactory.CreateBlackDualSevenStyle(workbook);
        // Arguments alternate between style and kind: whiteSteelBorder goes with Kind19,
        // blackDualTwelve with Kind21, and blackDualSeven with Kind20. The kinds are not in
        // numeric order, so reordering the pairs changes which style meets which kind.
        this.WriteMergedBlocks(whiteSteelBorder, CommentKind.Kind19, blackDualTwelve, CommentKind.Kind21, blackDualSeven, CommentKind.Kind20);
        CellFormat7 whiteSteelBorderBold = StyleFactory.CreateWhiteSteelBorderBoldStyle(workbook);
        CellFormat7 boldPlainFill = StyleFactory.CreateBoldPlainFillStyle(workbook);
        // CreateBoldPlainFillStyle is called a second time instead of reusing boldPlainFill. The
        // two results fill the fourth and sixth slots.
        CellFormat7 boldPlainFillSecond = StyleFactory.CreateBoldPlainFillStyle(workbook);
        CellFormat7 grayBordered = StyleFactory.CreateGrayBorderedSheet(workbook);
        CellFormat7 grayFilled = StyleFactory.CreateGrayFilledSheet(workbook);
        CellFormat7 grayFillStyled = StyleFactory.CreateGrayFillStyledSheet(workbook);
        CellFormat7 grayFillOnly = StyleFactory.CreateGrayFillOnlySheet(workbook);
        this.DrawCellBorders(whiteSteelBorderBold, null, null, boldPlainFill, null, boldPlainFillSecond, grayBordered, null, grayFilled, grayFillStyled, grayFillOnly);
        CellFormat7 grayLabeled = StyleFactory.CreateGrayLabeledSheet(workbook);
        this.DrawRangeBorders(grayLabeled);
    }

    /// <summary>
    /// Also skips WriteAllBlocks. The row passes, right blocks, left blocks, cell borders and range
    /// borders then run in the same order as in the layouts above.
    /// </summary>
    private void ExportFourthLayout()
    {
        WorkbookContext workbook = context.Book.Owner.GetWorkbook().GetContext();
        CellFormat7 defaultSheet = StyleFactory.CreateDefaultSheet(workbook);
        this.WriteRowBlocks(defaultSheet);
        this.WriteRowBlocksAlt(defaultSheet);
        CellFormat7 whiteHeader = StyleFactory.CreateWhiteHeaderSheet(workbook);
        this.WriteRightBlocks(whiteHeader);
        CellFormat7 whiteHeaderStyled = StyleFactory.CreateWhiteHeaderStyledSheet(workbook);
        this.WriteLeftBlocks(whiteHeaderStyled);
        CellFormat7 whiteHeaderGray = StyleFactory.CreateWhiteHeaderGraySheet(workbook);
        CellFormat7 lightGrayLabeled = StyleFactory.CreateLightGrayLabeledSheet(workbook);
        CellFormat7 lightGrayBorder = StyleFactory.CreateLightGrayBorderSheet(workbook);
        CellFormat7 whiteLabeled = StyleFactory.CreateWhiteLabeledSheet(workbook);
        CellFormat7 tripleLabel = StyleFactory.CreateTripleLabelSheet(workbook);
        CellFormat7 autoFit = StyleFactory.CreateAutoFitSheet(workbook);
        // whiteHeaderGray fills both the first and second slots, while the third, sixth, ninth and
        // eleventh slots are null.
        this.DrawCellBorders(whiteHeaderGray, whiteHeaderGray, null, lightGrayLabeled, lightGrayBorder, null, whiteLabeled, tripleLabel, null, autoFit, null);
        CellFormat7 whiteHeaderPlain = StyleFactory.CreateWhiteHeaderPlainSheet(workbook);
        this.DrawRangeBorders(whiteHeaderPlain);
    }

    /// <summary>
    /// Keeps the full order of ExportFirstLayout, starting with WriteAllBlocks.
    /// </summary>
    private void ExportFifthLayout()
    {
        WorkbookContext workbook = context.Book.Owner.GetWorkbook().GetContext();
        CellFormat7 goldLabelOnly = StyleFactory.CreateGoldLabelOnlySheet(workbook);
        this.WriteAllBlocks(goldLabelOnly);
        CellFormat7 fallback = StyleFactory.CreateFallbackSheet(workbook);
        this.WriteRowBlocks(fallback);
        this.WriteRowBlocksAlt(fallback);
        CellFormat7 whiteHeaderLabeled = StyleFactory.CreateWhiteHeaderLabeledSheet(workbook);
        this.WriteRightBlocks(whiteHeaderLabeled);
        CellFormat7 whiteHeaderEight = StyleFactory.CreateWhiteHeaderEightSheet(workbook);
        this.WriteLeftBlocks(whiteHeaderEight);
        CellFormat7 sized = StyleFactory.CreateSizedSheet(workbook);
        CellFormat7 sizedPlain = StyleFactory.CreateSizedPlainSheet(workbook);
        CellFormat7 goldAccent = StyleFactory.CreateGoldAccentSheet(workbook);
        CellFormat7 goldLabeled = StyleFactory.CreateGoldLabeledSheet(workbook);
        CellFormat7 goldFive = StyleFactory.CreateGoldFiveSheet(workbook);
        CellFormat7 goldStyled = StyleFactory.CreateGoldStyledSheet(workbook);
        CellFormat7 goldWide = StyleFactory.CreateGoldWideSheet(workbook);
        CellFormat7 goldFill = StyleFactory.CreateGoldFillSheet(workbook);
        CellFormat7 goldFillLabeled = StyleFactory.CreateGoldFillLabeledSheet(workbook);
        // goldStyled is passed twice, in the seventh and eighth slots, and the second slot is the
        // only null one.
        this.DrawCellBorders(sized, null, sizedPlain, goldAccent, goldLabeled, goldFive, goldStyled, goldStyled, goldWide, goldFill, goldFillLabeled);
        CellFormat7 whiteLabeledWide = StyleFactory.CreateWhiteLabeledWideSheet(workbook);
        this.DrawRangeBorders(whiteLabeledWide);
    }

    /// <summary>
    /// Runs the longest sequence in this file. It starts with block writes, then copies one style
    /// directly into a run of cells on a single row. After that it writes a block, footer rows,
    /// matching rows, a span, row labels, marked rows when allowed, date labels, column borders,
    /// column labels and range borders. One flag, computed from the columns, both shapes the two
    /// conditional styles and decides whether the marked-row step runs.
    /// </summary>
    private void ExportAllSections()
    {
        WorkbookContext workbook = this.context.Book.Owner.GetWorkbook().GetContext();
        CellFormat7 coloredRowThird = StyleFactory.CreateColoredRowThird(workbook);
        this.WriteAllBlocks(coloredRowThird);
        CellFormat7 twoCells = StyleFactory.CreateTwoCells(workbook);
        this.WriteRowBlocks(twoCells);
        CellFormat7 borderedRowEnd = StyleFactory.CreateBorderedRowEnd(workbook);
        this.WriteLeftBlocks(borderedRowEnd);
        CellFormat7 flagged = StyleFactory.CreateFlagged(workbook);
        this.WriteRightBlocks(flagged);
        CellFormat7 coloredRowAlt = StyleFactory.CreateColoredRowAlt(workbook);
        // WriteRowBlocks2 runs here with its own style, after WriteRowBlocks. The
        // WriteRowBlocksAlt pass used by the five layouts above is not called.
        this.WriteRowBlocks2(coloredRowAlt);
        CellFormat7 coloredRow = StyleFactory.CreateColoredRow(workbook);
        this.WriteTopBlocks(coloredRow);
        CellFormat7 coloredRowTwelve = StyleFactory.CreateColoredRowTwelve(workbook);
        this.WriteColumnBlocks(coloredRowTwelve);
        CellFormat7 twoCellsFive = StyleFactory.CreateTwoCellsFive(workbook);
        // The same style fills all three label-range arguments.
        this.ReadLabelRanges(twoCellsFive, twoCellsFive, twoCellsFive);
        CellFormat7 whiteFilled = StyleFactory.CreateWhiteFilled(workbook);
        // The loop starts at AnchorBottom minus BaseColumn and stops before columnCount2. For
        // example, AnchorBottom 7, BaseColumn 3 and columnCount2 6 give columns 4 and 5. When the
        // start is already at or past columnCount2, no cell is touched.
        int firstColumn = (this.context.AnchorBottom - this.context.BaseColumn);
        int row = 0;
        // The target row is 0 when the context has no rows and 1 otherwise; for example, three
        // rows put the copy on row 1.
        if (this.context.Rows().GetCount() > 0)
            row = 1;
        for (int column = firstColumn; column < this.columnCount2; column++)
        {
            // A new RecordFlags is created for each cell, so no flag state carries from one column
            // to the next.
            RecordFlags flags = new RecordFlags();
            // Each copy reads Grid and cellTables at the same [row, column]. Both arrays must
            // therefore reach every column up to columnCount2 - 1 on the chosen row.
            RecordCopier.CopyWithIndex(this.context.Grid[row, column], whiteFilled, flags, 22, this.cellTables[row, column]);
        }
        CellFormat7 coloredRowLarge = StyleFactory.CreateColoredRowLarge(workbook);
        CellFormat7 borderedRow = StyleFactory.CreateBorderedRow(workbook);
        // blockEnd is another name for borderedRow, so WriteBlock receives that style as both its
        // second and third argument.
        CellFormat7 blockEnd = borderedRow;
        this.WriteBlock(coloredRowLarge, borderedRow, blockEnd);
        // The footer style is created at this point, between WriteBlock and WriteFooterRows.
        CellFormat7 nineTyped = StyleFactory.CreateNineTyped(workbook);
        // Footer rows take their own style, not the one made for WriteAllBlocks at the start.
        this.WriteFooterRows(nineTyped);
        CellFormat7 whiteFilledDelegate = StyleFactory.CreateWhiteFilledDelegate(workbook);
        this.WriteMatchingRows(whiteFilledDelegate);
        // columnOption is computed once and reused. It must be known before the two conditional
        // styles are created, because both factory calls take it as input, and it later gates the
        // marked-row step.
        bool columnOption = this.HasNoMarkedEntries(this.context.Columns());
        CellFormat7 conditional = StyleFactory.CreateConditional(workbook, columnOption);
        CellFormat7 conditionalFlagged = StyleFactory.CreateConditionalFlagged(workbook, columnOption);
        // spanEnd refers to the same value as conditional, so WriteSpan gets that style first and
        // third, with conditionalFlagged between them.
        CellFormat7 spanEnd = conditional;
        this.WriteSpan(conditional, conditionalFlagged, spanEnd);
        CellFormat7 whiteFilledRowNine = StyleFactory.CreateWhiteFilledRowNine(workbook);
        CellFormat7 flaggedPair = StyleFactory.CreateFlaggedPair(workbook);
        CellFormat7 pair = StyleFactory.CreatePair(workbook);
        this.WriteRowLabels(whiteFilledRowNine, flaggedPair, pair);
        // Highlight blocks are written only when the column option is set; otherwise
        // ApplyStyleToMarkedRows is never called in this layout.
        if (columnOption)
        {
            CellFormat7 singleCellStyle = StyleFactory.BuildSingleCellStyleC(workbook);
            this.ApplyStyleToMarkedRows(singleCellStyle);
        }
        // WriteDateLabelRows runs in both cases, whether or not the marked-row step ran.
        CellFormat7 singleCell = StyleFactory.CreateSingleCell(workbook);
        this.WriteDateLabelRows(singleCell);
        CellFormat7 coloredRowFifteen = StyleFactory.CreateColoredRowFifteen(workbook);
        // Column borders are drawn here, after the date label rows and before the column labels
        // and range borders.
        this.DrawColumnBorders(coloredRowFifteen);
        CellFormat7 threeCellsEight = StyleFactory.CreateThreeCellsEight(workbook);
        this.WriteColumnLabels(threeCellsEight);
        CellFormat7 primarySeriesSet = StyleFactory.CreatePrimarySeriesSet(workbook);
        this.DrawRangeBorders(primarySeriesSet);
    }

    /// <summary>
    /// Follows the ExportAllSections pattern with a different style set and a different order. It
    /// has no WriteRowBlocks, WriteFooterRows or WriteColumnLabels steps, and top blocks come
    /// before the left and right blocks. WriteSpan precedes WriteMatchingRows, column borders come
    /// before the marked-row step, and row labels follow the date labels.
    /// </summary>
    private void ExportSummary()
    {
        WorkbookContext workbook = this.context.Book.Owner.GetWorkbook().GetContext();
        CellFormat7 quadSeriesDeferred = StyleFactory.CreateQuadSeriesDeferred(workbook);
        this.WriteAllBlocks(quadSeriesDeferred);
        CellFormat7 tripleSeriesAlt = StyleFactory.CreateTripleSeriesAlt(workbook);
        this.WriteRowBlocks2(tripleSeriesAlt);
        CellFormat7 tripleSeriesSet = StyleFactory.CreateTripleSeriesSet(workbook);
        this.WriteTopBlocks(tripleSeriesSet);
        CellFormat7 quadSeriesWithGrid = StyleFactory.CreateQuadSeriesWithGrid(workbook);
        this.WriteLeftBlocks(quadSeriesWithGrid);
        CellFormat7 fiveSeriesSet = StyleFactory.CreateFiveSeriesSet(workbook);
        this.WriteRightBlocks(fiveSeriesSet);
        CellFormat7 tripleSeriesPlain = StyleFactory.CreateTripleSeriesPlain(workbook);
        this.WriteColumnBlocks(tripleSeriesPlain);
        CellFormat7 dualSeriesPlain = StyleFactory.CreateDualSeriesPlain(workbook);
        // As in ExportAllSections, one style is passed to all three label-range arguments.
        this.ReadLabelRanges(dualSeriesPlain, dualSeriesPlain, dualSeriesPlain);
        CellFormat7 styledSeriesNoData = StyleFactory.CreateStyledSeriesNoData(workbook);
        // Picks the start column and row exactly as ExportAllSections does. Here
        // styledSeriesNoData goes into each cell from firstColumn up to columnCount2 - 1, with a
        // new RecordFlags for each cell.
        int firstColumn = (this.context.AnchorBottom - this.context.BaseColumn);
        int row = 0;
        if (this.context.Rows().GetCount() > 0)
            row = 1;
        for (int column = firstColumn; column < this.columnCount2; column++)
        {
            RecordFlags flags = new RecordFlags();
            RecordCopier.CopyWithIndex(this.context.Grid[row, column], styledSeriesNoData, flags, 22, this.cellTables[row, column]);
        }
        CellFormat7 quadSeriesPlain = StyleFactory.CreateQuadSeriesPlain(workbook);
        CellFormat7 quadSeriesGridAlt = StyleFactory.CreateQuadSeriesGridAlt(workbook);
        // blockEnd refers to the same value as quadSeriesGridAlt, so WriteBlock receives that
        // style as its second and third argument.
        CellFormat7 blockEnd = quadSeriesGridAlt;
        this.WriteBlock(quadSeriesPlain, quadSeriesGridAlt, blockEnd);
        // The flag is taken from the columns after WriteBlock has run. It feeds both conditional
        // factory calls and later gates ApplyStyleToMarkedRows.
        bool columnOption = this.HasNoMarkedEntries(this.context.Columns());
        CellFormat7 conditionalSeriesSet = StyleFactory.CreateConditionalSeriesSet(workbook, columnOption);
        CellFormat7 conditionalGridSeries = StyleFactory.CreateConditionalGridSeries(workbook, columnOption);
        // spanEnd refers to the same value as conditionalSeriesSet, so that style is passed first
        // and third, with conditionalGridSeries between them.
        CellFormat7 spanEnd = conditionalSeriesSet;
        this.WriteSpan(conditionalSeriesSet, conditionalGridSeries, spanEnd);
        CellFormat7 styledSingleSeries = StyleFactory.CreateStyledSingleSeries(workbook);
        this.WriteMatchingRows(styledSingleSeries);
        CellFormat7 tripleSeriesGrid = StyleFactory.CreateTripleSeriesGrid(workbook);
        this.DrawColumnBorders(tripleSeriesGrid);
        // Here the marked-row step follows DrawColumnBorders, while ExportAllSections runs it
        // after WriteRowLabels. In both methods it comes before WriteDateLabelRows.
        if (columnOption)
        {
            CellFormat7 singleCellStyle = StyleFactory.BuildSingleCellStyleC(workbook);
            this.ApplyStyleToMarkedRows(singleCellStyle);
        }
        CellFormat7 singleCell = StyleFactory.CreateSingleCell(workbook);
        this.WriteDateLabelRows(singleCell);
        CellFormat7 whiteStyledSeries = StyleFactory.CreateWhiteStyledSeries(workbook);
        CellFormat7 greySeriesPair = StyleFactory.CreateGreySeriesPair(workbook);
        CellFormat7 dualSeriesAlt = StyleFactory.CreateDualSeriesAlt(workbook);
        // Row labels come after the date label rows in this method, the reverse of their order in
        // ExportAllSections.
        this.WriteRowLabels(whiteStyledSeries, greySeriesPair, dualSeriesAlt);
        CellFormat7 styledQuadSeries = StyleFactory.CreateStyledQuadSeries(workbook);
        // Range borders come last, as in every other layout method here.
        this.DrawRangeBorders(styledQuadSeries);
    }
}
