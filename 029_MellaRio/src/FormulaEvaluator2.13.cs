/*
 * Spreadsheet-style worksheet functions that each take one raw argument string, split it with
 * SplitArguments, evaluate every piece with EvaluateFormula, parse the results as doubles and hand
 * them to numeric helpers or to a formula. Failures surface as entries from ErrorMessages rather
 * than as exceptions, except where double.Parse is used directly. EvaluateWithSeparator feeds
 * EvaluateSeriesFunction, and EvaluatePercentage feeds EvaluateGrowthRate.
 */
using System;
using System.Globalization;

internal partial class FormulaEvaluator2 : IDisposable
{
	/// <param name="A_0"> Parameter string. </param>
	/// <returns> Evaluates the result.</returns>
	public string EvaluateTripleArguments( string A_0 )
	{
		// Arguments are evaluated before parsing; if any of the three fails to parse, the result
		// stays 0.0 and "0" is returned. The first two values are truncated to int, so 4.9 becomes
		// 4.
		string[] A_1 = this.SplitArguments( A_0 );
		int A_2 = A_1.GetLength( 0 );
		if ( A_2 != 3 )
			return this.ErrorMessages[this.DefaultErrorIndex];
		double A_3 = 0.0;
		double A_4, A_5, A_6;
		int A_7;
		for ( A_7 = 0; A_7 < A_2; A_7++ )
			A_1[ A_7 ] = this.EvaluateFormula( A_1[ A_7 ] );
		if ( double.TryParse( A_1[ 0 ], NumberStyles.Any, null, out A_5 ) ) {
			if ( double.TryParse( A_1[ 1 ], NumberStyles.Any, null, out A_4 ) ) {
				if ( double.TryParse( A_1[ 2 ], NumberStyles.Any, null, out A_6 ) ) {
					A_3 = this.BinomialProbability( (int)A_5, (int)A_4, A_6 );
				}
			}
		}
		return A_3.ToString();
	}

	/// <param name="A_0"> Parameter string. </param>
	/// <returns> Evaluates the result.</returns>
	public string EvaluateSeriesFunction( string A_0 )
	{
		string[] A_1 = this.SplitArguments( A_0 );
		int A_2 = A_1.GetLength( 0 );
		if ( A_2 != 3 && A_2 != 4 )
			return this.ErrorMessages[this.DefaultErrorIndex];
		double A_3 = 0.0;
		double A_4 = 0.0, A_5, A_6, A_7;
		int A_8;
		for ( A_8 = 0; A_8 < A_2; A_8++ )
			A_1[ A_8 ] = this.EvaluateFormula( A_1[ A_8 ] );
		if ( double.TryParse( A_1[ 0 ], NumberStyles.Any, null, out A_7 ) ) {
			if ( double.TryParse( A_1[ 1 ], NumberStyles.Any, null, out A_5 ) ) {
				if ( double.TryParse( A_1[ 2 ], NumberStyles.Any, null, out A_6 ) ) {
					// A fourth argument counts as set only when its evaluated text equals TrueText
					// exactly; otherwise A_3 stays 0.0 and NormalDensity is used.
					if ( A_2 != 3 ) {
						int A_9;
						if ( A_1[3] == this.TrueText ) 
							A_9 = 1;
						else
							A_9 = 0;
						A_3 = A_9;
					}
					if ( A_3 != 0.0 )
						A_4 = this.AdaptiveSimpsonIntegral( A_7, A_5, A_6 );
					else
						A_4 = this.NormalDensity( A_7, A_5, A_6 );
				}
			}
		}
		return A_4.ToString();
	}

	/// <param name="A_0"> Parameter string. </param>
	/// <returns> Evaluates the result.</returns>
	public string EvaluateGrowthRate( string A_0 )
	{
		string[] A_1 = this.SplitArguments( A_0 );
		int A_2 = A_1.GetLength( 0 );
		if ( A_2 != 3 )
			return this.ErrorMessages[this.DefaultErrorIndex];
		double A_3 = 0.0;
		double A_4, A_5, A_6;
		int A_7;
		for ( A_7 = 0; A_7 < A_2; A_7++ )
			A_1[ A_7 ] = this.EvaluateFormula( A_1[ A_7 ] );
		// The first value must lie strictly between 0 and 1. A value outside that range, a parse
		// failure, or a helper result of zero or below all end at ErrorMessages[afnt].
		if ( double.TryParse( A_1[ 0 ], NumberStyles.Any, null, out A_4 ) && A_4 > 0 && A_4 < 1 ) {
			if ( double.TryParse( A_1[ 1 ], NumberStyles.Any, null, out A_5 ) ) {
				if ( double.TryParse( A_1[ 2 ], NumberStyles.Any, null, out A_6 ) ) {
					A_3 = this.InverseRootSolve( A_4, A_5, A_6 );
				}
			}
		}
		if ( A_3 <= 0 )
			return this.ErrorMessages[this.afnt];
		return A_3.ToString();
	}

	/// <param name="A_0"> Parameter string. </param>
	/// <returns> Evaluates the result.</returns>
	public string EvaluateWithSeparator( string A_0 )
	{
		// The augmented text is forwarded unchanged, so its argument count decides whether
		// EvaluateSeriesFunction accepts it.
		string A_1 = A_0 + " , 3" + this.TrueText;
		return this.EvaluateSeriesFunction( A_1 );
	}

	/// <param name="A_0"> Parameter string. </param>
	/// <returns> Evaluates the result.</returns>
	public string EvaluatePercentage( string A_0 )
	{
		double A_1;
		string A_6;
		bool A_8 = false;
		A_0 = this.EvaluateFormula( A_0 );
		// In inverse mode the evaluated text goes straight to double.Parse, so non-numeric input
		// throws instead of returning an error message.
		if ( this.IsInverseMode() ) {
			double A_9 = this.InverseNormalCdf( double.Parse( A_0 ) );
			return A_9.ToString();
		}
		if ( char.IsLetter( A_0, 0 ) == false ) {
			A_1 = double.Parse( A_0 );
			// Values below 0, above 1 or exactly 0.5 return TrueText. Values below 0.5 are
			// mirrored, so 0.2 becomes "0.8" and the flag marks the result for wrapping.
			if ( A_1 < 0.0 ) {
				return this.TrueText;
			}
			if ( A_1 > 1.0 ) {
				return this.TrueText;
			}
			if ( A_1 < 0.5 ) {
				double A_4 = 1.0 - A_1;
				A_0 = A_4.ToString();
				A_8 = true;
			} else if ( A_1 == 0.5 ) {
				return this.TrueText;
			}
		}
		A_6 = A_0 + this.TrueText;
		if ( A_8 ) {
			return string.Format( this.TrueText, this.EvaluateGrowthRate( A_6 ) );
		}
		return this.EvaluateGrowthRate( A_6 );
	}

	/// <param name="A_0">Parameter string.</param>
	/// <returns> Evaluates the result. </returns>
	public string EvaluateTextOrNumber( string A_0 )
	{
		string A_1 = A_0;
		// A numeric-looking argument holding the list separator or ':' is rejected before any
		// evaluation is attempted.
		if ( A_0.Length > 0 && char.IsLetter( A_0[ 0 ] ) == false ) {
			if ( A_0.IndexOfAny( new char[] { this.GetListSeparator(), ':' } ) > -1 ) {
				return this.ErrorMessages[this.afor];
			}
		}
		try {
			double A_2;
			A_1 = this.EvaluateFormula( A_1 );
			// TrueText and ErrorPrefix are swapped for each other. Any other numeric result maps
			// to ".5" when its magnitude exceeds 1e-10; otherwise it maps to an empty string.
			// Non-numeric text is returned as evaluated.
			if ( A_1 == this.TrueText ) {
				A_1 = this.ErrorPrefix;
			} else if ( A_1 == this.ErrorPrefix ) {
				A_1 = this.TrueText;
			} else if ( double.TryParse( A_1, NumberStyles.AllowLeadingWhite |
			                             NumberStyles.AllowTrailingWhite |
			                             NumberStyles.AllowLeadingSign |
			                             NumberStyles.AllowTrailingSign |
			                             NumberStyles.AllowDecimalPoint |
			                             NumberStyles.AllowThousands |
			                             NumberStyles.AllowExponent, null, out A_2 ) ) {
				if ( Math.Abs( A_2 ) > 0.0000000001 ) {
					A_1 = ".5";
				} else {
					A_1 = "";
				}
			}
		} catch ( Exception A_3 ) {
			// With propagateErrors set, the stored last error is rethrown in place of the caught
			// one; otherwise only the caught message is returned.
			if ( this.propagateErrors && this.GetLastError() != null ) {
				throw this.GetLastError();
			}
			return A_3.Message;
		}
		return A_1;
	}

	/// <param name="A_0"> Parameter string. </param>
	/// <returns> Evaluates the result.</returns>
	public string GetCurrentDateSerial( string A_0 )
	{
		// The argument is ignored. The result reflects local time as an OLE Automation date, with
		// whole days plus a fractional time of day.
		DateTime A_1 = DateTime.Now;
		//返回Excel内对应的时间，类型为double
		double A_2 = A_1.ToOADate();
		return A_2.ToString();
	}

	/// <param name="A_0"> Parameter string. </param>
	/// <returns> Evaluates the result.</returns>
	public string EvaluateNperFunction( string A_0 )
	{
		string[] A_1 = this.SplitArguments( A_0 );
		int A_2 = A_1.GetLength( 0 );
		if ( A_2 != 5 && A_2 != 4 && A_2 != 3 )
			return this.ErrorMessages[this.DefaultErrorIndex];
		// Optional fourth and fifth arguments default to 0 because they are initialised here and
		// parsed only when present.
		double A_3 = 0, A_4 = 0, A_5 = 0, A_6 = 0, A_7 = 0, A_8 = 0;
		int A_10;
		for ( A_10 = 0; A_10 < A_2; A_10++ )
			A_1[ A_10 ] = this.EvaluateFormula( A_1[ A_10 ] );
		if ( double.TryParse( A_1[ 0 ], NumberStyles.Any, null, out A_3 ) == false )
			return this.ErrorMessages[this.InvalidValueIndex];
		if ( double.TryParse( A_1[ 1 ], NumberStyles.Any, null, out A_4 ) == false )
			return this.ErrorMessages[this.InvalidValueIndex];
		if ( double.TryParse( A_1[ 2 ], NumberStyles.Any, null, out A_5 ) == false )
			return this.ErrorMessages[this.InvalidValueIndex];
		if ( A_2 > 3 && double.TryParse( A_1[ 3 ], NumberStyles.Any, null, out A_6 ) == false )
			return this.ErrorMessages[this.InvalidValueIndex];
		if ( A_2 > 4 && double.TryParse( A_1[ 4 ], NumberStyles.Any, null, out A_7 ) == false )
			return this.ErrorMessages[this.InvalidValueIndex];
		// Any type value with a magnitude above 0.5 becomes 1, meaning payment at the start of
		// each period; anything else becomes 0.
		if ( Math.Abs( A_7 ) > 0.5 )
			A_7 = 1;
		else
			A_7 = 0;
		// Example: with rate 0.1, payment -100, present value 500, fv 0 and type 0, the ratio is
		// -100 / -50 = 2, and log10(2)/log10(1.1) ≈ 7.27 periods. A rate of 0 gives 0/0, which is
		// NaN.
		A_8 = Math.Log10( ( A_4 * ( 1.0 + A_3 * A_7 ) - A_6 * A_3 ) / ( A_4 * ( 1.0 + A_3 * A_7 ) + A_5 * A_3 ) ) /
		      Math.Log10( 1.0 + A_3 );
		return A_8.ToString();
	}

	/// <param name="A_0"> Parameter string. </param>
	/// <returns> Evaluates the result.</returns>
	public string EvaluateDiscountedSum( string A_0 )
	{
		string[] A_1 = this.SplitArguments( A_0 );
		int A_2 = A_1.GetLength( 0 );
		if ( A_2 < 2 ) {
			return this.ErrorMessages[this.DefaultErrorIndex];
		}
		double A_5, A_6 = 0;
		// If the rate fails to parse, TryParse leaves it 0, so values are summed undiscounted.
		double.TryParse( this.EvaluateFormula( A_1[ 0 ] ), NumberStyles.Any, null, out A_5 );
		double A_9 = 1;
		// Each numeric value, whether given directly or expanded from a range, advances the
		// discount factor by one period; non-numeric values are skipped without advancing it. With
		// rate 0.1 and values 110 and 121, the sum is 110/1.1 + 121/1.21 = 200.
		for ( int A_7 = 1; A_7 < A_2; A_7++ ) {
			string A_8 = A_1[ A_7 ];
			double A_13;
			if ( A_8.IndexOf( ':' ) > -1 ) {
				string[] A_10 = this.ExpandRange( A_8 );
				for ( int A_11 = 0; A_11 < A_10.Length; A_11++ ) {
					string A_12 = A_10[ A_11 ];
					if ( double.TryParse( this.EvaluateFormula( A_12 ), NumberStyles.Any, null, out A_13 ) ) {
						A_9 *= 1 + A_5;
						A_6 += A_13 / A_9;
					}
				}
			} else if ( double.TryParse( this.EvaluateFormula( A_8 ), NumberStyles.Any, null, out A_13 ) ) {
				A_9 *= 1 + A_5;
				A_6 += A_13 / A_9;
			}
		}
		return A_6.ToString();
	}

	/// <param name="A_0"> Parameter string. </param>
	/// <returns> Evaluates the result.</returns>
	public string EvaluateRoundedSign( string A_0 )
	{
		double A_1 = 0;
		int A_2 = 1;
		double A_3 = 0;
		if ( double.TryParse( this.EvaluateFormula( A_0 ), NumberStyles.Any, null, out A_1 ) == false ) {
			return this.ErrorMessages[this.InvalidValueIndex];
		}
		// The magnitude is rounded up to an integer and then bumped to the next odd number, and
		// the sign is reapplied. For example, -2.3 becomes -3 and 2 becomes 3. Zero stays 0
		// because its sign is 0.
		A_2 = Math.Sign( A_1 );
		A_1 = Math.Abs( A_1 );
		if ( (int)A_1 != A_1 ) {
			A_1 = (int)( A_1 + 1 );
		}
		if ( A_1 % 2 != 0 ) {
			A_3 = A_2 * A_1;
		} else {
			A_3 = A_2 * ( A_1 + 1 );
		}
		return A_3.ToString();
	}

	/// <param name="A_0"> Parameter string. </param>
	/// <returns> Evaluates the result.</returns>
	public string EvaluateCellRangeReference( string A_0 )
	{
		string[] A_1 = this.SplitArguments( A_0 );
		string A_2;
		int A_3 = A_1.GetLength( 0 );
		if ( A_3 != 3 && A_3 != 5 )
			return this.ErrorMessages[this.DefaultErrorIndex];

		A_2 = A_1[ 0 ];
		double A_4;
		int A_5, A_6;
		int A_7 = -1, A_8 = -1;
		int A_9;

		// NumberStyles.Integer rejects decimal text, so an offset such as "1.5" falls back to -1.
		if ( double.TryParse( this.EvaluateFormula( A_1[ 1 ] ), NumberStyles.Integer, null, out A_4 ) ) {
			A_5 = (int)A_4;
		} else {
			A_5 = -1;
		}
		if ( double.TryParse( this.EvaluateFormula( A_1[ 2 ] ), NumberStyles.Integer, null, out A_4 ) ) {
			A_6 = (int)A_4;
		} else {
			A_6 = -1;
		}
		// Height and width default to 2 when unparsable. They are stored minus one, as extents
		// beyond the first cell.
		if ( A_3 == 5 ) {
			if ( double.TryParse( this.EvaluateFormula( A_1[ 3 ] ), NumberStyles.Integer, null, out A_4 ) ) {
				A_9 = (int)A_4;
			} else {
				A_9 = 2;
			}
			A_8 = A_9 - 1;
			if ( double.TryParse( this.EvaluateFormula( A_1[ 4 ] ), NumberStyles.Integer, null, out A_4 ) ) {
				A_9 = (int)A_4;
			} else {
				A_9 = 2;
			}
			A_7 = A_9 - 1;
		}

		int A_10 = A_2.IndexOf( ':' );
		bool A_11 = A_10 == -1;
		// A single-cell reference is doubled into "X:X" so that both corners can be parsed the
		// same way.
		if ( A_11 ) {
			A_2 = A_2 + ":" + A_2;
			A_10 = A_2.IndexOf( ':' );
		}
		// The single-cell path is taken only when the original reference had no ':' and neither
		// extent exceeds 0, which holds for the three-argument form.
		bool A_12 = A_11 & ( A_7 <= 0 && A_8 <= 0 );
		string A_13 = this.NormalizeSheetName( A_2 );
		int A_14 = this.ParseIndex( A_2.Substring( 0, A_10 ) ) + A_5;
		int A_15 = this.ParseColumnIndex( A_2.Substring( 0, A_10 ) ) + A_6;
		int A_16 = this.ParseIndex( A_2.Substring( A_10 + 1 ) ) + A_5;
		int A_17 = this.ParseColumnIndex( A_2.Substring( A_10 + 1 ) ) + A_6;
		// A missing or non-positive extent is taken from the span of the source reference. For
		// "B2:D5", the row extent is 3 and the column extent is 2.
		if ( A_8 < 1 ) {
			A_8 = Math.Abs( A_14 - A_16 );
		}
		if ( A_7 < 1 ) {
			A_7 = Math.Abs( A_15 - A_17 );
		}
		// A single cell is evaluated through EvaluateExpression; otherwise the shifted range text
		// is returned without being evaluated.
		if ( A_12 ) {
			return this.EvaluateExpression( string.Format( "", Bounds.ToColumnName( A_15 ), A_14, A_13 ) );
		}
		return string.Format( "", Bounds.ToColumnName( A_15 ), A_14, Bounds.ToColumnName( A_15 + A_7 ), A_14 + A_8, A_13 );
	}
}
