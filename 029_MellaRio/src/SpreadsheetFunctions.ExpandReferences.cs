/*
 * Rewrites a sheet-range reference in a formula, a first and last sheet name joined by a colon
 * before a bang, into a list of single-sheet references. A range is expanded only when both names
 * are keys in the context's name table. Every key from SortedKeys whose parsed value lies between
 * the two ends is emitted.
 */
using System;

internal partial class SpreadsheetFunctions : IDisposable
{
	private void ExpandReferences(ref string formula, CalculationContext context)
	{
		int bang = formula.IndexOf('!');
		int start = 0;
		while (bang > 0)
		{
			// Only text before this bang is searched for a colon; with none, the bang is a
			// single-sheet reference and is passed over.
			int colon = formula.Substring(start, bang).LastIndexOf(':');
			if (colon < 0)
			{
				start = bang + start;
			}
			else
			{
				string lastSheet = formula.Substring(start + colon + 1, bang - colon - 1).ToUpper().Replace("", "");
				if (!context.nameTable.ContainsKey(lastSheet.Trim()))
				{
					start = bang + start;
				}
				else
				{
					int first = start + colon - 1;
					// Scans left to the nearest character found in defaultSheetName, which bounds
					// the first sheet name.
					while (first > 0 && defaultSheetName.IndexOf(formula[first]) == -1)
					{
						first--;
					}
					string firstSheet = formula.Substring(first + 1, colon - first + start - 1).ToUpper().Replace("", "");
					if (!context.nameTable.ContainsKey(firstSheet.Trim()))
					{
						start = bang + start;
					}
					else
					{
						int end = bang + start + 1;
						while (end < formula.Length && defaultSheetName.IndexOf(formula[end]) == -1)
						{
							end++;
						}
						string reference = formula.Substring(start + bang + 1, end - start - bang - 1);
						string low = context.nameTable[firstSheet.Trim()].ToString();
						string high = context.nameTable[lastSheet.Trim()].ToString();
						// Puts the ends in order, so the range works whichever name is written
						// first.
						if (high.CompareTo(low) < 0)
						{
							string swap = low;
							low = high;
							high = swap;
						}
						string expanded = "";
						foreach (string key in SortedKeys())
						{
							string value = context.nameTable[key].ToString();
							int index = int.Parse(value.Replace("", string.Empty));
							int lowIndex = int.Parse(low.Replace("", string.Empty));
							int highIndex = int.Parse(high.Replace("", string.Empty));
							if (index.CompareTo(lowIndex) < 0 || index.CompareTo(highIndex) > 0)
							{
								continue;
							}
							if (expanded.Length > 0)
							{
								expanded += ArgumentSeparator();
							}
							// Writing a placeholder instead of a bang keeps the next search from
							// matching inserted text.
							expanded = expanded + key + '\u0083' + reference;
						}
						formula = formula.Substring(0, first + 1) + expanded + formula.Substring(end);
						start = formula.Length - end;
					}
				}
			}
			bang = formula.Substring(start + 1).IndexOf('!') + 1;
		}
		formula = formula.Replace('\u0083', '!');
	}
}
