/*
 * Gathers numeric values from formula arguments, expands cell ranges into single cell addresses,
 * converts between dates and serial numbers, and looks up per-engine calculation state.
 * ParseNumericValues and ParseValuesWithBooleans unquote their input, split it with
 * SplitArguments, expand each argument containing a colon through ExpandRange, run every address
 * through EvaluateFormula and parse the resulting text as doubles. GetContext supplies the
 * CalculationContext that GetCachedFormula and ParseCellIndex read, either one shared instance or
 * one per registered engine. The date helpers all depend on BaseDate and Use1904Dates, and
 * DateFromSerial undoes the shift that SerialFromDate applies.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using MellaRio.Calculation;

namespace MellaRio.Core.Spreadsheet.Formula
{
	/// <summary>
	/// This class used for calulate the formula.
	/// </summary>
	internal partial class FormulaEvaluator2 : IDisposable
	{
		#region Methods

		/// <summary>
		/// Splits the line by the list separator, ignoring separators between delimiters.
		/// </summary>
		public string[] SplitBySeparator(string line)
		{
			List<string> list = new List<string>();
			int previous = 0;
			// Toggles on each Delimiter[0] character, so list separators between a pair of
			// delimiters are not split on; the delimiter characters stay inside the returned
			// piece, e.g. a,"b,c",d with ',' and '"' gives a, "b,c" and d.
			bool bArrayLimiter = false;

			for (int i = 0; i < line.Length; i++)
			{
				char c = line[i];
				if (c == Delimiter[0])
				{
					bArrayLimiter = !bArrayLimiter;
					continue;
				}

				if (!bArrayLimiter && c == GetListSeparator())
				{
					list.Add(line.Substring(previous, i - previous));
					previous = i + 1;
				}
			}

			// last, add tail and return
			list.Add(line.Substring(previous));
			// An empty line still yields one empty element, and a trailing separator yields a
			// trailing empty element.
			string[] ret = new string[list.Count];
			list.CopyTo(ret);

			return ret;
		}

		#endregion

		#region GetCachedFormula
		/// <summary>
		/// Returns the cached formula text of a cell
		/// keeping thread-specific info
		/// </summary>
		/// <param name="engine"></param>
		/// <param name="rowNum"></param>
		/// <param name="colNum"></param>
		/// <returns></returns>
		public string GetCachedFormula(IFormulaEngine engine, int rowNum, int colNum)
		{
			//use a workspace object
			CalculationContext ws = GetContext(engine);
			string key = Bounds.ToColumnName(colNum) + rowNum.ToString();
			// When sheets exist, the engine's entry in formulaTexts prefixes the key, so the same
			// address under different engines maps to different cache entries.
			if (ws.sheets != null)
			{
				string wsIndex = ws.formulaTexts[engine] as string;
				key = wsIndex + key;
			}

			// On a hit the cached Title passes through RaiseReferenceChanged so a handler can
			// rewrite it; on a miss the empty string is returned.
			if (GetCache().ContainsKey(key))
			{
				Metadata fragment = GetCache()[key] as Metadata;
				string result = fragment.Title;
				this.RaiseReferenceChanged(ref result);
				return result;
			}
			return "";
		}
		#endregion

		#region Private methods

		internal void RaiseReferenceChanged(ref string toParse)
		{
			// With no handler attached, the text is left unchanged.
			if (changeHandler != null)
			{
				NameEventArgs obj = new NameEventArgs(toParse);
				changeHandler(this, obj);
				toParse = obj.Name;
			}
		}

		private DateTime DateFromSerial(int serialDate)
		{
			// Serial 1 maps to BaseDate itself; with Use1904Dates, serials above 60 lose one more
			// day, matching SerialFromDate, e.g. 61 becomes 60, then 59, giving BaseDate plus 59
			// days.
			serialDate--;

			if (Use1904Dates && serialDate > 59)
			{
				serialDate--;
			}

			return BaseDate.AddDays(serialDate);
		}

		/// <summary>
		/// Parse input string and return array of values
		/// </summary>
		/// <param name="input"></param>
		/// <returns></returns>
		private double[] ParseNumericValues(string input)
		{
			double temp = 0.0;
			string strCell = "";
			ArrayList addresseArray = new ArrayList();

			this.UnquoteName(ref input);
			string[] strCellSplit = SplitArguments(input);

			foreach (string strCellValue in strCellSplit)
			{
				// Inside a range, cells that evaluate to empty or non-numeric text are dropped.
				if (strCellValue.IndexOf(':') > -1)
				{
					string[] s = ExpandRange(strCellValue);
					foreach (string t in s)
					{
						try
						{
							strCell = EvaluateFormula(t);
						}
						catch
						{
						}

						// Number plus AllowExponent accepts sign, thousands separators, a decimal
						// point and an exponent, and the null provider means the current culture.
						if (strCell.Length > 0 && double.TryParse(strCell, NumberStyles.Number | NumberStyles.AllowExponent, null, out temp))
							addresseArray.Add(temp);
					}
					continue;
				}

				try
				{
					strCell = EvaluateFormula(strCellValue);
				}
				catch
				{
				}

				// A single argument that evaluates to empty counts as 0, unlike an empty cell
				// inside a range, while non-numeric text is dropped.
				if (strCell.Length <= 0)
					addresseArray.Add(0.0);
				else if (double.TryParse(strCell, NumberStyles.Number | NumberStyles.AllowExponent, null, out temp))
					addresseArray.Add(temp);
			}

			return addresseArray.ToArray(typeof(double)) as double[];
		}

		/// <summary>
		/// Parse input string and return array of values, reading the true text as 1
		/// </summary>
		/// <param name="input"></param>
		/// <returns></returns>
		private double[] ParseValuesWithBooleans(string input)
		{
			double number;
			string str = "";
			var addresseArray = new ArrayList();

			this.UnquoteName(ref input);
			String[] strCellSplit = SplitArguments(input);

			foreach (String strCellValue in strCellSplit)
			{
				if (strCellValue.IndexOf(':') > -1)
				{
					string[] strCellAddresses = ExpandRange(strCellValue);
					foreach (string s in strCellAddresses)
					{
						try
						{
							str = EvaluateFormula(s);
						}
						catch
						{
						}

						// Empty values are dropped here both inside ranges and for single
						// arguments.
						if (str.Length <= 0)
							continue;

						// Upper-cased text equal to TrueText counts as 1; any other text goes to
						// TryParse, whose failure leaves number at 0, so non-numeric text is still
						// added as 0.0.
						if (str.ToUpper() == TrueText)
							number = 1.0;
						else
							double.TryParse(str, NumberStyles.Number | NumberStyles.AllowExponent, null, out number);
						addresseArray.Add(number);
					}
					continue;
				}

				try
				{
					str = EvaluateFormula(strCellValue);
				}
				catch
				{
				}

				if (str.Length <= 0)
					continue;

				if (str.ToUpper() == TrueText)
					number = 1.0;
				else
					double.TryParse(str, NumberStyles.Number | NumberStyles.AllowExponent, null, out number);

				addresseArray.Add(number);
			}

			return addresseArray.ToArray(typeof(double)) as double[];
		}

		private int SerialFromDate(int year, int month, int day)
		{
			int number = 0;
			// Years below 1900 are taken as offsets from 1900, e.g. 95 becomes 1995.
			if (year < 1900)
				year += 1900;
			// The serial is whole days since BaseDate plus 1, so BaseDate itself is serial 1.
			number = 1 + (new DateTime(year, month, day, 0, 0, 0) - BaseDate).Days;
			if (Use1904Dates && number > 59)
			{
				number++;
			}

			return number;
		}

		private double SerialFromDateTime(DateTime value)
		{
			// Uses the OLE Automation date shifted by epochOffset, so the fractional part keeps
			// the time of day.
			double oaDate = 1.0 + value.ToOADate() - epochOffset;
			if (Use1904Dates && oaDate > 59.0)
			{
				oaDate++;
			}

			return oaDate;
		}

		internal static CalculationContext GetContext(IFormulaEngine engine)
		{
			// With no registrations, a single lazily created context is shared by every engine.
			if (RegistrationCount == 0)
			{
				if (threadContext == null)
					threadContext = new CalculationContext();
				return threadContext;
			}

			if (NameTable == null)
				NameTable = new Hashtable();
			// Otherwise the engine's integer index from afog keys NameTable, and a context for
			// that index is created on first request.
			int index = (int)afog[engine];
			if (NameTable[index] == null)
				NameTable.Add(index, new CalculationContext());

			return NameTable[index] as CalculationContext;
		}

		public int ParseCellIndex(IFormulaEngine calcEngine)
		{
			CalculationContext ws = GetContext(calcEngine);
			if (ws.sheets != null)	//search some memoized values...
			{
				string original = ws.formulaTexts[calcEngine] as string;

				original = original.Replace("", "");

				double result;
				// Numeric text is truncated toward zero, e.g. 3.7 gives 3; no sheets or
				// non-numeric text gives -1.
				if (double.TryParse(original, NumberStyles.Any, null, out result))
				{
					return (int)result;
				}
			}

			return -1;
		}

		private string NormalizeSheetName(string parameter)
		{
			string returnStr = "";
			// Only a parameter longer than two characters that begins with '!' gives a result,
			// e.g. !Sheet1!A1 gives !Sheet1!; without a closing '!', the whole parameter plus a
			// trailing '!' is returned.
			if (parameter.Length > 2 && parameter[0] == '!')
			{
				int i = 1;
				char r = '!';
				returnStr = r.ToString();
				while (i < parameter.Length && parameter[i] != '!')
				{
					returnStr += parameter[i];
					i++;
				}
				returnStr += '!';
			}
			return returnStr;
		}

		/// <summary>
		/// Parse input string and return array of ranges
		/// </summary>
		/// <param name="range"></param>
		/// <returns></returns>
		public string[] ExpandRange(string range)
		{
			int rowIndex1, columnIndex1, rowIndex2, columnIndex2, rowCount, columnCount, index;
			string sheetPrefix;

			this.ReplaceRangeSeparators(ref range);
			int num = range.IndexOf(':');
			// Without a colon, the alternate separator is turned into a colon, a list separator
			// makes this a plain argument split, and otherwise the single address comes back as a
			// one-element array.
			if (num == -1)
			{
				range = range.Replace(AlternateRangeSeparator, ':');
				num = range.IndexOf(GetListSeparator());
				if (num != -1)
					return SplitArguments(range);

				rowIndex1 = ParseIndex(range);
				columnIndex1 = ParseColumnIndex(range);
				return new string[] { range };
			}

			// The sheet prefix is removed so the indices parse, then prepended to every generated
			// address.
			sheetPrefix = "";
			int sheetStart = range.IndexOf('!');
			if (sheetStart > -1)
			{
				int sheetEnd = range.IndexOf('!', sheetStart + 1);
				if (sheetEnd > -1)
				{
					sheetPrefix = range.Substring(sheetStart, sheetEnd + 1);
					range = range.Replace(sheetPrefix, "");
					num = range.IndexOf(':');
				}
			}

			// A letter just before the colon marks a column-only reference; the row count comes
			// from level when positive, else 50, unless the engine is a RowCountSource.
			if (num > 0 && char.IsLetter(range[num - 1]))
			{
				rowCount = level > 0 ? level : 50;
				if (formulaEngine is RowCountSource)
					rowCount = ((RowCountSource)formulaEngine).GetRowCount();
				range = range.Substring(0, num) + "" + range.Substring(num + 1) + rowCount.ToString();
				num = range.IndexOf(':');
			}
			else if (num > 0 && char.IsDigit(range[num - 1]))
			{
				int position = num - 2;
				while (position >= 0 && char.IsDigit(range[position]))
					position--;

				// Digits before the colon with no letter in front mark a row-only reference; the
				// column count comes from baseSheetIndex when positive, else 50, unless the engine
				// implements ISupportsColumnCount.
				if (position == -1 || !char.IsLetter(range[position]))
				{
					columnCount = baseSheetIndex > 0 ? baseSheetIndex : 50;
					if (formulaEngine is ISupportsColumnCount)
						columnCount = ((ISupportsColumnCount)formulaEngine).GetColumnCount();
					range = "" + range.Substring(0, num) + "" + Bounds.ToColumnName(columnCount) + range.Substring(num + 1);
					num = range.IndexOf(':');
				}
			}

			rowIndex1 = ParseIndex(range.Substring(0, num));
			columnIndex1 = ParseColumnIndex(range.Substring(0, num));
			rowIndex2 = ParseIndex(range.Substring(num + 1, range.Length - num - 1));
			columnIndex2 = ParseColumnIndex(range.Substring(num + 1, range.Length - num - 1));

			// Swapping makes a reversed range such as B5:A1 expand to the same cells as A1:B5.
			if (rowIndex1 > rowIndex2)
			{
				int rowIndexTemp = rowIndex2;
				rowIndex2 = rowIndex1;
				rowIndex1 = rowIndexTemp;
			}
			if (columnIndex1 > columnIndex2)
			{
				int columnIndexTemp = columnIndex2;
				columnIndex2 = columnIndex1;
				columnIndex1 = columnIndexTemp;
			}

			// The size is rows times columns, e.g. three rows by two columns gives 6 entries,
			// filled row by row with the column varying fastest.
			string[] result =
				new string[(rowIndex2 - rowIndex1 + 1) * (columnIndex2 - columnIndex1 + 1)];

			index = 0;
			for (int rowIndex = rowIndex1; rowIndex <= rowIndex2; rowIndex++)
			{
				for (int columnIndex = columnIndex1; columnIndex <= columnIndex2; columnIndex++)
				{
					try
					{
						result[index++] = sheetPrefix + Bounds.ToColumnName(columnIndex) + rowIndex.ToString();
					}
					catch
					{
					}
				}
			}

			return result;
		}

		#endregion
	}
}
