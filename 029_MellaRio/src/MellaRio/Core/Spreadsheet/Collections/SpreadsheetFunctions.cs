/*
 * Parses and evaluates spreadsheet formula text and supplies statistical helpers for the calc
 * engine. ParseFormula drives the work: it normalizes separators, resolves named ranges, sets
 * quoted tokens aside, restores sheet names and encodes groups. It then reduces the innermost
 * parentheses one at a time through SimplifyFormula and finally puts the set-aside tokens back.
 * The normal-distribution helpers are layered: NormalDensity feeds AdaptiveSimpson's cumulative
 * integral, which SolveRoot searches to invert, while InverseStandardNormal offers a closed-form
 * rational approximation.
 */
using System;
using System.Collections;
using System.Globalization;
using MellaRio.Converter;
// A half of the calc engine SpreadsheetFunctions (global namespace, as its other halves).
	internal partial class SpreadsheetFunctions : IDisposable
	{
		#region Methods
		private void ResolveNamedTokens(ref string A_0)
		{
			// Token delimiters; slot 1 is filled at run time with the current argument separator.
			char[] cW = new char[]{')', '\0', '}', '+', '-', '*', '/', '<', '>', '=', '&'};
			cW[1] = ArgumentSeparator();
			// A leading open parenthesis is skipped so the first token starts after it.
			int index = (A_0.Length > 0 && A_0[0] == '(') ? 1 : 0;
			int length = A_0.Substring(index).IndexOfAny(cW);
			string text;
			string text2;
			while (length > -1 && index + length < A_0.Length)
			{
				// DependencyMap is tried first and TryLookupName only as a fallback; a replacement
				// is upper-cased and passed through the same sheet-name and group encoding as the
				// whole formula.
				text = (string)DependencyMap()[A_0.Substring(index, length)];
				if (text == null && this.TryLookupName(A_0.Substring(index, length), out text2))
				{
					text = text2;
				}
				if (text != null)
				{
					text = text.ToUpper();
					this.RestoreSheetNames(ref text);
					this.EncodeParenthesizedGroups(ref text);
				}
				if (text != null)
				{
					A_0 = A_0.Substring(0, index) + text + A_0.Substring(index + length);
					// Skips the spliced text and its delimiter, so a replacement is never scanned
					// again for names.
					index += text.Length + 1;
				}
				else
				{
					index += length + 1;
					// After an unresolved token the scan jumps ahead to the next upper-case
					// character, passing over lower-case or marker characters.
					while (index < A_0.Length && !char.IsUpper(A_0[index]))
					{
						index++;
					}
				}
				length = A_0.Substring(index).IndexOfAny(cW);
				// The last token has no trailing delimiter, so it is resolved here with the same
				// lookup order.
				if (length == -1 && index < A_0.Length)
				{
					text = DependencyMap().Count > 0 ? (string)DependencyMap()[A_0.Substring(index)] : null;
					if (text == null && this.TryLookupName(A_0.Substring(index), out text2))
					{
						text = text2;
					}
					if (text != null)
					{
						text = text.ToUpper();
						this.RestoreSheetNames(ref text);
						this.EncodeParenthesizedGroups(ref text);
						if (text != null)
						{
							A_0 = A_0.Substring(0, index) + text;
							index += text.Length + 1;
						}
					}
					length = index < A_0.Length ? A_0.Substring(index).IndexOfAny(cW) : -1;
				}
			}
		}
		private void NormalizeSeparators(ref string A_0)
		{
			// Matching runs on a lower-cased copy while ReplaceOccurrences edits both strings,
			// keeping positions aligned between them.
			string text = A_0.ToLower();
			if (text.TrimStart().StartsWith(this.FormatTokens()[afri]))
			{
				this.ReplaceExternalReferences(ref text, ref A_0);
			}
			// Each token kind becomes its own marker character; only the string-literal pass sets
			// the final flag.
			this.ReplaceOccurrences(ref text, ref A_0, this.FormatTokens()[StringLiteralIndex], '\u0091', true);
			this.ReplaceOccurrences(ref text, ref A_0, this.FormatTokens()[afrk], '\u008B', false);
			this.ReplaceOccurrences(ref text, ref A_0, this.FormatTokens()[afrg], '\u008C', false);
			this.ReplaceOccurrences(ref text, ref A_0, this.FormatTokens()[afrm], '\u008D', false);
		}
		/// <summary>
		/// Compares numerically only when both values parse as doubles in the current culture;
		/// otherwise it uses string comparison, so "10" and "9" give 1 rather than -1.
		/// </summary>
		private int CompareValues(object A_0, object A_1)
		{
			string text = A_0.ToString();
			string text2 = A_1.ToString();
			double d;
			if (double.TryParse(text, NumberStyles.Any, null, out d))
			{
				double num;
				if (double.TryParse(text2, NumberStyles.Any, null, out num))
				{
					return d.CompareTo(num);
				}
			}
			return text.CompareTo(text2);
		}
		/// <summary>
		/// Returns the index of the close marker that matches the opening at index 0, or -1. A 'q'
		/// followed by a name found in NameTable raises the nesting depth, so inner closes are
		/// skipped.
		/// </summary>
		private int FindTokenEnd(string A_0)
		{
			int num = -1;
			int i = 1;
			int num2 = 0;
			string name = this.ExtractPrefix(A_0);
			while (num == -1 && i < A_0.Length)
			{
				if (A_0[i] == CloseBracketReplacement)
				{
					if (num2 == 0)
					{
						num = i;
					}
					else
					{
						num2--;
						// A close that brings the depth back to zero on the last character is also
						// taken as the end.
						if (num2 == 0 && i == A_0.Length - 1)
						{
							num = i;
						}
					}
				}
				else if (A_0[i] == 'q')
				{
					int value = i + 1;
					if (value < A_0.Length)
					{
						string text = this.ReadToken(ref A_0, ref value, ref name);
						if (text != string.Empty && NameTable().ContainsKey(text))
						{
							num2++;
						}
					}
				}
				i++;
			}
			return num;
		}
		private double BinomialProbability(int A_0, int A_1, double A_2)
		{
			// Multiplies a Combination term built from A_0 and A_1 by A_2 raised to A_1 and (1 -
			// A_2) raised to A_0.
			return this.Combination(A_1 - 1, A_0 + A_1 - 1) * Math.Pow(A_2, (double)A_1) * Math.Pow(1.0 - A_2, (double)A_0);
		}
		private double NormalDensity(double A_0, double A_1, double A_2)
		{
			// Normal density at A_0 with mean A_1 and standard deviation A_2; the constant is 2π.
			return 1.0 / (Math.Sqrt(6.2831853071795862) * A_2) * Math.Exp(-(A_0 - A_1) * (A_0 - A_1) / (2.0 * A_2 * A_2));
		}
		/// <summary>
		/// Returns the normal cumulative probability at A_0. It integrates the density over an
		/// interval symmetric about the mean, then adds or removes half the leftover tail mass. For
		/// A_0 equal to the mean the interval is empty, the integral is 0, and the result is 0.5.
		/// </summary>
		private double AdaptiveSimpson(double A_0, double A_1, double A_2)
		{
			int num = 32;
			double num2;
			double num3;
			if (A_0 > A_1)
			{
				num2 = A_1 - (A_0 - A_1);
				num3 = A_0;
			}
			else
			{
				num2 = A_0;
				num3 = A_1 + (A_1 - A_0);
			}
			double num4 = (num3 - num2) / num;
			double num5 = num4 / 3.0;
			double num6 = this.NormalDensity(num2, A_1, A_2) + this.NormalDensity(num3, A_1, A_2);
			double num7 = 0.0;
			for (int num8 = 1; num8 < num; num8 += 2)
			{
				num7 += 4.0 * this.NormalDensity(num2 + num8 * num4, A_1, A_2);
			}
			double num9 = 0.0;
			for (int i = 2; i < num; i += 2)
			{
				num9 += 2.0 * this.NormalDensity(num2 + i * num4, A_1, A_2);
			}
			double num10 = num5 * (num6 + num9 + num7);
			double num11 = num10;
			for (int iteration = 0; iteration < 10; iteration++)
			{
				num *= 2;
				// On each doubling the old odd points become even points, so their weight of 4 is
				// halved to 2 and only new odd points are evaluated.
				num9 += num7 / 2.0;
				num7 = 0.0;
				num4 = (num3 - num2) / num;
				for (int j = 0; j < num; j++)
				{
					if (j % 2 == 1)
					{
						num7 += this.NormalDensity(num2 + num4 * j, A_1, A_2);
					}
				}
				num7 = 4.0 * num7;
				num5 = num4 / 3.0;
				num10 = num5 * (num6 + num9 + num7);
				// Stops once the relative change drops below 1E-07; at most ten doublings are
				// made, starting from 32 intervals.
				if (Math.Abs((num10 - num11) / num11) < 1E-07)
				{
					break;
				}
				num11 = num10;
			}
			if (A_0 > A_1)
			{
				num10 += (1.0 - num10) / 2.0;
			}
			else
			{
				num10 = (1.0 - num10) / 2.0;
			}
			return num10;
		}
		private double InverseStandardNormal(double A_0)
		{
			double[] array = new double[]{-39.69683028665376, 220.9460984245205, -275.9285104469687, 138.357751867269, -30.66479806614716, 2.506628277459239};
			double[] array2 = new double[]{-54.47609879822406, 161.5858368580409, -155.6989798598866, 66.80131188771972, -13.28068155288572};
			double[] array3 = new double[]{-0.007784894002430293, -0.3223964580411365, -2.400758277161838, -2.549732539343734, 4.374664141464968, 2.938163982698783};
			double[] array4 = new double[]{0.007784695709041462, 0.3224671290700398, 2.445134137142996, 3.754408661907416};
			double value = 0.02425;
			double num = 1.0 - value;
			double num4;
			if (A_0 < value)
			{
				num4 = Math.Sqrt(-2.0 * Math.Log(A_0));
				return (((((array3[0] * num4 + array3[1]) * num4 + array3[2]) * num4 + array3[3]) * num4 + array3[4]) * num4 + array3[5]) / ((((array4[0] * num4 + array4[1]) * num4 + array4[2]) * num4 + array4[3]) * num4 + 1.0);
			}
			if (num < A_0)
			{
				num4 = Math.Sqrt(-2.0 * Math.Log(1.0 - A_0));
				return -(((((array3[0] * num4 + array3[1]) * num4 + array3[2]) * num4 + array3[3]) * num4 + array3[4]) * num4 + array3[5]) / ((((array4[0] * num4 + array4[1]) * num4 + array4[2]) * num4 + array4[3]) * num4 + 1.0);
			}
			double num6 = A_0 - 0.5;
			double num7 = num6 * num6;
			return (((((array[0] * num7 + array[1]) * num7 + array[2]) * num7 + array[3]) * num7 + array[4]) * num7 + array[5]) * num6 / (((((array2[0] * num7 + array2[1]) * num7 + array2[2]) * num7 + array2[3]) * num7 + array2[4]) * num7 + 1.0);
		}
		/// <summary>
		/// Finds the x whose cumulative probability under mean A_1 and deviation A_2 equals A_0.
		/// The start point depends on how large A_0 is.
		/// </summary>
		private double SolveRoot(double A_0, double A_1, double A_2)
		{
			double num;
			if (A_0 < 0.05)
			{
				num = A_1 - 2.0 * A_2;
			}
			else if (A_0 < 0.5)
			{
				num = A_1;
			}
			else if (A_0 < 0.95)
			{
				num = A_1 + 2.0 * A_2;
			}
			else
			{
				num = A_1 + 5.0 * A_2;
			}
			double num4 = 1E-07;
			int num7 = 3;
			while (num7 > 0)
			{
				num7--;
				// Each of three passes halves the start point, then takes up to 100 steps: up by
				// the step while below target, otherwise halving the step and stepping down.
				num /= 2.0;
				double num2 = num / 2.0;
				for (int num5 = 0; num5 < 100; num5++)
				{
					double num3 = this.AdaptiveSimpson(num, A_1, A_2);
					if (Math.Abs((num3 - A_0) / A_0) < num4)
					{
						return num;
					}
					if (num3 < A_0)
					{
						num += num2;
					}
					else
					{
						num2 /= 2.0;
						// The downward step is shrunk so the search never goes below zero.
						if (num - num2 < 0.0)
						{
							num2 = num / 2.0;
						}
						num -= num2;
					}
				}
			}
			// -1 signals that no pass reached the 1E-07 relative tolerance.
			return -1.0;
		}
		private bool IsQuoteBalanced(string A_0, int A_1)
		{
			// Toggles a flag for each marker before position A_1; markers at 2 and 5 with A_1 = 4
			// give one toggle, so the result is false.
			int num = A_0.IndexOf('\u0092');
			bool flag = false;
			while (num > -1 && num < A_1)
			{
				flag = !flag;
				num = A_0.IndexOf('\u0092', num + 1);
			}
			return !flag;
		}
		#endregion
		#region Methods
		internal string ParseFormula(string A_0)
		{
			string message = null;
			if (IsBlank(A_0))
			{
				return A_0;
			}
			this.FireStringEvent(ref A_0);
			if (this.IsCalculated())
			{
				this.NormalizeSeparators(ref A_0);
			}
			// A leading equals sign is dropped only when one is configured, that is, when the
			// character is nonzero.
			if (GetEqualsSign() != 0 && GetEqualsSign() == A_0[0])
			{
				A_0 = A_0.Substring(1);
			}
			if (DependencyMap().Count > 0)
			{
				string text2;
				// A whole formula that is itself a defined name is replaced by its upper-cased
				// definition.
				if (DependencyMap().ContainsKey(A_0.ToUpper()))
				{
					A_0 = ((string)DependencyMap()[A_0.ToUpper()]).ToUpper();
				}
				else if (this.TryLookupName(A_0.ToUpper(), out text2))
				{
					A_0 = text2.ToUpper();
				}
			}
			// Delimited tokens are taken out here and restored by ReplaceNames at the end, so the
			// later quote removal and upper-casing do not alter them.
			Hashtable hashtable = this.ExtractDelimitedTokens(ref A_0);
			A_0 = A_0.Replace(this.afoe, this.afsh);
			A_0 = A_0.Replace(this.afof, this.afsh);
			A_0 = A_0.Replace("\"", "");
			A_0 = A_0.ToUpper(CultureInfo.InvariantCulture);
			if (A_0.IndexOf('!') > -1)
			{
				var context = GetCacheForEngine(this.afps);
				if (context.sheetCache != null && context.sheetCache.Count > 0)
				{
					try
					{
						this.RestoreSheetNames(ref A_0);
					}
					catch (Exception ex)
					{
						// When afro is set, errors are rethrown; otherwise the error message is
						// returned as the result.
						if (this.afro)
						{
							throw ex;
						}
						message = ex.Message;
						return message;
					}
				}
			}
			if (this.IsEscaped)
			{
				// The escaped flag applies to one call only and bypasses the parenthesis
				// reduction.
				this.IsEscaped = false;
				return this.BuildRangeText(this.SimplifyFormula(A_0));
			}
			A_0 = A_0.Replace(Utils.Hex2Chr(40177), "");
			A_0 = A_0.Replace(Utils.Hex2Chr(40177), Utils.Hex2Chr(40832));
			A_0 = A_0.Replace(Utils.Hex2Chr(40177), Utils.Hex2Chr(40833));
			try
			{
				this.EncodeParenthesizedGroups(ref A_0);
			}
			catch (Exception ex2)
			{
				if (this.afro)
				{
					throw ex2;
				}
				message = ex2.Message;
				return message;
			}
			int num3;
			// Reduces the innermost group each time: for "(1+(2*3))" the first ')' is at 7 and the
			// last '(' before it at 3, so "2*3" is simplified first and the outer group after.
			while ((num3 = A_0.IndexOf(')')) > -1)
			{
				int num4 = A_0.Substring(0, num3).LastIndexOf('(');
				if (num4 == -1)
				{
					// A ')' with no '(' before it, or an empty "()", raises an error with a
					// message from afpl.
					throw new ArgumentException(this.afpl[this.MissingSheetErrorIndex]);
				}
				if (num4 == num3 - 1)
				{
					throw new ArgumentException(this.afpl[this.ArgumentErrorIndex]);
				}
				string s = A_0.Substring(num4 + 1, num3 - num4 - 1);
				A_0 = A_0.Substring(0, num4) + this.SimplifyFormula(s) + A_0.Substring(num3 + 1);
			}
			// Any '(' left over has no matching ')'.
			if (A_0.IndexOf('(') > -1)
			{
				throw new ArgumentException(this.afpl[this.MissingSheetErrorIndex]);
			}
			string text = this.SimplifyFormula(A_0);
			if (hashtable != null && hashtable.Count > 0)
			{
				this.ReplaceNames(ref text, hashtable);
			}
			return text;
		}
		#endregion
	}
