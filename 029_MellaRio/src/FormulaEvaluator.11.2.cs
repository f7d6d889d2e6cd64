/*
 * Spreadsheet-style function handlers that take raw argument text, split it with SplitArguments,
 * evaluate each piece through EvaluateToken, parse numbers under the current culture and return a
 * result string or an entry from ErrorMessages. Several handlers pass bounded inputs to numeric
 * helpers such as SolveForQuantile, InverseNormalCdf and Correlation. Others compute period
 * counts, discounted sums, percentiles and logical tests against the shared trueText and falseText
 * values. When evaluation throws, ThrowOnError and GetLastError decide whether the stored error
 * propagates or the exception message is returned as the result.
 */
using System;
using System.Globalization;

internal partial class FormulaEvaluator : IDisposable{
		/// <summary>
		/// Needs exactly three arguments, the first strictly between 0 and 1; any parse failure,
		/// out-of-range value or non-positive SolveForQuantile result returns the DivideErrorIndex
		/// message.
		/// </summary>
		public string EvaluateThreeValueRate(string A_0)
		{
			string[] strArray = SplitArguments(A_0);
			int length = strArray.GetLength(0);
			if (length != 3)
			{
				return ErrorMessages[CurrentIndex2];
			}
			for (int i = 0; i < length; i++)
			{
				strArray[i] = EvaluateToken(strArray[i]);
			}
			double single = 0;
			double single1 = 0;
			double single2 = 0;
			if (!double.TryParse(strArray[0], NumberStyles.Any, null, out single))
			{
				return ErrorMessages[DivideErrorIndex];
			}
			if (single <= 0)
			{
				return ErrorMessages[DivideErrorIndex];
			}
			if (single >= 1)
			{
				return ErrorMessages[DivideErrorIndex];
			}
			if (!double.TryParse(strArray[1], NumberStyles.Any, null, out single1))
			{
				return ErrorMessages[DivideErrorIndex];
			}
			if (!double.TryParse(strArray[2], NumberStyles.Any, null, out single2))
			{
				return ErrorMessages[DivideErrorIndex];
			}
			double num = this.SolveForQuantile(single, single1, single2);
			if (num <= 0)
			{
				return ErrorMessages[DivideErrorIndex];
			}
			return num.ToString();
		}
		public string FormatWithSuffix(string A_0)
		{
			string g = null;
			// Appends a fixed literal fragment and trueText to the argument text and hands the
			// whole expression to ComputeStatistic.
			g = string.Concat(A_0, "&\"」」\"&", trueText);
			return ComputeStatistic(g);
		}
		public string FormatFraction(string A_0)
		{
			bool flag = false;
			string g = null;
			A_0 = EvaluateToken(A_0);
			if (!IsSuspended2())
			{
				// Input starting with a letter skips the range checks and is passed on unchanged.
				if (!char.IsLetter(A_0, 0))
				{
					double single = double.Parse(A_0);
					if (single < 0)
					{
						return ErrorMessages[6];
					}
					if (single > 1)
					{
						return ErrorMessages[6];
					}
					// Probabilities below one half are mirrored, e.g. 0.2 becomes 1 - 0.2 = 0.8,
					// and flag records that the result must be wrapped in the ErrorMessages[6]
					// format; exactly 0.5 is rejected.
					if (single < 0.5)
					{
						double single1 = 1 - single;
						A_0 = single1.ToString();
						flag = true;
					}
					else if (single == 0.5)
					{
						return ErrorMessages[6];
					}
				}
				// Text concatenation, so "0.8" becomes "0.85" before reaching
				// EvaluateThreeValueRate.
				g = string.Concat(A_0, "5");
				if (!flag)
				{
					return EvaluateThreeValueRate(g);
				}
				return string.Format(ErrorMessages[6], EvaluateThreeValueRate(g));
			}
			// When IsSuspended2 is true the value goes straight to InverseNormalCdf with no range
			// checks.
			double g1 = this.InverseNormalCdf(double.Parse(A_0));
			return g1.ToString();
		}
		public string ResolveCellReference(string A_0)
		{
			string str;
			// A non-empty argument not starting with a letter but containing the list separator or
			// a colon is rejected as a reference error before evaluation.
			if (A_0.Length > 0 && !char.IsLetter(A_0[0]) && A_0.IndexOfAny(new char[] { GetListSeparator(), ':' }) > -1)
			{
				return ErrorMessages[ReferenceErrorIndex];
			}
			try
			{
				A_0 = EvaluateToken(A_0);
				if (A_0 == trueText)
				{
					A_0 = falseText;
				}
				else if (A_0 == falseText)
				{
					A_0 = trueText;
				}
				else
				{
					double single = 0;
					if (double.TryParse(A_0, NumberStyles.AllowLeadingWhite | NumberStyles.AllowTrailingWhite | NumberStyles.AllowLeadingSign | NumberStyles.AllowTrailingSign | NumberStyles.AllowDecimalPoint | NumberStyles.AllowThousands | NumberStyles.AllowExponent, null, out single))
					{
						// Numbers collapse by magnitude: beyond 1E-10 either way gives "2" (e.g.
						// -3), while 1E-11 or zero gives an empty string; text that is neither
						// logical value nor a number is returned unchanged.
						if (Math.Abs(single) > 1E-10)
						{
							A_0 = "2";
						}
						else
						{
							A_0 = "";
						}
					}
				}
				str = A_0;
			}
			catch (Exception exception)
			{
				// With ThrowOnError set and a stored error available, that error propagates;
				// otherwise the exception message becomes the result.
				if (ThrowOnError && GetLastError() != null)
				{
					throw GetLastError();
				}
				str = exception.Message;
			}
			return str;
		}
		public string NowSerial(string A_0)
		{
			// The argument is ignored; the fractional part of the OLE Automation serial is the
			// local time of day.
			return DateTime.Now.ToOADate().ToString();
		}
		public string ComputeRateLog(string A_0)
		{
			double single3 = 0;
			string[] strArray = SplitArguments(A_0);
			int length = strArray.GetLength(0);
			// The fourth and fifth arguments default to zero when omitted.
			if (length != 5 && length != 4 && length != 3)
			{
				return ErrorMessages[CurrentIndex2];
			}
			for (int i = 0; i < length; i++)
			{
				strArray[i] = EvaluateToken(strArray[i]);
			}
			double single = 0;
			double single1 = 0;
			double single2 = 0;
			double single4 = 0;
			if (!double.TryParse(strArray[0], NumberStyles.Any, null, out single))
			{
				return ErrorMessages[ValueErrorIndex];
			}
			if (!double.TryParse(strArray[1], NumberStyles.Any, null, out single1))
			{
				return ErrorMessages[ValueErrorIndex];
			}
			if (!double.TryParse(strArray[2], NumberStyles.Any, null, out single2))
			{
				return ErrorMessages[ValueErrorIndex];
			}
			if (length != 3)
			{
				if (!double.TryParse(strArray[3], NumberStyles.Any, null, out single3))
				{
					return ErrorMessages[ValueErrorIndex];
				}
				if (length > 4)
				{
					if (!double.TryParse(strArray[4], NumberStyles.Any, null, out single4))
					{
						return ErrorMessages[ValueErrorIndex];
					}
				}
			}
			// The fifth argument acts as a flag: magnitude above 0.5 selects 1, otherwise 0,
			// toggling the (1 + rate * flag) factor.
			if (Math.Abs(single4) <= 0.5)
			{
				single4 = 0;
			}
			else
			{
				single4 = 1;
			}
			// Example with rate 0.1, then -100, 500, 0, flag 0: (-100)/(-100 + 50) = 2, and
			// log10(2)/log10(1.1) is about 7.27. A non-positive ratio or zero rate yields NaN or
			// infinity as text, not an error message.
			double single5 = Math.Log10((single1 * (1 + single * single4) - single3 * single) / (single1 * (1 + single * single4) + single2 * single)) / Math.Log10(1 + single);
			return single5.ToString();
		}
		public string ComputeDiscountedSum(string A_0)
		{
			double single1 = 0;
			string g = null;
			string[] h;
			string[] strArray = SplitArguments(A_0);
			int length = strArray.GetLength(0);
			if (length < 2)
			{
				return ErrorMessages[CurrentIndex2];
			}
			// The parse result is ignored; on failure the rate stays 0, so values are summed
			// undiscounted.
			double.TryParse(EvaluateToken(strArray[0]), NumberStyles.Any, null, out single1);
			double single2 = 0;
			double single3 = 1;
			// The factor grows by (1 + rate) before each division, so the first value is
			// discounted one period; unparseable values are skipped without advancing the period.
			// Example: rate 0.1 with 110 and 121 gives 110/1.1 + 121/1.21 = 200.
			for (int i = 1; i < length; i++)
			{
				g = strArray[i];
				if (g.IndexOf(':') <= -1)
				{
					double single = 0;
					if (double.TryParse(EvaluateToken(g), NumberStyles.Any, null, out single))
					{
						single3 = single3 * (1 + single1);
						single2 = single2 + single / single3;
					}
				}
				else
				{
					h = ExpandRangeReferences(g);
					for (int j = 0; j < h.Length; j++)
					{
						double single4 = 0;
						if (double.TryParse(EvaluateToken(h[j]), NumberStyles.Any, null, out single4))
						{
							single3 = single3 * (1 + single1);
							single2 = single2 + single4 / single3;
						}
					}
				}
			}
			return single2.ToString();
		}
		public string ComputeSignedRound(string A_0)
		{
			double size;
			int sign;
			if (double.TryParse(EvaluateToken(A_0), NumberStyles.Any, null, out size))
			{
				// Rounds away from zero to the next odd integer: the magnitude is raised to a
				// whole number, then an even one gets one more. Examples: 2.3 gives 3, -4 gives
				// -5, and 0 stays 0 because its sign is zero.
				sign = Math.Sign(size);
				size = Math.Abs(size);
				if ((int)size != size)
				{
					size = (int)(size + 1);
				}
				if (size % 2 != 0)
				{
					size = sign * size;
					return size.ToString();
				}
				size = sign * (size + 1);
				return size.ToString();
			}
			return ErrorMessages[ValueErrorIndex];
		}
		public string FormatRangeInfo(string A_0)
		{
			string str;
			int num4;
			bool flag;
			string str1;
			int num5;
			int num6;
			// -1 marks a size not given; sizes below 1 are later replaced by the span between the
			// shifted endpoints.
			int num7 = -1;
			int num8 = -1;
			string[] strArray = SplitArguments(A_0);
			int length = strArray.GetLength(0);
			if (length != 3 && length != 5)
			{
				return ErrorMessages[CurrentIndex2];
			}
			str = strArray[0];
			double single = 0;
			// A non-integer or failed parse gives an offset of -1 instead of an error.
			if (double.TryParse(EvaluateToken(strArray[1]), NumberStyles.Integer, null, out single))
			{
				num5 = (int)single;
			}
			else
			{
				num5 = -1;
			}
			if (double.TryParse(EvaluateToken(strArray[2]), NumberStyles.Integer, null, out single))
			{
				num6 = (int)single;
			}
			else
			{
				num6 = -1;
			}
			if (length == 5)
			{
				int num1;
				int num2;
				if (double.TryParse(EvaluateToken(strArray[3]), NumberStyles.Integer, null, out single))
				{
					num1 = (int)single;
				}
				else
				{
					num1 = 2;
				}
				// Sizes become offsets from the first corner; an unparseable size defaults to 2,
				// giving 1, while a size of 1 gives 0 and falls back to the span.
				num7 = num1 - 1;
				if (double.TryParse(EvaluateToken(strArray[4]), NumberStyles.Integer, null, out single))
				{
					num2 = (int)single;
				}
				else
				{
					num2 = 2;
				}
				num8 = num2 - 1;
			}
			num4 = str.IndexOf("");
			flag = num4 == -1;
			if (flag)
			{
				str = str + "" + str;
				num4 = str.IndexOf("");
			}
			flag = flag && num8 <= 0 && num7 <= 0;
			str1 = QuoteSheetName(str);
			string str2 = str.Substring(0, num4);
			string str3 = str.Substring(num4 + 1);
			int num19 = ParseIndex(str2) + num5;
			int num20 = ColumnLetterToNumber(str2) + num6;
			int num21 = ParseIndex(str3) + num5;
			int num22 = ColumnLetterToNumber(str3) + num6;
			if (num7 < 1)
			{
				num7 = Math.Abs(num19 - num21);
			}
			if (num8 < 1)
			{
				num8 = Math.Abs(num20 - num22);
			}
			if (flag)
			{
				return ParseFormula(string.Format(ErrorMessages[18], GridBounds.ToColumnLabel(num20), num19, str1));
			}
			// Fills the ErrorMessages[18] format with first column label, first row, last column
			// label, last row and the sheet name from QuoteSheetName.
			return string.Format(ErrorMessages[18], GridBounds.ToColumnLabel(num20), num19, GridBounds.ToColumnLabel(num20 + num8), num19 + num7, str1);
		}
		public string AnyNonZero(string A_0)
		{
			bool flag = false;
			double size;
			string str2;
			this.UnquoteText(ref A_0);
			string[] strArray = SplitArguments(A_0);
			for (int num = 0; num < strArray.Length; num++)
			{
				string str = strArray[num];
				// Colon arguments accepted by IsValidCellRange are expanded cell by cell; anything
				// else is evaluated as one token.
				if (str.IndexOf(':') > -1 && IsValidCellRange(str))
				{
					string[] strArray2 = ExpandRangeReferences(str);
					for (int i = 0; i < strArray2.Length; i++)
					{
						try
						{
							str2 = EvaluateToken(strArray2[i]);
						}
						catch (Exception exception)
						{
							if (ThrowOnError && GetLastError() != null)
							{
								throw GetLastError();
							}
							return exception.Message;
						}
						// A cell counts when it equals trueText or parses to a non-zero number.
						// EvaluateToken still runs for every cell after flag is set, so a later
						// failing cell ends the call with its error.
						flag = (flag) || str2 == trueText || double.TryParse(str2, NumberStyles.Any, null, out size) && size != 0;
					}
				}
				else
				{
					try
					{
						str2 = EvaluateToken(str);
					}
					catch (Exception exception1)
					{
						if (ThrowOnError && GetLastError() != null)
						{
							throw GetLastError();
						}
						return exception1.Message;
					}
					flag = (flag) || str2 == trueText || double.TryParse(str2, NumberStyles.Any, null, out size) && size != 0;
				}
			}
			if (!flag)
			{
				return falseText;
			}
			return trueText;
		}
		public string ComputeArrayMetric(string A_0)
		{
			double[] numArray;
			double[] numArray1;
			string[] strArray = SplitArguments(A_0);
			int length = strArray.GetLength(0);
			if (length == 2)
			{
				numArray = ParseNumericValues(strArray[0]);
				numArray1 = ParseNumericValues(strArray[1]);
				int length1 = numArray1.GetLength(0);
				if (length1 >= 2)
				{
					if (length1 == numArray.GetLength(0))
					{
						// Both arrays must have equal length of at least two; Correlation receives
						// the second argument's array first.
						double num = this.Correlation(numArray1, numArray, length1);
						return num.ToString();
					}
					return ErrorMessages[CurrentIndex2];
				}
				return ErrorMessages[CurrentIndex2];
			}
			return ErrorMessages[CurrentIndex2];
		}
		public string ComputePercentile2(string A_0)
		{
			double single2 = 0;
			string str = null;
			double[] numArray;
			int i;
			double single = 0;
			double single1 = 0;
			int i1 = 0;
			string[] strArray = SplitArguments(A_0);
			int length = strArray.GetLength(0);
			if (length == 2)
			{
				str = EvaluateToken(strArray[1]);
				if (!double.TryParse(str, NumberStyles.Any, null, out single2))
				{
					return ErrorMessages[ValueErrorIndex];
				}
				if (single2 < 0)
				{
					return ErrorMessages[ValueErrorIndex];
				}
				if (single2 > 1)
				{
					return ErrorMessages[ValueErrorIndex];
				}
				numArray = ParseNumericValues(strArray[0]);
				i = numArray.GetLength(0);
				Array.Sort(numArray);
				// After an in-place sort the step between ranks is 1/(n-1), and the result
				// defaults to the largest value, which a fraction of 1 keeps.
				single = 1d / (i - 1);
				single1 = numArray[i - 1];
				// Finds the interval containing the fraction and interpolates. Example:
				// {10,20,40}, fraction 0.75, step 0.5: index reaches 1, local fraction
				// (0.75-0.5)/0.5 = 0.5, result 20 + 0.5*20 = 30. A single value gives an infinite
				// step, so the loop never runs and that value is returned.
				while (i1 < i - 1)
				{
					if ((i1 + 1) * single <= single2)
					{
						i1++;
					}
					else
					{
						single2 = (single2 - i1 * single) / single;
						single1 = numArray[i1] + single2 * (numArray[i1 + 1] - numArray[i1]);
						break;
					}
				}
				return single1.ToString();
			}
			return ErrorMessages[CurrentIndex2];
		}
}
