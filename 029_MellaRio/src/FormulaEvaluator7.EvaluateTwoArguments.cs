/*
 * Evaluates fixed-arity formula functions for one cell. Each method first checks that the node has
 * exactly the expected number of children, then resolves each child through ResolveValue. The
 * resolved values are handed to a MathFunctions, ApproximateMath or JaggedArrayMath helper, or a
 * string is built directly. A wrong argument count throws a CriteriaException carrying the
 * worksheet name and cell address. A converted value of the wrong kind is returned as the result
 * in place of a computed one. Numeric conversion is always given the document's 1904 date setting.
 */
using MellaRio.Core.Spreadsheet.Collections;

internal partial class FormulaEvaluator7
{
	/// <summary>
	/// 两个数值参数的函数转换器。
	/// </summary>
	/// <param name="node">公式节点。</param>
	/// <param name="cell">当前单元格。</param>
	/// <returns>转换所得到的结果。</returns>
	private object EvaluateTwoArguments(DocumentNode node, Cell cell)
	{
		// Both a null child list and a count other than two throw, so the indexing below never
		// goes out of range.
		if (node.Children() == null || node.Children().Count != 2)
		{
			throw new CriteriaException(StatusCode.InvalidArgument,
				RecordTableEnumerator.GetString("", 3) + cell.Context().Worksheet().Name() +
				RecordTableEnumerator.GetString("", 3) + cell.Address());
		}

		// Arguments are converted left to right; if the first does not become a double it is
		// returned at once, and the second argument is never resolved.
		object zz1 = FormulaHelper.ParseNumericText(ResolveValue((DocumentNode)node.Children()[0], cell), Context.Document().IsDate1904());
		if (!(zz1 is double))
		{
			return zz1;
		}
		double zz1v = (double)zz1;

		object zz2 = FormulaHelper.ParseNumericText(ResolveValue((DocumentNode)node.Children()[1], cell), Context.Document().IsDate1904());
		if (!(zz2 is double))
		{
			return zz2;
		}
		double zz2v = (double)zz2;

		// Reached only when both converted values are doubles.
		return MathFunctions.EvaluateDoublePair(zz1v, zz2v);
	}

	/// <summary>
	/// 三个数值参数的函数转换器。
	/// </summary>
	/// <param name="node">公式节点。</param>
	/// <param name="cell">当前单元格。</param>
	/// <returns>转换所得到的结果</returns>
	private object EvaluateThreeArguments(DocumentNode node, Cell cell)
	{
		// Same short-circuit pattern as the two-argument form, with exactly three children
		// required.
		if (node.Children() == null || node.Children().Count != 3)
		{
			throw new CriteriaException(StatusCode.InvalidArgument,
				RecordTableEnumerator.GetString("", 3) + cell.Context().Worksheet().Name() +
				RecordTableEnumerator.GetString("", 3) + cell.Address());
		}

		object zz1 = FormulaHelper.ParseNumericText(ResolveValue((DocumentNode)node.Children()[0], cell), Context.Document().IsDate1904());
		if (!(zz1 is double))
		{
			return zz1;
		}
		double zz1v = (double)zz1;

		object zz2 = FormulaHelper.ParseNumericText(ResolveValue((DocumentNode)node.Children()[1], cell), Context.Document().IsDate1904());
		if (!(zz2 is double))
		{
			return zz2;
		}
		double zz2v = (double)zz2;

		// The third argument is resolved only when the first two both converted to doubles.
		object zz3 = FormulaHelper.ParseNumericText(ResolveValue((DocumentNode)node.Children()[2], cell), Context.Document().IsDate1904());
		if (!(zz3 is double))
		{
			return zz3;
		}
		double zz3v = (double)zz3;

		return MathFunctions.EvaluateTripleFlag(zz1v, zz2v, zz3v);
	}

	/// <summary>
	/// 三个数值参数的函数转换器。
	/// </summary>
	/// <param name="node">公式节点。</param>
	/// <param name="cell">当前单元格。</param>
	/// <returns>转换所得到的结果</returns>
	private object EvaluateTripleRange(DocumentNode node, Cell cell)
	{
		if (node.Children() == null || node.Children().Count != 3)
		{
			throw new CriteriaException(StatusCode.InvalidArgument,
				RecordTableEnumerator.GetString("", 13) + cell.Context().Worksheet().Name() +
				RecordTableEnumerator.GetString("", 13) + cell.Address());
		}

		object zz1 = FormulaHelper.ParseNumericText(ResolveValue((DocumentNode)node.Children()[0], cell), Context.Document().IsDate1904());
		if (!(zz1 is double))
		{
			return zz1;
		}
		double zz1v = (double)zz1;

		object zz2 = FormulaHelper.ParseNumericText(ResolveValue((DocumentNode)node.Children()[1], cell), Context.Document().IsDate1904());
		if (!(zz2 is double))
		{
			return zz2;
		}
		double zz2v = (double)zz2;

		object zz3 = FormulaHelper.ParseNumericText(ResolveValue((DocumentNode)node.Children()[2], cell), Context.Document().IsDate1904());
		if (!(zz3 is double))
		{
			return zz3;
		}
		double zz3v = (double)zz3;

		// Differs from EvaluateThreeArguments only in which MathFunctions routine receives the
		// three doubles and in the message index used for the count error.
		return MathFunctions.EvaluateTripleNoFlag(zz1v, zz2v, zz3v);
	}


	/// <summary>
	/// Resolves both arguments without numeric conversion and chooses the computation by operation
	/// code. A jagged array in the first argument takes the range path with the code passed
	/// through; otherwise -1, 0 and 1 each select one ApproximateMath routine.
	/// </summary>
	private object EvaluateFunctionCall(DocumentNode node, Cell cell, int operation)
	{
		if (node.Children() == null || node.Children().Count != 2)
		{
			throw new CriteriaException(StatusCode.InvalidArgument,
				RecordTableEnumerator.GetString("", 2) + cell.Context().Worksheet().Name() +
				RecordTableEnumerator.GetString("", 2) + cell.Address());
		}

		// Both children are resolved before any type check, so the second is evaluated even when
		// the first is a range.
		object zz1 = ResolveValue((DocumentNode)node.Children()[0], cell);
		object zz2 = ResolveValue((DocumentNode)node.Children()[1], cell);

		// Only the first argument is tested for a jagged array; a range in the second position
		// goes to the scalar switch.
		if (zz1 is object[][])
		{
			//范围运算

			return JaggedArrayMath.ApplyOperatorJagged((object[][])zz1, zz2, Context, operation);
		}
		else
		{
			switch (operation)
			{
				case -1:
					return ApproximateMath.RoundToSignificantDigits(zz1, zz2, Context);
				case 0:
					return ApproximateMath.RaiseToInteger(zz1, zz2, Context);
				case 1:
					return ApproximateMath.RoundToSignificantDigitsSafe(zz1, zz2, Context);
			}
		}

		// Any code other than -1, 0 or 1 with a non-range first argument falls through to a null
		// result.
		return null;
	}

	/// <summary>
	/// 向Excel的PROPER（单词首字母大写）转换器
	/// </summary>
	/// <param name="node">公式节点。</param>
	/// <param name="cell">当前单元格。</param>
	/// <returns>转换所得到的结果</returns>
	private object ToggleTextCase(DocumentNode node, Cell cell)
	{
		if (node.Children() == null || node.Children().Count != 1)
		{
			throw new CriteriaException(StatusCode.InvalidArgument,
				RecordTableEnumerator.GetString("", 11) + cell.Context().Worksheet().Name() +
				RecordTableEnumerator.GetString("", 11) + cell.Address());
		}

		DocumentNode zz1 = (DocumentNode)node.Children()[0];
		object zz2 = ResolveValue(zz1, cell);

		// The value is turned into text first; an error value from that conversion is passed on
		// unchanged.
		zz2 = FormulaHelper.ToStringValue(zz2);
		if (zz2 is ErrorValue2)
		{
			return zz2;
		}

		string s = (string)zz2;
		System.Text.StringBuilder sb = new System.Text.StringBuilder();
		// isFirstExisted is true inside a run of ASCII letters, so only a run's first letter is
		// uppercased and the rest lowercased. For example, "hELLO world2x" becomes "Hello
		// World2X", because the space and the digit each end a run.
		bool isFirstExisted = false;
		for (int zz3 = 0; zz3 < s.Length; zz3++)
		{
			char ch = s[zz3];
			if ((ch >= 'A') && (ch <= 'Z'))
			{
				if (!isFirstExisted)
				{
					sb.Append(ch);
					isFirstExisted = true;
				}
				else
				{
					// Adding or subtracting 32 switches ASCII case; it is applied only to 'A'–'Z'
					// and 'a'–'z', so non-ASCII letters are copied unchanged.
					sb.Append((char)(ch + 32));
				}
			}
			else
			{
				if ((ch >= 'a') && (ch <= 'z'))
				{
					if (!isFirstExisted)
					{
						sb.Append((char)(ch - 32));
						isFirstExisted = true;
					}
					else
					{
						sb.Append(ch);
					}
				}
				else
				{
					// Any character that is not an ASCII letter ends the current run, including
					// digits and apostrophes.
					sb.Append(ch);
					isFirstExisted = false;
				}
			}
		}

		return sb.ToString();
	}

	/// <summary>
	/// 向Excel的REPT（字符重复）转换器
	/// </summary>
	/// <param name="node">公式节点。</param>
	/// <param name="cell">当前单元格。</param>
	/// <returns>转换所得到的结果。参数为空时返回空。</returns>
	private object ConcatenateText(DocumentNode node, Cell cell)
	{
		if (node.Children() == null || node.Children().Count != 2)
		{
			throw new CriteriaException(StatusCode.InvalidArgument,
				RecordTableEnumerator.GetString("", 3) + cell.Context().Worksheet().Name() +
				RecordTableEnumerator.GetString("", 3) + cell.Address());
		}

		DocumentNode zz1 = (DocumentNode)node.Children()[0];
		object zz2 = ResolveValue(zz1, cell);

		zz2 = FormulaHelper.ToStringValue(zz2);
		if (zz2 is ErrorValue2)
		{
			return zz2;
		}//错误传递

		zz1 = (DocumentNode)node.Children()[1];
		object zz3 = ResolveValue(zz1, cell);

		// A null text or null count gives null rather than an error; the text check comes after
		// the count is resolved, so the count expression is evaluated either way.
		if (zz2 == null)
		{
			return null;
		}

		if (zz3 == null)
		{
			return null;
		}

		zz3 = FormulaHelper.ParseNumericText(zz3, Context.Document().IsDate1904());
		if (zz3 is ErrorValue2)
		{
			return zz3;
		}

		// The cast drops the fraction, so 2.9 repeats twice and -0.5 becomes 0, giving an empty
		// string rather than an error.
		int count = (int)ValueConverter.ToDouble(zz3);
		if (count == 0)
		{
			return "";
		}
		else
		{
			if (count < 0)
			{
				return ErrorValue2.Value;
			}
		}

		// Widening to long keeps the product from overflowing int; for "ab", a count of 16383
		// gives 32766 characters and passes, while 16384 gives 32768 and yields the error value.
		if ((long)((string)zz2).Length * count > 32767)
		{
			return ErrorValue2.Value;
		}

		// Reached only with a positive count and a total length of at most 32767 characters.
		System.Text.StringBuilder sb = new System.Text.StringBuilder();
		for (int i = 0; i < count; i++)
		{
			sb.Append((string)zz2);
		}

		return sb.ToString();
	}
}
