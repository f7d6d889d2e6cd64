using System;
using System.Collections.Generic;
using System.Linq;

namespace BRASATEC.Analysis
{
	/// <summary>
	/// Provides utility functions involved in utilizing the piecewise linear coding.
	/// </summary>
	public static class PiecewiseCoding
	{
		/// <summary>
		/// This maps min to max onto the range -(n-1) to +(n-1). For example, with levels 10, 20
		/// and 30, the value 20 maps to 0. Equal min and max divides by zero.
		/// </summary>
		static double RescaleTerm(IEnumerable<double> values, double value)
		{
			double iNumberOfLevelsMinus1 = values.Count() - 1;
			double min = values.Min();
			double max = values.Max();
			return 2 * (value - min) * iNumberOfLevelsMinus1 / (max - min) - iNumberOfLevelsMinus1;
		}

		/// <summary>
		/// Codes values within an attribute given a list of levels.
		/// </summary>
		/// <param name="values">the 0-based list of levels of values for this piecewise attribute</param>
		/// <param name="value">the value to be coded between the piecewise levels.</param>
		/// <returns>a list of piecewise coded values.</returns>
		public static IEnumerable<double> Code(IEnumerable<double> values, double value, bool extrapolationerror = true)
		{
			// A list of n levels yields n-1 coded parameters, so a single level gives an empty
			// result.
			int iTomiteTros = values.Count();

			// we have 0 - (nlevels - 1) parameters.
			double[] scaledcoding = new double[iTomiteTros - 1];

			// NOTE: This matches the previous logic in MarketSim.
			double[] scaledvalues = values.Select<double, double>(
				(v) =>
				{
					return RescaleTerm(values, v);
				}).ToArray();

			// Both the input and the levels are rescaled the same way, so comparisons happen in
			// scaled space.
			double dScaledInput = RescaleTerm(values, value);

			if (dScaledInput < scaledvalues.Min())
			{
				if (extrapolationerror)
				{
					throw new Exception(
						string.Format(
							"A value of {0} was specified for a piecewise attribute.  The minimum value is {1}.",
							value,
							values.Min()));
				}
				// return an all-zero coding.
				return scaledcoding;
			}
			else if (dScaledInput > scaledvalues.Max())
			{
				if (extrapolationerror)
				{
					throw new Exception(
						string.Format(
							"A value of {0} was specified for a piecewise attribute.  The maximum value is {1}.",
							value,
							values.Max()));
				}
				// return an all-zero coding.
				return scaledcoding;
			}

			for (int iLev = 0; iLev < iTomiteTros - 1; iLev++)
			{
				// The levels are assumed to be in ascending order. The loop stops at the first
				// level beyond the input.
				if (dScaledInput < scaledvalues[iLev])
				{
					break;
				}

				// The first parameter holds the capped scaled value itself. Later ones hold the
				// increment over the previous level.
				scaledcoding[iLev] = Math.Min(dScaledInput, scaledvalues[iLev + 1]);
				if (iLev > 0)
				{
					scaledcoding[iLev] -= scaledvalues[iLev];
				}
			}
			return scaledcoding;
		}
	}
}
