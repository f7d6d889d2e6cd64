// Rest of WorkbookOptions2 (src/WorkbookOptions2.cs): the names the callers of its other rendering (Workbook3's BookModel,
// ArrayOperation) and the formula evaluators give to its members.
using System;

internal partial class WorkbookOptions2
{
	// The 1904 date system flag (in another WorkbookOptions2 partial), which the evaluators pass as the date-window argument of
	// the value converters (FormatCellText, ToNumericArray, ParseNumericText, ToSerialDate).
	internal bool ConversionFlag()
	{
		return isDate1904;
	}

	internal bool Is1904()
	{
		return isDate1904;
	}

	internal bool UsesDate1904()
	{
		return isDate1904;
	}

	internal bool UseDate1904()
	{
		return isDate1904;
	}

	internal bool DateSystem()
	{
		return isDate1904;
	}

	internal bool AllowTextNumbers()
	{
		return isDate1904;
	}

	// The open password: Workbook2's decryption reads it as ActiveSheetName() where Workbook3's reads BookModel().Password().
	internal string Password()
	{
		return activeSheetName;
	}

	internal string GetPassword()
	{
		return activeSheetName;
	}

	internal string xjp()
	{
		return activeSheetName;
	}

	// The calculation mode (field protection, type CalcMode).
	internal CalcMode CalcMode()
	{
		return protection;
	}

	internal CalcMode CalculationMode()
	{
		return protection;
	}

	// Iterative calculation: on/off (isCalculated), maximum count (iterations, 100) and maximum change (tolerance, 0.001),
	// as the iteration loops (FormulaEvaluator7.CopyCell and its copy) and the workbook XML writers read them.
	internal bool xjc()
	{
		return isCalculated;
	}

	internal bool IterationEnabled()
	{
		return isCalculated;
	}

	internal bool IsIterationEnabled()
	{
		return isCalculated;
	}

	internal bool IsIterative()
	{
		return isCalculated;
	}

	internal int xje()
	{
		return iterations;
	}

	internal int MaxIterations()
	{
		return iterations;
	}

	internal int IterateCount()
	{
		return iterations;
	}

	internal double MaxChange()
	{
		return tolerance;
	}

	internal double IterateDelta()
	{
		return tolerance;
	}

	// The sheet tab ratio (padding, 600 by default; the writers leave the attribute out at 600).
	internal int TabRatio()
	{
		return padding;
	}

	// The iteration count under the names the calculation loops give it: their step budget is set to it and raised by
	// it again after each circular pass (FormulaEvaluator7.CopyCell, FormulaEvaluator3.ReconcileRecords, class.withfixedcode).
	internal int xjj()
	{
		return iterations;
	}

	internal int IterationBudget()
	{
		return iterations;
	}

	// The cell kind the number parsers take with the date flag (FormulaHelper.ToNumericValue(value, xip(), xjx())).
	internal CellKind xjx()
	{
		return format;
	}

	// WINDOW1 display flags (bit 3 horizontal scroll bar, bit 4 vertical scroll bar, bit 5 sheet tabs; all shown by
	// default): the BIFF readers set them as xjp/xjr/xio, into the fields the WINDOW1 writer SheetViewRecord2 reads
	// (hasGridlines, showFormulas, showHeaders).
	internal void xjp(bool value)
	{
		hasGridlines = value;
	}

	internal void xjr(bool value)
	{
		showFormulas = value;
	}

	internal void xio(bool value)
	{
		showHeaders = value;
	}

	internal bool ShowHorizontalScroll()
	{
		return hasGridlines;
	}

	internal bool ShowVerticalScroll()
	{
		return showFormulas;
	}

	internal bool ShowSheetTabs()
	{
		return showHeaders;
	}

	internal void SetTabsVisible(bool value)
	{
		showHeaders = value;
	}
}
