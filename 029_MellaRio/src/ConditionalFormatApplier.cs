/*
 * Works out the effective format of a cell from its conditional formatting rules. The rules are
 * tried in order, and the first that matches returns a new format built on the incoming one with
 * the rule's fill, font and border settings applied. Formula rules match when their first formula
 * evaluates to true or a nonzero number. Cell-value rules evaluate both rule formulas and compare
 * the cell's value, or its cached formula result, against them. Int32.MinValue serves as the
 * "cannot compare" result whenever the types differ.
 */
using System;

internal class ConditionalFormatApplier
{
	/// <summary>
	/// One evaluator is reused for every rule's formula tokens.
	/// </summary>
	private FormulaTokenEvaluator evaluator = new FormulaTokenEvaluator();
	/// <summary>
	/// Used only for comparisons between text values.
	/// </summary>
	private MellaRio.Core.Spreadsheet.StringComparer comparer = new MellaRio.Core.Spreadsheet.StringComparer();

	#region (+) CF ()

	/// <summary>
	/// Returns the original format when the range has no rules or no rule matches. The loop stops
	/// at the first non-null result, so earlier rules take precedence.
	/// </summary>
	public CellFormat11 ApplyConditionalFormats(MellaRio.Core.IXLSRange range, 
		CellFormat11 format)
	{
		MellaRio.Core.IConditionalFormats formats;
		
		CellFormat11 result = null;
		if((range as MellaRio.Core.Spreadsheet.XlsRange).HasConditionFormats)
		{
			formats = (range as MellaRio.Core.Spreadsheet.XlsRange).ConditionalFormats;
			for(int i = 0, cnt = formats.Count; i<cnt && result == null; i++)
			{
				MellaRio.Core.IConditionalFormat condition = formats[i];
				result = ApplyConditionalFormat(condition, range, format);
			}
		}
		return result != null ? result : format;
	}

	private CellFormat11 ApplyConditionalFormat(MellaRio.Core.IConditionalFormat condition, 
		MellaRio.Core.IXLSRange range, 
		CellFormat11 format)
	{
		CellFormat11 result;

		switch(condition.FormatType)
		{
			case MellaRio.ConditionalFormatType.Formula:
				result = ApplyFormulaFormat(condition, range, format);
				break;
			case MellaRio.ConditionalFormatType.CellValue:
				result = ApplyCellValueFormat(condition, range, format);
				break;
			default:
				result = null;
				break;
		}

		return result;
	}

	private CellFormat11 ApplyCellValueFormat(MellaRio.Core.IConditionalFormat condition, 
		MellaRio.Core.IXLSRange range, 
		CellFormat11 format)
	{
		CellStyleTarget target;
		object firstValue, secondValue;
		bool matches;
		MellaRio.ComparisonOperatorType comparison;
		
		target = condition as CellStyleTarget;
		MellaRio.Core.IWorksheet sheet = range.Worksheet;
		// Both formulas are evaluated whatever the operator, though only Between and NotBetween
		// use the second value.
		firstValue = evaluator.EvaluateTokens(target.GetFirstFormulaTokens(), sheet);
		secondValue = evaluator.EvaluateTokens(target.GetSecondFormulaTokens(), sheet);
		matches = false;
		comparison = condition.Operator;
		switch(comparison)
		{
			case MellaRio.ComparisonOperatorType.Between:
				matches = IsBetween(range, firstValue, secondValue);
				break;
			case MellaRio.ComparisonOperatorType.Equal:
				matches = IsEqual(range, firstValue);
				break;
			case MellaRio.ComparisonOperatorType.Greater:
				matches = IsGreater(range, firstValue);
				break;
			case MellaRio.ComparisonOperatorType.GreaterOrEqual:
				matches = IsGreaterOrEqual(range, firstValue);
				break;
			case MellaRio.ComparisonOperatorType.Less:
				matches = IsLess(range, firstValue);
				break;
			case MellaRio.ComparisonOperatorType.LessOrEqual:
				matches = IsLessOrEqual(range, firstValue);
				break;
			case MellaRio.ComparisonOperatorType.NotBetween:
				matches = IsNotBetween(range, firstValue, secondValue);
				break;
			case MellaRio.ComparisonOperatorType.NotEqual:
				matches = IsNotEqual(range, firstValue);
				break;
			default:
				return null;
		}
		return matches ? CreateFormat(condition, format) : null;
	}

	/// <summary>
	/// Holds when the cell is at least min and at most max; with min 1 and max 10, a cell value of
	/// 5 matches. If min exceeds max, for example min 10 and max 1, no value can satisfy both
	/// tests.
	/// </summary>
	private bool IsBetween(MellaRio.Core.IXLSRange range, 
		object minValue, 
		object maxValue)
	{
		if(minValue == null)
			return false;

		if(maxValue != null && IsGreaterOrEqual(range, minValue))
			return IsLessOrEqual(range, maxValue);

		return false;
	}

	private bool IsEqual(MellaRio.Core.IXLSRange range, 
		object value)
	{
		return value != null && CompareCellValue(range, value) == 0;
	}

	private bool IsGreater(MellaRio.Core.IXLSRange range, 
		object value)
	{
		return value != null && CompareCellValue(range, value) > 0;
	}

	private bool IsGreaterOrEqual(MellaRio.Core.IXLSRange range, 
		object value)
	{
		return value != null && CompareCellValue(range, value) >= 0;
	}

	private bool IsLess(MellaRio.Core.IXLSRange range, 
		object value)
	{
		int result;
		// The sentinel must be excluded explicitly because Int32.MinValue is negative and would
		// otherwise count as "less". IsGreater, IsEqual and IsGreaterOrEqual need no such check,
		// since the sentinel already fails their tests.
		return value != null && (result = CompareCellValue(range, value)) != Int32.MinValue && result < 0;
	}

	private bool IsLessOrEqual(MellaRio.Core.IXLSRange range, 
		object value)
	{
		int result;
		return value != null && (result = CompareCellValue(range, value)) != Int32.MinValue && result <= 0;
	}

	private bool IsNotBetween(MellaRio.Core.IXLSRange range, 
		object minValue, 
		object maxValue)
	{
		if(minValue == null)
			return false;

		if(maxValue == null)
			return false;

		// Holds when the cell lies outside the range, for example 12 against 1..10. If the types
		// cannot be compared, both tests fail and the result is false.
		return IsLess(range, minValue) || IsGreater(range, maxValue);
	}

	private bool IsNotEqual(MellaRio.Core.IXLSRange range, 
		object value)
	{
		int result;
		return value != null && (result = CompareCellValue(range, value)) != Int32.MinValue && result != 0;
	}	

	/// <summary>
	/// The cell's content is checked in a fixed order: number, text, boolean, then formula. For a
	/// formula, the cached bool result is used first, then a non-null string, then a number that is
	/// not NaN. A type mismatch, such as the number 5 against the text "5", yields the sentinel.
	/// </summary>
	private int CompareCellValue(MellaRio.Core.IXLSRange range, 
		object value)
	{
		if(value == null)
			return Int32.MinValue;

		int result = Int32.MinValue;

		if(range.HasNumber)
		{
			double number = range.NumberValue;
			result = CompareValues(number, value);
		}
		else if(range.HasString)
		{
			string text = range.Text;
			result = CompareValues(text, value);
		}
		else if(range.HasBoolean)
		{
			bool flag = range.BooleanValue;
			result = CompareValues(flag, value);
		}
		else if(range.HasFormula)
		{
			if(range.HasFormulaBoolValue)
				result = CompareValues(range.FormulaBoolValue, value);
			else if(range.FormulaStringValue != null)
				result = CompareValues(range.FormulaStringValue, value);
			else if(!double.IsNaN(range.FormulaNumberValue))
				result = CompareValues(range.FormulaNumberValue, value);
		}
		return result;
	}

	private int CompareValues(double cellValue, 
		object value)
	{
		return !(value is double) ? Int32.MinValue : cellValue.CompareTo((double)value);
	}

	private int CompareValues(string cellValue, 
		object value)
	{
		string text = value as string;
		if(text == null)
			return Int32.MinValue;

		return comparer.Compare(cellValue, text);
	}	

	private int CompareValues(bool cellValue, 
		object value)
	{
		return !(value is bool) ? Int32.MinValue : cellValue.CompareTo((bool)value);
	}		

	#endregion // CF

	#region (+) FormulaCF ()


	private CellFormat11 ApplyFormulaFormat(MellaRio.Core.IConditionalFormat condition, 
		MellaRio.Core.IXLSRange range, 
		CellFormat11 format)
	{
		CellFormat11 result;

		// The rule's first formula is evaluated; it matches when the result is true or a non-zero
		// number.
		CellStyleTarget target = condition as CellStyleTarget;
		object value = evaluator.EvaluateTokens(target.GetFirstFormulaTokens(), range.Worksheet);
		// Any other result, such as text or null, means no match.
		bool matches = value is bool ? (bool)value : (value is double && (double)value != 0);
		if(!matches)
			result = null;
		else
			result = CreateFormat(condition, format);

		return result;
	}		

	#endregion // FormulaCF

	#region (+) ParseCF (CF)

	#region (+) CreateFormat ()

	/// <summary>
	/// Fill is applied first, then font, then borders. All three are applied to a new FontProxy
	/// created from the incoming format.
	/// </summary>
	private CellFormat11 CreateFormat(MellaRio.Core.IConditionalFormat condition, 
		CellFormat11 format)
	{
		CellFormat11 result = new FontProxy(format);

		ApplyFill(condition, result);
		ApplyFont(condition, result);
		ApplyBorders(condition, result);

		return result;
	}

	#endregion // CreateFormat

	private void ApplyFont(MellaRio.Core.IConditionalFormat condition, 
		CellFormat11 format)
	{
		// Both the style changes and the color change sit between BeginUpdate and EndUpdate on the
		// same font object.
		format.GetFont().BeginUpdate();
		ApplyFontStyle(condition, format);
		ApplyFontColor(condition, format);
		format.GetFont().EndUpdate();
	}

	private void ApplyFill(MellaRio.Core.IConditionalFormat condition, 
		CellFormat11 format)
	{
		ApplyFillPattern(condition, format); 
		// The condition's Color goes to SetKnownColor, and in ApplyBackgroundColor its BackColor
		// goes to SetPatternKnownColor. The cast assumes the condition is an XlsConditionalFormat.
		ApplyPatternColor(condition as MellaRio.Core.Spreadsheet.XlsConditionalFormat, format);
		ApplyBackgroundColor(condition, format);
	}

	#region (+) Fill and font ()			

	private void ApplyPatternColor(MellaRio.Core.Spreadsheet.XlsConditionalFormat condition, 
		CellFormat11 format)
	{
		if(condition.IsPatternColorPresent)
			format.SetKnownColor(condition.Color);
	}

	private void ApplyBackgroundColor(MellaRio.Core.IConditionalFormat condition, 
		CellFormat11 format)
	{
		if(condition.IsBackgroundColorPresent)
			format.SetPatternKnownColor(condition.BackColor);
	}		

	private void ApplyFontColor(MellaRio.Core.IConditionalFormat condition, 
		CellFormat11 format)
	{
		if(condition.IsFontColorPresent)
			format.GetFont().Color = condition.FontColor;
	}

	private void ApplyFillPattern(MellaRio.Core.IConditionalFormat condition, 
		CellFormat11 format)
	{
		if(condition.IsPatternFormatPresent)
			format.SetFillPattern(condition.FillPattern);
	}		

	private void ApplyFontStyle(MellaRio.Core.IConditionalFormat condition, 
		CellFormat11 format)
	{
		// When font formatting is present, all six settings are copied, including false values. A
		// rule that is not bold therefore turns off bold inherited from the base format.
		if(condition.IsFontFormatPresent)
		{
			MellaRio.Core.IFont font = format.GetFont();
			font.IsBold = condition.IsBold;
			font.IsItalic = condition.IsItalic;
			font.IsStrikethrough = condition.IsStrikeThrough;
			font.IsSubscript = condition.IsSubScript;
			font.IsSuperscript = condition.IsSuperScript;
			font.Underline = condition.Underline;
		}
	}		

	#endregion			

	#region (+) DBParseCF ()

	private void ApplyBorders(MellaRio.Core.IConditionalFormat condition, 
		CellFormat11 format)
	{
		// Each side changes only when its own modified flag is set, and its color and style always
		// change together.
		if(condition.IsBorderFormatPresent)
		{
			if(condition.IsLeftBorderModified)
			{
				format.GetLeftBorderColor().SetKnownColor(condition.LeftBorderColor);
				format.SetLeftBorderStyle(condition.LeftBorderStyle);
			}
			if(condition.IsTopBorderModified)
			{
				format.GetTopBorderColor().SetKnownColor(condition.TopBorderColor);
				format.SetTopBorderStyle(condition.TopBorderStyle);
			}
			if(condition.IsRightBorderModified)
			{
				format.GetRightBorderColor().SetKnownColor(condition.RightBorderColor);
				format.SetRightBorderStyle(condition.RightBorderStyle);
			}
			if(condition.IsBottomBorderModified)
			{
				format.GetBottomBorderColor().SetKnownColor(condition.BottomBorderColor);
				format.SetBottomBorderStyle(condition.BottomBorderStyle);
			}
		}
	}

	#endregion // DBParseCF

	#endregion // ParseCF
}
