/*
 * Supplies helpers for formula evaluation: character scanners that track nesting depth, cell-range
 * expansion and implicit-intersection lookup, serial-to-date conversion, numeric argument
 * collection, and statistical routines. The two inverse solvers share one search scheme and lean
 * on LogGamma, with SolveIntegralBound calling AdaptiveSimpsonIntegral, which in turn samples
 * GammaDensity. ParseNumericValues feeds range arguments through ExpandRangeReferences and
 * evaluates each resulting cell with EvaluateToken.
 */
using System;
using System.Collections;
using System.Globalization;
using MellaRio.Calculation;
using MellaRio.Core.Converter.Spreadsheet.ExcelStyle;

internal partial class FormulaEvaluator : IDisposable
{
	private int FindTopLevelIndex(string text)
	{
		int result = -1;
		if (text.IndexOf('\u0092') > -1)
		{
			int depth = 0;
			for (int i = 0; i < text.Length; i++)
			{
				if (text[i] == SeparatorChar)
				{
					depth--;
					continue;
				}
				if (text[i] == OpenParenReplacement)
				{
					depth++;
					continue;
				}
				if (text[i] == '\u0092' && depth == 0)
				{
					result = i;
					break;
				}
			}
		}
		return result;
	}

	/// <summary>
	/// Advances index until a SeparatorChar is found at depth zero, with each 'q' opening one more
	/// level that a later separator must close first. On true, index points at that separator; on
	/// false, it equals text.Length.
	/// </summary>
	private bool ScanQuotedSection(string text, ref int index)
	{
		int depth = 0;
		bool result = false;
		while (index < text.Length)
		{
			if (text[index] == 'q')
			{
				depth++;
			}
			else if (text[index] == SeparatorChar)
			{
				if (depth == 0)
				{
					result = true;
					break;
				}
				depth--;
			}
			index++;
		}
		return result;
	}

	private double SolveForRate(double probability, int degrees1, int degrees2)
	{
		// Log-space constant built from LogGamma of the half degrees and the
		// (degrees1/degrees2)^(degrees1/2) factor, exponentiated once so that large degrees avoid
		// overflowing intermediate gammas.
		double scale = Math.Exp(LogGamma((double)(degrees1 + degrees2) / 2.0) - LogGamma((double)degrees1 / 2.0) - LogGamma((double)degrees2 / 2.0) + (double)degrees1 / 2.0 * Math.Log((double)degrees1 / (double)degrees2));
		double estimate = scale;
		double step = estimate / 2.0;
		double value = 0.0;
		double tolerance = 1E-07;
		// Starting at 100 sends the first pass into the restart branch, so the search begins at
		// scale/2 with step scale/4. Three restarts give three rounds of 100 steps before -1 is
		// returned.
		int iterations = 100;
		int restarts = 3;
		while (true)
		{
			if (iterations < 100)
			{
				value = 1.0 - scale * IntegrateDensity(estimate, degrees1, degrees2);
				if (Math.Abs((value - probability) / probability) < tolerance)
				{
					break;
				}
				// The tail value still exceeds the target, so the estimate moves up by the current
				// step; only a move down halves the step, and the step is clamped so the estimate
				// stays non-negative.
				if (value > probability)
				{
					estimate += step;
				}
				else
				{
					step /= 2.0;
					if (estimate - step < 0.0)
					{
						step = estimate / 2.0;
					}
					estimate -= step;
				}
				iterations++;
			}
			else
			{
				if (restarts <= 0)
				{
					estimate = -1.0;
					break;
				}
				restarts--;
				estimate /= 2.0;
				step = estimate / 2.0;
				iterations = 0;
			}
		}
		return estimate;
	}

	private double GammaDensity(double shape, double scale, double x)
	{
		// Gamma probability density with the given shape and scale, dividing by scale times
		// Gamma(shape) recovered from LogGamma.
		return Math.Pow(x / scale, shape - 1.0) * Math.Exp((0.0 - x) / scale) / (scale * Math.Exp(LogGamma(shape)));
	}

	/// <summary>
	/// Simpson's rule on [0, upper], starting from 4 intervals and doubling until the relative
	/// change falls below 1e-7 or 30 doublings pass. The sums omit the density at zero and include
	/// only the upper end.
	/// </summary>
	private double AdaptiveSimpsonIntegral(double shape, double scale, double upper)
	{
		int intervals = 4;
		double width = upper / (double)intervals;
		// upper/12 equals h/3 for the starting width h = upper/4, which is the Simpson weight.
		double factor = upper / 12.0;
		double endValue = GammaDensity(shape, scale, upper);
		double oddSum = 4.0 * (GammaDensity(shape, scale, width) + GammaDensity(shape, scale, 3.0 * width));
		double evenSum = 2.0 * GammaDensity(shape, scale, 2.0 * width);
		double result = factor * (endValue + evenSum + oddSum);
		double previous = result;
		double tolerance = 1E-07;
		int iterations = 0;
		while (iterations < 30)
		{
			intervals *= 2;
			// After doubling, the old odd points become even points, so their weight changes from
			// 4 to 2; halving oddSum makes that switch without recomputing the density.
			evenSum += oddSum / 2.0;
			oddSum = 0.0;
			width = upper / (double)intervals;
			for (int i = 0; i < intervals; i++)
			{
				if (i % 2 == 1)
				{
					oddSum += GammaDensity(shape, scale, width * (double)i);
				}
			}
			oddSum *= 4.0;
			factor /= 2.0;
			result = factor * (endValue + evenSum + oddSum);
			if (Math.Abs((result - previous) / previous) < tolerance)
			{
				break;
			}
			previous = result;
			iterations++;
		}
		return result;
	}

	/// <summary>
	/// Finds the upper bound at which the gamma integral reaches probability, using the same
	/// step-and-restart search as SolveForRate but moving up while the integral is still too small.
	/// </summary>
	private double SolveIntegralBound(double probability, double shape, double scale)
	{
		double estimate;
		// The starting guess uses the smaller of shape and scale; equal parameters fall back to
		// the probability itself.
		if (shape > scale)
		{
			estimate = scale * Math.Abs(Math.Log(scale * probability));
		}
		else
		{
			estimate = shape * Math.Abs(Math.Log(shape * probability));
		}
		if (shape == scale)
		{
			estimate = probability;
		}
		double step = estimate / 2.0;
		double value = 0.0;
		double tolerance = 1E-07;
		int iterations = 100;
		int restarts = 3;
		while (true)
		{
			if (iterations < 100)
			{
				value = AdaptiveSimpsonIntegral(shape, scale, estimate);
				if (Math.Abs((value - probability) / probability) < tolerance)
				{
					break;
				}
				if (value < probability)
				{
					estimate += step;
				}
				else
				{
					step /= 2.0;
					if (estimate - step < 0.0)
					{
						step = estimate / 2.0;
					}
					estimate -= step;
				}
				iterations++;
			}
			else
			{
				if (restarts <= 0)
				{
					estimate = -1.0;
					break;
				}
				restarts--;
				estimate /= 2.0;
				step = estimate / 2.0;
				iterations = 0;
			}
		}
		return estimate;
	}

	/// <summary>
	/// Log of the gamma function. Arguments below 7 are shifted up via Gamma(x+1) = x*Gamma(x)
	/// before applying the Stirling series. For 3.5, shift = 3.5*4.5*5.5*6.5, x ends at 7.5, and
	/// the result is lnGamma(7.5) - ln(shift).
	/// </summary>
	private double LogGamma(double value)
	{
		double x = value;
		double shift = 0.0;
		if (x < 7.0)
		{
			shift = x;
			x++;
			while (x < 7.0)
			{
				shift *= x;
				x++;
			}
			shift = -Math.Log(shift);
		}
		double inverseSquare = 1.0 / (x * x);
		return shift + (x - 0.5) * Math.Log(x) - x + stirlingCoefficients[0] + (((-stirlingCoefficients[1] * inverseSquare + stirlingCoefficients[2]) * inverseSquare - stirlingCoefficients[3]) * inverseSquare + stirlingCoefficients[4]) / x;
	}

	public int GetRowCount()
	{
		return DefaultIndex;
	}

	/// <summary>
	/// Implicit intersection: for a one-row range, returns the cell in that row under CurrentKey's
	/// column; for a one-column range, returns the cell in that column on CurrentKey's row. For
	/// B2:D2 with CurrentKey C5 it yields "C2"; if the key falls outside, or the range spans both
	/// directions, it returns "".
	/// </summary>
	private string FormatCellRange(string range)
	{
		string text = "";
		string[] cells = ExpandRangeReferences(range);
		int last = cells.Length - 1;
		int firstRow = ParseIndex(cells[0]);
		if (firstRow == ParseIndex(cells[last]))
		{
			int firstColumn = ColumnLetterToNumber(cells[0]);
			int lastColumn = ColumnLetterToNumber(cells[last]);
			int column = ColumnLetterToNumber(CurrentKey);
			if (column >= firstColumn && column <= lastColumn)
			{
				text = string.Format("{0}{1}", GridBounds.ToColumnLabel(column), firstRow);
			}
		}
		else
		{
			int column = ColumnLetterToNumber(cells[0]);
			if (column == ColumnLetterToNumber(cells[last]))
			{
				int lastRow = ParseIndex(cells[last]);
				int row = ParseIndex(CurrentKey);
				if (row >= firstRow && row <= lastRow)
				{
					text = string.Format("{0}{1}", GridBounds.ToColumnLabel(column), row);
				}
			}
		}
		return text;
	}

	/// <summary>
	/// Expands a reference into cell names in row-major order. For C3:A1, the corners are swapped
	/// to rows 1-3 and columns A-C, giving nine names from A1, B1, C1 through C3. A reference with
	/// no colon is split on the list separator or returned alone.
	/// </summary>
	public string[] ExpandRangeReferences(string range)
	{
		NormalizeSeparators(ref range);
		int colon = range.IndexOf(':');
		if (colon == -1)
		{
			range = range.Replace(RangeReplacement, ':');
			if (range.IndexOf(GetListSeparator()) != -1)
			{
				return SplitArguments(range);
			}
			return new string[1]
			{
				range
			};
		}
		string sheetPrefix = "";
		// A sheet prefix between two '!' marks is removed before parsing and reattached to every
		// produced name.
		int start = range.IndexOf('!');
		if (start > -1)
		{
			int end = range.IndexOf('!', start + 1);
			if (end > -1)
			{
				sheetPrefix = range.Substring(start, end + 1);
				range = range.Replace(sheetPrefix, "");
				colon = range.IndexOf(':');
			}
		}
		// A letter before the colon marks a whole-column reference. The end row comes from
		// SheetIndex, 50, or the layout engine, and is appended after CellsColor.b's text.
		if (colon > 0 && char.IsLetter(range[colon - 1]))
		{
			int rowCount = (SheetIndex > 0) ? SheetIndex : 50;
			if (formulaEngine is SheetLayoutEngine)
			{
				rowCount = ((SheetLayoutEngine)formulaEngine).__n5feceb66ffc86f38d952786c();
			}
			range = range.Substring(0, colon) + CellsColor.b("", 1) + range.Substring(colon + 1) + rowCount.ToString();
			colon = range.IndexOf(':');
		}
		else if (colon > 0 && char.IsDigit(range[colon - 1]))
		{
			int position = colon - 2;
			while (position >= 0 && char.IsDigit(range[position]))
			{
				position--;
			}
			if (position == -1 || !char.IsLetter(range[position]))
			{
				int columnCount = (errorCode > 0) ? errorCode : 50;
				if (formulaEngine is ISupportsColumnCount)
				{
					columnCount = ((ISupportsColumnCount)formulaEngine).GetColumnCount();
				}
				string[] parts = new string[5]
				{
					CellsColor.b("", 1),
					range.Substring(0, colon),
					CellsColor.b("", 1),
					GridBounds.ToColumnLabel(columnCount),
					range.Substring(colon + 1)
				};
				range = string.Concat(parts);
				colon = range.IndexOf(':');
			}
		}
		int firstRow = ParseIndex(range.Substring(0, colon));
		int firstColumn = ColumnLetterToNumber(range.Substring(0, colon));
		int lastRow = ParseIndex(range.Substring(colon + 1, range.Length - colon - 1));
		int lastColumn = ColumnLetterToNumber(range.Substring(colon + 1, range.Length - colon - 1));
		int swap;
		if (firstRow > lastRow)
		{
			swap = lastRow;
			lastRow = firstRow;
			firstRow = swap;
		}
		if (firstColumn > lastColumn)
		{
			swap = lastColumn;
			lastColumn = firstColumn;
			firstColumn = swap;
		}
		int count = (lastRow - firstRow + 1) * (lastColumn - firstColumn + 1);
		string[] array = new string[count];
		int index = 0;
		for (int row = firstRow; row <= lastRow; row++)
		{
			for (int column = firstColumn; column <= lastColumn; column++)
			{
				try
				{
					array[index++] = sheetPrefix + GridBounds.ToColumnLabel(column) + row.ToString();
				}
				catch
				{
				}
			}
		}
		return array;
	}

	/// <summary>
	/// Serial 1 maps to BaseDate. With Excel1900LeapBug set, serials above 60 lose one more day; 61
	/// becomes BaseDate plus 59 days.
	/// </summary>
	private DateTime ToDateFromSerial(int serial)
	{
		serial--;
		if (Excel1900LeapBug && serial > 59)
		{
			serial--;
		}
		return BaseDate.AddDays(serial);
	}

	/// <summary>
	/// Collects numbers from a comma-style argument list. Range arguments add only cells whose
	/// value parses, while a plain argument that evaluates to empty adds 0 and a non-numeric one
	/// adds nothing. Parsing uses the current culture.
	/// </summary>
	private double[] ParseNumericValues(string text)
	{
		double number;
		string value = "";
		ArrayList arrayList = new ArrayList();
		UnquoteText(ref text);
		string[] arguments = SplitArguments(text);
		NumberStyles styles = NumberStyles.AllowLeadingWhite | NumberStyles.AllowTrailingWhite | NumberStyles.AllowLeadingSign | NumberStyles.AllowTrailingSign | NumberStyles.AllowDecimalPoint | NumberStyles.AllowThousands | NumberStyles.AllowExponent;
		foreach (string argument in arguments)
		{
			if (argument.IndexOf(':') > -1)
			{
				string[] cells = ExpandRangeReferences(argument);
				foreach (string cell in cells)
				{
					try
					{
						value = EvaluateToken(cell);
					}
					catch
					{
					}
					if (value.Length > 0 && double.TryParse(value, styles, null, out number))
					{
						arrayList.Add(number);
					}
				}
				continue;
			}
			try
			{
				value = EvaluateToken(argument);
			}
			catch
			{
			}
			if (value.Length > 0)
			{
				if (double.TryParse(value, styles, null, out number))
				{
					arrayList.Add(number);
				}
			}
			else
			{
				arrayList.Add(0.0);
			}
		}
		return (double[])arrayList.ToArray(typeof(double));
	}
}
