/*
 * Spreadsheet statistical functions that each take one argument string, split it on
 * ArgumentSeparator2, evaluate the pieces with EvaluateFormulaText and return the result as a
 * string, or an entry of ErrorMessages on a bad count or value. Range and list arguments go
 * through ParseNumericValues, which keeps only entries that parse as numbers, or
 * ParseValuesWithLogicals, which keeps every non-empty entry and turns a match of DateBasisToken
 * into 1 and other text into 0. The public methods then sort these arrays, run them through the
 * StandardDeviation, SampleVariance or IntegrateSimpson helpers, or apply a closed formula.
 */
using System;
using System.Collections;

namespace Spire.Spreadsheet.Grid
{
	internal partial class GridFormulaEngine : FormulaEngineBase
	{
		#region public functions
		/// <summary>
		/// Expects a value list and a 1-based rank; for values {5, 1, 3} and rank 2 the sorted
		/// array is {1, 3, 5} and the result is 3.
		/// </summary>
		public string KthSmallest(string strMsg)
		{
			double tmpvalue;
			string[] strArray = strMsg.Split(ArgumentSeparator2);
			int len = strArray.GetLength(0);
			if( len != 2 ) 
			{
				return ErrorMessages[ArgumentCountIndex];
			}

			string strTmp = EvaluateFormulaText(strArray[1]);
			int K = 0;
			// NumberStyles.Integer rejects a fractional rank such as 2.5, which then returns the
			// AltResultIndex error.
			if(!Double.TryParse( strTmp, System.Globalization.NumberStyles.Integer, null, out tmpvalue)) return ErrorMessages[AltResultIndex];
			K = (int)tmpvalue;

			double[] dbArray = ParseNumericValues(strArray[0]);
			int len2 = dbArray.GetLength(0);
			if( K < 1 || len2 < K ) return ErrorMessages[AltResultIndex];

			Array.Sort(dbArray);
			return dbArray[K-1].ToString();
		}

		/// <summary>
		/// Returns (a - b) / c for three scalar arguments, so 10, 4, 2 gives 3; any argument that
		/// fails to parse makes the result "0" rather than an error message.
		/// </summary>
		public string ComputeDifferenceRatio(string strMsg)
		{
			double[] Args = new double[3];
			double dbValue = 0.0;
			string[] strArray = strMsg.Split(ArgumentSeparator2);
			int len = strArray.GetLength(0);
			if( len != 3 ) 
			{
				return ErrorMessages[ArgumentCountIndex];
			}
			for(int i=0;i<len;i++)
				strArray[i] = EvaluateFormulaText(strArray[i]);
			if( !Double.TryParse( strArray[0], System.Globalization.NumberStyles.Any, null, out Args[0] ))
				return dbValue.ToString();
			if( !Double.TryParse( strArray[1], System.Globalization.NumberStyles.Any, null, out Args[1] ))
				return dbValue.ToString();
			if( !Double.TryParse( strArray[2], System.Globalization.NumberStyles.Any, null, out Args[2] ))
				return dbValue.ToString();
			dbValue = (Args[0] - Args[1]) / Args[2];
			return dbValue.ToString();
		}

		public string VarianceOfValues(string strMsg)
		{
			double[] dbArray = ParseNumericValues(strMsg);
			int len = dbArray.GetLength(0);
			if( len < 2 )
			{
				return ErrorMessages[AltResultIndex];
			}
			double mean;
			return StandardDeviation(dbArray, out mean).ToString();
		}

		public string VarianceIncludingText(string strMsg)
		{
			double[] dbArray = ParseValuesWithLogicals(strMsg);
			int len = dbArray.GetLength(0);
			if( len < 2 )
			{
				return ErrorMessages[AltResultIndex];
			}
			double mean;
			return StandardDeviation(dbArray, out mean).ToString();
		}

		/// <summary>
		/// Scales the StandardDeviation result by sqrt((n - 1) / n); for 4 values the factor is
		/// sqrt(3) / 2, about 0.866.
		/// </summary>
		public string SampleStandardDeviation(string strMsg)
		{
			double[] dbArray = ParseNumericValues(strMsg);
			int len = dbArray.GetLength(0);
			if( len < 2 )
			{
				return ErrorMessages[AltResultIndex];
			}
			double mean;
			double stdev = StandardDeviation(dbArray, out mean);
			return ( stdev * Math.Sqrt(len - 1) / Math.Sqrt(len) ).ToString();
		}

		public string SampleStandardDeviationIncludingText(string strMsg)
		{
			double[] dbArray = ParseValuesWithLogicals(strMsg);
			int len = dbArray.GetLength(0);
			if( len < 2 )
			{
				return ErrorMessages[AltResultIndex];
			}
			double mean;
			double stdev = StandardDeviation(dbArray, out mean);
			return ( stdev * Math.Sqrt(len - 1) / Math.Sqrt(len) ).ToString();
		}

		/// <summary>
		/// Takes the Y list first and the X list second; the lists need the same length and more
		/// than two values, and both failures return the ArgumentCountIndex error.
		/// </summary>
		public string StandardErrorOfRegression(string strMsg)
		{
			string[] strArray = strMsg.Split(ArgumentSeparator2);
			int len = strArray.GetLength(0);
			if( len != 2 )
			{
				return ErrorMessages[ArgumentCountIndex];
			}
			double[] arrayY = ParseNumericValues(strArray[0]);
			double[] arrayX = ParseNumericValues(strArray[1]);
			int n = arrayX.GetLength(0);
			if( n <= 2 || n != arrayY.GetLength(0) )
			{
				return ErrorMessages[ArgumentCountIndex];
			}
			double avgX = 0, avgY = 0;
			for(int i=0;i<n;i++)
			{
				avgX += arrayX[i];
				avgY += arrayY[i];
			}
			avgX /= n;
			avgY /= n;
			double sumXY = 0, sumXX = 0, sumYY = 0;
			for(int i=0;i<n;i++)
			{
				double dx = arrayX[i] - avgX;
				double dy = arrayY[i] - avgY;
				sumXY += dx * dy;
				sumXX += dx * dx;
				sumYY += dy * dy;
			}
			// Uses the centred sums: sqrt((Syy - Sxy^2 / Sxx) / (n - 2)), the n - 2 matching the
			// more-than-two-values check above.
			double dbValue = Math.Sqrt( (sumYY - sumXY * sumXY / sumXX) / (n - 2) );
			return dbValue.ToString();
		}

		public string TrimmedMean(string strMsg)
		{
			string[] strArray = strMsg.Split(ArgumentSeparator2);
			double I,l;
			int len = strArray.GetLength(0);
			if( len != 2 ) 
			{
				return ErrorMessages[ArgumentCountIndex];
			}
			string strTmp = EvaluateFormulaText( strArray[1] );
			
			if( ! Double.TryParse( strTmp, System.Globalization.NumberStyles.Any, null, out I ) )
			{
				return ErrorMessages[AltResultIndex];
			}
			double [] array = ParseNumericValues( strArray[0] );
			int lenofarray = array.GetLength(0);

			// The trim count per end is floor(fraction * n) / 2 with integer division; for n = 10
			// and 0.2 this gives 2 / 2 = 1, so one value is dropped from each end.
			int t = (int)(I*lenofarray);
			t /= 2;
			// At least one value must be trimmed from each end and at least one must remain,
			// otherwise the AltResultIndex error is returned.
			if( t < 1 || 2*t >= lenofarray )
			{
				return ErrorMessages[AltResultIndex];
			}
			Array.Sort(array);

			double k1 =0;
			// Reuses lenofarray as the exclusive upper bound n - t, so the loop sums sorted
			// indices t to n - t - 1 and the divisor below is n - 2t.
			lenofarray -= t;
			for(int i=t;i<lenofarray;i++)
				k1+=array[i];
			l = k1/(lenofarray - t);
			return l.ToString();
		}

		public string Mean(string strMsg)
		{
			double[] dbArray = ParseNumericValues(strMsg);
			return SampleVariance(dbArray).ToString();
		}

		public string MeanIncludingText(string strMsg)
		{
			double[] dbArray = ParseValuesWithLogicals(strMsg);
			return SampleVariance(dbArray).ToString();
		}

		public string CorrectedVariance(string strMsg)
		{
			double[] dbArray = ParseNumericValues(strMsg);
			int len = dbArray.GetLength(0);
			// Scales SampleVariance by (n - 1) / n; for 5 values the factor is 0.8.
			return ( (len - 1) * SampleVariance(dbArray) / len ).ToString();
		}

		public string CorrectedVarianceIncludingText(string strMsg)
		{
			double[] dbArray = ParseValuesWithLogicals(strMsg);
			int len = dbArray.GetLength(0);
			return ( (len - 1) * SampleVariance(dbArray) / len ).ToString();
		}

		/// <summary>
		/// Arguments are x, shape (second) and scale (third), with an optional fourth flag; without
		/// the flag the density branch is used.
		/// </summary>
		public string WeibullDistribution(string strMsg)
		{
		
			double[] Args = new double[3];
			double dbValue = 0.0;
			double dbBeta =0;
			double dbAlpha = 0 ;
			double dbCumulative = 0.0;
			string[] strArray = strMsg.Split(ArgumentSeparator2);
			int len = strArray.GetLength(0);
			if( len != 4 && len != 3 )
			{
				return ErrorMessages[ArgumentCountIndex];
			}
			for(int i=0;i<len;i++)
				strArray[i] = EvaluateFormulaText(strArray[i]);
			if(!Double.TryParse( strArray[0], System.Globalization.NumberStyles.Any, null, out Args[0] ))
				return dbValue.ToString();
			if(!Double.TryParse( strArray[1], System.Globalization.NumberStyles.Any, null, out Args[1] ))
				return dbValue.ToString();
			if(!Double.TryParse( strArray[2], System.Globalization.NumberStyles.Any, null, out Args[2] ))
				return dbValue.ToString();
			if( len != 3 )
			{
				// The flag is compared case-sensitively, against DateBasisToken or the string
				// returned by the helper call; any other text selects the density.
				if( strArray[3] == DateBasisToken || strArray[3] == XamlGeneratedNamespace.GeneratedInternalTypeHelper.DecryptString("", 8) )
					dbCumulative = 1;
				else
					dbCumulative = 0;
			}
			
			dbBeta = Args[1];
			dbAlpha = Args[2];
			if(dbCumulative != 0)
			{
				// Cumulative form 1 - exp(-(x / scale)^shape); at x equal to the scale this is 1 -
				// e^-1, about 0.632 for any shape.
				dbValue = 1-Math.Exp(-Math.Pow(Args[0]/dbAlpha,dbBeta));
			}
			else
			{
				// Density form shape / scale^shape * x^(shape - 1) * exp(-(x / scale)^shape).
				dbValue=dbBeta/Math.Pow(dbAlpha,dbBeta)*Math.Pow(Args[0],dbBeta-1)*Math.Exp(-Math.Pow(Args[0]/dbAlpha,dbBeta));
			}
			return System.Convert.ToString(dbValue);
		}

		/// <summary>
		/// The first argument is the sample list and the second the tested value; an optional third
		/// argument overrides the sigma from StandardDeviation, while mean still comes from its out
		/// parameter.
		/// </summary>
		public string ZTestProbability(string strMsg)
		{
			double x, sigma, mean;
			string[] strArray = strMsg.Split(ArgumentSeparator2);
			int len = strArray.GetLength(0);
			if( len != 2 && len != 3 )
			{
				return ErrorMessages[ArgumentCountIndex];
			}
			string strTmp = EvaluateFormulaText(strArray[1]);
			if( !Double.TryParse( strTmp, System.Globalization.NumberStyles.Any, null, out x ))
			{
				return ErrorMessages[AltResultIndex];
			}
			double[] array = ParseNumericValues(strArray[0]);
			sigma = StandardDeviation(array, out mean);
			if( len == 3 )
			{
				// The return value of TryParse is ignored, so an unparsable third argument leaves
				// sigma at 0, the value TryParse assigns on failure.
				Double.TryParse( EvaluateFormulaText(strArray[2]), System.Globalization.NumberStyles.Any, null, out sigma );
			}
			// Builds z = (mean - x) / (sigma / sqrt(n)) over the sample count and returns 1 minus
			// IntegrateSimpson(z, 0, 1).
			double dbValue = 1 - IntegrateSimpson((mean - x) / (sigma / Math.Sqrt(array.GetLength(0))), 0, 1);
			return dbValue.ToString();
		}
		#endregion

		#region private functions
		/// <summary>
		/// Flattens an argument list into numbers: a piece containing ':' is expanded by
		/// ExpandRangeReferences2 into entries that are each evaluated, while other pieces are
		/// evaluated directly.
		/// </summary>
		private double[] ParseNumericValues(string strTmp)
		{
			double dbValue=0.0;
			string strValue;
			string strRetMsg="";
			ArrayList arrayList = new ArrayList();
			string[] strArray = strTmp.Split(ArgumentSeparator2);
			int len = strArray.GetLength(0);
			for(int i=0;i<len;i++)
			{
				if(strArray[i].IndexOf(':')>-1)
				{
					string[] strArray1 = ExpandRangeReferences2(strArray[i]);
					int len1 = strArray1.Length;
					for(int j=0;j<len1;j++)
					{
						strValue = strArray1[j];
						try
						{
							// Exceptions from evaluation are swallowed so one bad cell does not
							// abort the whole list.
							strRetMsg = EvaluateFormulaText(strValue);
						}
						catch{}
						// Entries that are empty or not numeric are dropped, so callers count only
						// numeric values; currency symbols and parentheses are not accepted.
						if( strRetMsg.Length > 0 && Double.TryParse( strRetMsg, System.Globalization.NumberStyles.AllowLeadingWhite | System.Globalization.NumberStyles.AllowTrailingWhite | System.Globalization.NumberStyles.AllowLeadingSign | System.Globalization.NumberStyles.AllowTrailingSign | System.Globalization.NumberStyles.AllowDecimalPoint | System.Globalization.NumberStyles.AllowThousands | System.Globalization.NumberStyles.AllowExponent, null, out dbValue ) )
						{
							arrayList.Add(dbValue);
						}
					}
				}
				else
				{
					strValue = strArray[i];
					try
					{
						strRetMsg = EvaluateFormulaText(strValue);
					}
					catch{}
					if( strRetMsg.Length > 0 && Double.TryParse( strRetMsg, System.Globalization.NumberStyles.AllowLeadingWhite | System.Globalization.NumberStyles.AllowTrailingWhite | System.Globalization.NumberStyles.AllowLeadingSign | System.Globalization.NumberStyles.AllowTrailingSign | System.Globalization.NumberStyles.AllowDecimalPoint | System.Globalization.NumberStyles.AllowThousands | System.Globalization.NumberStyles.AllowExponent, null, out dbValue ) )
					{
						arrayList.Add(dbValue);
					}
				}
			}
			return (double[])arrayList.ToArray(typeof(double));
		}

		/// <summary>
		/// Walks the argument list the same way as ParseNumericValues, but every non-empty entry
		/// yields one value.
		/// </summary>
		private double[] ParseValuesWithLogicals(string strTmp)
		{
			double dbValue=0.0;
			string strValue;
			string strRetMsg="";
			ArrayList arrayList = new ArrayList();
			string[] strArray = strTmp.Split(ArgumentSeparator2);
			int len = strArray.GetLength(0);
			for(int i=0;i<len;i++)
			{
				if(strArray[i].IndexOf(':')>-1)
				{
					string[] strArray1 = ExpandRangeReferences2(strArray[i]);
					int len1 = strArray1.Length;
					for(int j=0;j<len1;j++)
					{
						strValue = strArray1[j];
						try
						{
							strRetMsg = EvaluateFormulaText(strValue);
						}
						catch{}
						if( strRetMsg.Length > 0 )
						{
							// The comparison is against the upper-cased text, so it ignores case;
							// a match counts as 1.
							if( strRetMsg.ToUpper() == DateBasisToken ) dbValue = 1;
							else Double.TryParse( strRetMsg, System.Globalization.NumberStyles.AllowLeadingWhite | System.Globalization.NumberStyles.AllowTrailingWhite | System.Globalization.NumberStyles.AllowLeadingSign | System.Globalization.NumberStyles.AllowTrailingSign | System.Globalization.NumberStyles.AllowDecimalPoint | System.Globalization.NumberStyles.AllowThousands | System.Globalization.NumberStyles.AllowExponent, null, out dbValue );
							arrayList.Add(dbValue);
						}
					}
				}
				else
				{
					strValue = strArray[i];
					try
					{
						strRetMsg = EvaluateFormulaText(strValue);
					}
					catch{}
					if( strRetMsg.Length > 0 )
					{
						if( strRetMsg.ToUpper() == DateBasisToken ) dbValue = 1;
						else Double.TryParse( strRetMsg, System.Globalization.NumberStyles.AllowLeadingWhite | System.Globalization.NumberStyles.AllowTrailingWhite | System.Globalization.NumberStyles.AllowLeadingSign | System.Globalization.NumberStyles.AllowTrailingSign | System.Globalization.NumberStyles.AllowDecimalPoint | System.Globalization.NumberStyles.AllowThousands | System.Globalization.NumberStyles.AllowExponent, null, out dbValue );
						arrayList.Add(dbValue);
					}
				}
			}
			return (double[])arrayList.ToArray(typeof(double));
		}
		#endregion
	}
}
