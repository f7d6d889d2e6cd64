internal partial class FormatResolver
{
	/// <summary>
	/// One evaluator instance is shared by every rule this resolver checks; it turns a rule's
	/// stored formula tokens into a value in the context of the cell's worksheet.
	/// </summary>
	private FormulaValueEvaluator evaluator = new FormulaValueEvaluator();

	/// <summary>
	/// Used only when a cell's text, or a formula's cached string result, is compared with a rule's
	/// string value.
	/// </summary>
	private MellaRio.Core.Spreadsheet.StringComparer stringComparer = new MellaRio.Core.Spreadsheet.StringComparer();

	public FormatResolver()
	{
	}

	/// <summary>
	/// Walks the range's conditional formats in index order and returns the first rule's format
	/// that applies, so an earlier matching rule hides every later one. If there are no rules or
	/// none match, the incoming format comes back as given. The range must be an XlsRange, because
	/// the rule list is read through that cast.
	/// </summary>
	public ExtendedFormat2 ApplyFormats(MellaRio.Core.IXLSRange range, ExtendedFormat2 format)
	{
		if (((object)range as MellaRio.Core.Spreadsheet.XlsRange).HasConditionFormats)
		{
			MellaRio.Core.IConditionalFormats conditionalFormats = ((object)range as MellaRio.Core.Spreadsheet.XlsRange).ConditionalFormats;
			int count = conditionalFormats.Count;
			for (int i = 0; i < count; i++)
			{
				// A null result means the rule did not match or is of a type not handled here, so
				// the loop moves on to the next rule.
				ExtendedFormat2 resolved = this.ResolveConditionalFormat(conditionalFormats[i], range, format);
				if (resolved != null)
				{
					return resolved;
				}
			}
		}
		return format;
	}

	private ExtendedFormat2 ResolveConditionalFormat(MellaRio.Core.IConditionalFormat conditionalFormat, MellaRio.Core.IXLSRange range, ExtendedFormat2 format)
	{
		// Only cell-value and formula rules are evaluated; any other rule type yields null and is
		// skipped by the caller.
		switch (conditionalFormat.FormatType)
		{
		case MellaRio.ConditionalFormatType.CellValue:
			return this.ResolveCellValueFormat(conditionalFormat, range, format);
		case MellaRio.ConditionalFormatType.Formula:
			return this.ResolveFormulaFormat(conditionalFormat, range, format);
		default:
			return null;
		}
	}

	private ExtendedFormat2 ResolveCellValueFormat(MellaRio.Core.IConditionalFormat conditionalFormat, MellaRio.Core.IXLSRange range, ExtendedFormat2 format)
	{
		MellaRio.Core.Spreadsheet.ConditionalFormatRule extendedFormat = (object)conditionalFormat as MellaRio.Core.Spreadsheet.ConditionalFormatRule;
		MellaRio.Core.IWorksheet worksheet = range.Worksheet;
		// Both formulas are evaluated whatever the operator, although only Between and NotBetween
		// use the second value.
		object firstValue = evaluator.EvaluateTokens(extendedFormat.GetFirstFormulaTokens(), worksheet);
		object secondValue = evaluator.EvaluateTokens(extendedFormat.GetSecondFormulaTokens(), worksheet);
		bool matches = false;
		// An operator not listed here leaves matches false, so such a rule never applies.
		switch (conditionalFormat.Operator)
		{
		case MellaRio.ComparisonOperatorType.Between:
			matches = this.IsBetween(range, firstValue, secondValue);
			break;
		case MellaRio.ComparisonOperatorType.NotBetween:
			matches = this.IsNotBetween(range, firstValue, secondValue);
			break;
		case MellaRio.ComparisonOperatorType.Equal:
			matches = this.IsEqual(range, firstValue);
			break;
		case MellaRio.ComparisonOperatorType.NotEqual:
			matches = this.IsNotEqual(range, firstValue);
			break;
		case MellaRio.ComparisonOperatorType.Greater:
			matches = this.IsGreater(range, firstValue);
			break;
		case MellaRio.ComparisonOperatorType.Less:
			matches = this.IsLess(range, firstValue);
			break;
		case MellaRio.ComparisonOperatorType.GreaterOrEqual:
			matches = this.IsGreaterOrEqual(range, firstValue);
			break;
		case MellaRio.ComparisonOperatorType.LessOrEqual:
			matches = this.IsLessOrEqual(range, firstValue);
			break;
		}
		if (!matches)
		{
			return null;
		}
		return this.CreateFormat(conditionalFormat, format);
	}

	/// <summary>
	/// Inclusive range test: first=10, second=20 and a cell of 15 gives 15&gt;=10 and 15&lt;=20, a
	/// match. A cell of 10 or 20 also matches.
	/// </summary>
	private bool IsBetween(MellaRio.Core.IXLSRange range, object firstValue, object secondValue)
	{
		if (firstValue == null || secondValue == null)
		{
			return false;
		}
		if (!this.IsGreaterOrEqual(range, firstValue))
		{
			return false;
		}
		return this.IsLessOrEqual(range, secondValue);
	}

	private bool IsEqual(MellaRio.Core.IXLSRange range, object value)
	{
		if (value == null)
		{
			return false;
		}
		// CompareCellValue returns int.MinValue when the cell is empty or its type differs from
		// the value's type; that result is never 0, so no explicit check is needed here.
		return this.CompareCellValue(range, value) == 0;
	}

	private bool IsGreater(MellaRio.Core.IXLSRange range, object value)
	{
		if (value == null)
		{
			return false;
		}
		// The int.MinValue "no comparison" result is never above 0, so a type mismatch already
		// yields false.
		return this.CompareCellValue(range, value) > 0;
	}

	private bool IsGreaterOrEqual(MellaRio.Core.IXLSRange range, object value)
	{
		if (value == null)
		{
			return false;
		}
		return this.CompareCellValue(range, value) >= 0;
	}

	private bool IsLess(MellaRio.Core.IXLSRange range, object value)
	{
		if (value == null)
		{
			return false;
		}
		int result = this.CompareCellValue(range, value);
		// This check is needed because int.MinValue is negative; without it, a text cell compared
		// against a number would count as "less".
		if (result == int.MinValue)
		{
			return false;
		}
		return result < 0;
	}

	private bool IsLessOrEqual(MellaRio.Core.IXLSRange range, object value)
	{
		if (value == null)
		{
			return false;
		}
		int result = this.CompareCellValue(range, value);
		// The same int.MinValue guard as in IsLess; the "no comparison" result would otherwise
		// pass the <= 0 test.
		if (result == int.MinValue)
		{
			return false;
		}
		return result <= 0;
	}

	/// <summary>
	/// Matches when the cell lies outside the inclusive bounds: first=10, second=20 and a cell of 5
	/// gives 5&lt;10, a match. A cell of 10 does not match.
	/// </summary>
	private bool IsNotBetween(MellaRio.Core.IXLSRange range, object firstValue, object secondValue)
	{
		if (firstValue == null || secondValue == null)
		{
			return false;
		}
		if (this.IsLess(range, firstValue))
		{
			return true;
		}
		return this.IsGreater(range, secondValue);
	}

	private bool IsNotEqual(MellaRio.Core.IXLSRange range, object value)
	{
		if (value == null)
		{
			return false;
		}
		int result = this.CompareCellValue(range, value);
		// int.MinValue is non-zero, so without this guard a cell whose type differs from the value
		// would count as "not equal".
		if (result == int.MinValue)
		{
			return false;
		}
		return result != 0;
	}

	/// <summary>
	/// Returns the cell's ordering against value (negative, 0 or positive), or int.MinValue when
	/// nothing can be compared. The cell's own value is tried in this order: number, then string,
	/// then boolean. For a formula cell, the cached result is tried as boolean, then string, then a
	/// number that is not NaN. An empty cell, or a formula with no usable cached result, keeps
	/// int.MinValue.
	/// </summary>
	private int CompareCellValue(MellaRio.Core.IXLSRange range, object value)
	{
		if (value == null)
		{
			return int.MinValue;
		}
		int result = int.MinValue;
		if (range.HasNumber)
		{
			double number = range.NumberValue;
			result = this.CompareValues(number, value);
		}
		else if (range.HasString)
		{
			string text = range.Text;
			result = this.CompareValues(text, value);
		}
		else if (range.HasBoolean)
		{
			bool booleanValue = range.BooleanValue;
			result = this.CompareValues(booleanValue, value);
		}
		else if (range.HasFormula)
		{
			if (range.HasFormulaBoolValue)
			{
				result = this.CompareValues(range.FormulaBoolValue, value);
			}
			else if (range.FormulaStringValue != null)
			{
				result = this.CompareValues(range.FormulaStringValue, value);
			}
			else if (!double.IsNaN(range.FormulaNumberValue))
			{
				result = this.CompareValues(range.FormulaNumberValue, value);
			}
		}
		return result;
	}

	private int CompareValues(double cellValue, object value)
	{
		// Only a boxed double is accepted; any other type, including a boxed int, counts as a type
		// mismatch.
		if (!(value is double))
		{
			return int.MinValue;
		}
		return cellValue.CompareTo((double)value);
	}

	private int CompareValues(string cellValue, object value)
	{
		string text = value as string;
		if (text == null)
		{
			return int.MinValue;
		}
		return stringComparer.Compare(cellValue, text);
	}

	/// <summary>
	/// bool.CompareTo orders false below true, so a cell holding TRUE is "greater" than a rule
	/// value of FALSE.
	/// </summary>
	private int CompareValues(bool cellValue, object value)
	{
		if (!(value is bool))
		{
			return int.MinValue;
		}
		return cellValue.CompareTo((bool)value);
	}

	private ExtendedFormat2 ResolveFormulaFormat(MellaRio.Core.IConditionalFormat conditionalFormat, MellaRio.Core.IXLSRange range, ExtendedFormat2 format)
	{
		// A formula rule applies when the rule's first formula evaluates to true or a non-zero
		// number.
		MellaRio.Core.Spreadsheet.ConditionalFormatRule extendedFormat = (object)conditionalFormat as MellaRio.Core.Spreadsheet.ConditionalFormatRule;
		object value = evaluator.EvaluateTokens(extendedFormat.GetFirstFormulaTokens(), range.Worksheet);
		// A string, null or any other type counts as false. A number applies only when it is
		// non-zero: 0.0 does not apply, while 2.5 does.
		if (!(value is bool ? (bool)value : (value is double && (double)value != 0)))
		{
			return null;
		}
		return this.CreateFormat(conditionalFormat, format);
	}

	/// <summary>
	/// The rule's settings are written onto a new TextRunCopy built from the base format, not onto
	/// the base format passed in. The order is fill, then font, then borders.
	/// </summary>
	private ExtendedFormat2 CreateFormat(MellaRio.Core.IConditionalFormat conditionalFormat, ExtendedFormat2 format)
	{
		ExtendedFormat2 result = new TextRunCopy(format);
		this.ApplyFillFormats(conditionalFormat, result);
		this.ApplyFontFormats(conditionalFormat, result);
		this.ApplyBorders(conditionalFormat, result);
		return result;
	}

	private void ApplyFontFormats(MellaRio.Core.IConditionalFormat conditionalFormat, ExtendedFormat2 format)
	{
		// BeginUpdate and EndUpdate bracket both the style changes and the color change on the
		// font.
		format.GetFont().BeginUpdate();
		this.ApplyFontStyle(conditionalFormat, format);
		this.ApplyFontColor(conditionalFormat, format);
		format.GetFont().EndUpdate();
	}

	private void ApplyFillFormats(MellaRio.Core.IConditionalFormat conditionalFormat, ExtendedFormat2 format)
	{
		this.ApplyFillPattern(conditionalFormat, format);
		// The pattern color is read through XlsConditionalFormat, so the rule must also be of that
		// type.
		this.ApplyPatternColor((object)conditionalFormat as MellaRio.Core.Spreadsheet.XlsConditionalFormat, format);
		this.ApplyBackgroundColor(conditionalFormat, format);
	}

	private void ApplyPatternColor(MellaRio.Core.Spreadsheet.XlsConditionalFormat conditionalFormat, ExtendedFormat2 format)
	{
		// Each Apply step writes a property only when the rule's matching "present" flag is set;
		// otherwise the value copied from the base format stays in place.
		if (conditionalFormat.IsPatternColorPresent)
		{
			format.SetPatternKnownColor(conditionalFormat.Color);
		}
	}

	private void ApplyBackgroundColor(MellaRio.Core.IConditionalFormat conditionalFormat, ExtendedFormat2 format)
	{
		if (conditionalFormat.IsBackgroundColorPresent)
		{
			format.SetColorValue(conditionalFormat.BackColor);
		}
	}

	private void ApplyFontColor(MellaRio.Core.IConditionalFormat conditionalFormat, ExtendedFormat2 format)
	{
		if (conditionalFormat.IsFontColorPresent)
		{
			format.GetFont().Color = conditionalFormat.FontColor;
		}
	}

	private void ApplyFillPattern(MellaRio.Core.IConditionalFormat conditionalFormat, ExtendedFormat2 format)
	{
		if (conditionalFormat.IsPatternFormatPresent)
		{
			format.SetFillPattern(conditionalFormat.FillPattern);
		}
	}

	private void ApplyFontStyle(MellaRio.Core.IConditionalFormat conditionalFormat, ExtendedFormat2 format)
	{
		// When font formatting is present, all six style settings are taken from the rule,
		// including ones the rule may leave at false.
		if (conditionalFormat.IsFontFormatPresent)
		{
			MellaRio.Core.IFont font = format.GetFont();
			font.IsBold = conditionalFormat.IsBold;
			font.IsItalic = conditionalFormat.IsItalic;
			font.IsStrikethrough = conditionalFormat.IsStrikeThrough;
			font.IsSubscript = conditionalFormat.IsSubScript;
			font.IsSuperscript = conditionalFormat.IsSuperScript;
			font.Underline = conditionalFormat.Underline;
		}
	}

	private void ApplyBorders(MellaRio.Core.IConditionalFormat conditionalFormat, ExtendedFormat2 format)
	{
		if (!conditionalFormat.IsBorderFormatPresent)
		{
			return;
		}
		// Each side is applied on its own, and only its color and line style change; sides the
		// rule does not modify keep the base format's borders.
		if (conditionalFormat.IsLeftBorderModified)
		{
			format.GetLeftBorderColor().ApplyDrawingColor(conditionalFormat.LeftBorderColor);
			format.SetLeftBorderLineStyle(conditionalFormat.LeftBorderStyle);
		}
		if (conditionalFormat.IsRightBorderModified)
		{
			format.GetRightBorderColor().ApplyDrawingColor(conditionalFormat.RightBorderColor);
			format.SetRightBorderLineStyle(conditionalFormat.RightBorderStyle);
		}
		if (conditionalFormat.IsTopBorderModified)
		{
			format.GetTopBorderColor().ApplyDrawingColor(conditionalFormat.TopBorderColor);
			format.SetTopBorderLineStyle(conditionalFormat.TopBorderStyle);
		}
		if (conditionalFormat.IsBottomBorderModified)
		{
			format.GetBottomBorderColor().ApplyDrawingColor(conditionalFormat.BottomBorderColor);
			format.SetBottomBorderLineStyle(conditionalFormat.BottomBorderStyle);
		}
	}
}
