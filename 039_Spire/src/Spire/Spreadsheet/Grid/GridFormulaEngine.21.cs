/*
 * Implements three lookup-style formula functions over the grid's formula text: a row-wise lookup
 * that returns a cell further down a matched column, a builder that shifts and resizes a reference
 * into a new reference string, and a 1-based positional match over an expanded range. Each public
 * method splits its argument on ArgumentSeparator2, evaluates the parts through
 * EvaluateFormulaText and reports failures as strings. The first two switch gridModel to a sheet
 * named by a '!' prefix. CompareValues supplies the numeric-or-text ordering the match relies on.
 */
using Spire.Spreadsheet;
using System;
using System.Globalization;
using XamlGeneratedNamespace;

namespace Spire.Spreadsheet.Grid
{
	internal partial class GridFormulaEngine : FormulaEngineBase
	{
		/// <summary>
		/// Arguments are lookup value, range, row index and an optional range-lookup flag. The scan
		/// runs across one row of the range, from firstColumn to lastColumn, and the answer is read
		/// from the same column further down.
		/// </summary>
		public string EvaluateCriteria(string arg)
		{
			int stringKey = 14;
			string[] array = arg.Split(new char[]
			{
				GridFormulaEngine.ArgumentSeparator2
			});
			string lookupValue = this.EvaluateFormulaText(array[0]);
			lookupValue = lookupValue.Replace(this.Delimiter, "").ToUpper();
			string range = array[1];
			string indexText = this.EvaluateFormulaText(array[2]).ToString().ToUpper();
			double number = 0.0;
			if (!double.TryParse(indexText, NumberStyles.Any, null, out number))
			{
				return GeneratedInternalTypeHelper.DecryptString("", stringKey);
			}
			// The index is captured here because the numeric parse of the lookup value below
			// writes into the same variable.
			int index = (int)number;
			bool rangeLookup = true;
			if (array.GetLength(0) == 4)
			{
				string rangeLookupText = this.EvaluateFormulaText(array[3]);
				// The flag defaults to true when there are only three arguments.
				rangeLookup = rangeLookupText == this.DateBasisToken || rangeLookupText == GeneratedInternalTypeHelper.DecryptString("", stringKey);
			}
			bool numericLookup = rangeLookup && double.TryParse(lookupValue, NumberStyles.Any, null, out number);
			int separator = range.IndexOf(GeneratedInternalTypeHelper.DecryptString("", stringKey));
			// A range without the decrypted marker is a single cell, so it is doubled to make the
			// start and end parts identical.
			if (separator == -1)
			{
				range = range + GeneratedInternalTypeHelper.DecryptString("", stringKey) + range;
				separator = range.IndexOf(GeneratedInternalTypeHelper.DecryptString("", stringKey));
			}
			int sheetEnd = range.Substring(0, separator).LastIndexOf('!');
			GridModel savedModel = this.gridModel;
			GridSheetFamilyItem sheetFamily = this.GetSheetFamilyItem(this.gridModel);
			if (sheetEnd > -1)
			{
				// The prefix up to and including '!' selects another sheet's model, and savedModel
				// puts the original back before returning.
				this.gridModel = (GridModel)sheetFamily.g[range.Substring(0, sheetEnd + 1)];
			}
			int row = this.ParseRowNumber(range.Substring(0, separator));
			int firstColumn = this.ParseColumnNumber(range.Substring(0, separator));
			int lastColumn = this.ParseColumnNumber(range.Substring(separator + 1));
			string result = "";
			int matchColumn = firstColumn;
			string cellText = "";
			double cellNumber = 0.0;
			int column = firstColumn;
			while (column <= lastColumn)
			{
				cellText = this.gridModel[row, column].FormattedText.ToUpper().Replace(GeneratedInternalTypeHelper.DecryptString("", stringKey), "");
				if (cellText == lookupValue)
				{
					matchColumn = column;
					break;
				}
				// In range-lookup mode the scan stops at the first cell that sorts above the
				// lookup value. matchColumn then keeps the last column that did not, so the row is
				// assumed to be in ascending order.
				if (rangeLookup)
				{
					bool greater;
					if (numericLookup)
					{
						greater = double.TryParse(cellText, NumberStyles.Any, null, out cellNumber) && cellNumber.CompareTo(number) > 0;
					}
					else
					{
						greater = cellText.CompareTo(lookupValue) > 0;
					}
					if (greater)
					{
						break;
					}
				}
				// In exact mode this also advances, but the result is only used if the final
				// cellText equals the lookup value.
				matchColumn = column;
				column++;
			}
			if (rangeLookup || cellText == lookupValue)
			{
				// The row index is 1-based from the range's row. For example, a range on row 3
				// with index 2 reads row 4.
				result = this.gridModel[index + row - 1, matchColumn].FormattedText;
				if (result.Length > 0 && result[0] == this.FormulaPrefix)
				{
					result = this.NormalizeFormula(result);
				}
				// Text that is neither numeric nor already starting with the delimiter is wrapped
				// in Delimiter so it stays a string literal.
				if (result.Length > 0 && result[0] != this.Delimiter[0] && !double.TryParse(result, NumberStyles.Any, null, out number))
				{
					result = this.Delimiter + result + this.Delimiter;
				}
			}
			else
			{
				result = GeneratedInternalTypeHelper.DecryptString("", stringKey);
			}
			this.gridModel = savedModel;
			return result;
		}

		/// <summary>
		/// Takes a reference, a row offset, a column offset and optionally a height and width, and
		/// returns a new reference string.
		/// </summary>
		public string BuildRangeReference(string arg)
		{
			int stringKey = 9;
			string[] array = arg.Split(new char[]
			{
				GridFormulaEngine.ArgumentSeparator2
			});
			int num = array.GetLength(0);
			if (num != 3 && num != 5)
			{
				return this.ErrorMessages[this.ArgumentCountIndex];
			}
			string reference = array[0];
			double number;
			// Offsets that fail to parse become -1.
			int rowOffset = double.TryParse(this.EvaluateFormulaText(array[1]), NumberStyles.Integer, null, out number) ? (int)number : -1;
			int columnOffset = double.TryParse(this.EvaluateFormulaText(array[2]), NumberStyles.Integer, null, out number) ? (int)number : -1;
			int columnExtent = -1;
			int rowExtent = -1;
			if (num == 5)
			{
				// Extents are stored as size minus one, and an unparsable size counts as 2. For
				// example, height 3 gives rowExtent 2.
				rowExtent = (double.TryParse(this.EvaluateFormulaText(array[3]), NumberStyles.Integer, null, out number) ? (int)number : 2) - 1;
				columnExtent = (double.TryParse(this.EvaluateFormulaText(array[4]), NumberStyles.Integer, null, out number) ? (int)number : 2) - 1;
			}
			int separator = reference.IndexOf(GeneratedInternalTypeHelper.DecryptString("", stringKey));
			bool singleCell = separator == -1;
			if (singleCell)
			{
				reference = reference + GeneratedInternalTypeHelper.DecryptString("", stringKey) + reference;
				separator = reference.IndexOf(GeneratedInternalTypeHelper.DecryptString("", stringKey));
			}
			// The result is a single cell only if the input had no marker and no extent above 1
			// was requested.
			singleCell = singleCell && columnExtent <= 0 && rowExtent <= 0;
			int sheetEnd = reference.Substring(0, separator).LastIndexOf('!');
			GridSheetFamilyItem sheetFamily = this.GetSheetFamilyItem(this.gridModel);
			string sheetName = string.Empty;
			if (sheetEnd > -1)
			{
				sheetName = reference.Substring(0, sheetEnd + 1);
				this.gridModel = (GridModel)sheetFamily.g[reference.Substring(0, sheetEnd + 1)];
			}
			int top = this.ParseRowNumber(reference.Substring(0, separator)) + rowOffset;
			int left = this.ParseColumnNumber(reference.Substring(0, separator)) + columnOffset;
			int bottom = this.ParseRowNumber(reference.Substring(separator + 1)) + rowOffset;
			int right = this.ParseColumnNumber(reference.Substring(separator + 1)) + columnOffset;
			// With no usable extent, the span of the original reference is kept.
			if (rowExtent < 1)
			{
				rowExtent = Math.Abs(top - bottom);
			}
			if (columnExtent < 1)
			{
				columnExtent = Math.Abs(left - right);
			}
			// For example, B2 with offsets 1,1 and size 3 by 2 gives top 3, left 3, rowExtent 2
			// and columnExtent 1, so the range spans rows 3 to 5 and two columns.
			if (singleCell)
			{
				return this.ResolveFormula(string.Format(GeneratedInternalTypeHelper.DecryptString("", stringKey), GridRangeInfo.b(left), top, sheetName));
			}
			return string.Format(GeneratedInternalTypeHelper.DecryptString("", stringKey), new object[]
			{
				GridRangeInfo.b(left),
				top,
				GridRangeInfo.b(left + columnExtent),
				top + rowExtent,
				sheetName
			});
		}

		/// <summary>
		/// Compares two values as numbers when both parse, so "10" sorts after "9". Otherwise it
		/// uses string comparison.
		/// </summary>
		private int CompareValues(object arg1, object arg2)
		{
			string text = arg1.ToString();
			string text2 = arg2.ToString();
			double num;
			if (double.TryParse(text, NumberStyles.Any, null, out num))
			{
				double num2;
				if (double.TryParse(text2, NumberStyles.Any, null, out num2))
				{
					return num.CompareTo(num2);
				}
			}
			return text.CompareTo(text2);
		}

		/// <summary>
		/// Returns the 1-based position of the lookup value in the range. Match type 0 needs
		/// equality, 1 finds the last value not above it in ascending data, and -1 finds the last
		/// value not below it in descending data.
		/// </summary>
		public string ExpandRange(string arg)
		{
			int stringKey = 10;
			string[] array = arg.Split(new char[]
			{
				GridFormulaEngine.ArgumentSeparator2
			});
			int num = array.GetLength(0);
			if (num != 3 && num != 2)
			{
				return this.ErrorMessages[this.ArgumentCountIndex];
			}
			string range = array[1];
			if (range.IndexOf(GeneratedInternalTypeHelper.DecryptString("", stringKey)) == -1)
			{
				return this.ErrorMessages[this.AltResultIndex];
			}
			int matchType = 1;
			if (num == 3)
			{
				double number;
				matchType = double.TryParse(this.EvaluateFormulaText(array[2]), NumberStyles.Integer, null, out number) ? (int)number : 1;
			}
			string lookupValue = this.EvaluateFormulaText(array[0]).Replace(this.Delimiter, "").ToUpper();
			string[] cells = this.ExpandRangeReferences2(range);
			int position = 1;
			string previous = "";
			foreach (string cell in cells)
			{
				string value = this.EvaluateFormulaText(cell).Replace(this.Delimiter, "").ToUpper();
				// The first cell, and any cell after an empty value, skips the order check. Data
				// out of order for type 1 or -1 sets position to -1, which fails.
				if (previous != "")
				{
					if ((matchType == 1 && this.CompareValues(value, previous) < 0) || (matchType == -1 && this.CompareValues(value, previous) > 0))
					{
						position = -1;
						break;
					}
				}
				if (matchType == 0)
				{
					if (value == lookupValue)
					{
						break;
					}
				}
				else if (matchType == 1 && this.CompareValues(lookupValue, value) < 0)
				{
					// Steps back to the previous cell. For example, with 10, 20, 30 and lookup 25,
					// the scan stops at 30 and returns 2.
					position--;
					break;
				}
				else if (matchType == -1 && this.CompareValues(lookupValue, value) > 0)
				{
					position--;
					break;
				}
				position++;
				previous = value;
			}
			// Running off the end without a break leaves position at Length + 1, which ordered
			// modes clamp to the last cell. For type 0, that value means no match.
			if (matchType != 0 && position == cells.Length + 1)
			{
				position = cells.Length;
			}
			if (position > 0 && position <= cells.Length)
			{
				return position.ToString();
			}
			return GeneratedInternalTypeHelper.DecryptString("", stringKey);
		}
	}
}
