using System.Drawing;

internal partial class StyleFactory
{
	internal static CellFormat7 BuildTwoCellLabelStyle(WorkbookContext workbook)
	{
		CellFormat7 style = new CellFormat7(workbook);
#if MELLARIO_UNSETTLED_OMAP // the operator text table Utils.Omap and CFOperator stand in no folder
		style.SetCustomValue(SecondColumn, Utils.Omap[CFOperator.NotBetween], FormulaErrorKind.Value, Color.Black.ToArgb(), 0.0);
#endif
		style.SetCustomValue(ThirdColumn, string.Empty, FormulaErrorKind.Value, Color.Black.ToArgb(), 0.0);
		return style;
	}
	internal static CellFormat7 BuildThreeCellLabelStyle(WorkbookContext workbook)
	{
		CellFormat7 style;
		style = new CellFormat7(workbook);
		style.SetCustomValue(ThirdColumn, string.Empty, FormulaErrorKind.Value, Color.Black.ToArgb(), 0.0);
		style.SetCustomValue(FourthColumn, string.Empty, FormulaErrorKind.Value, Color.Black.ToArgb(), 0.0);
		style.SetCustomValue(FirstColumn, string.Empty, FormulaErrorKind.Value, Color.Black.ToArgb(), 0.0);
		return style;
	}
	internal static CellFormat7 BuildConditionalLabelStyle(WorkbookContext workbook, bool apply)
	{
		CellFormat7 style;
		style = new CellFormat7(workbook);
		if (apply)
		{
			style.SetCustomValue(SecondColumn, string.Empty, FormulaErrorKind.Value, Color.Black.ToArgb(), 0.0);
			style.SetCustomValue(ThirdColumn, string.Empty, FormulaErrorKind.Value, Color.Black.ToArgb(), 0.0);
			style.SetCustomValue(FourthColumn, string.Empty, FormulaErrorKind.Value, Color.Black.ToArgb(), 0.0);
		}
		return style;
	}
	internal static CellFormat7 BuildThreeCellLabelStyleAlt(WorkbookContext workbook)
	{
		CellFormat7 style;
		style = new CellFormat7(workbook);
		style.SetCustomValue(SecondColumn, "10", FormulaErrorKind.Value, Color.Black.ToArgb(), 0.0);
		style.SetCustomValue(FourthColumn, "80", FormulaErrorKind.Value, Color.Black.ToArgb(), 0.0);
		style.SetCustomValue(FirstColumn, string.Empty, FormulaErrorKind.Value, Color.Black.ToArgb(), 0.0);
		return style;
	}
	internal static CellFormat7 BuildFourCellLabelStyle(WorkbookContext workbook)
	{
		CellFormat7 style;
		style = new CellFormat7(workbook);
		style.SetCustomValue(SecondColumn, "10", FormulaErrorKind.Value, Color.Black.ToArgb(), 0.0);
		style.SetCustomValue(ThirdColumn, "15", FormulaErrorKind.Value, Color.Black.ToArgb(), 0.0);
		style.SetCustomValue(FourthColumn, "80", FormulaErrorKind.Value, Color.Black.ToArgb(), 0.0);
		style.SetCustomValue(FirstColumn, string.Empty, FormulaErrorKind.Value, Color.Black.ToArgb(), 0.0);
		return style;
	}
	internal static CellFormat7 BuildSingleCellStyleC(WorkbookContext workbook)
	{
		CellFormat7 style;
		style = new CellFormat7(workbook);
		style.SetCustomValue(FirstColumn, "50", FormulaErrorKind.Value, Color.Black.ToArgb(), 0.0);
		return style;
	}
	internal static CellFormat7 BuildSingleCellStyleF(WorkbookContext workbook)
	{
		CellFormat7 style;
		style = new CellFormat7(workbook);
		style.SetCustomValue(FourthColumn, string.Empty, FormulaErrorKind.Value, Color.Black.ToArgb(), 0.0);
		return style;
	}
	internal static CellFormat7 BuildSingleCellStyleD(WorkbookContext workbook)
	{
		CellFormat7 style;
		style = new CellFormat7(workbook);
		style.SetCustomValue(SecondColumn, "160", FormulaErrorKind.Value, Color.Black.ToArgb(), 0.0);
		return style;
	}
	internal static CellFormat7 BuildFourCellDetailStyle(WorkbookContext workbook)
	{
		CellFormat7 style;
		style = new CellFormat7(workbook);
		style.SetCustomValue(SecondColumn, "70", FormulaErrorKind.Value, Color.Black.ToArgb(), 0.0);
		style.SetCustomValue(ThirdColumn, "0", FormulaErrorKind.Value, Color.Black.ToArgb(), 0.0);
		style.SetCustomValue(FourthColumn, "80", FormulaErrorKind.Value, Color.Black.ToArgb(), 0.0);
		style.SetCustomValue(FirstColumn, "55", FormulaErrorKind.Value, Color.Black.ToArgb(), 0.0);
		return style;
	}
	internal static CellFormat7 BuildFourCellFooterStyle(WorkbookContext workbook)
	{
		CellFormat7 style;
		style = new CellFormat7(workbook);
		style.SetCustomValue(SecondColumn, "110", FormulaErrorKind.Value, Color.Black.ToArgb(), 0.0);
		style.SetCustomValue(ThirdColumn, "30", FormulaErrorKind.Value, Color.Black.ToArgb(), 0.0);
		style.SetCustomValue(FourthColumn, "80", FormulaErrorKind.Value, Color.Black.ToArgb(), 0.0);
		style.SetCustomValue(FirstColumn, "85", FormulaErrorKind.Value, Color.Black.ToArgb(), 0.0);
		return style;
	}
	internal static CellFormat7 BuildWhiteFilledStyle(WorkbookContext workbook)
	{
		CellFormat7 style;
		style = new CellFormat7(workbook);
		style.Rules().SetIsBold(true);
		style.Rules().SetColor(Color.White);
		style.PatternKind(FillPattern3.Solid);
		style.BackColor(Color.Black);
		return style;
	}
	internal static CellFormat7 BuildWhiteFilledStyleWithBorder(WorkbookContext workbook)
	{
		CellFormat7 style;
		style = new CellFormat7(workbook);
		style.Rules().SetIsBold(true);
		style.Rules().SetColor(Color.White);
		style.PatternKind(FillPattern3.Solid);
		style.BackColor(Color.Black);
		style.VerticalAlignment(ItemKind.MediumDashed);
		return style;
	}
	internal static CellFormat7 BuildBoldBorderedStyle(WorkbookContext workbook)
	{
		CellFormat7 style;
		style = new CellFormat7(workbook);
		style.Rules().SetIsBold(true);
		style.Rules().Size(11);
		style.VerticalAlignment(ItemKind.Hair);
		style.SetCustomValue(FirstColumn, "86", FormulaErrorKind.Value, Color.Black.ToArgb(), 0.0);
		return style;
	}
	internal static CellFormat7 BuildDelegatedBoldStyle(WorkbookContext workbook)
	{
		return BuildBoldBorderedStyle(workbook);
	}
	internal static CellFormat7 BuildBorderStyleFive(WorkbookContext workbook)
	{
		CellFormat7 style = new CellFormat7(workbook);
		style.VerticalAlignment(ItemKind.Thick);
		return style;
	}
	internal static CellFormat7 BuildBoldStyleSeven(WorkbookContext workbook)
	{
		CellFormat7 style = new CellFormat7(workbook);
		style.Rules().Size(11);
		style.VerticalAlignment(ItemKind.Hair);
		return style;
	}
	internal static CellFormat7 BuildBoldStyle(WorkbookContext workbook)
	{
		CellFormat7 style = new CellFormat7(workbook);
		style.Rules().Size(11);
		return style;
	}
	internal static CellFormat7 BuildGreyFilledBorderedStyle(WorkbookContext workbook)
	{
		CellFormat7 style = new CellFormat7(workbook);
		style.Rules().SetIsItalic(true);
		style.VerticalAlignment(ItemKind.Hair);
		style.PatternKind(FillPattern3.Solid);
		style.BackColor(Color.FromArgb(192, 192, 192));
		return style;
	}
	internal static CellFormat7 BuildGreyFilledStyle(WorkbookContext workbook)
	{
		CellFormat7 style = new CellFormat7(workbook);
		style.VerticalAlignment(ItemKind.Hair);
		style.PatternKind(FillPattern3.Solid);
		style.BackColor(Color.FromArgb(192, 192, 192));
		return style;
	}
	internal static CellFormat7 BuildBoldGreyFilledStyle(WorkbookContext workbook)
	{
		CellFormat7 style = new CellFormat7(workbook);
		style.Rules().SetIsBold(true);
		style.VerticalAlignment(ItemKind.Thick);
		style.PatternKind(FillPattern3.Solid);
		style.BackColor(Color.FromArgb(192, 192, 192));
		return style;
	}
	internal static CellFormat7 BuildWhiteFilledBlackTextStyle(WorkbookContext workbook)
	{
		CellFormat7 style = new CellFormat7(workbook);
		style.Rules().SetIsBold(true);
		style.Rules().SetColor(Color.White);
		style.PatternKind(FillPattern3.Solid);
		style.BackColor(Color.Black);
		return style;
	}
	internal static CellFormat7 BuildBoldCellStyle(WorkbookContext workbook)
	{
		CellFormat7 style;
		style = new CellFormat7(workbook);
		style.Rules().SetIsBold(true);
		style.Rules().Size(11);
		style.SetCustomValue(FirstColumn, "71", FormulaErrorKind.Value, Color.Black.ToArgb(), 0.0);
		return style;
	}
	internal static CellFormat7 BuildWhiteFilledCellStyle(WorkbookContext workbook)
	{
		CellFormat7 style = new CellFormat7(workbook);
		style.Rules().SetColor(Color.White);
		style.PatternKind(FillPattern3.Solid);
		style.BackColor(Color.Black);
		return style;
	}
	internal static CellFormat7 BuildFooterStyleDelegate(WorkbookContext workbook)
	{
		return BuildFourCellFooterStyle(workbook);
	}
	internal static CellFormat7 BuildBoldWhiteStyle(WorkbookContext workbook)
	{
		CellFormat7 style = new CellFormat7(workbook);
		style.Rules().SetIsBold(true);
		style.Rules().Size(11);
		style.Rules().SetColor(Color.White);
		style.PatternKind(FillPattern3.Solid);
		style.BackColor(Color.Black);
		return style;
	}
	internal static CellFormat7 BuildBoldWhiteBorderedStyle(WorkbookContext workbook)
	{
		CellFormat7 style = new CellFormat7(workbook);
		style.Rules().SetIsBold(true);
		style.Rules().Size(11);
		style.Rules().SetColor(Color.White);
		style.PatternKind(FillPattern3.Solid);
		style.BackColor(Color.Black);
		style.VerticalAlignment(ItemKind.MediumDashed);
		return style;
	}
	internal static CellFormat7 BuildYellowBoldStyle(WorkbookContext workbook)
	{
		CellFormat7 style;
		style = new CellFormat7(workbook);
		style.Rules().SetIsBold(true);
		style.Rules().Size(11);
		style.VerticalAlignment(ItemKind.Hair);
		style.PatternKind(FillPattern3.Solid);
		style.BackColor(Color.FromArgb(255, 255, 204));
		return style;
	}
	internal static CellFormat7 BuildBoldBorderStyle(WorkbookContext workbook)
	{
		CellFormat7 style = new CellFormat7(workbook);
		style.Rules().SetIsBold(true);
		style.VerticalAlignment(ItemKind.Hair);
		return style;
	}
	internal static CellFormat7 BuildBoldOnlyStyle(WorkbookContext workbook)
	{
		CellFormat7 style = new CellFormat7(workbook);
		style.Rules().SetIsBold(true);
		return style;
	}
	internal static CellFormat7 BuildDarkGreyStyle(WorkbookContext workbook)
	{
		CellFormat7 style = new CellFormat7(workbook);
		style.Rules().SetIsBold(true);
		style.Rules().SetColor(Color.FromArgb(51, 51, 51));
		style.VerticalAlignment(ItemKind.Hair);
		return style;
	}
	internal static CellFormat7 BuildDarkGreyFillStyle(WorkbookContext workbook)
	{
		CellFormat7 style = new CellFormat7(workbook);
		style.Rules().SetIsBold(true);
		style.Rules().SetColor(Color.FromArgb(51, 51, 51));
		return style;
	}
	internal static CellFormat7 BuildDarkGreyBorderStyle(WorkbookContext workbook)
	{
		CellFormat7 style = new CellFormat7(workbook);
		style.Rules().SetColor(Color.FromArgb(51, 51, 51));
		style.VerticalAlignment(ItemKind.Hair);
		return style;
	}
	internal static CellFormat7 BuildDarkGreyTextStyle(WorkbookContext workbook)
	{
		CellFormat7 style = new CellFormat7(workbook);
		style.Rules().SetColor(Color.FromArgb(51, 51, 51));
		return style;
	}
	internal static CellFormat7 BuildBoldTwoCellStyle(WorkbookContext workbook)
	{
		CellFormat7 style;
		style = new CellFormat7(workbook);
		style.Rules().SetIsBold(true);
		style.Rules().Size(11);
		style.SetCustomValue(FirstColumn, "70", FormulaErrorKind.Value, Color.Black.ToArgb(), 0.0);
		return style;
	}
	internal static CellFormat7 BuildTwoCellLabelStyleB(WorkbookContext workbook)
	{
		CellFormat7 style;
		style = new CellFormat7(workbook);
		style.SetCustomValue(SecondColumn, "110", FormulaErrorKind.Value, Color.Black.ToArgb(), 0.0);
		style.SetCustomValue(ThirdColumn, "85", FormulaErrorKind.Value, Color.Black.ToArgb(), 0.0);
		return style;
	}
	internal static CellFormat7 BuildYellowFillStyle(WorkbookContext workbook)
	{
		CellFormat7 style = new CellFormat7(workbook);
		style.Rules().SetIsBold(true);
		style.Rules().Size(11);
		style.PatternKind(FillPattern3.Solid);
		style.BackColor(Color.FromArgb(255, 255, 204));
		return style;
	}
	internal static CellFormat7 BuildBoldOnlyStyleB(WorkbookContext workbook)
	{
		CellFormat7 style = new CellFormat7(workbook);
		style.Rules().SetIsBold(true);
		return style;
	}
	internal static CellFormat7 BuildDarkGreyCellStyle(WorkbookContext workbook)
	{
		CellFormat7 style;
		style = new CellFormat7(workbook);
		style.Rules().SetIsBold(true);
		style.Rules().SetColor(Color.FromArgb(51, 51, 51));
		style.SetCustomValue(FirstColumn, "85", FormulaErrorKind.Value, Color.FromArgb(51, 51, 51).ToArgb(), 0.0);
		return style;
	}
	internal static CellFormat7 BuildFooterStyleDelegateB(WorkbookContext workbook)
	{
		return BuildFourCellFooterStyle(workbook);
	}
	internal static CellFormat7 BuildBoldWhiteCellStyle(WorkbookContext workbook)
	{
		CellFormat7 style;
		style = new CellFormat7(workbook);
		style.Rules().SetIsBold(true);
		style.Rules().Size(11);
		style.Rules().SetColor(Color.White);
		style.PatternKind(FillPattern3.Solid);
		style.BackColor(Color.Black);
		style.SetCustomValue(FirstColumn, "40", FormulaErrorKind.Value, Color.Black.ToArgb(), 0.0);
		return style;
	}
	internal static CellFormat7 BuildBoldWhiteBorderedCellStyle(WorkbookContext workbook)
	{
		CellFormat7 style;
		style = new CellFormat7(workbook);
		style.Rules().SetIsBold(true);
		style.Rules().Size(11);
		style.Rules().SetColor(Color.White);
		style.PatternKind(FillPattern3.Solid);
		style.BackColor(Color.Black);
		style.VerticalAlignment(ItemKind.MediumDashed);
		style.SetCustomValue(FirstColumn, "60", FormulaErrorKind.Value, Color.Black.ToArgb(), 0.0);
		return style;
	}
	internal static CellFormat7 BuildGreyTextCellStyle(WorkbookContext workbook)
	{
		CellFormat7 style;
		style = new CellFormat7(workbook);
		style.Rules().SetIsBold(true);
		style.Rules().SetColor(Color.White);
		style.PatternKind(FillPattern3.Solid);
		style.BackColor(Color.FromArgb(51, 51, 51));
		style.SetCustomValue(FirstColumn, "30", FormulaErrorKind.Value, Color.Black.ToArgb(), 0.0);
		return style;
	}
	internal static CellFormat7 BuildSingleCellStyleSix(WorkbookContext workbook)
	{
		CellFormat7 style;
		style = new CellFormat7(workbook);
		style.SetCustomValue(FirstColumn, "60", FormulaErrorKind.Value, Color.Black.ToArgb(), 0.0);
		return style;
	}
	internal static CellFormat7 BuildBoldOnlyStyleC(WorkbookContext workbook)
	{
		CellFormat7 style = new CellFormat7(workbook);
		style.Rules().SetIsBold(true);
		return style;
	}
	internal static CellFormat7 BuildGreyBoldCellStyle(WorkbookContext workbook)
	{
		CellFormat7 style;
		style = new CellFormat7(workbook);
		style.Rules().SetIsBold(true);
		style.PatternKind(FillPattern3.Solid);
		style.BackColor(Color.FromArgb(192, 192, 192));
		style.SetCustomValue(FirstColumn, "190", FormulaErrorKind.Value, Color.Black.ToArgb(), 0.0);
		return style;
	}
	internal static CellFormat7 BuildSingleCellStyleFive(WorkbookContext workbook)
	{
		CellFormat7 style;
		style = new CellFormat7(workbook);
		style.SetCustomValue(FirstColumn, "50", FormulaErrorKind.Value, Color.Black.ToArgb(), 0.0);
		return style;
	}
	internal static CellFormat7 BuildBoldSingleCellStyle(WorkbookContext workbook)
	{
		CellFormat7 style;
		style = new CellFormat7(workbook);
		style.Rules().SetIsBold(true);
		style.SetCustomValue(FirstColumn, "7", FormulaErrorKind.Value, Color.Black.ToArgb(), 0.0);
		return style;
	}
	internal static CellFormat7 BuildWhiteGreyCellStyle(WorkbookContext workbook)
	{
		CellFormat7 style;
		style = new CellFormat7(workbook);
		style.Rules().SetIsBold(true);
		style.Rules().Size(11);
		style.Rules().SetColor(Color.White);
		style.PatternKind(FillPattern3.Solid);
		style.BackColor(Color.FromArgb(51, 51, 51));
		return style;
	}
	internal static CellFormat7 BuildFooterStyleDelegateC(WorkbookContext workbook)
	{
		return BuildFourCellFooterStyle(workbook);
	}
	internal static CellFormat7 BuildPurpleFillStyle(WorkbookContext workbook)
	{
		CellFormat7 style = new CellFormat7(workbook);
		style.Rules().SetIsBold(true);
		style.Rules().Size(11);
		style.Rules().SetColor(Color.White);
		style.PatternKind(FillPattern3.Solid);
		style.BackColor(Color.FromArgb(102, 102, 153));
		return style;
	}
	internal static CellFormat7 BuildPurpleBorderedStyle(WorkbookContext workbook)
	{
		CellFormat7 style = new CellFormat7(workbook);
		style.Rules().SetIsBold(true);
		style.Rules().Size(11);
		style.Rules().SetColor(Color.White);
		style.PatternKind(FillPattern3.Solid);
		style.BackColor(Color.FromArgb(102, 102, 153));
		style.VerticalAlignment(ItemKind.MediumDashed);
		return style;
	}
	internal static CellFormat7 BuildLavenderFillStyle(WorkbookContext workbook)
	{
		CellFormat7 style = new CellFormat7(workbook);
		style.Rules().SetIsBold(true);
		style.Rules().Size(11);
		style.PatternKind(FillPattern3.Solid);
		style.BackColor(Color.FromArgb(204, 204, 255));
		return style;
	}
	internal static CellFormat7 BuildBlueCellStyle(WorkbookContext workbook)
	{
		CellFormat7 style;
		style = new CellFormat7(workbook);
		style.Rules().SetIsBold(true);
		style.SetCustomValue(FirstColumn, "60", FormulaErrorKind.Value, Color.FromArgb(51, 51, 153).ToArgb(), 0.0);
		return style;
	}
}
