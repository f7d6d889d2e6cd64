/*
 * Evaluates formula pieces: a correlation helper, alias expansion, conversion of popped stack
 * operands to numbers or text, scanning of cell references, and recalculation of single cells and
 * of the cells that depend on them. CalculateCell and RecalculateSheetCell build a sheet-qualified
 * key, switch the shared formulaEngine to that sheet's engine, and then either run Recalculate or
 * resolve the value and write it back. Both restore the engine afterwards. UpdateDependents walks
 * dependent lists recursively, using afoo as a visited set and DirtyCount as the nesting depth.
 * IsCalculating is saved and restored around each write.
 */
using System;
using System.Collections;
using System.Globalization;

internal partial class FormulaEvaluator2 : IDisposable
{
	/// <summary>
	/// Pearson correlation of the first A_2 items: first the two means, then the co-deviation sum
	/// divided by the root of both squared-deviation sums. For {1,2,3} and {2,4,6} the means are 2
	/// and 4, the sums are 4, 2 and 8, so the result is 4/√16 = 1.
	/// </summary>
	private double ComputeCorrelation(double[] A_0, double[] A_1, int A_2)
	{
		double num = 0.0;
		double num2 = 0.0;
		double num3 = 0.0;
		double num4 = 0.0;
		double num5 = 0.0;
		for (int i = 0; i < A_2; i++)
		{
			num4 += A_0[i];
			num5 += A_1[i];
		}
		num4 /= (double)A_2;
		num5 /= (double)A_2;
		num = 0.0;
		num2 = 0.0;
		num3 = 0.0;
		for (int j = 0; j < A_2; j++)
		{
			double num6 = A_0[j] - num4;
			double num7 = A_1[j] - num5;
			num += num6 * num7;
			num2 += num6 * num6;
			num3 += num7 * num7;
		}
		return num / Math.Sqrt(num2 * num3);
	}

	/// <summary>
	/// Replaces each bracketed name with its NameAliases value. The name is matched trimmed and
	/// lower-cased. The scan restarts from the string start after every splice, so brackets brought
	/// in by an alias value are expanded too.
	/// </summary>
	public string ExpandAliases(string A_0)
	{
		int num = A_0.IndexOf(OpenBracket);
		while (num > -1)
		{
			int num2 = A_0.IndexOf(CloseBracket, num);
			if (num2 <= -1)
			{
				// A bracket with no closing partner makes the whole result empty, and so does an
				// unknown name.
				return "";
			}
			string arg = A_0.Substring(num + 1, num2 - num - 1).ToLower().Trim();
			object alias = NameAliases[arg];
			if (alias == null)
			{
				return "";
			}
			arg = alias.ToString();
			string text = "";
			if (num2 < A_0.Length - 1)
			{
				text = A_0.Substring(num2 + 1);
			}
			if (num > 0)
			{
				A_0 = A_0.Substring(0, num) + arg + text;
			}
			else
			{
				A_0 = arg + text;
			}
			num = A_0.IndexOf(OpenBracket);
		}
		return A_0;
	}

	/// <summary>
	/// Turns an operand into a double. After Delimiter is stripped, empty text, text starting with
	/// "R" and ErrorPrefix all give 0, and TrueText gives 1.
	/// </summary>
	private double PopNumber(Stack A_0)
	{
		object obj = A_0.Pop();
		if (obj != null)
		{
			string text = obj.ToString().Replace(Delimiter, "");
			if (text.StartsWith("R"))
			{
				return 0.0;
			}
			if (text.Length == 0)
			{
				return 0.0;
			}
			if (text == TrueText)
			{
				return 1.0;
			}
			if (text == ErrorPrefix)
			{
				return 0.0;
			}
			// The null provider means the current culture, and NumberStyles.Any also accepts
			// currency and thousands separators.
			if (double.TryParse(text, NumberStyles.Any, null, out var result))
			{
				return result;
			}
			// With ErrorsAsValues a date-like operand becomes its date serial. Anything else then
			// gives 0.
			if (ErrorsAsValues)
			{
				DateTime A_;
				if (TryParseDate(obj, out A_))
				{
					return SerialFromDateTime(A_);
				}
				return 0.0;
			}
		}
		// Reached for null operands, and for unparsable text when ErrorsAsValues is off. Such text
		// yields NaN only when autoCalculate is false.
		if (autoCalculate)
		{
			return 0.0;
		}
		if (obj == null)
		{
			return 0.0;
		}
		if (obj.ToString().Length > 0)
		{
			return double.NaN;
		}
		return 0.0;
	}

	public bool AutoCalculate
	{
		get
		{
			return autoCalculate;
		}
		set
		{
			autoCalculate = value;
		}
	}

	/// <summary>
	/// A null operand counts as empty text. With ErrorsAsValues, a date-like value is returned as
	/// the text of its serial number.
	/// </summary>
	private string PopText(Stack A_0)
	{
		object object_ = A_0.Pop();
		if (object_ == null)
		{
			object_ = "";
		}
		if (ErrorsAsValues && TryParseDate(object_, out var workdate))
		{
			double num = SerialFromDateTime(workdate);
			return num.ToString();
		}
		return StripDelimiters(object_.ToString());
	}

	/// <summary>
	/// Reads uppercase letters, then digits, from A_1 and leaves A_1 just past them. A_2 is
	/// prepended once and then cleared.
	/// </summary>
	private string ReadCellReference(ref string A_0, ref int A_1, ref string A_2)
	{
		string text = "";
		while (A_1 < A_0.Length && char.IsUpper(A_0[A_1]))
		{
			text += A_0[A_1];
			A_1++;
		}
		while (A_1 < A_0.Length && char.IsDigit(A_0[A_1]))
		{
			text += A_0[A_1];
			A_1++;
		}
		// Without UseSheetPrefix, or with no ':' next, the result is a single cell and skips
		// FormatRange.
		if (!UseSheetPrefix || A_1 >= A_0.Length || A_0[A_1] != ':')
		{
			text = A_2 + text;
			A_2 = "";
			return text;
		}
		text += A_0[A_1];
		A_1++;
		// After ':', an optional '!' starts a segment copied up to, but not including, the next
		// '!'.
		if (A_1 < A_0.Length && A_0[A_1] == '!')
		{
			text += A_0[A_1];
			A_1++;
			while (A_1 < A_0.Length && A_0[A_1] != '!')
			{
				text += A_0[A_1];
				A_1++;
			}
		}
		while (A_1 < A_0.Length && char.IsUpper(A_0[A_1]))
		{
			text += A_0[A_1];
			A_1++;
		}
		while (A_1 < A_0.Length && char.IsDigit(A_0[A_1]))
		{
			text += A_0[A_1];
			A_1++;
		}
		text = A_2 + text;
		A_2 = "";
		text = FormatRange(text);
		return text;
	}

	/// <summary>
	/// Address keys have the form "!sheet!cell", so a search starting at index 1 finds the '!' that
	/// ends the sheet part.
	/// </summary>
	public string CalculateCell(string A_0)
	{
		string text = "";
		IsResolvingReference = true;
		MellaRio.Calculation.IFormulaEngine iFormulaEngine = formulaEngine;
		string text2 = CurrentCellKey;
		CalculationContext obj = GetContext(formulaEngine);
		string text3 = A_0.ToUpper();
		// With no '!' in the address, the sheet part of CurrentCellKey is used. A name before '!'
		// is mapped through obj.cache to its sheet token instead.
		int num = text3.IndexOf('!');
		if (num == -1 && CurrentCellKey != string.Empty)
		{
			num = CurrentCellKey.IndexOf('!', 1);
			if (num > -1 && obj.engines != null)
			{
				text3 = CurrentCellKey.Substring(0, num + 1) + text3;
				formulaEngine = (MellaRio.Calculation.IFormulaEngine)obj.engines[CurrentCellKey.Substring(0, num + 1)];
			}
		}
		else if (num > 0 && obj.cache != null && obj.engines != null)
		{
			string text4 = obj.cache[text3.Substring(0, num)] as string;
			text3 = text4 + text3.Substring(num + 1);
			formulaEngine = (MellaRio.Calculation.IFormulaEngine)obj.engines[text4];
			CurrentCellKey = text3;
		}
		IncrementRevision();
		// Known keys are recalculated, with afom emptied both before and after. Other keys are
		// resolved and written straight into the engine.
		if (afqz().ContainsKey(text3) || GetCache().ContainsKey(text3))
		{
			afom.Clear();
			Recalculate(text3);
			afom.Clear();
			text = ResolveReference4(text3);
		}
		else
		{
			text = ResolveReference4(text3);
			bool flag = IsCalculating;
			IsCalculating = true;
			int row = ParseIndex(text3);
			int column = afso(text3);
			if (GetIsClosed() && ExtractKey(A_0).Equals(string.Empty))
			{
				string text5 = string.Concat(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 0), ParseCellIndex(formulaEngine), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 0));
				Metadata metadata = GetCache()[text5 + text3] as Metadata;
				formulaEngine.SetCaculateValue(metadata.Title, row, column);
			}
			else
			{
				formulaEngine.SetCaculateValue(text, row, column);
			}
			IsCalculating = flag;
		}
		// Restores the caller's engine and key, because the lookups above may have switched them.
		formulaEngine = iFormulaEngine;
		CurrentCellKey = text2;
		IsResolvingReference = false;
		return text;
	}

	/// <summary>
	/// A_0 is the sheet number, A_1 the row and A_2 the column, which together build a "!n!" key.
	/// CurrentCellKey is left untouched here.
	/// </summary>
	public void RecalculateSheetCell(int A_0, int A_1, int A_2)
	{
		MellaRio.Calculation.IFormulaEngine iFormulaEngine = formulaEngine;
		CalculationContext obj = GetContext(formulaEngine);
		string text = '!' + A_0.ToString() + '!';
		formulaEngine = obj.engines[text] as MellaRio.Calculation.IFormulaEngine;
		IsResolvingReference = true;
		string text2 = text + Bounds.ToColumnName(A_2) + A_1.ToString();
		IncrementRevision();
		if (afqz().ContainsKey(text2) || GetCache().ContainsKey(text2))
		{
			afom.Clear();
			Recalculate(text2);
			afom.Clear();
		}
		else
		{
			string value = ResolveReference4(text2);
			bool bool_ = IsCalculating;
			IsCalculating = true;
			formulaEngine.SetCaculateValue(value, A_1, A_2);
			IsCalculating = bool_;
		}
		formulaEngine = iFormulaEngine;
		IsResolvingReference = false;
	}

	/// <summary>
	/// Each sorted name followed by '!' is replaced by its sheet token. The token's '!' is held as
	/// afpr until the end, so later names cannot match inside text that was already replaced.
	/// </summary>
	public void ResolveSheetReferences(ref string A_0)
	{
		CalculationContext context = GetContext(formulaEngine);
		if (GetIsNested())
		{
			ExpandRangeReferences(ref A_0, context);
		}
		if (GetSortedKeys() != null)
		{
			foreach (string item in GetSortedKeys())
			{
				string text = (string)context.cache[item];
				text = text.Replace('!', afpr);
				string oldValue = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 16) + item.ToUpper() + MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 16) + '!';
				if (A_0.IndexOf(oldValue) == -1)
				{
					oldValue = item.ToUpper() + '!';
				}
				A_0 = A_0.Replace(oldValue, text);
			}
		}
		A_0 = A_0.Replace(afpr, '!');
	}

	/// <summary>
	/// Writes each cell's value back onto itself while IsFillingRange is set.
	/// </summary>
	internal void RefreshRange(Bounds A_0, MellaRio.Calculation.IFormulaEngine A_1)
	{
		IsFillingRange = true;
		for (int i = A_0.Left; i <= A_0.Right; i++)
		{
			for (int j = A_0.Top; j <= A_0.Bottom; j++)
			{
				A_1.SetCaculateValue(A_1.GetCaculateValue(i, j), i, j);
			}
		}
		IsFillingRange = false;
	}

	/// <summary>
	/// DirtyCount counts nested calls. afoo is emptied only at the outermost level, so each cell is
	/// recursed into at most once per outer call, and cycles stop.
	/// </summary>
	public void UpdateDependents(string A_0)
	{
		if (afra())
		{
			return;
		}
		if (DirtyCount == 0)
		{
			afoo.Clear();
		}
		if (!afrf().ContainsKey(A_0) || afrf()[A_0] == null)
		{
			return;
		}
		DirtyCount++;
		try
		{
			CalculationContext obj = GetContext(formulaEngine);
			ArrayList arrayList = (ArrayList)afrf()[A_0];
			bool flag = IsProcessingChain;
			IsProcessingChain = true;
			foreach (object current in arrayList)
			{
				string item = current as string;
				if (item == null)
				{
					continue;
				}
				MellaRio.Calculation.IFormulaEngine iFormulaEngine = formulaEngine;
				string text = ExtractKey(item);
				if (text.Length > 0)
				{
					formulaEngine = obj.engines[text] as MellaRio.Calculation.IFormulaEngine;
				}
				int num = ParseIndex(item);
				int num2 = afso(item);
				Metadata metadata = GetCache()[item] as Metadata;
				if (metadata != null)
				{
					string resultPos = CurrentCellKey;
					CurrentCellKey = item;
					// The stored result is reused unless afqy() holds, its afiz stamp differs from
					// afls, or it is empty.
					if (afqy() || metadata.afiz != afls || metadata.Author.Length == 0)
					{
						metadata.Author = Evaluate(metadata.Subject);
					}
					metadata.afiz = afls;
					CurrentCellKey = resultPos;
					bool bool_ = IsCalculating;
					IsCalculating = true;
					formulaEngine.SetCaculateValue(metadata.Author, num, num2);
					IsCalculating = bool_;
					if (!afoo.ContainsKey(item))
					{
						afoo.Add(item, 0);
						UpdateDependents(item);
					}
				}
				formulaEngine = iFormulaEngine;
			}
			IsProcessingChain = flag;
		}
		finally
		{
			// Runs even on exceptions, so DirtyCount returns to its prior value and the visited
			// set is cleared at depth zero.
			if (!afoo.ContainsKey(A_0))
			{
				afoo.Add(A_0, 0);
			}
			DirtyCount--;
			if (DirtyCount == 0)
			{
				afoo.Clear();
			}
		}
	}

	internal void UpdateRangeDependents(Bounds A_0)
	{
		for (int i = A_0.Left; i <= A_0.Right; i++)
		{
			for (int j = A_0.Top; j <= A_0.Bottom; j++)
			{
				string text = Bounds.ToColumnName(j) + i.ToString();
				// Resetting the depth makes each cell a fresh outermost call, so afoo is cleared
				// between cells.
				DirtyCount = 0;
				UpdateDependents(text);
			}
		}
	}
}
