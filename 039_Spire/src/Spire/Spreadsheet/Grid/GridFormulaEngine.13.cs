/*
 * Spreadsheet math functions for the grid formula engine, each taking its raw argument text and
 * returning the result as a string. Multi-argument functions split the text on ArgumentSeparator2,
 * and each piece is resolved through EvaluateFormulaText before it is parsed as a double. Failures
 * come back as entries of ErrorMessages, chosen by ArgumentCountIndex, AltResultIndex or
 * ArgumentErrorIndex2, rather than as exceptions. The two directed-rounding functions shift the
 * value by half a unit, then hand rebuilt argument text to RoundFormatted.
 */
using System;
using System.Globalization;
namespace Spire.Spreadsheet.Grid {
	internal partial class GridFormulaEngine : FormulaEngineBase {

		/// <summary>
		/// Declining-balance depreciation summed over a span of periods, taking cost, salvage,
		/// life, start period, end period, an optional rate factor (default 2) and an optional flag
		/// that enables a straight-line floor.
		/// </summary>
		public string EvaluateSeries(string args) {
			string[] array = args.Split (ArgumentSeparator2);
			int count = array.GetLength (0);
			if (count != 5 && count != 6 && count != 7) {
				return this.ErrorMessages [this.ArgumentCountIndex];
			}
			double factor = 2.0;
			double noSwitchValue = 0.0;
			double depreciation = 0.0;
			double result = 0.0;
			// Every argument is evaluated up front, including the optional ones, so parsing below
			// only sees final values.
			for (int i = 0; i < count; i++) {
				array [i] = this.EvaluateFormulaText (array [i]);
			}
			double cost;
			double salvage;
			double life;
			double startPeriod;
			double endPeriod;
			if (!double.TryParse (array [0], NumberStyles.Any, null, out cost)
				|| !double.TryParse (array [1], NumberStyles.Any, null, out salvage)
				|| !double.TryParse (array [2], NumberStyles.Any, null, out life)
				|| !double.TryParse (array [3], NumberStyles.Any, null, out startPeriod)
				|| !double.TryParse (array [4], NumberStyles.Any, null, out endPeriod)) {
				return this.ErrorMessages [this.AltResultIndex];
			}
			if (count != 5 && !double.TryParse (array [5], NumberStyles.Any, null, out factor)) {
				return this.ErrorMessages [this.AltResultIndex];
			}
			if (count > 6 && !double.TryParse (array [6], NumberStyles.Any, null, out noSwitchValue)) {
				return this.ErrorMessages [this.AltResultIndex];
			}
			double rate = factor / life;
			double total = 0.0;
			double straightLine = (cost - salvage) / life;
			// Any flag value whose magnitude exceeds 0.5 counts as set.
			bool noSwitch = Math.Abs (noSwitchValue) > 0.5;
			int period = 0;
			// Each pass depreciates the remaining book value by rate. Example: cost 1000, salvage
			// 100, life 5, factor 2 gives rate 0.4, so period 1 yields 400 and period 2 yields
			// 240.
			while (period < endPeriod) {
				period++;
				// In the period equal to life, the whole remaining amount down to salvage is
				// taken, so the total reaches cost minus salvage.
				if (period != life) {
					depreciation = (cost - total) * rate;
					if (noSwitch && depreciation < straightLine) {
						depreciation = straightLine;
					}
				} else {
					depreciation = cost - salvage - total;
				}
				total += depreciation;
				// Only periods after startPeriod and up to endPeriod count. A fractional endPeriod
				// such as 2.5 runs the loop to period 3, and the else branch adds half of period
				// 3's amount.
				if (period > startPeriod && period <= endPeriod) {
					result += depreciation;
				} else if (period - endPeriod < 0.99 && period - endPeriod > 0.0) {
					result += depreciation * (endPeriod - period + 1.0);
				}
			}
			return result.ToString ();
		}

		public string InverseHyperbolicCosine(string args) {
			double d;
			// Uses acosh(d) = ln(d + sqrt(d*d - 1)), defined only for d >= 1. Smaller values, like
			// unparsable text, return the error entry.
			if (double.TryParse (this.EvaluateFormulaText (args), NumberStyles.Any, null, out d) && d >= 1.0) {
				return (Math.Log (d + Math.Sqrt (d * d - 1.0))).ToString ();
			}
			return this.ErrorMessages [this.AltResultIndex];
		}

		public string InverseHyperbolicSine(string args) {
			double d;
			if (double.TryParse (this.EvaluateFormulaText (args), NumberStyles.Any, null, out d)) {
				// Computing on |d| and restoring the sign keeps the result odd, so asinh(-d) =
				// -asinh(d).
				return (Math.Sign (d) * Math.Log (Math.Abs (d) + Math.Sqrt (d * d + 1.0))).ToString ();
			}
			return this.ErrorMessages [this.AltResultIndex];
		}

		public string InverseHyperbolicTangent(string args) {
			double absolute;
			double d;
			if (double.TryParse (this.EvaluateFormulaText (args), NumberStyles.Any, null, out d)) {
				// atanh needs |d| < 1. At ±1 or beyond, the error entry is returned.
				if ((absolute = Math.Abs (d)) < 1.0) {
					return (0.5 * Math.Sign (d) * Math.Log ((1.0 + absolute) / (1.0 - absolute))).ToString ();
				}
			}
			return this.ErrorMessages [this.AltResultIndex];
		}

		public string EvaluateAtan2(string args) {
			string[] strArray = args.Split (ArgumentSeparator2);
			int num = strArray.GetLength (0);
			if (num == 2) {
				double x;
				double y;
				if (!double.TryParse (this.EvaluateFormulaText (strArray [0]), NumberStyles.Any, null, out x)) {
					return this.ErrorMessages [this.AltResultIndex];
				}
				if (!double.TryParse (this.EvaluateFormulaText (strArray [1]), NumberStyles.Any, null, out y)) {
					return this.ErrorMessages [this.AltResultIndex];
				}
				// The first argument is x and the second is y, so Math.Atan2 gets them swapped.
				// Example: inputs 1 and 1 give π/4.
				return Math.Atan2 (y, x).ToString ();
			}
			return this.ErrorMessages [this.ArgumentErrorIndex2];
		}

		public string EvaluateCombination(string args) {
			string[] strArray = args.Split (ArgumentSeparator2);
			int num = strArray.GetLength (0);
			if (num == 2) {
				double number;
				double chosen;
				if (!double.TryParse (this.EvaluateFormulaText (strArray [0]), NumberStyles.Any, null, out number)) {
					return this.ErrorMessages [this.AltResultIndex];
				}
				if (!double.TryParse (this.EvaluateFormulaText (strArray [1]), NumberStyles.Any, null, out chosen)) {
					return this.ErrorMessages [this.AltResultIndex];
				}
				// Adding 0.1 before truncating lets values a little below an integer, such as
				// 4.9999999, count as that integer, while 5.7 still becomes 5.
				int k = (int)(chosen + 0.1);
				int n = (int)(number + 0.1);
				double result = this.BinomialCoefficient (k, n);
				return result.ToString ();
			}
			return this.ErrorMessages [this.ArgumentErrorIndex2];
		}

		public string RadiansToDegrees(string args) {
			double radians;
			double degrees = 0.0;
			if (double.TryParse (this.EvaluateFormulaText (args), NumberStyles.Any, null, out radians)) {
				// Example: π radians gives 180.
				degrees = 180.0 * radians / 3.141592653589793;
				return degrees.ToString ();
			}
			return this.ErrorMessages [this.AltResultIndex];
		}

		public string OddDoubleFactorial(string args) {
			double number;
			double result = 0.0;
			if (!double.TryParse (this.EvaluateFormulaText (args), NumberStyles.Any, null, out number)) {
				return this.ErrorMessages [this.AltResultIndex];
			}
			int sign = Math.Sign (number);
			number = Math.Abs (number);
			// Non-integers are pushed up to the next integer away from zero before the parity
			// test. Traced: 2.3 becomes 3, which is odd and so yields 4, while 2 stays 2. The sign
			// is reapplied afterwards, and 0 yields 0.
			if ((int)number != number) {
				number = (int)(number + 1.0);
			}
			if (number % 2.0 != 1.0) {
				result = sign * number;
			} else {
				result = sign * (number + 1.0);
			}
			return result.ToString ();
		}

		public string Factorial(string args) {
			double number = 0.0;
			double result = 0.0;
			int messageKey = 15;
			if (!double.TryParse (this.EvaluateFormulaText (args), NumberStyles.Any, null, out number)) {
				return this.ErrorMessages [this.AltResultIndex];
			}
			if (number < 0.0) {
				return XamlGeneratedNamespace.GeneratedInternalTypeHelper.DecryptString ("", messageKey);
			}
			// The fractional part is dropped, so 5.9 is treated as 5.
			int n = (int)number;
			// Values up to 12 come straight from CachedFactorials. Larger n starts from entry 12
			// and multiplies by 13, 14, … up to n. Past the double range, the product becomes
			// infinity.
			if (n <= 12) {
				result = CachedFactorials [n];
			} else {
				result = CachedFactorials [12];
				int factor = 13;
				while (factor <= n) {
					result *= factor;
					factor++;
				}
			}
			return result.ToString ();
		}

		public string EvenDoubleFactorial(string args) {
			double number;
			double result = 0.0;
			if (!double.TryParse (this.EvaluateFormulaText (args), NumberStyles.Any, null, out number)) {
				return this.ErrorMessages [this.AltResultIndex];
			}
			int sign = Math.Sign (number);
			number = Math.Abs (number);
			// Traced: 2.3 becomes 3, which is odd and is returned as 3, while 2 becomes 3. The
			// result is the odd integer at or beyond |x|, and 0 yields 0 because its sign is 0.
			if ((int)number != number) {
				number = (int)(number + 1.0);
			}
			if (number % 2.0 != 0.0) {
				result = sign * number;
			} else {
				result = sign * (number + 1.0);
			}
			return result.ToString ();
		}

		public string DegreesToRadians(string args) {
			double degrees;
			double radians = 0.0;
			if (double.TryParse (this.EvaluateFormulaText (args), NumberStyles.Any, null, out degrees)) {
				radians = 3.141592653589793 * degrees / 180.0;
				return radians.ToString ();
			}
			return this.ErrorMessages [this.AltResultIndex];
		}

		public string RoundFormatted(string args) {
			string[] strArray = args.Split (ArgumentSeparator2);
			int num = strArray.GetLength (0);
			// A single argument rounds to a whole number through ApplyMathFunction with
			// Math.Round.
			if (num == 1) {
				return this.ApplyMathFunction (args, new MathFunc (Math.Round)).ToString ();
			}
			if (num == 2) {
				double value = 0.0;
				double digits = 0.0;
				double result = 0.0;
				string valueText = this.EvaluateFormulaText (strArray [0]);
				string digitsText = this.EvaluateFormulaText (strArray [1]);
				// Empty argument text leaves the value or the digit count at 0 instead of failing.
				if (valueText.Length != 0 && !double.TryParse (valueText, NumberStyles.Any, null, out value)) {
					return this.ErrorMessages [this.AltResultIndex];
				}
				if (digitsText.Length != 0 && !double.TryParse (digitsText, NumberStyles.Any, null, out digits)) {
					return this.ErrorMessages [this.AltResultIndex];
				}
				// Math.Round rounds midpoints to even by default, so 2.5 gives 2. Digit counts
				// above 15 make Math.Round throw.
				if (digits > 0.0) {
					result = Math.Round (value, (int)digits);
				} else {
					// Zero or negative digit counts round to a power of ten. Example: 1234 with -2
					// gives scale 100, round(12.34) = 12, result 1200.
					double scale = Math.Pow (10.0, -digits);
					result = Math.Round (value / scale) * scale;
				}
				return result.ToString ();
			}
			return this.ErrorMessages [this.AltResultIndex];
		}

		public string RoundTowardZero(string args) {
			double value = 0.0;
			string[] strArray = args.Split (ArgumentSeparator2);
			int num = strArray.GetLength (0);
			if (num == 1) {
				double.TryParse (this.EvaluateFormulaText (args), NumberStyles.Any, null, out value);
				// Moving half a unit toward zero turns rounding into truncation. Example: 2.7
				// becomes 2.2, rounding to 2, and -2.7 becomes -2.2, rounding to -2. Unparsable
				// text leaves value 0.
				value -= 0.5 * Math.Sign (value);
				return this.RoundFormatted (string.Format ("{0}", value));
			}
			if (num == 2) {
				double digits = 0.0;
				double.TryParse (this.EvaluateFormulaText (strArray [0]), NumberStyles.Any, null, out value);
				double.TryParse (this.EvaluateFormulaText (strArray [1]), NumberStyles.Any, null, out digits);
				// The half unit is scaled to the digit position. Example: 3.14159 with 2 digits
				// becomes 3.13659, which rounds to 3.14.
				value -= 0.5 * Math.Pow (10.0, -digits) * Math.Sign (value);
				// Both numbers are turned back into text and joined with ArgumentSeparator2, so
				// RoundFormatted re-parses them.
				return this.RoundFormatted (string.Format ("{0}{1}{2}", value, ArgumentSeparator2, digits));
			}
			return this.ErrorMessages [this.AltResultIndex];
		}

		public string RoundAwayFromZero(string args) {
			int formatKey = 4;
			double value = 0.0;
			string[] strArray = args.Split (ArgumentSeparator2);
			int num = strArray.GetLength (0);
			if (num == 1) {
				double.TryParse (this.EvaluateFormulaText (args), NumberStyles.Any, null, out value);
				// Example: 2.2 becomes 2.7 and rounds to 3, and -2.2 becomes -2.7 and rounds to
				// -3.
				value += 0.5 * Math.Sign (value);
				return this.RoundFormatted (string.Format ("{0}", value));
			}
			if (num == 2) {
				double digits = 0.0;
				double.TryParse (this.EvaluateFormulaText (strArray [0]), NumberStyles.Any, null, out value);
				double.TryParse (this.EvaluateFormulaText (strArray [1]), NumberStyles.Any, null, out digits);
				value += 0.5 * Math.Pow (10.0, -digits) * Math.Sign (value);
				// The rebuilt argument text comes from a format string obtained through
				// DecryptString with key 4, filled with the value, the separator and the digit
				// count.
				return this.RoundFormatted (string.Format (XamlGeneratedNamespace.GeneratedInternalTypeHelper.DecryptString ("", formatKey), value, ArgumentSeparator2, digits));
			}
			return this.ErrorMessages [this.AltResultIndex];
		}

		public string SumSquaresOfRange(string args) {
			double sum = 0.0;
			string[] strArray = args.Split (ArgumentSeparator2);
			for (int i = 0; i < strArray.Length; i++) {
				string argument = strArray [i];
				string text;
				double value;
				// An argument containing ':' is treated as a range and expanded into individual
				// references, each evaluated separately.
				if (argument.IndexOf (':') > -1) {
					string[] cells = this.ExpandRangeReferences2 (argument);
					for (int j = 0; j < cells.Length; j++) {
						try {
							text = this.EvaluateFormulaText (cells [j]);
						} catch (Exception ex) {
							// An evaluation exception ends the whole sum, and its message is
							// returned as the result.
							return ex.Message;
						}
						// Empty or non-numeric cells are skipped. Currency symbols are rejected
						// because the style allows only number formatting plus exponents. Example:
						// cells 3 and 4 give 25.
						if (text.Length > 0 && double.TryParse (text, NumberStyles.Number | NumberStyles.AllowExponent, null, out value)) {
							sum += value * value;
						}
					}
				} else {
					try {
						text = this.EvaluateFormulaText (argument);
					} catch (Exception ex) {
						return ex.Message;
					}
					if (text.Length > 0 && double.TryParse (text, NumberStyles.Number | NumberStyles.AllowExponent, null, out value)) {
						sum += value * value;
					}
				}
			}
			return sum.ToString ();
		}
	}
}
