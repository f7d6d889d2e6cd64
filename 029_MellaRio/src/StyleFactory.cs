/*
 * Builds ready-made CellFormat7 objects for a given WorkbookContext: each static method constructs
 * a new format bound to the passed workbook, applies a fixed sequence of setter calls and returns
 * it, and the class holds no state between calls. Most methods call SetCustomValue on some subset
 * of the column constants, and every such call passes the same last four arguments. The rest set
 * vertical alignment, indent, a solid black fill or flags through Rules(). Three methods take a
 * bool that decides whether the four-column SetCustomValue sequence runs, and
 * CreateWhiteFilledDelegate only forwards to CreateWhiteFilled.
 */
using System.Drawing;

internal partial class StyleFactory
{
  // FirstColumn to SixthColumn are declared in StyleFactory.FirstColumn.cs.
  internal static CellFormat7 CreateEnabled (WorkbookContext workbook)
  {
    // Every factory here starts this way, with a fresh CellFormat7 for the caller's workbook, so
    // two calls never return the same instance. This one applies a single call, vja(true) on the
    // object returned by Rules(), and sets nothing else.
    CellFormat7 style = new CellFormat7(workbook);
    style.Rules().vja(true);
    return style;
  }

  internal static CellFormat7 CreateTyped (WorkbookContext workbook)
  {
    // Only the alignment is set here; CreateNineTyped makes the same
    // VerticalAlignment(ItemKind.Left) call, but only after its two Rules().vjc calls.
    CellFormat7 style = new CellFormat7(workbook);
    style.VerticalAlignment(ItemKind.Left);
    return style;
  }

  internal static CellFormat7 CreateWithIndex (WorkbookContext workbook,
                                               int             indent)
  {
    // The indent argument reaches Indent unchanged and is not checked here, so any limit on it
    // comes from CellFormat7 itself; for example, indent 2 gives a format with
    // ItemKind.Distributed and Indent(2).
    CellFormat7 style = new CellFormat7(workbook);
    style.VerticalAlignment(ItemKind.Distributed);
    style.Indent(indent);
    return style;
  }

  internal static CellFormat7 CreateColoredRow (WorkbookContext workbook)
  {
    CellFormat7 style = new CellFormat7(workbook);
    // The first argument picks the column constant, and the other four never vary in this class:
    // an empty string, FormulaErrorKind.Medium, Color.Black.ToArgb() (ARGB FF000000, which is
    // -16777216 as a signed int) and 0.0. The order Second, Third, Fourth, First recurs in every
    // method that sets all four of these columns.
    style.SetCustomValue(SecondColumn,
                 "",
                 FormulaErrorKind.Medium,
                 Color.Black.ToArgb(),
                 0.0);
    style.SetCustomValue(ThirdColumn,
                 "",
                 FormulaErrorKind.Medium,
                 Color.Black.ToArgb(),
                 0.0);
    style.SetCustomValue(FourthColumn,
                 "",
                 FormulaErrorKind.Medium,
                 Color.Black.ToArgb(),
                 0.0);
    style.SetCustomValue(FirstColumn,
                 "",
                 FormulaErrorKind.Medium,
                 Color.Black.ToArgb(),
                 0.0);
    return style;
  }

  internal static CellFormat7 CreateColoredRowAlt (WorkbookContext workbook)
  {
    // Makes the same four SetCustomValue calls in the same order as CreateColoredRow, so both
    // return identically configured but separate formats; editing one method does not change the
    // other.
    CellFormat7 style = new CellFormat7(workbook);
    style.SetCustomValue(SecondColumn,
                 "",
                 FormulaErrorKind.Medium,
                 Color.Black.ToArgb(),
                 0.0);
    style.SetCustomValue(ThirdColumn,
                 "",
                 FormulaErrorKind.Medium,
                 Color.Black.ToArgb(),
                 0.0);
    style.SetCustomValue(FourthColumn,
                 "",
                 FormulaErrorKind.Medium,
                 Color.Black.ToArgb(),
                 0.0);
    style.SetCustomValue(FirstColumn,
                 "",
                 FormulaErrorKind.Medium,
                 Color.Black.ToArgb(),
                 0.0);
    return style;
  }

  internal static CellFormat7 CreateColoredRowSmall (WorkbookContext workbook)
  {
    // Same four calls and order as CreateColoredRow; nothing here depends on size.
    CellFormat7 style = new CellFormat7(workbook);
    style.SetCustomValue(SecondColumn,
                 "",
                 FormulaErrorKind.Medium,
                 Color.Black.ToArgb(),
                 0.0);
    style.SetCustomValue(ThirdColumn,
                 "",
                 FormulaErrorKind.Medium,
                 Color.Black.ToArgb(),
                 0.0);
    style.SetCustomValue(FourthColumn,
                 "",
                 FormulaErrorKind.Medium,
                 Color.Black.ToArgb(),
                 0.0);
    style.SetCustomValue(FirstColumn,
                 "",
                 FormulaErrorKind.Medium,
                 Color.Black.ToArgb(),
                 0.0);
    return style;
  }

  internal static CellFormat7 CreateSingleCell (WorkbookContext workbook)
  {
    // Only SecondColumn is set, the first column of the usual four-column sequence.
    CellFormat7 style = new CellFormat7(workbook);
    style.SetCustomValue(SecondColumn,
                 "",
                 FormulaErrorKind.Medium,
                 Color.Black.ToArgb(),
                 0.0);
    return style;
  }

  internal static CellFormat7 CreateSingleCellAlt (WorkbookContext workbook)
  {
    // Only FirstColumn is set, the column that comes last in the four-column sequence.
    CellFormat7 style = new CellFormat7(workbook);
    style.SetCustomValue(FirstColumn,
                 "",
                 FormulaErrorKind.Medium,
                 Color.Black.ToArgb(),
                 0.0);
    return style;
  }

  internal static CellFormat7 CreateTwoCells (WorkbookContext workbook)
  {
    // The only method that pairs ThirdColumn with FifthColumn; FifthColumn otherwise appears alone
    // in CreateSingleCellEleven.
    CellFormat7 style = new CellFormat7(workbook);
    style.SetCustomValue(ThirdColumn,
                 "",
                 FormulaErrorKind.Medium,
                 Color.Black.ToArgb(),
                 0.0);
    style.SetCustomValue(FifthColumn,
                 "",
                 FormulaErrorKind.Medium,
                 Color.Black.ToArgb(),
                 0.0);
    return style;
  }

  internal static CellFormat7 CreateWhiteFilled (WorkbookContext workbook)
  {
    // Sets viv(Color.White) and vjc(true) through Rules(), then a solid pattern with a black
    // BackColor. CreateWhiteFilledRowNine repeats these four calls in this order before adding its
    // column settings, and CreateWhiteFilledDelegate returns this method's result.
    CellFormat7 style = new CellFormat7(workbook);
    style.Rules().viv(Color.White);
    style.Rules().vjc(true);
    style.PatternKind(FillPattern3.Solid);
    style.BackColor(Color.Black);
    return style;
  }

  internal static CellFormat7 CreateColoredRowLarge (WorkbookContext workbook)
  {
    // Same four SetCustomValue calls and order as CreateColoredRow.
    CellFormat7 style = new CellFormat7(workbook);
    style.SetCustomValue(SecondColumn,
                 "",
                 FormulaErrorKind.Medium,
                 Color.Black.ToArgb(),
                 0.0);
    style.SetCustomValue(ThirdColumn,
                 "",
                 FormulaErrorKind.Medium,
                 Color.Black.ToArgb(),
                 0.0);
    style.SetCustomValue(FourthColumn,
                 "",
                 FormulaErrorKind.Medium,
                 Color.Black.ToArgb(),
                 0.0);
    style.SetCustomValue(FirstColumn,
                 "",
                 FormulaErrorKind.Medium,
                 Color.Black.ToArgb(),
                 0.0);
    return style;
  }

  internal static CellFormat7 CreateBorderedRow (WorkbookContext workbook)
  {
    CellFormat7 style = new CellFormat7(workbook);
    // vjc(true) is applied before the four-column sequence; CreateBorderedRowEnd performs exactly
    // the same calls, and CreateConditionalFlagged matches this when its flag is true.
    style.Rules().vjc(true);
    style.SetCustomValue(SecondColumn,
                 "",
                 FormulaErrorKind.Medium,
                 Color.Black.ToArgb(),
                 0.0);
    style.SetCustomValue(ThirdColumn,
                 "",
                 FormulaErrorKind.Medium,
                 Color.Black.ToArgb(),
                 0.0);
    style.SetCustomValue(FourthColumn,
                 "",
                 FormulaErrorKind.Medium,
                 Color.Black.ToArgb(),
                 0.0);
    style.SetCustomValue(FirstColumn,
                 "",
                 FormulaErrorKind.Medium,
                 Color.Black.ToArgb(),
                 0.0);
    return style;
  }

  internal static CellFormat7 CreateNineTyped (WorkbookContext workbook)
  {
    CellFormat7 style = new CellFormat7(workbook);
    // vjc is called twice with different argument types, first the int 9 and then the bool true,
    // so two separate overloads run; the alignment call after them matches CreateTyped.
    style.Rules().vjc(9);
    style.Rules().vjc(true);
    style.VerticalAlignment(ItemKind.Left);
    return style;
  }

  internal static CellFormat7 CreateColoredRowThird (WorkbookContext workbook)
  {
    // Same four SetCustomValue calls and order as CreateColoredRow.
    CellFormat7 style = new CellFormat7(workbook);
    style.SetCustomValue(SecondColumn,
                 "",
                 FormulaErrorKind.Medium,
                 Color.Black.ToArgb(),
                 0.0);
    style.SetCustomValue(ThirdColumn,
                 "",
                 FormulaErrorKind.Medium,
                 Color.Black.ToArgb(),
                 0.0);
    style.SetCustomValue(FourthColumn,
                 "",
                 FormulaErrorKind.Medium,
                 Color.Black.ToArgb(),
                 0.0);
    style.SetCustomValue(FirstColumn,
                 "",
                 FormulaErrorKind.Medium,
                 Color.Black.ToArgb(),
                 0.0);
    return style;
  }

  internal static CellFormat7 CreateColoredRowTwelve (WorkbookContext workbook)
  {
    // Same four SetCustomValue calls and order as CreateColoredRow; the numeral in the name plays
    // no part in the settings.
    CellFormat7 style = new CellFormat7(workbook);
    style.SetCustomValue(SecondColumn,
                 "",
                 FormulaErrorKind.Medium,
                 Color.Black.ToArgb(),
                 0.0);
    style.SetCustomValue(ThirdColumn,
                 "",
                 FormulaErrorKind.Medium,
                 Color.Black.ToArgb(),
                 0.0);
    style.SetCustomValue(FourthColumn,
                 "",
                 FormulaErrorKind.Medium,
                 Color.Black.ToArgb(),
                 0.0);
    style.SetCustomValue(FirstColumn,
                 "",
                 FormulaErrorKind.Medium,
                 Color.Black.ToArgb(),
                 0.0);
    return style;
  }

  internal static CellFormat7 CreateWhiteFilledDelegate (WorkbookContext workbook)
  {
    // Adds no settings of its own, yet each call still yields a new instance because
    // CreateWhiteFilled constructs one every time.
    return CreateWhiteFilled(workbook);
  }

  internal static CellFormat7 CreateConditional (WorkbookContext workbook,
                                                 bool            withBorders)
  {
    CellFormat7 style = new CellFormat7(workbook);
    // With withBorders false the caller gets a new format with no calls applied; with true it gets
    // the same four SetCustomValue calls as CreateColoredRow.
    if (withBorders)
    {
      style.SetCustomValue(SecondColumn,
                   "",
                   FormulaErrorKind.Medium,
                   Color.Black.ToArgb(),
                   0.0);
      style.SetCustomValue(ThirdColumn,
                   "",
                   FormulaErrorKind.Medium,
                   Color.Black.ToArgb(),
                   0.0);
      style.SetCustomValue(FourthColumn,
                   "",
                   FormulaErrorKind.Medium,
                   Color.Black.ToArgb(),
                   0.0);
      style.SetCustomValue(FirstColumn,
                   "",
                   FormulaErrorKind.Medium,
                   Color.Black.ToArgb(),
                   0.0);
    }
    return style;
  }

  internal static CellFormat7 CreateConditionalFlagged (WorkbookContext workbook,
                                                        bool            withBorders)
  {
    CellFormat7 style = new CellFormat7(workbook);
    // This flag call runs whatever withBorders is, so false gives the same result as CreateFlagged
    // and true the same as CreateBorderedRow.
    style.Rules().vjc(true);
    if (withBorders)
    {
      style.SetCustomValue(SecondColumn,
                   "",
                   FormulaErrorKind.Medium,
                   Color.Black.ToArgb(),
                   0.0);
      style.SetCustomValue(ThirdColumn,
                   "",
                   FormulaErrorKind.Medium,
                   Color.Black.ToArgb(),
                   0.0);
      style.SetCustomValue(FourthColumn,
                   "",
                   FormulaErrorKind.Medium,
                   Color.Black.ToArgb(),
                   0.0);
      style.SetCustomValue(FirstColumn,
                   "",
                   FormulaErrorKind.Medium,
                   Color.Black.ToArgb(),
                   0.0);
    }
    return style;
  }

  internal static CellFormat7 CreateConditionalTail (WorkbookContext workbook,
                                                     bool            withBorders)
  {
    CellFormat7 style = new CellFormat7(workbook);
    // The body is call for call the same as CreateConditional: nothing when withBorders is false,
    // the four-column sequence when true.
    if (withBorders)
    {
      style.SetCustomValue(SecondColumn,
                   "",
                   FormulaErrorKind.Medium,
                   Color.Black.ToArgb(),
                   0.0);
      style.SetCustomValue(ThirdColumn,
                   "",
                   FormulaErrorKind.Medium,
                   Color.Black.ToArgb(),
                   0.0);
      style.SetCustomValue(FourthColumn,
                   "",
                   FormulaErrorKind.Medium,
                   Color.Black.ToArgb(),
                   0.0);
      style.SetCustomValue(FirstColumn,
                   "",
                   FormulaErrorKind.Medium,
                   Color.Black.ToArgb(),
                   0.0);
    }
    return style;
  }

  internal static CellFormat7 CreateBorderedRowEnd (WorkbookContext workbook)
  {
    CellFormat7 style = new CellFormat7(workbook);
    // Identical to CreateBorderedRow: vjc(true), then SecondColumn, ThirdColumn, FourthColumn and
    // FirstColumn.
    style.Rules().vjc(true);
    style.SetCustomValue(SecondColumn,
                 "",
                 FormulaErrorKind.Medium,
                 Color.Black.ToArgb(),
                 0.0);
    style.SetCustomValue(ThirdColumn,
                 "",
                 FormulaErrorKind.Medium,
                 Color.Black.ToArgb(),
                 0.0);
    style.SetCustomValue(FourthColumn,
                 "",
                 FormulaErrorKind.Medium,
                 Color.Black.ToArgb(),
                 0.0);
    style.SetCustomValue(FirstColumn,
                 "",
                 FormulaErrorKind.Medium,
                 Color.Black.ToArgb(),
                 0.0);
    return style;
  }

  internal static CellFormat7 CreateFlagged (WorkbookContext workbook)
  {
    CellFormat7 style = new CellFormat7(workbook);
    // The single vjc(true) call that several other factories also apply before their column
    // settings.
    style.Rules().vjc(true);
    return style;
  }

  internal static CellFormat7 CreateTwoCellsFive (WorkbookContext workbook)
  {
    CellFormat7 style = new CellFormat7(workbook);
    // Only the first two columns of the usual sequence, SecondColumn and ThirdColumn, are set.
    style.SetCustomValue(SecondColumn,
                 "",
                 FormulaErrorKind.Medium,
                 Color.Black.ToArgb(),
                 0.0);
    style.SetCustomValue(ThirdColumn,
                 "",
                 FormulaErrorKind.Medium,
                 Color.Black.ToArgb(),
                 0.0);
    return style;
  }

  internal static CellFormat7 CreateSingleCellEighteen (WorkbookContext workbook)
  {
    CellFormat7 style = new CellFormat7(workbook);
    // SixthColumn is set alone here; it appears elsewhere only in CreateThreeCellsEight.
    style.SetCustomValue(SixthColumn,
                 "",
                 FormulaErrorKind.Medium,
                 Color.Black.ToArgb(),
                 0.0);
    return style;
  }

  internal static CellFormat7 CreateSingleCellEleven (WorkbookContext workbook)
  {
    CellFormat7 style = new CellFormat7(workbook);
    // FifthColumn is set alone here, with the same fixed four arguments as every other
    // SetCustomValue call.
    style.SetCustomValue(FifthColumn,
                 "",
                 FormulaErrorKind.Medium,
                 Color.Black.ToArgb(),
                 0.0);
    return style;
  }

  internal static CellFormat7 CreateWhiteFilledRowNine (WorkbookContext workbook)
  {
    CellFormat7 style = new CellFormat7(workbook);
    // Starts with the four fill calls of CreateWhiteFilled in the same order, then sets
    // SecondColumn, ThirdColumn and FirstColumn, leaving FourthColumn out of the usual sequence.
    style.Rules().viv(Color.White);
    style.Rules().vjc(true);
    style.PatternKind(FillPattern3.Solid);
    style.BackColor(Color.Black);
    style.SetCustomValue(SecondColumn,
                 "",
                 FormulaErrorKind.Medium,
                 Color.Black.ToArgb(),
                 0.0);
    style.SetCustomValue(ThirdColumn,
                 "",
                 FormulaErrorKind.Medium,
                 Color.Black.ToArgb(),
                 0.0);
    style.SetCustomValue(FirstColumn,
                 "",
                 FormulaErrorKind.Medium,
                 Color.Black.ToArgb(),
                 0.0);
    return style;
  }

  internal static CellFormat7 CreateFlaggedPair (WorkbookContext workbook)
  {
    CellFormat7 style = new CellFormat7(workbook);
    // vjc(true) followed by the last two columns of the usual sequence, FourthColumn then
    // FirstColumn; CreatePair makes the same column calls without the flag.
    style.Rules().vjc(true);
    style.SetCustomValue(FourthColumn,
                 "",
                 FormulaErrorKind.Medium,
                 Color.Black.ToArgb(),
                 0.0);
    style.SetCustomValue(FirstColumn,
                 "",
                 FormulaErrorKind.Medium,
                 Color.Black.ToArgb(),
                 0.0);
    return style;
  }

  internal static CellFormat7 CreatePair (WorkbookContext workbook)
  {
    // FourthColumn then FirstColumn only, as in CreateFlaggedPair but without the
    // Rules().vjc(true) call.
    CellFormat7 style = new CellFormat7(workbook);
    style.SetCustomValue(FourthColumn,
                 "",
                 FormulaErrorKind.Medium,
                 Color.Black.ToArgb(),
                 0.0);
    style.SetCustomValue(FirstColumn,
                 "",
                 FormulaErrorKind.Medium,
                 Color.Black.ToArgb(),
                 0.0);
    return style;
  }

  internal static CellFormat7 CreateThreeCellsEight (WorkbookContext workbook)
  {
    // Sets SecondColumn and ThirdColumn as in CreateTwoCellsFive and adds SixthColumn as the third
    // column.
    CellFormat7 style = new CellFormat7(workbook);
    style.SetCustomValue(SecondColumn,
                 "",
                 FormulaErrorKind.Medium,
                 Color.Black.ToArgb(),
                 0.0);
    style.SetCustomValue(ThirdColumn,
                 "",
                 FormulaErrorKind.Medium,
                 Color.Black.ToArgb(),
                 0.0);
    style.SetCustomValue(SixthColumn,
                 "",
                 FormulaErrorKind.Medium,
                 Color.Black.ToArgb(),
                 0.0);
    return style;
  }

  internal static CellFormat7 CreateColoredRowFifteen (WorkbookContext workbook)
  {
    // Same four SetCustomValue calls and order as CreateColoredRow, the last of the methods that
    // repeat that sequence unchanged.
    CellFormat7 style = new CellFormat7(workbook);
    style.SetCustomValue(SecondColumn,
                 "",
                 FormulaErrorKind.Medium,
                 Color.Black.ToArgb(),
                 0.0);
    style.SetCustomValue(ThirdColumn,
                 "",
                 FormulaErrorKind.Medium,
                 Color.Black.ToArgb(),
                 0.0);
    style.SetCustomValue(FourthColumn,
                 "",
                 FormulaErrorKind.Medium,
                 Color.Black.ToArgb(),
                 0.0);
    style.SetCustomValue(FirstColumn,
                 "",
                 FormulaErrorKind.Medium,
                 Color.Black.ToArgb(),
                 0.0);
    return style;
  }
}
