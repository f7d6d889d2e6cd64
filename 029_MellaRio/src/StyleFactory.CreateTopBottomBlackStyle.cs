/*
 * Builds preset cell formats. Each static method creates a new CellFormat7 from the given
 * WorkbookContext, applies a fixed series of calls to it and returns it without keeping a
 * reference, so every call yields a separate instance. Nothing is shared between calls except the
 * context and the StyleFactory key fields. The presets differ only in which of the FirstColumn,
 * SecondColumn, ThirdColumn, FourthColumn and SixthColumn keys get a SetCustomValue entry, in the
 * ARGB colour used, and in the optional Rules().vjc, fill, rotation and vertical alignment calls.
 * Every SetCustomValue call passes an empty string, FormulaErrorKind.Thin and 0.0.
 */
using MellaRio;
using System.Drawing;

internal partial class StyleFactory
{
    /// <summary>
    /// Adds SecondColumn and ThirdColumn entries in opaque black, whose Color.Black.ToArgb() value
    /// is 0xFF000000 (-16777216). CreateTopLeftBlackStyle and CreateTopLeftNineBlackStyle make the
    /// same two calls with the same colour, so all three return formats with identical settings.
    /// </summary>
    internal static CellFormat7 CreateTopBottomBlackStyle(WorkbookContext context)
    {
        CellFormat7 result = new CellFormat7(context);
        result.SetCustomValue(StyleFactory.SecondColumn, "", FormulaErrorKind.Thin, Color.Black.ToArgb(), 0.0);
        result.SetCustomValue(StyleFactory.ThirdColumn, "", FormulaErrorKind.Thin, Color.Black.ToArgb(), 0.0);
        return result;
    }

    /// <summary>
    /// Combines Rules().vjc(true), black entries for SecondColumn, FirstColumn and SixthColumn, and
    /// a solid fill.
    /// </summary>
    internal static CellFormat7 CreateHeaderGreyFillStyle(WorkbookContext context)
    {
        CellFormat7 result = new CellFormat7(context);
        result.Rules().vjc(true);
        result.SetCustomValue(StyleFactory.SecondColumn, "", FormulaErrorKind.Thin, Color.Black.ToArgb(), 0.0);
        result.SetCustomValue(StyleFactory.FirstColumn, "", FormulaErrorKind.Thin, Color.Black.ToArgb(), 0.0);
        result.SetCustomValue(StyleFactory.SixthColumn, "", FormulaErrorKind.Thin, Color.Black.ToArgb(), 0.0);
        // The three-argument Color.FromArgb used for BackColor gives alpha 255, so 192, 192, 192
        // becomes an opaque grey.
        result.PatternKind(FillPattern3.Solid);
        result.BackColor(Color.FromArgb(192, 192, 192));
        return result;
    }

    /// <summary>
    /// Makes the same calls as CreateBoldThreeSideBlackFullStyle and CreateBlackThreeSideStyle:
    /// vjc(true) plus black ThirdColumn, FourthColumn and FirstColumn entries.
    /// CreateBlackThreeSideFourteenStyle makes those three entries without the vjc call.
    /// </summary>
    internal static CellFormat7 CreateBoldThreeSideBlackStyle(WorkbookContext context)
    {
        CellFormat7 result = new CellFormat7(context);
        result.Rules().vjc(true);
        result.SetCustomValue(StyleFactory.ThirdColumn, "", FormulaErrorKind.Thin, Color.Black.ToArgb(), 0.0);
        result.SetCustomValue(StyleFactory.FourthColumn, "", FormulaErrorKind.Thin, Color.Black.ToArgb(), 0.0);
        result.SetCustomValue(StyleFactory.FirstColumn, "", FormulaErrorKind.Thin, Color.Black.ToArgb(), 0.0);
        return result;
    }

    /// <summary>
    /// withBorders only decides whether entries are added. With false, the returned CellFormat7 has
    /// had nothing applied after its constructor. CreateConditionalBlackStyle has the same body.
    /// </summary>
    internal static CellFormat7 CreateConditionalBorderStyle(WorkbookContext context, bool withBorders)
    {
        CellFormat7 result = new CellFormat7(context);
        // With true, the SecondColumn, ThirdColumn and FourthColumn keys get black entries, and
        // FirstColumn is left untouched.
        if (withBorders)
        {
            result.SetCustomValue(StyleFactory.SecondColumn, "", FormulaErrorKind.Thin, Color.Black.ToArgb(), 0.0);
            result.SetCustomValue(StyleFactory.ThirdColumn, "", FormulaErrorKind.Thin, Color.Black.ToArgb(), 0.0);
            result.SetCustomValue(StyleFactory.FourthColumn, "", FormulaErrorKind.Thin, Color.Black.ToArgb(), 0.0);
        }
        return result;
    }

    /// <summary>
    /// vjc is called twice, each time through a fresh Rules() call, first with the bool true and
    /// then with the int 11.
    /// </summary>
    internal static CellFormat7 CreateBoldDarkRedBorderStyle(WorkbookContext context)
    {
        CellFormat7 result = new CellFormat7(context);
        result.Rules().vjc(true);
        result.Rules().vjc(11);
        // Color.FromArgb(128, 0, 0) is opaque, with red 128 and no green or blue, so ToArgb()
        // yields 0xFF800000. The same dark red is used in every non-black preset here.
        result.SetCustomValue(StyleFactory.SecondColumn, "", FormulaErrorKind.Thin, Color.FromArgb(128, 0, 0).ToArgb(), 0.0);
        result.SetCustomValue(StyleFactory.FourthColumn, "", FormulaErrorKind.Thin, Color.FromArgb(128, 0, 0).ToArgb(), 0.0);
        result.SetCustomValue(StyleFactory.FirstColumn, "", FormulaErrorKind.Thin, Color.FromArgb(128, 0, 0).ToArgb(), 0.0);
        return result;
    }

    /// <summary>
    /// Follows CreateBoldDarkRedBorderStyle but passes 12 to the second vjc call, adds Rotation(90)
    /// and sets only the FourthColumn and FirstColumn entries.
    /// </summary>
    internal static CellFormat7 CreateRotatedDarkRedBorderStyle(WorkbookContext context)
    {
        CellFormat7 result = new CellFormat7(context);
        result.Rules().vjc(true);
        result.Rules().vjc(12);
        result.Rotation(90);
        result.SetCustomValue(StyleFactory.FourthColumn, "", FormulaErrorKind.Thin, Color.FromArgb(128, 0, 0).ToArgb(), 0.0);
        result.SetCustomValue(StyleFactory.FirstColumn, "", FormulaErrorKind.Thin, Color.FromArgb(128, 0, 0).ToArgb(), 0.0);
        return result;
    }

    /// <summary>
    /// This is the only dark-red preset with a vertical alignment call, and that call comes after
    /// its two SetCustomValue entries.
    /// </summary>
    internal static CellFormat7 CreateDarkRedTopRightStyle(WorkbookContext context)
    {
        CellFormat7 result = new CellFormat7(context);
        result.SetCustomValue(StyleFactory.SecondColumn, "", FormulaErrorKind.Thin, Color.FromArgb(128, 0, 0).ToArgb(), 0.0);
        result.SetCustomValue(StyleFactory.ThirdColumn, "", FormulaErrorKind.Thin, Color.FromArgb(128, 0, 0).ToArgb(), 0.0);
        result.VerticalAlignment(ItemKind.Center);
        return result;
    }

    /// <summary>
    /// Makes a single black FourthColumn entry. CreateTopBlackStyle and CreateTopBlackThirteenStyle
    /// are the single-entry SecondColumn versions.
    /// </summary>
    internal static CellFormat7 CreateBottomBlackStyle(WorkbookContext context)
    {
        CellFormat7 result = new CellFormat7(context);
        result.SetCustomValue(StyleFactory.FourthColumn, "", FormulaErrorKind.Thin, Color.Black.ToArgb(), 0.0);
        return result;
    }

    internal static CellFormat7 CreateTopBlackStyle(WorkbookContext context)
    {
        CellFormat7 result = new CellFormat7(context);
        result.SetCustomValue(StyleFactory.SecondColumn, "", FormulaErrorKind.Thin, Color.Black.ToArgb(), 0.0);
        return result;
    }

    /// <summary>
    /// This method, CreateSingleTopDarkRedStyle and CreateDeepTopDarkRedStyle have identical
    /// bodies, each making one dark-red SecondColumn entry. Every call still returns its own new
    /// instance.
    /// </summary>
    internal static CellFormat7 CreateTopDarkRedStyle(WorkbookContext context)
    {
        CellFormat7 result = new CellFormat7(context);
        result.SetCustomValue(StyleFactory.SecondColumn, "", FormulaErrorKind.Thin, Color.FromArgb(128, 0, 0).ToArgb(), 0.0);
        return result;
    }

    internal static CellFormat7 CreateSingleTopDarkRedStyle(WorkbookContext context)
    {
        CellFormat7 result = new CellFormat7(context);
        result.SetCustomValue(StyleFactory.SecondColumn, "", FormulaErrorKind.Thin, Color.FromArgb(128, 0, 0).ToArgb(), 0.0);
        return result;
    }

    internal static CellFormat7 CreateDeepTopDarkRedStyle(WorkbookContext context)
    {
        CellFormat7 result = new CellFormat7(context);
        result.SetCustomValue(StyleFactory.SecondColumn, "", FormulaErrorKind.Thin, Color.FromArgb(128, 0, 0).ToArgb(), 0.0);
        return result;
    }

    /// <summary>
    /// Sets the same two black keys as CreateTopBottomBlackStyle.
    /// </summary>
    internal static CellFormat7 CreateTopLeftBlackStyle(WorkbookContext context)
    {
        CellFormat7 result = new CellFormat7(context);
        result.SetCustomValue(StyleFactory.SecondColumn, "", FormulaErrorKind.Thin, Color.Black.ToArgb(), 0.0);
        result.SetCustomValue(StyleFactory.ThirdColumn, "", FormulaErrorKind.Thin, Color.Black.ToArgb(), 0.0);
        return result;
    }

    /// <summary>
    /// Sets all four of SecondColumn, ThirdColumn, FourthColumn and FirstColumn in black.
    /// CreateBoldFourSideBlackStyle adds vjc(true) to this set, and CreateFourSideBlackAlignedStyle
    /// adds center vertical alignment.
    /// </summary>
    internal static CellFormat7 CreateFourSideBlackStyle(WorkbookContext context)
    {
        CellFormat7 result = new CellFormat7(context);
        result.SetCustomValue(StyleFactory.SecondColumn, "", FormulaErrorKind.Thin, Color.Black.ToArgb(), 0.0);
        result.SetCustomValue(StyleFactory.ThirdColumn, "", FormulaErrorKind.Thin, Color.Black.ToArgb(), 0.0);
        result.SetCustomValue(StyleFactory.FourthColumn, "", FormulaErrorKind.Thin, Color.Black.ToArgb(), 0.0);
        result.SetCustomValue(StyleFactory.FirstColumn, "", FormulaErrorKind.Thin, Color.Black.ToArgb(), 0.0);
        return result;
    }

    /// <summary>
    /// Only vjc(true) is applied, so the result matches CreateConditionalBoldStyle(context, false).
    /// </summary>
    internal static CellFormat7 CreateBoldStyle3(WorkbookContext context)
    {
        CellFormat7 result = new CellFormat7(context);
        result.Rules().vjc(true);
        return result;
    }

    /// <summary>
    /// The body matches CreateBoldThreeSideBlackStyle call for call.
    /// </summary>
    internal static CellFormat7 CreateBoldThreeSideBlackFullStyle(WorkbookContext context)
    {
        CellFormat7 result = new CellFormat7(context);
        result.Rules().vjc(true);
        result.SetCustomValue(StyleFactory.ThirdColumn, "", FormulaErrorKind.Thin, Color.Black.ToArgb(), 0.0);
        result.SetCustomValue(StyleFactory.FourthColumn, "", FormulaErrorKind.Thin, Color.Black.ToArgb(), 0.0);
        result.SetCustomValue(StyleFactory.FirstColumn, "", FormulaErrorKind.Thin, Color.Black.ToArgb(), 0.0);
        return result;
    }

    /// <summary>
    /// Applies vjc(true) together with a single black FirstColumn entry.
    /// </summary>
    internal static CellFormat7 CreateBoldBottomBlackStyle(WorkbookContext context)
    {
        CellFormat7 result = new CellFormat7(context);
        result.Rules().vjc(true);
        result.SetCustomValue(StyleFactory.FirstColumn, "", FormulaErrorKind.Thin, Color.Black.ToArgb(), 0.0);
        return result;
    }

    /// <summary>
    /// Uses the same solid 192, 192, 192 fill as CreateHeaderGreyFillStyle, without vjc or any
    /// SetCustomValue entries.
    /// </summary>
    internal static CellFormat7 CreateGreyFillStyle2(WorkbookContext context)
    {
        CellFormat7 result = new CellFormat7(context);
        result.PatternKind(FillPattern3.Solid);
        result.BackColor(Color.FromArgb(192, 192, 192));
        return result;
    }

    /// <summary>
    /// Makes seven calls, the most of any preset here: vjc(true), Rotation(90), center vertical
    /// alignment, then black entries for all four keys.
    /// </summary>
    internal static CellFormat7 CreateBoldRotatedFourSideBlackStyle(WorkbookContext context)
    {
        CellFormat7 result = new CellFormat7(context);
        result.Rules().vjc(true);
        result.Rotation(90);
        result.VerticalAlignment(ItemKind.Center);
        result.SetCustomValue(StyleFactory.SecondColumn, "", FormulaErrorKind.Thin, Color.Black.ToArgb(), 0.0);
        result.SetCustomValue(StyleFactory.ThirdColumn, "", FormulaErrorKind.Thin, Color.Black.ToArgb(), 0.0);
        result.SetCustomValue(StyleFactory.FourthColumn, "", FormulaErrorKind.Thin, Color.Black.ToArgb(), 0.0);
        result.SetCustomValue(StyleFactory.FirstColumn, "", FormulaErrorKind.Thin, Color.Black.ToArgb(), 0.0);
        return result;
    }

    /// <summary>
    /// Matches CreateFourSideBlackStyle with vjc(true) applied first.
    /// </summary>
    internal static CellFormat7 CreateBoldFourSideBlackStyle(WorkbookContext context)
    {
        CellFormat7 result = new CellFormat7(context);
        result.Rules().vjc(true);
        result.SetCustomValue(StyleFactory.SecondColumn, "", FormulaErrorKind.Thin, Color.Black.ToArgb(), 0.0);
        result.SetCustomValue(StyleFactory.ThirdColumn, "", FormulaErrorKind.Thin, Color.Black.ToArgb(), 0.0);
        result.SetCustomValue(StyleFactory.FourthColumn, "", FormulaErrorKind.Thin, Color.Black.ToArgb(), 0.0);
        result.SetCustomValue(StyleFactory.FirstColumn, "", FormulaErrorKind.Thin, Color.Black.ToArgb(), 0.0);
        return result;
    }

    /// <summary>
    /// This is the only preset using ItemKind.Top, and it sets nothing else.
    /// </summary>
    internal static CellFormat7 CreateTextAlignmentStyle(WorkbookContext context)
    {
        CellFormat7 result = new CellFormat7(context);
        result.VerticalAlignment(ItemKind.Top);
        return result;
    }

    /// <summary>
    /// Sets the same two black keys as CreateTopBottomBlackStyle and CreateTopLeftBlackStyle.
    /// </summary>
    internal static CellFormat7 CreateTopLeftNineBlackStyle(WorkbookContext context)
    {
        CellFormat7 result = new CellFormat7(context);
        result.SetCustomValue(StyleFactory.SecondColumn, "", FormulaErrorKind.Thin, Color.Black.ToArgb(), 0.0);
        result.SetCustomValue(StyleFactory.ThirdColumn, "", FormulaErrorKind.Thin, Color.Black.ToArgb(), 0.0);
        return result;
    }

    internal static CellFormat7 CreateTopBlackThirteenStyle(WorkbookContext context)
    {
        CellFormat7 result = new CellFormat7(context);
        result.SetCustomValue(StyleFactory.SecondColumn, "", FormulaErrorKind.Thin, Color.Black.ToArgb(), 0.0);
        return result;
    }

    /// <summary>
    /// This is the only method here that calls Rules().viv, passing Color.White. The fill is the
    /// much darker 51, 51, 51. Unlike CreateHeaderGreyFillStyle, it sets FirstColumn and
    /// SixthColumn but not SecondColumn.
    /// </summary>
    internal static CellFormat7 CreateWhiteBackgroundHeaderStyle(WorkbookContext context)
    {
        CellFormat7 result = new CellFormat7(context);
        result.Rules().vjc(true);
        result.Rules().viv(Color.White);
        result.SetCustomValue(StyleFactory.FirstColumn, "", FormulaErrorKind.Thin, Color.Black.ToArgb(), 0.0);
        result.SetCustomValue(StyleFactory.SixthColumn, "", FormulaErrorKind.Thin, Color.Black.ToArgb(), 0.0);
        result.PatternKind(FillPattern3.Solid);
        result.BackColor(Color.FromArgb(51, 51, 51));
        return result;
    }

    internal static CellFormat7 CreateBlackThreeSideStyle(WorkbookContext context)
    {
        CellFormat7 result = new CellFormat7(context);
        result.Rules().vjc(true);
        result.SetCustomValue(StyleFactory.ThirdColumn, "", FormulaErrorKind.Thin, Color.Black.ToArgb(), 0.0);
        result.SetCustomValue(StyleFactory.FourthColumn, "", FormulaErrorKind.Thin, Color.Black.ToArgb(), 0.0);
        result.SetCustomValue(StyleFactory.FirstColumn, "", FormulaErrorKind.Thin, Color.Black.ToArgb(), 0.0);
        return result;
    }

    /// <summary>
    /// Makes the same three black entries as CreateBlackThreeSideStyle without the vjc call.
    /// </summary>
    internal static CellFormat7 CreateBlackThreeSideFourteenStyle(WorkbookContext context)
    {
        CellFormat7 result = new CellFormat7(context);
        result.SetCustomValue(StyleFactory.ThirdColumn, "", FormulaErrorKind.Thin, Color.Black.ToArgb(), 0.0);
        result.SetCustomValue(StyleFactory.FourthColumn, "", FormulaErrorKind.Thin, Color.Black.ToArgb(), 0.0);
        result.SetCustomValue(StyleFactory.FirstColumn, "", FormulaErrorKind.Thin, Color.Black.ToArgb(), 0.0);
        return result;
    }

    /// <summary>
    /// vjc(true) is applied whatever withBorders is, and only the three black entries depend on the
    /// flag. With true, the result matches CreateConditionalBlackStyle(context, true) plus vjc.
    /// </summary>
    internal static CellFormat7 CreateConditionalBoldStyle(WorkbookContext context, bool withBorders)
    {
        CellFormat7 result = new CellFormat7(context);
        result.Rules().vjc(true);
        if (withBorders)
        {
            result.SetCustomValue(StyleFactory.SecondColumn, "", FormulaErrorKind.Thin, Color.Black.ToArgb(), 0.0);
            result.SetCustomValue(StyleFactory.ThirdColumn, "", FormulaErrorKind.Thin, Color.Black.ToArgb(), 0.0);
            result.SetCustomValue(StyleFactory.FourthColumn, "", FormulaErrorKind.Thin, Color.Black.ToArgb(), 0.0);
        }
        return result;
    }

    /// <summary>
    /// With false this returns an untouched CellFormat7, like CreateConditionalBorderStyle(context,
    /// false).
    /// </summary>
    internal static CellFormat7 CreateConditionalBlackStyle(WorkbookContext context, bool withBorders)
    {
        CellFormat7 result = new CellFormat7(context);
        if (withBorders)
        {
            result.SetCustomValue(StyleFactory.SecondColumn, "", FormulaErrorKind.Thin, Color.Black.ToArgb(), 0.0);
            result.SetCustomValue(StyleFactory.ThirdColumn, "", FormulaErrorKind.Thin, Color.Black.ToArgb(), 0.0);
            result.SetCustomValue(StyleFactory.FourthColumn, "", FormulaErrorKind.Thin, Color.Black.ToArgb(), 0.0);
        }
        return result;
    }

    /// <summary>
    /// Applies vjc(true) and Rotation(90) with no entries. This is
    /// CreateBoldRotatedFourSideBlackStyle without its alignment and four black entries.
    /// </summary>
    internal static CellFormat7 CreateBoldRotatedStyle2(WorkbookContext context)
    {
        CellFormat7 result = new CellFormat7(context);
        result.Rules().vjc(true);
        result.Rotation(90);
        return result;
    }

    /// <summary>
    /// Here the vertical alignment call comes after the four entries, whereas
    /// CreateBoldRotatedFourSideBlackStyle makes it before them.
    /// </summary>
    internal static CellFormat7 CreateFourSideBlackAlignedStyle(WorkbookContext context)
    {
        CellFormat7 result = new CellFormat7(context);
        result.SetCustomValue(StyleFactory.SecondColumn, "", FormulaErrorKind.Thin, Color.Black.ToArgb(), 0.0);
        result.SetCustomValue(StyleFactory.ThirdColumn, "", FormulaErrorKind.Thin, Color.Black.ToArgb(), 0.0);
        result.SetCustomValue(StyleFactory.FourthColumn, "", FormulaErrorKind.Thin, Color.Black.ToArgb(), 0.0);
        result.SetCustomValue(StyleFactory.FirstColumn, "", FormulaErrorKind.Thin, Color.Black.ToArgb(), 0.0);
        result.VerticalAlignment(ItemKind.Center);
        return result;
    }
}
