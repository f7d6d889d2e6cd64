/*
 * Builds preset cell formats for a workbook. Each Create method that does not forward constructs a
 * new CellFormat7 bound to the given WorkbookContext, applies a fixed mix of settings, and returns
 * it. The settings are bold, size and colour through Rules(), vertical alignment, a solid pattern
 * with a back colour, and SetCustomValue entries. The methods share no state except the
 * class-level FirstColumn to FourthColumn values and RecordTableEnumerator.GetString, which turns
 * a local integer key into the string argument of SetCustomValue. No call order is needed, and the
 * forwarding methods return whatever their target builder produces.
 */
using MellaRio.Core.Spreadsheet.Collections;

internal partial class StyleFactory
{
	/// <summary>
	/// Sets bold and a Rules() colour of (51,51,153), then makes two SetCustomValue calls, on
	/// FourthColumn and then FirstColumn. Both calls use the string for key 15, Thin, the same
	/// colour and 0.0. FromArgb(51,51,153) has alpha 255, so ToArgb packs it as 0xFF333399, which
	/// is -13421671 as an int.
	/// </summary>
	internal static CellFormat7 CreateBlueHeaderBorderedStyle(WorkbookContext A_0)
	{
		// The key is read only as the second argument to GetString, so both SetCustomValue calls
		// below get the same resolved string.
		int key = 15;
		CellFormat7 style = new CellFormat7(A_0);
		style.Rules().SetBold(true);
		style.Rules().SetColor(System.Drawing.Color.FromArgb(51, 51, 153));
		style.SetCustomValue(FourthColumn, RecordTableEnumerator.GetString(string.Empty, key), FormulaErrorKind.Thin, System.Drawing.Color.FromArgb(51, 51, 153).ToArgb(), 0.0);
		style.SetCustomValue(FirstColumn, RecordTableEnumerator.GetString(string.Empty, key), FormulaErrorKind.Thin, System.Drawing.Color.FromArgb(51, 51, 153).ToArgb(), 0.0);
		return style;
	}

	/// <summary>
	/// Combines bold, size 11 and centred vertical alignment with a solid pattern whose back colour
	/// is (204,204,255). It makes no SetCustomValue call.
	/// </summary>
	internal static CellFormat7 CreateLightBlueAccentStyle(WorkbookContext A_0)
	{
		CellFormat7 style = new CellFormat7(A_0);
		style.Rules().SetBold(true);
		style.Rules().SetSize(11);
		// BackColor is set after PatternKind(Solid) in every method here that fills, so the colour
		// goes onto a pattern that is already solid.
		style.VerticalAlignment(ItemKind.Center);
		style.PatternKind(FillPattern3.Solid);
		style.BackColor(System.Drawing.Color.FromArgb(204, 204, 255));
		return style;
	}

	/// <summary>
	/// Sets bold and centre alignment, then makes one SetCustomValue on FirstColumn with the key 16
	/// string. The colour (102,102,153) packs as 0xFF666699, which is -10066279.
	/// </summary>
	internal static CellFormat7 CreateSteelBorderedStyle(WorkbookContext A_0)
	{
		int key = 16;
		CellFormat7 style = new CellFormat7(A_0);
		style.Rules().SetBold(true);
		style.VerticalAlignment(ItemKind.Center);
		style.SetCustomValue(FirstColumn, RecordTableEnumerator.GetString(string.Empty, key), FormulaErrorKind.Thin, System.Drawing.Color.FromArgb(102, 102, 153).ToArgb(), 0.0);
		return style;
	}

	/// <summary>
	/// Sets bold, a Rules() colour of (51,51,153) and centre alignment. It has no pattern, back
	/// colour or SetCustomValue.
	/// </summary>
	internal static CellFormat7 CreateBoldBlueFillStyle(WorkbookContext A_0)
	{
		CellFormat7 style = new CellFormat7(A_0);
		style.Rules().SetBold(true);
		style.Rules().SetColor(System.Drawing.Color.FromArgb(51, 51, 153));
		style.VerticalAlignment(ItemKind.Center);
		return style;
	}

	/// <summary>
	/// Gives the same settings as CreateBoldBlueFillStyle minus the vertical alignment: only bold
	/// and the (51,51,153) Rules() colour.
	/// </summary>
	internal static CellFormat7 CreateBlueFillStyle(WorkbookContext A_0)
	{
		CellFormat7 style = new CellFormat7(A_0);
		style.Rules().SetBold(true);
		style.Rules().SetColor(System.Drawing.Color.FromArgb(51, 51, 153));
		return style;
	}

	/// <summary>
	/// Sets bold, a Rules() colour of (102,102,153) and centre alignment. It makes no PatternKind
	/// or BackColor call.
	/// </summary>
	internal static CellFormat7 CreateBlueFillPatternStyle(WorkbookContext A_0)
	{
		CellFormat7 style = new CellFormat7(A_0);
		style.Rules().SetBold(true);
		style.Rules().SetColor(System.Drawing.Color.FromArgb(102, 102, 153));
		style.VerticalAlignment(ItemKind.Center);
		return style;
	}

	/// <summary>
	/// Gives the same as CreateBlueFillPatternStyle without the vertical alignment.
	/// </summary>
	internal static CellFormat7 CreateBlueFillPlainStyle(WorkbookContext A_0)
	{
		CellFormat7 style = new CellFormat7(A_0);
		style.Rules().SetBold(true);
		style.Rules().SetColor(System.Drawing.Color.FromArgb(102, 102, 153));
		return style;
	}

	/// <summary>
	/// Sets bold, size 11 and a White Rules() colour over a solid (102,102,153) back colour. It
	/// leaves vertical alignment untouched.
	/// </summary>
	internal static CellFormat7 CreateWhiteBlueBorderStyle(WorkbookContext A_0)
	{
		CellFormat7 style = new CellFormat7(A_0);
		style.Rules().SetBold(true);
		style.Rules().SetSize(11);
		style.Rules().SetColor(System.Drawing.Color.White);
		style.PatternKind(FillPattern3.Solid);
		style.BackColor(System.Drawing.Color.FromArgb(102, 102, 153));
		return style;
	}

	/// <summary>
	/// Adds no settings of its own and returns the result of BuildFourCellFooterStyle.
	/// CreateDelegatedStyleD, E and H forward to the same builder, so a change there affects all
	/// four.
	/// </summary>
	internal static CellFormat7 CreateDelegatedDefaultStyleA(WorkbookContext A_0)
	{
		return BuildFourCellFooterStyle(A_0);
	}

	/// <summary>
	/// Returns the result of BuildWhiteFilledStyle as is.
	/// </summary>
	internal static CellFormat7 CreateDelegatedStyleB(WorkbookContext A_0)
	{
		return BuildWhiteFilledStyle(A_0);
	}

	/// <summary>
	/// Returns the result of BuildWhiteFilledStyleWithBorder as is.
	/// </summary>
	internal static CellFormat7 CreateDelegatedStyleC(WorkbookContext A_0)
	{
		return BuildWhiteFilledStyleWithBorder(A_0);
	}

	/// <summary>
	/// Sets bold and a solid pattern with back colour (192,192,192). It has no Rules() colour and
	/// no alignment.
	/// </summary>
	internal static CellFormat7 CreateGreyBorderStyle(WorkbookContext A_0)
	{
		CellFormat7 style = new CellFormat7(A_0);
		style.Rules().SetBold(true);
		style.PatternKind(FillPattern3.Solid);
		style.BackColor(System.Drawing.Color.FromArgb(192, 192, 192));
		return style;
	}

	/// <summary>
	/// Sets bold and one SetCustomValue on FourthColumn with the key 9 string. Color.Black packs as
	/// 0xFF000000, which is -16777216.
	/// </summary>
	internal static CellFormat7 CreateBlackTextBorderStyle(WorkbookContext A_0)
	{
		int key = 9;
		CellFormat7 style = new CellFormat7(A_0);
		style.Rules().SetBold(true);
		style.SetCustomValue(FourthColumn, RecordTableEnumerator.GetString(string.Empty, key), FormulaErrorKind.Thin, System.Drawing.Color.Black.ToArgb(), 0.0);
		return style;
	}

	/// <summary>
	/// Uses (128,128,128) both as the Rules() colour and as the SetCustomValue colour on
	/// FourthColumn with key 4. That value packs as 0xFF808080, which is -8355712.
	/// </summary>
	internal static CellFormat7 CreateGreyTextBorderStyle(WorkbookContext A_0)
	{
		int key = 4;
		CellFormat7 style = new CellFormat7(A_0);
		style.Rules().SetBold(true);
		style.Rules().SetColor(System.Drawing.Color.FromArgb(128, 128, 128));
		style.SetCustomValue(FourthColumn, RecordTableEnumerator.GetString(string.Empty, key), FormulaErrorKind.Thin, System.Drawing.Color.FromArgb(128, 128, 128).ToArgb(), 0.0);
		return style;
	}

	/// <summary>
	/// Sets centre alignment and a solid (192,192,192) back colour, but not bold. That absence is
	/// the only difference from CreateGreyBorderStyle apart from the alignment.
	/// </summary>
	internal static CellFormat7 CreateGreyPatternStyle(WorkbookContext A_0)
	{
		CellFormat7 style = new CellFormat7(A_0);
		style.VerticalAlignment(ItemKind.Center);
		style.PatternKind(FillPattern3.Solid);
		style.BackColor(System.Drawing.Color.FromArgb(192, 192, 192));
		return style;
	}

	/// <summary>
	/// Sets bold, centre alignment and a Black SetCustomValue on FirstColumn with the key 6 string.
	/// </summary>
	internal static CellFormat7 CreateBlackTextSteelStyle(WorkbookContext A_0)
	{
		int key = 6;
		CellFormat7 style = new CellFormat7(A_0);
		style.Rules().SetBold(true);
		style.VerticalAlignment(ItemKind.Center);
		style.SetCustomValue(FirstColumn, RecordTableEnumerator.GetString(string.Empty, key), FormulaErrorKind.Thin, System.Drawing.Color.Black.ToArgb(), 0.0);
		return style;
	}

	/// <summary>
	/// Sets nothing except bold. CreateBoldFontOnlyStyle and CreateBoldFontPlainStyle make the same
	/// single call.
	/// </summary>
	internal static CellFormat7 CreateBoldOnlyStyle2(WorkbookContext A_0)
	{
		CellFormat7 style = new CellFormat7(A_0);
		style.Rules().SetBold(true);
		return style;
	}

	/// <summary>
	/// Sets bold, a Rules() colour of (128,128,128) and centre alignment. It has no fill or
	/// SetCustomValue.
	/// </summary>
	internal static CellFormat7 CreateGreyBoldFillStyle(WorkbookContext A_0)
	{
		CellFormat7 style = new CellFormat7(A_0);
		style.Rules().SetBold(true);
		style.Rules().SetColor(System.Drawing.Color.FromArgb(128, 128, 128));
		style.VerticalAlignment(ItemKind.Center);
		return style;
	}

	/// <summary>
	/// Gives the same as CreateGreyBoldFillStyle without the vertical alignment.
	/// </summary>
	internal static CellFormat7 CreateGreyFillStyle3(WorkbookContext A_0)
	{
		CellFormat7 style = new CellFormat7(A_0);
		style.Rules().SetBold(true);
		style.Rules().SetColor(System.Drawing.Color.FromArgb(128, 128, 128));
		return style;
	}

	/// <summary>
	/// Sets only a Rules() colour of (51,51,51) and centre alignment. Bold is not set.
	/// </summary>
	internal static CellFormat7 CreateDarkGreyFillPatternStyle(WorkbookContext A_0)
	{
		CellFormat7 style = new CellFormat7(A_0);
		style.Rules().SetColor(System.Drawing.Color.FromArgb(51, 51, 51));
		style.VerticalAlignment(ItemKind.Center);
		return style;
	}

	/// <summary>
	/// Sets the (51,51,51) Rules() colour and nothing else.
	/// </summary>
	internal static CellFormat7 CreateDarkGreyFillStyle(WorkbookContext A_0)
	{
		CellFormat7 style = new CellFormat7(A_0);
		style.Rules().SetColor(System.Drawing.Color.FromArgb(51, 51, 51));
		return style;
	}

	/// <summary>
	/// Sets a bold White Rules() colour on a solid Black back colour. It has no size or alignment
	/// call.
	/// </summary>
	internal static CellFormat7 CreateWhiteBlackBorderStyle(WorkbookContext A_0)
	{
		CellFormat7 style = new CellFormat7(A_0);
		style.Rules().SetBold(true);
		style.Rules().SetColor(System.Drawing.Color.White);
		style.PatternKind(FillPattern3.Solid);
		style.BackColor(System.Drawing.Color.Black);
		return style;
	}

	/// <summary>
	/// Makes two Black SetCustomValue calls with the key 9 string, on SecondColumn and on
	/// FourthColumn. It sets no Rules() value at all.
	/// </summary>
	internal static CellFormat7 CreateBlackBorderDualStyle(WorkbookContext A_0)
	{
		int key = 9;
		CellFormat7 style = new CellFormat7(A_0);
		style.SetCustomValue(SecondColumn, RecordTableEnumerator.GetString(string.Empty, key), FormulaErrorKind.Thin, System.Drawing.Color.Black.ToArgb(), 0.0);
		style.SetCustomValue(FourthColumn, RecordTableEnumerator.GetString(string.Empty, key), FormulaErrorKind.Thin, System.Drawing.Color.Black.ToArgb(), 0.0);
		return style;
	}

	/// <summary>
	/// Forwards to BuildFourCellFooterStyle, just as CreateDelegatedDefaultStyleA does.
	/// </summary>
	internal static CellFormat7 CreateDelegatedStyleD(WorkbookContext A_0)
	{
		return BuildFourCellFooterStyle(A_0);
	}

	/// <summary>
	/// Sets bold, size 11 and a Rules() colour of (153,51,0), which packs as 0xFF993300, or
	/// -6737152.
	/// </summary>
	internal static CellFormat7 CreateBrownAccentStyle(WorkbookContext A_0)
	{
		CellFormat7 style = new CellFormat7(A_0);
		style.Rules().SetBold(true);
		style.Rules().SetSize(11);
		style.Rules().SetColor(System.Drawing.Color.FromArgb(153, 51, 0));
		return style;
	}

	/// <summary>
	/// Gives the same as CreateBrownAccentStyle plus ItemKind.Bottom vertical alignment.
	/// </summary>
	internal static CellFormat7 CreateBrownAccentPatternStyle(WorkbookContext A_0)
	{
		CellFormat7 style = new CellFormat7(A_0);
		style.Rules().SetBold(true);
		style.Rules().SetSize(11);
		style.Rules().SetColor(System.Drawing.Color.FromArgb(153, 51, 0));
		style.VerticalAlignment(ItemKind.Bottom);
		return style;
	}

	/// <summary>
	/// Sets a bold White Rules() colour, centre alignment and a solid (0,0,128) back colour.
	/// CreateNavyBorderBoldStyle makes the identical calls in the same order.
	/// </summary>
	internal static CellFormat7 CreateNavyBorderStyle(WorkbookContext A_0)
	{
		CellFormat7 style = new CellFormat7(A_0);
		style.Rules().SetBold(true);
		style.Rules().SetColor(System.Drawing.Color.White);
		style.VerticalAlignment(ItemKind.Center);
		style.PatternKind(FillPattern3.Solid);
		style.BackColor(System.Drawing.Color.FromArgb(0, 0, 128));
		return style;
	}

	internal static CellFormat7 CreateNavyBorderBoldStyle(WorkbookContext A_0)
	{
		CellFormat7 style = new CellFormat7(A_0);
		style.Rules().SetBold(true);
		style.Rules().SetColor(System.Drawing.Color.White);
		style.VerticalAlignment(ItemKind.Center);
		style.PatternKind(FillPattern3.Solid);
		style.BackColor(System.Drawing.Color.FromArgb(0, 0, 128));
		return style;
	}

	/// <summary>
	/// Matches CreateNavyBorderStyle except that the vertical alignment is ItemKind.Top.
	/// </summary>
	internal static CellFormat7 CreateNavyBorderAltStyle(WorkbookContext A_0)
	{
		CellFormat7 style = new CellFormat7(A_0);
		style.Rules().SetBold(true);
		style.Rules().SetColor(System.Drawing.Color.White);
		style.VerticalAlignment(ItemKind.Top);
		style.PatternKind(FillPattern3.Solid);
		style.BackColor(System.Drawing.Color.FromArgb(0, 0, 128));
		return style;
	}

	/// <summary>
	/// Sets bold, centre alignment and a (153,51,0) SetCustomValue on FirstColumn with the key 2
	/// string.
	/// </summary>
	internal static CellFormat7 CreateBrownBorderStyle(WorkbookContext A_0)
	{
		int key = 2;
		CellFormat7 style = new CellFormat7(A_0);
		style.Rules().SetBold(true);
		style.VerticalAlignment(ItemKind.Center);
		style.SetCustomValue(FirstColumn, RecordTableEnumerator.GetString(string.Empty, key), FormulaErrorKind.Thin, System.Drawing.Color.FromArgb(153, 51, 0).ToArgb(), 0.0);
		return style;
	}

	/// <summary>
	/// Matches CreateBrownBorderStyle except that GetString receives key 5 instead of 2.
	/// </summary>
	internal static CellFormat7 CreateBrownBorderAltStyle(WorkbookContext A_0)
	{
		int key = 5;
		CellFormat7 style = new CellFormat7(A_0);
		style.Rules().SetBold(true);
		style.VerticalAlignment(ItemKind.Center);
		style.SetCustomValue(FirstColumn, RecordTableEnumerator.GetString(string.Empty, key), FormulaErrorKind.Thin, System.Drawing.Color.FromArgb(153, 51, 0).ToArgb(), 0.0);
		return style;
	}

	/// <summary>
	/// Sets a bold White Rules() colour, top alignment and a solid (128,128,128) back colour. It
	/// also makes a Black SetCustomValue on FirstColumn with the key 19 string, so the
	/// SetCustomValue colour differs from the fill.
	/// </summary>
	internal static CellFormat7 CreateGreyBlackBorderStyle(WorkbookContext A_0)
	{
		int key = 19;
		CellFormat7 style = new CellFormat7(A_0);
		style.Rules().SetBold(true);
		style.Rules().SetColor(System.Drawing.Color.White);
		style.VerticalAlignment(ItemKind.Top);
		style.PatternKind(FillPattern3.Solid);
		style.BackColor(System.Drawing.Color.FromArgb(128, 128, 128));
		style.SetCustomValue(FirstColumn, RecordTableEnumerator.GetString(string.Empty, key), FormulaErrorKind.Thin, System.Drawing.Color.Black.ToArgb(), 0.0);
		return style;
	}

	/// <summary>
	/// The Rules() colour is (0,0,128), while the SetCustomValue on FirstColumn with key 16 uses
	/// (51,51,153). The two colours in this method are therefore not the same.
	/// </summary>
	internal static CellFormat7 CreateNavySteelBorderStyle(WorkbookContext A_0)
	{
		int key = 16;
		CellFormat7 style = new CellFormat7(A_0);
		style.Rules().SetBold(true);
		style.Rules().SetColor(System.Drawing.Color.FromArgb(0, 0, 128));
		style.VerticalAlignment(ItemKind.Center);
		style.SetCustomValue(FirstColumn, RecordTableEnumerator.GetString(string.Empty, key), FormulaErrorKind.Thin, System.Drawing.Color.FromArgb(51, 51, 153).ToArgb(), 0.0);
		return style;
	}

	/// <summary>
	/// Sets only bold and the (0,0,128) Rules() colour, which packs as 0xFF000080, or -16777088.
	/// </summary>
	internal static CellFormat7 CreateNavyFillStyle(WorkbookContext A_0)
	{
		CellFormat7 style = new CellFormat7(A_0);
		style.Rules().SetBold(true);
		style.Rules().SetColor(System.Drawing.Color.FromArgb(0, 0, 128));
		return style;
	}

	/// <summary>
	/// Sets a (0,0,128) Rules() colour, centre alignment and a matching SetCustomValue on
	/// SecondColumn with key 19. Bold is not set.
	/// </summary>
	internal static CellFormat7 CreateNavyBorderAltFillStyle(WorkbookContext A_0)
	{
		int key = 19;
		CellFormat7 style = new CellFormat7(A_0);
		style.Rules().SetColor(System.Drawing.Color.FromArgb(0, 0, 128));
		style.VerticalAlignment(ItemKind.Center);
		style.SetCustomValue(SecondColumn, RecordTableEnumerator.GetString(string.Empty, key), FormulaErrorKind.Thin, System.Drawing.Color.FromArgb(0, 0, 128).ToArgb(), 0.0);
		return style;
	}

	/// <summary>
	/// Uses (0,0,128) for both the Rules() colour and the ThirdColumn SetCustomValue with key 14.
	/// </summary>
	internal static CellFormat7 CreateNavyDualStyle(WorkbookContext A_0)
	{
		int key = 14;
		CellFormat7 style = new CellFormat7(A_0);
		style.Rules().SetColor(System.Drawing.Color.FromArgb(0, 0, 128));
		style.SetCustomValue(ThirdColumn, RecordTableEnumerator.GetString(string.Empty, key), FormulaErrorKind.Thin, System.Drawing.Color.FromArgb(0, 0, 128).ToArgb(), 0.0);
		return style;
	}

	/// <summary>
	/// Sets bold, size 11 and a (0,0,128) Rules() colour. It then makes four SetCustomValue calls
	/// in the order SecondColumn, ThirdColumn, FourthColumn, FirstColumn, all with the key 13
	/// string, Thin and (128,128,128).
	/// </summary>
	internal static CellFormat7 CreateMultiBorderStyle(WorkbookContext A_0)
	{
		int key = 13;
		CellFormat7 style = new CellFormat7(A_0);
		style.Rules().SetBold(true);
		style.Rules().SetSize(11);
		style.Rules().SetColor(System.Drawing.Color.FromArgb(0, 0, 128));
		style.SetCustomValue(SecondColumn, RecordTableEnumerator.GetString(string.Empty, key), FormulaErrorKind.Thin, System.Drawing.Color.FromArgb(128, 128, 128).ToArgb(), 0.0);
		style.SetCustomValue(ThirdColumn, RecordTableEnumerator.GetString(string.Empty, key), FormulaErrorKind.Thin, System.Drawing.Color.FromArgb(128, 128, 128).ToArgb(), 0.0);
		style.SetCustomValue(FourthColumn, RecordTableEnumerator.GetString(string.Empty, key), FormulaErrorKind.Thin, System.Drawing.Color.FromArgb(128, 128, 128).ToArgb(), 0.0);
		style.SetCustomValue(FirstColumn, RecordTableEnumerator.GetString(string.Empty, key), FormulaErrorKind.Thin, System.Drawing.Color.FromArgb(128, 128, 128).ToArgb(), 0.0);
		return style;
	}

	/// <summary>
	/// Makes Black SetCustomValue calls on SecondColumn and ThirdColumn with the key 16 string, and
	/// sets no Rules() values.
	/// </summary>
	internal static CellFormat7 CreateBlackDualStyle(WorkbookContext A_0)
	{
		int key = 16;
		CellFormat7 style = new CellFormat7(A_0);
		style.SetCustomValue(SecondColumn, RecordTableEnumerator.GetString(string.Empty, key), FormulaErrorKind.Thin, System.Drawing.Color.Black.ToArgb(), 0.0);
		style.SetCustomValue(ThirdColumn, RecordTableEnumerator.GetString(string.Empty, key), FormulaErrorKind.Thin, System.Drawing.Color.Black.ToArgb(), 0.0);
		return style;
	}

	/// <summary>
	/// Forwards to BuildFourCellFooterStyle.
	/// </summary>
	internal static CellFormat7 CreateDelegatedStyleE(WorkbookContext A_0)
	{
		return BuildFourCellFooterStyle(A_0);
	}

	/// <summary>
	/// Returns the result of BuildBoldWhiteStyle.
	/// </summary>
	internal static CellFormat7 CreateDelegatedStyleF(WorkbookContext A_0)
	{
		return BuildBoldWhiteStyle(A_0);
	}

	/// <summary>
	/// Returns the result of BuildBoldWhiteBorderedStyle.
	/// </summary>
	internal static CellFormat7 CreateDelegatedStyleG(WorkbookContext A_0)
	{
		return BuildBoldWhiteBorderedStyle(A_0);
	}

	/// <summary>
	/// Sets bold, size 12 and a White Rules() colour on a solid Black back colour.
	/// CreateWhiteBlackBorderTwelveStyle repeats these exact calls.
	/// </summary>
	internal static CellFormat7 CreateWhiteBlackTwelveStyle(WorkbookContext A_0)
	{
		CellFormat7 style = new CellFormat7(A_0);
		style.Rules().SetBold(true);
		style.Rules().SetSize(12);
		style.Rules().SetColor(System.Drawing.Color.White);
		style.PatternKind(FillPattern3.Solid);
		style.BackColor(System.Drawing.Color.Black);
		return style;
	}

	/// <summary>
	/// Applies only a solid (192,192,192) back colour, with no Rules() settings.
	/// </summary>
	internal static CellFormat7 CreateSilverBorderStyle(WorkbookContext A_0)
	{
		CellFormat7 style = new CellFormat7(A_0);
		style.PatternKind(FillPattern3.Solid);
		style.BackColor(System.Drawing.Color.FromArgb(192, 192, 192));
		return style;
	}

	internal static CellFormat7 CreateBoldFontOnlyStyle(WorkbookContext A_0)
	{
		CellFormat7 style = new CellFormat7(A_0);
		style.Rules().SetBold(true);
		return style;
	}

	internal static CellFormat7 CreateWhiteBlackBorderTwelveStyle(WorkbookContext A_0)
	{
		CellFormat7 style = new CellFormat7(A_0);
		style.Rules().SetBold(true);
		style.Rules().SetSize(12);
		style.Rules().SetColor(System.Drawing.Color.White);
		style.PatternKind(FillPattern3.Solid);
		style.BackColor(System.Drawing.Color.Black);
		return style;
	}

	/// <summary>
	/// Applies a solid (192,192,192) back colour plus Black SetCustomValue calls on SecondColumn
	/// and FirstColumn with the key 15 string.
	/// </summary>
	internal static CellFormat7 CreateSilverBlackDualStyle(WorkbookContext A_0)
	{
		int key = 15;
		CellFormat7 style = new CellFormat7(A_0);
		style.PatternKind(FillPattern3.Solid);
		style.BackColor(System.Drawing.Color.FromArgb(192, 192, 192));
		style.SetCustomValue(SecondColumn, RecordTableEnumerator.GetString(string.Empty, key), FormulaErrorKind.Thin, System.Drawing.Color.Black.ToArgb(), 0.0);
		style.SetCustomValue(FirstColumn, RecordTableEnumerator.GetString(string.Empty, key), FormulaErrorKind.Thin, System.Drawing.Color.Black.ToArgb(), 0.0);
		return style;
	}

	/// <summary>
	/// Sets bold plus Black SetCustomValue calls on SecondColumn and FirstColumn with the key 10
	/// string.
	/// </summary>
	internal static CellFormat7 CreateBlackDualTenStyle(WorkbookContext A_0)
	{
		int key = 10;
		CellFormat7 style = new CellFormat7(A_0);
		style.Rules().SetBold(true);
		style.SetCustomValue(SecondColumn, RecordTableEnumerator.GetString(string.Empty, key), FormulaErrorKind.Thin, System.Drawing.Color.Black.ToArgb(), 0.0);
		style.SetCustomValue(FirstColumn, RecordTableEnumerator.GetString(string.Empty, key), FormulaErrorKind.Thin, System.Drawing.Color.Black.ToArgb(), 0.0);
		return style;
	}

	internal static CellFormat7 CreateBoldFontPlainStyle(WorkbookContext A_0)
	{
		CellFormat7 style = new CellFormat7(A_0);
		style.Rules().SetBold(true);
		return style;
	}

	/// <summary>
	/// Passes two different colours: (0,0,128) for SecondColumn and Black for FirstColumn, both
	/// with the key 12 string.
	/// </summary>
	internal static CellFormat7 CreateNavyBlackPairStyle(WorkbookContext A_0)
	{
		int key = 12;
		CellFormat7 style = new CellFormat7(A_0);
		style.SetCustomValue(SecondColumn, RecordTableEnumerator.GetString(string.Empty, key), FormulaErrorKind.Thin, System.Drawing.Color.FromArgb(0, 0, 128).ToArgb(), 0.0);
		style.SetCustomValue(FirstColumn, RecordTableEnumerator.GetString(string.Empty, key), FormulaErrorKind.Thin, System.Drawing.Color.Black.ToArgb(), 0.0);
		return style;
	}

	/// <summary>
	/// Makes a single Black SetCustomValue on FirstColumn with key 15, and nothing else.
	/// </summary>
	internal static CellFormat7 CreateBlackSingleStyle(WorkbookContext A_0)
	{
		int key = 15;
		CellFormat7 style = new CellFormat7(A_0);
		style.SetCustomValue(FirstColumn, RecordTableEnumerator.GetString(string.Empty, key), FormulaErrorKind.Thin, System.Drawing.Color.Black.ToArgb(), 0.0);
		return style;
	}

	/// <summary>
	/// Sets bold and size 12, then makes Black SetCustomValue calls on FourthColumn and FirstColumn
	/// with the key 6 string.
	/// </summary>
	internal static CellFormat7 CreateBlackBoldPairStyle(WorkbookContext A_0)
	{
		int key = 6;
		CellFormat7 style = new CellFormat7(A_0);
		style.Rules().SetBold(true);
		style.Rules().SetSize(12);
		style.SetCustomValue(FourthColumn, RecordTableEnumerator.GetString(string.Empty, key), FormulaErrorKind.Thin, System.Drawing.Color.Black.ToArgb(), 0.0);
		style.SetCustomValue(FirstColumn, RecordTableEnumerator.GetString(string.Empty, key), FormulaErrorKind.Thin, System.Drawing.Color.Black.ToArgb(), 0.0);
		return style;
	}

	/// <summary>
	/// Forwards to BuildFourCellFooterStyle.
	/// </summary>
	internal static CellFormat7 CreateDelegatedStyleH(WorkbookContext A_0)
	{
		return BuildFourCellFooterStyle(A_0);
	}

	/// <summary>
	/// Sets a bold White Rules() colour on a solid (51,51,51) back colour. It has no alignment
	/// call.
	/// </summary>
	internal static CellFormat7 CreateWhiteGreyBorderStyle(WorkbookContext A_0)
	{
		CellFormat7 style = new CellFormat7(A_0);
		style.Rules().SetBold(true);
		style.Rules().SetColor(System.Drawing.Color.White);
		style.PatternKind(FillPattern3.Solid);
		style.BackColor(System.Drawing.Color.FromArgb(51, 51, 51));
		return style;
	}

	/// <summary>
	/// Matches CreateWhiteGreyBorderStyle plus ItemKind.Bottom alignment, which is applied last,
	/// after the back colour.
	/// </summary>
	internal static CellFormat7 CreateWhiteGreyBorderBrownStyle(WorkbookContext A_0)
	{
		CellFormat7 style = new CellFormat7(A_0);
		style.Rules().SetBold(true);
		style.Rules().SetColor(System.Drawing.Color.White);
		style.PatternKind(FillPattern3.Solid);
		style.BackColor(System.Drawing.Color.FromArgb(51, 51, 51));
		style.VerticalAlignment(ItemKind.Bottom);
		return style;
	}

	/// <summary>
	/// Sets a bold White Rules() colour on a solid (102,102,153) back colour.
	/// CreateWhiteBlueBorderStyle is the same except that it also sets size 11.
	/// </summary>
	internal static CellFormat7 CreateWhiteSteelBorderStyle(WorkbookContext A_0)
	{
		CellFormat7 style = new CellFormat7(A_0);
		style.Rules().SetBold(true);
		style.Rules().SetColor(System.Drawing.Color.White);
		style.PatternKind(FillPattern3.Solid);
		style.BackColor(System.Drawing.Color.FromArgb(102, 102, 153));
		return style;
	}

	/// <summary>
	/// Sets bold plus Black SetCustomValue calls on FourthColumn and FirstColumn with the key 12
	/// string.
	/// </summary>
	internal static CellFormat7 CreateBlackDualTwelveStyle(WorkbookContext A_0)
	{
		int key = 12;
		CellFormat7 style = new CellFormat7(A_0);
		style.Rules().SetBold(true);
		style.SetCustomValue(FourthColumn, RecordTableEnumerator.GetString(string.Empty, key), FormulaErrorKind.Thin, System.Drawing.Color.Black.ToArgb(), 0.0);
		style.SetCustomValue(FirstColumn, RecordTableEnumerator.GetString(string.Empty, key), FormulaErrorKind.Thin, System.Drawing.Color.Black.ToArgb(), 0.0);
		return style;
	}

	/// <summary>
	/// Sets a bold (128,128,128) Rules() colour, while both SetCustomValue calls, on FourthColumn
	/// and FirstColumn with key 7, use Black.
	/// </summary>
	internal static CellFormat7 CreateBlackDualSevenStyle(WorkbookContext A_0)
	{
		int key = 7;
		CellFormat7 style = new CellFormat7(A_0);
		style.Rules().SetBold(true);
		style.Rules().SetColor(System.Drawing.Color.FromArgb(128, 128, 128));
		style.SetCustomValue(FourthColumn, RecordTableEnumerator.GetString(string.Empty, key), FormulaErrorKind.Thin, System.Drawing.Color.Black.ToArgb(), 0.0);
		style.SetCustomValue(FirstColumn, RecordTableEnumerator.GetString(string.Empty, key), FormulaErrorKind.Thin, System.Drawing.Color.Black.ToArgb(), 0.0);
		return style;
	}

	/// <summary>
	/// Matches CreateWhiteSteelBorderStyle plus centre alignment.
	/// </summary>
	internal static CellFormat7 CreateWhiteSteelBorderBoldStyle(WorkbookContext A_0)
	{
		CellFormat7 style = new CellFormat7(A_0);
		style.Rules().SetBold(true);
		style.Rules().SetColor(System.Drawing.Color.White);
		style.VerticalAlignment(ItemKind.Center);
		style.PatternKind(FillPattern3.Solid);
		style.BackColor(System.Drawing.Color.FromArgb(102, 102, 153));
		return style;
	}

	/// <summary>
	/// Sets only bold and centre alignment.
	/// </summary>
	internal static CellFormat7 CreateBoldPlainFillStyle(WorkbookContext A_0)
	{
		CellFormat7 style = new CellFormat7(A_0);
		style.Rules().SetBold(true);
		style.VerticalAlignment(ItemKind.Center);
		return style;
	}
}
