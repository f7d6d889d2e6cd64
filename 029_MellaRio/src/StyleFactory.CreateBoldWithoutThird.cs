internal partial class StyleFactory
{
    /// <summary>
    /// Builds a new CellFormat7 on the given workbook and makes one vjc(true) call on its Rules().
    /// It then makes three SetCustomValue calls, for SecondColumn, FourthColumn and FirstColumn. It
    /// leaves out ThirdColumn, so it differs from CreateBoldAllFour only by that one call.
    /// </summary>
    internal static CellFormat7 CreateBoldWithoutThird(WorkbookContext workbook)
    {
        CellFormat7 format = new CellFormat7(workbook);
        format.Rules().vjc(true);
        // Every SetCustomValue call in this class passes the same four trailing arguments: an
        // empty string, FormulaErrorKind.Thin, Color.Black.ToArgb() and 0.0. ToArgb packs alpha
        // 255 with zero red, green and blue into 0xFF000000, which is -16777216 as a signed int.
        // Formats built here stay alike only while these arguments are changed at every call
        // together.
        format.SetCustomValue(SecondColumn, "", FormulaErrorKind.Thin, System.Drawing.Color.Black.ToArgb(), 0.0);
        format.SetCustomValue(FourthColumn, "", FormulaErrorKind.Thin, System.Drawing.Color.Black.ToArgb(), 0.0);
        format.SetCustomValue(FirstColumn, "", FormulaErrorKind.Thin, System.Drawing.Color.Black.ToArgb(), 0.0);
        return format;
    }

    /// <summary>
    /// Returns a fresh format with only the FourthColumn call and no Rules() changes.
    /// CreateFourthOnly2 makes exactly the same call, so both methods yield the same settings.
    /// </summary>
    internal static CellFormat7 CreateFourthOnly(WorkbookContext workbook)
    {
        CellFormat7 format = new CellFormat7(workbook);
        format.SetCustomValue(FourthColumn, "", FormulaErrorKind.Thin, System.Drawing.Color.Black.ToArgb(), 0.0);
        return format;
    }

    /// <summary>
    /// Returns a fresh format whose only change is the SecondColumn call. CreateSecondOnly2,
    /// CreateSecondOnly3 and CreateSecondOnly4 make the same single call with the same arguments.
    /// </summary>
    internal static CellFormat7 CreateSecondOnly(WorkbookContext workbook)
    {
        CellFormat7 format = new CellFormat7(workbook);
        format.SetCustomValue(SecondColumn, "", FormulaErrorKind.Thin, System.Drawing.Color.Black.ToArgb(), 0.0);
        return format;
    }

    /// <summary>
    /// Makes the SecondColumn call, then the ThirdColumn call. CreateSecondThird2,
    /// CreateSecondThird3 and CreateSecondThird4 repeat these two calls in the same order.
    /// </summary>
    internal static CellFormat7 CreateSecondThird(WorkbookContext workbook)
    {
        CellFormat7 format = new CellFormat7(workbook);
        format.SetCustomValue(SecondColumn, "", FormulaErrorKind.Thin, System.Drawing.Color.Black.ToArgb(), 0.0);
        format.SetCustomValue(ThirdColumn, "", FormulaErrorKind.Thin, System.Drawing.Color.Black.ToArgb(), 0.0);
        return format;
    }

    /// <summary>
    /// Makes the four SetCustomValue calls in the order Second, Third, Fourth, First, which is the
    /// base set for several other methods. CreateAllFour2 through CreateAllFour5 repeat it as is.
    /// CreateBoldAllFour adds vjc(true) first, CreateCenteredAllFour adds a vertical alignment
    /// first, and CreateAllFive appends a SixthColumn call.
    /// </summary>
    internal static CellFormat7 CreateAllFour(WorkbookContext workbook)
    {
        CellFormat7 format = new CellFormat7(workbook);
        format.SetCustomValue(SecondColumn, "", FormulaErrorKind.Thin, System.Drawing.Color.Black.ToArgb(), 0.0);
        format.SetCustomValue(ThirdColumn, "", FormulaErrorKind.Thin, System.Drawing.Color.Black.ToArgb(), 0.0);
        format.SetCustomValue(FourthColumn, "", FormulaErrorKind.Thin, System.Drawing.Color.Black.ToArgb(), 0.0);
        format.SetCustomValue(FirstColumn, "", FormulaErrorKind.Thin, System.Drawing.Color.Black.ToArgb(), 0.0);
        return format;
    }

    /// <summary>
    /// Makes the single vjc(true) call on Rules() and no SetCustomValue calls. The other vjc(true)
    /// methods add their own calls on top of this one.
    /// </summary>
    internal static CellFormat7 CreateBold(WorkbookContext workbook)
    {
        CellFormat7 format = new CellFormat7(workbook);
        format.Rules().vjc(true);
        return format;
    }

    /// <summary>
    /// Makes the vjc(true) call first, then the same four SetCustomValue calls in the same order as
    /// CreateAllFour.
    /// </summary>
    internal static CellFormat7 CreateBoldAllFour(WorkbookContext workbook)
    {
        CellFormat7 format = new CellFormat7(workbook);
        format.Rules().vjc(true);
        format.SetCustomValue(SecondColumn, "", FormulaErrorKind.Thin, System.Drawing.Color.Black.ToArgb(), 0.0);
        format.SetCustomValue(ThirdColumn, "", FormulaErrorKind.Thin, System.Drawing.Color.Black.ToArgb(), 0.0);
        format.SetCustomValue(FourthColumn, "", FormulaErrorKind.Thin, System.Drawing.Color.Black.ToArgb(), 0.0);
        format.SetCustomValue(FirstColumn, "", FormulaErrorKind.Thin, System.Drawing.Color.Black.ToArgb(), 0.0);
        return format;
    }

    /// <summary>
    /// Makes vjc(true) plus the FirstColumn call alone. It is the only method here that sets
    /// FirstColumn without any other column constant.
    /// </summary>
    internal static CellFormat7 CreateBoldFirstOnly(WorkbookContext workbook)
    {
        CellFormat7 format = new CellFormat7(workbook);
        format.Rules().vjc(true);
        format.SetCustomValue(FirstColumn, "", FormulaErrorKind.Thin, System.Drawing.Color.Black.ToArgb(), 0.0);
        return format;
    }

    /// <summary>
    /// Makes two calls on Rules(), vjc(true) and then viv with a colour. It then sets a solid fill
    /// pattern and a black back colour directly on the format, and makes no SetCustomValue calls.
    /// </summary>
    internal static CellFormat7 CreateBoldGoldOnBlack(WorkbookContext workbook)
    {
        CellFormat7 format = new CellFormat7(workbook);
        format.Rules().vjc(true);
        // The three-argument Color.FromArgb gives alpha 255 with red 255, green 204 and blue 0.
        // The same components are passed to viv in CreateBoldGoldOnBlackWithoutThird and to
        // BackColor in CreateBoldGoldHeader. Rules() is called again here instead of holding the
        // earlier result.
        format.Rules().viv(System.Drawing.Color.FromArgb(255, 204, 0));
        // PatternKind and BackColor are set on the format itself, not on Rules(). The same pair
        // appears in every method here that sets a back colour.
        format.PatternKind(FillPattern3.Solid);
        format.BackColor(System.Drawing.Color.Black);
        return format;
    }

    /// <summary>
    /// Makes the same four calls as CreateAllFour in the same order.
    /// </summary>
    internal static CellFormat7 CreateAllFour2(WorkbookContext workbook)
    {
        CellFormat7 format = new CellFormat7(workbook);
        format.SetCustomValue(SecondColumn, "", FormulaErrorKind.Thin, System.Drawing.Color.Black.ToArgb(), 0.0);
        format.SetCustomValue(ThirdColumn, "", FormulaErrorKind.Thin, System.Drawing.Color.Black.ToArgb(), 0.0);
        format.SetCustomValue(FourthColumn, "", FormulaErrorKind.Thin, System.Drawing.Color.Black.ToArgb(), 0.0);
        format.SetCustomValue(FirstColumn, "", FormulaErrorKind.Thin, System.Drawing.Color.Black.ToArgb(), 0.0);
        return format;
    }

    /// <summary>
    /// Makes the SecondColumn then ThirdColumn calls, the same as CreateSecondThird.
    /// </summary>
    internal static CellFormat7 CreateSecondThird2(WorkbookContext workbook)
    {
        CellFormat7 format = new CellFormat7(workbook);
        format.SetCustomValue(SecondColumn, "", FormulaErrorKind.Thin, System.Drawing.Color.Black.ToArgb(), 0.0);
        format.SetCustomValue(ThirdColumn, "", FormulaErrorKind.Thin, System.Drawing.Color.Black.ToArgb(), 0.0);
        return format;
    }

    /// <summary>
    /// Calls vjc on Rules() twice, first with the bool true as elsewhere and then with the int 9,
    /// so two overloads of vjc are in use. It then sets vertical alignment to ItemKind.Center on
    /// the format and makes no SetCustomValue calls.
    /// </summary>
    internal static CellFormat7 CreateSmallBoldCentered(WorkbookContext workbook)
    {
        CellFormat7 format = new CellFormat7(workbook);
        format.Rules().vjc(true);
        format.Rules().vjc(9);
        format.VerticalAlignment(ItemKind.Center);
        return format;
    }

    /// <summary>
    /// Makes the same two calls as CreateSecondThird.
    /// </summary>
    internal static CellFormat7 CreateSecondThird3(WorkbookContext workbook)
    {
        CellFormat7 format = new CellFormat7(workbook);
        format.SetCustomValue(SecondColumn, "", FormulaErrorKind.Thin, System.Drawing.Color.Black.ToArgb(), 0.0);
        format.SetCustomValue(ThirdColumn, "", FormulaErrorKind.Thin, System.Drawing.Color.Black.ToArgb(), 0.0);
        return format;
    }

    /// <summary>
    /// Makes the same single SecondColumn call as CreateSecondOnly.
    /// </summary>
    internal static CellFormat7 CreateSecondOnly2(WorkbookContext workbook)
    {
        CellFormat7 format = new CellFormat7(workbook);
        format.SetCustomValue(SecondColumn, "", FormulaErrorKind.Thin, System.Drawing.Color.Black.ToArgb(), 0.0);
        return format;
    }

    /// <summary>
    /// Makes vjc(true), then SetCustomValue calls for SecondColumn, FirstColumn and SixthColumn,
    /// but not ThirdColumn or FourthColumn. It finishes with a solid fill whose back colour is
    /// FromArgb(255, 204, 0). CreateBoldGoldOnBlack instead passes that colour to viv and uses a
    /// black back colour.
    /// </summary>
    internal static CellFormat7 CreateBoldGoldHeader(WorkbookContext workbook)
    {
        CellFormat7 format = new CellFormat7(workbook);
        format.Rules().vjc(true);
        format.SetCustomValue(SecondColumn, "", FormulaErrorKind.Thin, System.Drawing.Color.Black.ToArgb(), 0.0);
        format.SetCustomValue(FirstColumn, "", FormulaErrorKind.Thin, System.Drawing.Color.Black.ToArgb(), 0.0);
        format.SetCustomValue(SixthColumn, "", FormulaErrorKind.Thin, System.Drawing.Color.Black.ToArgb(), 0.0);
        format.PatternKind(FillPattern3.Solid);
        format.BackColor(System.Drawing.Color.FromArgb(255, 204, 0));
        return format;
    }

    /// <summary>
    /// Makes the Third, Fourth and First calls and skips SecondColumn, which is the mirror of
    /// CreateBoldWithoutThird without the vjc call.
    /// </summary>
    internal static CellFormat7 CreateWithoutSecond(WorkbookContext workbook)
    {
        CellFormat7 format = new CellFormat7(workbook);
        format.SetCustomValue(ThirdColumn, "", FormulaErrorKind.Thin, System.Drawing.Color.Black.ToArgb(), 0.0);
        format.SetCustomValue(FourthColumn, "", FormulaErrorKind.Thin, System.Drawing.Color.Black.ToArgb(), 0.0);
        format.SetCustomValue(FirstColumn, "", FormulaErrorKind.Thin, System.Drawing.Color.Black.ToArgb(), 0.0);
        return format;
    }

    /// <summary>
    /// Makes the Second, Third and Fourth calls only when withBorders is true; FirstColumn is never
    /// set here. When withBorders is false, nothing is called after construction, so the result
    /// matches a plain new CellFormat7(workbook).
    /// </summary>
    internal static CellFormat7 CreateWhiteLabeledWideSheet(WorkbookContext workbook, bool withBorders)
    {
        CellFormat7 format = new CellFormat7(workbook);
        if (withBorders)
        {
            format.SetCustomValue(SecondColumn, "", FormulaErrorKind.Thin, System.Drawing.Color.Black.ToArgb(), 0.0);
            format.SetCustomValue(ThirdColumn, "", FormulaErrorKind.Thin, System.Drawing.Color.Black.ToArgb(), 0.0);
            format.SetCustomValue(FourthColumn, "", FormulaErrorKind.Thin, System.Drawing.Color.Black.ToArgb(), 0.0);
        }
        return format;
    }

    /// <summary>
    /// Joins CreateBoldGoldOnBlack's two Rules() calls and solid black fill with the three
    /// SetCustomValue calls of CreateBoldWithoutThird. The SetCustomValue calls sit between the
    /// Rules() calls and the fill calls.
    /// </summary>
    internal static CellFormat7 CreateBoldGoldOnBlackWithoutThird(WorkbookContext workbook)
    {
        CellFormat7 format = new CellFormat7(workbook);
        format.Rules().vjc(true);
        format.Rules().viv(System.Drawing.Color.FromArgb(255, 204, 0));
        format.SetCustomValue(SecondColumn, "", FormulaErrorKind.Thin, System.Drawing.Color.Black.ToArgb(), 0.0);
        format.SetCustomValue(FourthColumn, "", FormulaErrorKind.Thin, System.Drawing.Color.Black.ToArgb(), 0.0);
        format.SetCustomValue(FirstColumn, "", FormulaErrorKind.Thin, System.Drawing.Color.Black.ToArgb(), 0.0);
        format.PatternKind(FillPattern3.Solid);
        format.BackColor(System.Drawing.Color.Black);
        return format;
    }

    /// <summary>
    /// Sets vertical alignment to ItemKind.Center before the four calls of CreateAllFour. As in
    /// CreateSmallBoldCentered, the alignment goes on the format itself rather than through
    /// Rules().
    /// </summary>
    internal static CellFormat7 CreateCenteredAllFour(WorkbookContext workbook)
    {
        CellFormat7 format = new CellFormat7(workbook);
        format.VerticalAlignment(ItemKind.Center);
        format.SetCustomValue(SecondColumn, "", FormulaErrorKind.Thin, System.Drawing.Color.Black.ToArgb(), 0.0);
        format.SetCustomValue(ThirdColumn, "", FormulaErrorKind.Thin, System.Drawing.Color.Black.ToArgb(), 0.0);
        format.SetCustomValue(FourthColumn, "", FormulaErrorKind.Thin, System.Drawing.Color.Black.ToArgb(), 0.0);
        format.SetCustomValue(FirstColumn, "", FormulaErrorKind.Thin, System.Drawing.Color.Black.ToArgb(), 0.0);
        return format;
    }

    /// <summary>
    /// Makes the same single SecondColumn call as CreateSecondOnly.
    /// </summary>
    internal static CellFormat7 CreateSecondOnly3(WorkbookContext workbook)
    {
        CellFormat7 format = new CellFormat7(workbook);
        format.SetCustomValue(SecondColumn, "", FormulaErrorKind.Thin, System.Drawing.Color.Black.ToArgb(), 0.0);
        return format;
    }

    /// <summary>
    /// Makes the same single SecondColumn call as CreateSecondOnly.
    /// </summary>
    internal static CellFormat7 CreateSecondOnly4(WorkbookContext workbook)
    {
        CellFormat7 format = new CellFormat7(workbook);
        format.SetCustomValue(SecondColumn, "", FormulaErrorKind.Thin, System.Drawing.Color.Black.ToArgb(), 0.0);
        return format;
    }

    /// <summary>
    /// Makes the same single FourthColumn call as CreateFourthOnly.
    /// </summary>
    internal static CellFormat7 CreateFourthOnly2(WorkbookContext workbook)
    {
        CellFormat7 format = new CellFormat7(workbook);
        format.SetCustomValue(FourthColumn, "", FormulaErrorKind.Thin, System.Drawing.Color.Black.ToArgb(), 0.0);
        return format;
    }

    /// <summary>
    /// Makes the same four calls as CreateAllFour.
    /// </summary>
    internal static CellFormat7 CreateAllFour3(WorkbookContext workbook)
    {
        CellFormat7 format = new CellFormat7(workbook);
        format.SetCustomValue(SecondColumn, "", FormulaErrorKind.Thin, System.Drawing.Color.Black.ToArgb(), 0.0);
        format.SetCustomValue(ThirdColumn, "", FormulaErrorKind.Thin, System.Drawing.Color.Black.ToArgb(), 0.0);
        format.SetCustomValue(FourthColumn, "", FormulaErrorKind.Thin, System.Drawing.Color.Black.ToArgb(), 0.0);
        format.SetCustomValue(FirstColumn, "", FormulaErrorKind.Thin, System.Drawing.Color.Black.ToArgb(), 0.0);
        return format;
    }

    /// <summary>
    /// Makes only the ThirdColumn call. It is the only method that sets ThirdColumn without
    /// SecondColumn beside it except CreateWithoutSecond and CreateThirdFirst.
    /// </summary>
    internal static CellFormat7 CreateThirdOnly(WorkbookContext workbook)
    {
        CellFormat7 format = new CellFormat7(workbook);
        format.SetCustomValue(ThirdColumn, "", FormulaErrorKind.Thin, System.Drawing.Color.Black.ToArgb(), 0.0);
        return format;
    }

    /// <summary>
    /// Makes the ThirdColumn call, then the FirstColumn call, with no Rules() or fill changes.
    /// </summary>
    internal static CellFormat7 CreateThirdFirst(WorkbookContext workbook)
    {
        CellFormat7 format = new CellFormat7(workbook);
        format.SetCustomValue(ThirdColumn, "", FormulaErrorKind.Thin, System.Drawing.Color.Black.ToArgb(), 0.0);
        format.SetCustomValue(FirstColumn, "", FormulaErrorKind.Thin, System.Drawing.Color.Black.ToArgb(), 0.0);
        return format;
    }

    /// <summary>
    /// Makes the four calls of CreateAllFour and then a SixthColumn call. It is the only method
    /// that passes all five column constants used in this class.
    /// </summary>
    internal static CellFormat7 CreateAllFive(WorkbookContext workbook)
    {
        CellFormat7 format = new CellFormat7(workbook);
        format.SetCustomValue(SecondColumn, "", FormulaErrorKind.Thin, System.Drawing.Color.Black.ToArgb(), 0.0);
        format.SetCustomValue(ThirdColumn, "", FormulaErrorKind.Thin, System.Drawing.Color.Black.ToArgb(), 0.0);
        format.SetCustomValue(FourthColumn, "", FormulaErrorKind.Thin, System.Drawing.Color.Black.ToArgb(), 0.0);
        format.SetCustomValue(FirstColumn, "", FormulaErrorKind.Thin, System.Drawing.Color.Black.ToArgb(), 0.0);
        format.SetCustomValue(SixthColumn, "", FormulaErrorKind.Thin, System.Drawing.Color.Black.ToArgb(), 0.0);
        return format;
    }

    /// <summary>
    /// Makes the same four calls as CreateAllFour.
    /// </summary>
    internal static CellFormat7 CreateAllFour4(WorkbookContext workbook)
    {
        CellFormat7 format = new CellFormat7(workbook);
        format.SetCustomValue(SecondColumn, "", FormulaErrorKind.Thin, System.Drawing.Color.Black.ToArgb(), 0.0);
        format.SetCustomValue(ThirdColumn, "", FormulaErrorKind.Thin, System.Drawing.Color.Black.ToArgb(), 0.0);
        format.SetCustomValue(FourthColumn, "", FormulaErrorKind.Thin, System.Drawing.Color.Black.ToArgb(), 0.0);
        format.SetCustomValue(FirstColumn, "", FormulaErrorKind.Thin, System.Drawing.Color.Black.ToArgb(), 0.0);
        return format;
    }

    /// <summary>
    /// Makes the same four calls as CreateAllFour.
    /// </summary>
    internal static CellFormat7 CreateAllFour5(WorkbookContext workbook)
    {
        CellFormat7 format = new CellFormat7(workbook);
        format.SetCustomValue(SecondColumn, "", FormulaErrorKind.Thin, System.Drawing.Color.Black.ToArgb(), 0.0);
        format.SetCustomValue(ThirdColumn, "", FormulaErrorKind.Thin, System.Drawing.Color.Black.ToArgb(), 0.0);
        format.SetCustomValue(FourthColumn, "", FormulaErrorKind.Thin, System.Drawing.Color.Black.ToArgb(), 0.0);
        format.SetCustomValue(FirstColumn, "", FormulaErrorKind.Thin, System.Drawing.Color.Black.ToArgb(), 0.0);
        return format;
    }

    /// <summary>
    /// Makes the same two calls as CreateSecondThird.
    /// </summary>
    internal static CellFormat7 CreateSecondThird4(WorkbookContext workbook)
    {
        CellFormat7 format = new CellFormat7(workbook);
        format.SetCustomValue(SecondColumn, "", FormulaErrorKind.Thin, System.Drawing.Color.Black.ToArgb(), 0.0);
        format.SetCustomValue(ThirdColumn, "", FormulaErrorKind.Thin, System.Drawing.Color.Black.ToArgb(), 0.0);
        return format;
    }
}
