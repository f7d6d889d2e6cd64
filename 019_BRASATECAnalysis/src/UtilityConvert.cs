/*
 * Holds conjoint utility vectors for many respondents, rescales them in several ways and derives
 * attribute importances with weighted means and standard deviations. Create sets the attribute
 * model and the expected vector length. AddRecord stores copies with a weight and drops cached
 * results, and the Get methods compute on first request and cache their results. Each conversion
 * walks the utility vector in model order: main-effect attributes first, each taking a number of
 * positions set by its coding method, then interaction terms. The static Rescale and
 * GetImportances apply the same rules to a single vector without storing it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BRASATEC.Data;
using BRASATEC.Data.Conjoint;

namespace BRASATEC.Analysis
{
	public class UtilityConvert
	{
		public int RespondentCount => lstWeights.Count;
		public double SumWeights => lstWeights.Sum();
		public double EffectiveSampleSize
		{
			get
			{
				// No records gives 0 instead of calling Statistics.EffectiveSampleSize on an empty
				// list.
				if (lstWeights.Count() == 0) return 0;
				return Statistics.EffectiveSampleSize(lstWeights);
			}
		}

		private BRASATEC.Data.Conjoint.IAttributeModel AttributeModel;
		/// <summary>
		/// Each entry is a private copy of the vector passed to AddRecord, parallel by index to
		/// lstWeights.
		/// </summary>
		private List<double[]> lstUtilities = new List<double[]>();
		private List<double>   lstWeights   = new List<double>();
		private bool bNoneOption;
		private int iVariableCount;

		/// <summary>
		/// Caches of averages and standard deviations per conversion type, filled by
		/// GetAverageUtilities and emptied by AddRecord.
		/// </summary>
		private Dictionary<UtilityConversionType, double[]> dicAvgUtilities    = new Dictionary<UtilityConversionType, double[]>();
		private Dictionary<UtilityConversionType, double[]> dicUtilitiesStdDev = new Dictionary<UtilityConversionType, double[]>();

		private UtilityConvert()
		{
		}

		/// <summary>
		/// Converts one vector without keeping it: a throwaway instance supplies the model and
		/// expected length, and the caller's array is cloned so it is not changed. A type with no
		/// case here returns the plain copy.
		/// </summary>
		public static double[] Rescale(UtilityConversionType type,
		                               BRASATEC.Data.Conjoint.IAttributeModel modelinfo, bool bNoneOption,
		                               double[] adUtilities)
		{
			UtilityConvert basic = Create(modelinfo, bNoneOption);
			if (adUtilities.Length != basic.iVariableCount)
				throw new Exception(string.Format(
					"The number of utilities ({0}) does not match the number of variables expected ({1}).",
					adUtilities.Length, basic.iVariableCount));
			
			double[] adConvertedUtilities = (double[]) adUtilities.Clone();
			switch (type)
			{
				case UtilityConversionType.ZeroCentered: 
					basic.ZeroCenter(ref adConvertedUtilities);
					break;
				case UtilityConversionType.ZeroFloored:
					basic.ZeroFloor(ref adConvertedUtilities);
					break;
				case UtilityConversionType.Points:
					basic.Points(ref adConvertedUtilities);
					break;
				case UtilityConversionType.Diffs:
					basic.Diffs(ref adConvertedUtilities);
					break;
				case UtilityConversionType.ZeroCenteredDiffs:
					basic.ZeroCenteredDiffs(ref adConvertedUtilities);
					break;
			}

			return adConvertedUtilities;

		}

		/// <summary>
		/// Importance of each attribute as its share of the summed utility ranges. Qualitative
		/// attributes use the spread of their level utilities. Linear and other non-Brands methods
		/// use the spread of level values times the absolute coefficient and take one utility.
		/// Brands take no utility and score 0. For example, qualitative utilities 1, -2, 0.5 give
		/// range 3, and level values 10 to 50 with coefficient -0.05 give 2, so the shares are 0.6
		/// and 0.4.
		/// </summary>
		public static double[] GetImportances(
			BRASATEC.Data.Conjoint.IAttributeModel modelinfo,
			double[] adUtilities)
		{
			double[] adImportances = new double[modelinfo.AttributeCount];

			double dTotalImportance = 0;
			int iAttrributesConsidered = 0;
			
			// Position in adUtilities of the current attribute's first utility; advanced only by
			// attributes that own utilities.
			int iAttrUtility = 0;
			for (int iAttr = 0; iAttr < modelinfo.AttributeCount; iAttr++)
			{
				adImportances[iAttr] = 0;
				switch (modelinfo.GetAttributeCodingMethod(iAttr))
				{
					case BRASATEC.Data.Conjoint.AttributeCodingMethod.Qualitative:
						double dMin = adUtilities[iAttrUtility];
						double dMax = adUtilities[iAttrUtility];
						for (int iLevel = 0; iLevel < modelinfo.GetAttributeLevelCount(iAttr); iLevel++)
						{
							dMin = Math.Min(dMin, adUtilities[iAttrUtility]);
							dMax = Math.Max(dMax, adUtilities[iAttrUtility]);
							iAttrUtility++;
						}

						adImportances[iAttr] = dMax - dMin;
						dTotalImportance += adImportances[iAttr];
						iAttrributesConsidered++;
						break;

					case BRASATEC.Data.Conjoint.AttributeCodingMethod.Brands:
						break;

					case BRASATEC.Data.Conjoint.AttributeCodingMethod.Linear:
					default:
						double dLinMin = modelinfo.GetAttributeLevelValue(iAttr, 0, false);
						double dLinMax = modelinfo.GetAttributeLevelValue(iAttr, 0, false);
						for (int iLevel = 0; iLevel < modelinfo.GetAttributeLevelCount(iAttr); iLevel++)
						{
							dLinMin = Math.Min(dLinMin, modelinfo.GetAttributeLevelValue(iAttr, iLevel, false));
							dLinMax = Math.Max(dLinMax, modelinfo.GetAttributeLevelValue(iAttr, iLevel, false));
						}

						// The post-increment reads the attribute's single coefficient and moves
						// past it.
						adImportances[iAttr] = (dLinMax - dLinMin)*Math.Abs(adUtilities[iAttrUtility++]);
						dTotalImportance += adImportances[iAttr];
						iAttrributesConsidered++;
						break;
				}
			}

			if (dTotalImportance != 0)
			{
				for (int i = 0; i < modelinfo.AttributeCount; i++) adImportances[i] /= dTotalImportance;
			}
			else
			{
				// When every range is zero, each attribute, Brands included, gets an equal share
				// of 1 over the number of non-Brands attributes.
				for (int i = 0; i < modelinfo.AttributeCount; i++) adImportances[i] = 1.0/iAttrributesConsidered;
			}

			return adImportances;
		}

		/// <summary>
		/// The only way to build an instance; the expected length is the parameter count the model
		/// reports for categorical coding with the given none option.
		/// </summary>
		public static UtilityConvert Create(IAttributeModel modelinfo, bool bNoneOption)
		{
			return new UtilityConvert
			{
				AttributeModel = modelinfo,
				bNoneOption = bNoneOption,
				iVariableCount = modelinfo.GetCodedParameterCount(VariableCodingMethod.Categorical, true, bNoneOption),
			};
		}


		/// <summary>
		/// Rejects a vector of the wrong length. When any utility average is cached, both utility
		/// caches and the importance results are dropped so later Get calls recompute with the new
		/// record.
		/// </summary>
		public void AddRecord(double[] adUtilities, double weight = 1)
		{
			if (adUtilities.Length != iVariableCount)
				throw new Exception(string.Format(
					"The number of utilities ({0}) does not match the number of variables expected ({1}).",
					adUtilities.Length, iVariableCount));

			lstUtilities.Add((double[]) adUtilities.Clone());
			lstWeights.Add(weight);

			if (dicAvgUtilities.Keys.Count() > 0)
			{
				dicAvgUtilities.Clear();
				dicUtilitiesStdDev.Clear();

				adAvgImportances = null;
				adImportancesStdDev = null;
			}

		}


		/// <summary>
		/// Results are computed once per type and cached; the returned arrays are the cached
		/// instances, so changing them changes later results.
		/// </summary>
		public void GetAverageUtilities(UtilityConversionType type, out double[] adAvgUtilities, out double[] adStdDeviations)
		{
			if (dicAvgUtilities.ContainsKey(type) == false)
			{
				int ll = iVariableCount;
				double[] adSum = new double[ll];
				double[] adSumSquared = new double[ll];

				for (int i = 0; i < lstUtilities.Count; i++)
				{
					// Conversions work in place, so each stored vector is cloned first.
					double[] adConvertedUtilities = (double[]) lstUtilities[i].Clone();

					double dWeight = lstWeights[i];
					switch (type)
					{
						case UtilityConversionType.ZeroCentered:
							ZeroCenter(ref adConvertedUtilities);
							break;
						case UtilityConversionType.ZeroFloored:
							ZeroFloor(ref adConvertedUtilities);
							break;
						case UtilityConversionType.Points:
							Points(ref adConvertedUtilities);
							break;
						case UtilityConversionType.Diffs:
							Diffs(ref adConvertedUtilities);
							break;
						case UtilityConversionType.ZeroCenteredDiffs:
							ZeroCenteredDiffs(ref adConvertedUtilities);
							break;
					}

					for (int j = 0; j < ll; j++)
					{
						adSum[j] += adConvertedUtilities[j]*dWeight;
						adSumSquared[j] += adConvertedUtilities[j]*adConvertedUtilities[j]*dWeight;
					}
				}

				double[] adAvgUtilitiesD = new double[ll];
				double[] adUtilitiesStdDevD = new double[ll];

				// With no records or a non-positive total weight, the zero-filled arrays are
				// cached unchanged.
				if (lstUtilities.Count >= 1)
				{
					double dCount = lstWeights.Sum();
					if (dCount > 0)
					{
						for (int i = 0; i < ll; i++)
						{
							adAvgUtilitiesD[i] = adSum[i]/dCount;
							if (NumberExtensions.IsValid(adAvgUtilitiesD[i]) == false) adAvgUtilitiesD[i] = 0;

							// Weighted standard deviation with divisor total weight minus mean
							// weight; with unit weights this is n - 1. For values 2, 4, 6: sum 12,
							// squares 56, 56 - 144/3 = 8, 8/2 = 4, giving 2.
							adUtilitiesStdDevD[i] =
								Math.Sqrt((adSumSquared[i] - adSum[i]*adSum[i]/dCount)/(dCount - lstWeights.Average()));
							// A single unit-weight record makes the divisor 0; any result IsValid
							// rejects is stored as 0.
							if (NumberExtensions.IsValid(adUtilitiesStdDevD[i]) == false) adUtilitiesStdDevD[i] = 0;
						}
					}
				}

				dicAvgUtilities[type] = adAvgUtilitiesD;
				dicUtilitiesStdDev[type] = adUtilitiesStdDevD;
			}

			adAvgUtilities = dicAvgUtilities[type];
			adStdDeviations = dicUtilitiesStdDev[type];
		}

		double[] adAvgImportances = null;
		double[] adImportancesStdDev = null;

		/// <summary>
		/// Computes the same per-record importances as GetImportances, then weighted mean and
		/// standard deviation as in GetAverageUtilities, cached until AddRecord clears it.
		/// </summary>
		public void GetAverageImportances(out double[] adImportances, out double[] adStdDeviations)
		{
			if (adAvgImportances == null)
			{
				int ll = AttributeModel.AttributeCount;
				double[] adSum = new double[ll];
				double[] adSumSquared = new double[ll];
				// Reused for every record; each entry is reset inside the attribute loop before
				// use.
				double[] adImportanceResponse = new double[AttributeModel.AttributeCount];

				for (int i = 0; i < lstUtilities.Count; i++)
				{
					double[] adandUtilities = (double[]) lstUtilities[i].Clone();

					double dWeight = lstWeights[i];

					double dTotalImportance = 0;
					int iAttrributesConsidered = 0;
					int iAttrUtility = 0;
					for (int iAttr = 0; iAttr < AttributeModel.AttributeCount; iAttr++)
					{
						adImportanceResponse[iAttr] = 0;
						switch (AttributeModel.GetAttributeCodingMethod(iAttr))
						{
							case BRASATEC.Data.Conjoint.AttributeCodingMethod.Qualitative:
								double dMin = adandUtilities[iAttrUtility];
								double dMax = adandUtilities[iAttrUtility];
								for (int iLevel = 0; iLevel < AttributeModel.GetAttributeLevelCount(iAttr); iLevel++)
								{
									dMin = Math.Min(dMin, adandUtilities[iAttrUtility]);
									dMax = Math.Max(dMax, adandUtilities[iAttrUtility]);
									iAttrUtility++;
								}

								adImportanceResponse[iAttr] = dMax - dMin;
								dTotalImportance += adImportanceResponse[iAttr];
								iAttrributesConsidered++;
								break;

							case BRASATEC.Data.Conjoint.AttributeCodingMethod.Brands:
								break;

							case BRASATEC.Data.Conjoint.AttributeCodingMethod.Linear:
							default:
								double dLinMin = AttributeModel.GetAttributeLevelValue(iAttr, 0, false);
								double dLinMax = AttributeModel.GetAttributeLevelValue(iAttr, 0, false);
								for (int iLevel = 0; iLevel < AttributeModel.GetAttributeLevelCount(iAttr); iLevel++)
								{
									dLinMin = Math.Min(dLinMin, AttributeModel.GetAttributeLevelValue(iAttr, iLevel, false));
									dLinMax = Math.Max(dLinMax, AttributeModel.GetAttributeLevelValue(iAttr, iLevel, false));
								}

								adImportanceResponse[iAttr] = (dLinMax - dLinMin)*Math.Abs(adandUtilities[iAttrUtility++]);
								dTotalImportance += adImportanceResponse[iAttr];
								iAttrributesConsidered++;
								break;
						}
					}

					// Same zero-total fallback as GetImportances, applied per record.
					if (dTotalImportance != 0)
						for (int k = 0; k < AttributeModel.AttributeCount; k++) adImportanceResponse[k] /= dTotalImportance;
					else
						for (int k = 0; k < AttributeModel.AttributeCount; k++) adImportanceResponse[k] = 1.0/iAttrributesConsidered;

					for (int j = 0; j < ll; j++)
					{
						adSum[j] += adImportanceResponse[j] * dWeight;
						adSumSquared[j] += adImportanceResponse[j] * adImportanceResponse[j] * dWeight;
					}
				}

				double[] adImportanceAverageD = new double[ll];
				double[] adImportanceStdDevD = new double[ll];

				if (lstUtilities.Count >= 1)
				{
					double dCount = lstWeights.Sum();
					if (dCount > 0)
					{
						for (int i = 0; i < ll; i++)
						{
							adImportanceAverageD[i] = adSum[i]/dCount;
							if (NumberExtensions.IsValid(adImportanceAverageD[i]) == false)
								adImportanceAverageD[i] = 0;

							adImportanceStdDevD[i] =
								Math.Sqrt((adSumSquared[i] - adSum[i]*adSum[i]/dCount)/(dCount - lstWeights.Average()));
							if (NumberExtensions.IsValid(adImportanceStdDevD[i]) == false)
								adImportanceStdDevD[i] = 0;
						}
					}
				}

				adAvgImportances = adImportanceAverageD;
				adImportancesStdDev = adImportanceStdDevD;
			}

			adImportances = adAvgImportances;
			adStdDeviations = adImportancesStdDev;
		}
		/// <summary>
		/// Subtracts the mean from each group of level utilities so the group sums to zero.
		/// Qualitative and Matrix attributes own one utility per level. Linear, PartWorth and
		/// VanWesten own one, left as is, and Brands own none. For levels 3, 1, -1 the mean is 1,
		/// giving 2, 0, -2.
		/// </summary>
		private void ZeroCenter(ref double[] adUtilities)
		{
			int iVarUtility = 0;
			for (int iAttr = 0; iAttr < AttributeModel.AttributeCount; iAttr++)
			{
				switch (AttributeModel.GetAttributeCodingMethod(iAttr))
				{
					case BRASATEC.Data.Conjoint.AttributeCodingMethod.Brands:
						break;

					case BRASATEC.Data.Conjoint.AttributeCodingMethod.Qualitative:
					case BRASATEC.Data.Conjoint.AttributeCodingMethod.Matrix:
						double dAvgUtilityQ = 0;
						int iCount = AttributeModel.GetAttributeLevelCount(iAttr);
						for (int iLevel = 0; iLevel < iCount; iLevel++) dAvgUtilityQ += adUtilities[iVarUtility + iLevel];
						dAvgUtilityQ /= iCount;
						for (int iLevel = 0; iLevel < iCount; iLevel++)
							adUtilities[iVarUtility + iLevel] -= dAvgUtilityQ;

						iVarUtility += iCount;
						break;

					case BRASATEC.Data.Conjoint.AttributeCodingMethod.Linear:
					case BRASATEC.Data.Conjoint.AttributeCodingMethod.PartWorth:
					case BRASATEC.Data.Conjoint.AttributeCodingMethod.VanWesten:
						iVarUtility++;
						break;
				}
			}

			// Interaction terms follow all main effects; groups with more than one term are
			// centered the same way, and single terms are only skipped over.
			for (int iInteraction = 0; iInteraction < AttributeModel.InteractionCount; iInteraction++)
			{
				int iAttr1 = 0, iAttr2 = 0;
				AttributeModel.GetInteraction(iInteraction, ref iAttr1, ref iAttr2);

				int iInteractionCount = AttributeModel.GetInteractionTermCount(iInteraction);
				if (iInteractionCount > 1)
				{
					double dAvgUtility = 0;
					for (int i = 0; i < iInteractionCount; i++) dAvgUtility += adUtilities[iVarUtility + i];
					dAvgUtility /= iInteractionCount;

					for (int i = 0; i < iInteractionCount; i++) adUtilities[iVarUtility + i] -= dAvgUtility;
				}

				iVarUtility += iInteractionCount;
			}
		}

		/// <summary>
		/// Shifts each group so its lowest utility becomes 0: levels 3, 1, -1 become 4, 2, 0.
		/// Linear and PartWorth skip one position; VanWesten, Matrix and Brands advance nothing
		/// here.
		/// </summary>
		private void ZeroFloor(ref double[] adUtilities)
		{
			int iVarUtility = 0;
			for (int iAttr = 0; iAttr < AttributeModel.AttributeCount; iAttr++)
			{
				switch (AttributeModel.GetAttributeCodingMethod(iAttr))
				{
					case BRASATEC.Data.Conjoint.AttributeCodingMethod.VanWesten:
					case BRASATEC.Data.Conjoint.AttributeCodingMethod.Matrix:
						break;

					case BRASATEC.Data.Conjoint.AttributeCodingMethod.Linear:
					case BRASATEC.Data.Conjoint.AttributeCodingMethod.PartWorth:
						iVarUtility++;
						break;

					case BRASATEC.Data.Conjoint.AttributeCodingMethod.Qualitative:
						double dMin = adUtilities[iVarUtility];
						int iCount = AttributeModel.GetAttributeLevelCount(iAttr);
						for (int iLevel = 0; iLevel < iCount; iLevel++)
							dMin = Math.Min(dMin, adUtilities[iVarUtility + iLevel]);

						for (int iLevel = 0; iLevel < iCount; iLevel++)
							adUtilities[iVarUtility + iLevel] -= dMin;

						iVarUtility += iCount;
						break;

					case BRASATEC.Data.Conjoint.AttributeCodingMethod.Brands:
						// continue inside the switch moves to the next attribute, the same effect
						// as break at this point.
						continue;
				}
			}

			// Interaction groups with more than one term are floored the same way.
			for (int iInteraction = 0; iInteraction < AttributeModel.InteractionCount; iInteraction++)
			{
				int iAttr1 = 0, iAttr2 = 0;
				AttributeModel.GetInteraction(iInteraction, ref iAttr1, ref iAttr2);

				int iInteractionCount = AttributeModel.GetInteractionTermCount(iInteraction);
				if (iInteractionCount > 1)
				{
					double dMin = adUtilities[iVarUtility];
					for (int i = 0; i < iInteractionCount; i++) dMin = Math.Min(dMin, adUtilities[iVarUtility + i]);

					for (int i = 0; i < iInteractionCount; i++) adUtilities[iVarUtility + i] -= dMin;
				}

				iVarUtility += iInteractionCount;
			}
		}


		/// <summary>
		/// After zero-flooring, sums every qualitative level utility and scales the whole vector,
		/// interactions included, by 100 times the non-Brands attribute count over that sum. Two
		/// qualitative attributes floored to 4, 2, 0 and 1, 0 give a sum of 7 and multiplier 200/7.
		/// </summary>
		private void Points(ref double[] adUtilities)
		{
			ZeroFloor(ref adUtilities);

			double dTotalRange = 0;
			double dAttributeCount = 0;
			int iVarUtility = 0;
			for (int iAttr = 0; iAttr < AttributeModel.AttributeCount; iAttr++)
			{
				switch (AttributeModel.GetAttributeCodingMethod(iAttr))
				{
					case BRASATEC.Data.Conjoint.AttributeCodingMethod.Qualitative:
						int iLevelCount = AttributeModel.GetAttributeLevelCount(iAttr);
						for (int iLevel = 0; iLevel < iLevelCount; iLevel++)
							dTotalRange += adUtilities[iVarUtility++];

						break;

					case BRASATEC.Data.Conjoint.AttributeCodingMethod.Matrix:
					case BRASATEC.Data.Conjoint.AttributeCodingMethod.VanWesten:
					case BRASATEC.Data.Conjoint.AttributeCodingMethod.PartWorth:
					case BRASATEC.Data.Conjoint.AttributeCodingMethod.Linear:
						break;
				}

				if (AttributeModel.GetAttributeCodingMethod(iAttr) != BRASATEC.Data.Conjoint.AttributeCodingMethod.Brands)
					dAttributeCount++;
			}

			// A zero total leaves the multiplier at 0, so every utility becomes 0.
			double dMultiplier = 0;
			if (dTotalRange != 0)
			{
				dMultiplier = 100.0*dAttributeCount/dTotalRange;
			}

			// Every position up to iVariableCount is scaled, including ones the loop above
			// skipped.
			for (int i = 0; i < iVariableCount; i++)
			{
				adUtilities[i] *= dMultiplier;
			}
		}

		/// <summary>
		/// After zero-flooring, scales so that attribute ranges average 100 per non-Brands
		/// attribute. Qualitative ranges come from the level utilities. Linear and every other
		/// non-Brands method use the level-value range times the absolute coefficient and consume
		/// one position. Ranges 4 and 1 give multiplier 200/5 = 40, turning them into 160 and 40.
		/// </summary>
		private void Diffs(ref double[] adUtilities)
		{
			ZeroFloor(ref adUtilities);

			double dTotalRange = 0;
			double dAttributeCount = 0;
			int iAttrUtility = 0;
			for (int iAttr = 0; iAttr < AttributeModel.AttributeCount; iAttr++)
			{
				switch (AttributeModel.GetAttributeCodingMethod(iAttr))
				{
					case BRASATEC.Data.Conjoint.AttributeCodingMethod.Qualitative:
						double dMin = adUtilities[iAttrUtility];
						double dMax = adUtilities[iAttrUtility];
						for (int iLevel = 0; iLevel < AttributeModel.GetAttributeLevelCount(iAttr); iLevel++)
						{
							dMin = Math.Min(dMin, adUtilities[iAttrUtility]);
							dMax = Math.Max(dMax, adUtilities[iAttrUtility]);
							iAttrUtility++;
						}

						dTotalRange += (dMax - dMin);
						break;

					case BRASATEC.Data.Conjoint.AttributeCodingMethod.Linear:
					default:
						double dLinMin = AttributeModel.GetAttributeLevelValue(iAttr, 0, false);
						double dLinMax = AttributeModel.GetAttributeLevelValue(iAttr, 0, false);
						for (int iLevel = 0; iLevel < AttributeModel.GetAttributeLevelCount(iAttr); iLevel++)
						{
							dLinMin = Math.Min(dLinMin, AttributeModel.GetAttributeLevelValue(iAttr, iLevel, false));
							dLinMax = Math.Max(dLinMax, AttributeModel.GetAttributeLevelValue(iAttr, iLevel, false));
						}

						dTotalRange += (dLinMax - dLinMin)*Math.Abs(adUtilities[iAttrUtility++]);
						break;

					// Although listed after default, a Brands attribute matches this case, so it
					// adds no range and consumes no position.
					case BRASATEC.Data.Conjoint.AttributeCodingMethod.Brands:
						break;
				}

				if (AttributeModel.GetAttributeCodingMethod(iAttr) != BRASATEC.Data.Conjoint.AttributeCodingMethod.Brands)
					dAttributeCount++;
			}

			double dMultiplier = 0;
			if (dTotalRange != 0)
			{
				dMultiplier = 100.0*dAttributeCount/dTotalRange;
			}

			for (int i = 0; i < iVariableCount; i++)
			{
				adUtilities[i] *= dMultiplier;
			}
		}

		/// <summary>
		/// Same scaling as Diffs but applied after zero-centering. Centering keeps the range of
		/// each qualitative group, so with only qualitative and linear attributes the multiplier
		/// matches Diffs and only the offsets differ.
		/// </summary>
		private void ZeroCenteredDiffs(ref double[] adUtilities)
		{
			ZeroCenter(ref adUtilities);

			double dTotalRange = 0;
			double dAttributeCount = 0;
			int iAttrUtility = 0;
			for (int iAttr = 0; iAttr < AttributeModel.AttributeCount; iAttr++)
			{
				switch (AttributeModel.GetAttributeCodingMethod(iAttr))
				{
					case BRASATEC.Data.Conjoint.AttributeCodingMethod.Qualitative:
						double dMin = adUtilities[iAttrUtility];
						double dMax = adUtilities[iAttrUtility];
						for (int iLevel = 0; iLevel < AttributeModel.GetAttributeLevelCount(iAttr); iLevel++)
						{
							dMin = Math.Min(dMin, adUtilities[iAttrUtility]);
							dMax = Math.Max(dMax, adUtilities[iAttrUtility]);
							iAttrUtility++;
						}

						dTotalRange += (dMax - dMin);
						break;

					case BRASATEC.Data.Conjoint.AttributeCodingMethod.Linear:
					default:
						double dLinMin = AttributeModel.GetAttributeLevelValue(iAttr, 0, false);
						double dLinMax = AttributeModel.GetAttributeLevelValue(iAttr, 0, false);
						for (int iLevel = 0; iLevel < AttributeModel.GetAttributeLevelCount(iAttr); iLevel++)
						{
							dLinMin = Math.Min(dLinMin, AttributeModel.GetAttributeLevelValue(iAttr, iLevel, false));
							dLinMax = Math.Max(dLinMax, AttributeModel.GetAttributeLevelValue(iAttr, iLevel, false));
						}

						dTotalRange += (dLinMax - dLinMin)*Math.Abs(adUtilities[iAttrUtility++]);
						break;

					case BRASATEC.Data.Conjoint.AttributeCodingMethod.Brands:
						break;
				}

				if (AttributeModel.GetAttributeCodingMethod(iAttr) != BRASATEC.Data.Conjoint.AttributeCodingMethod.Brands)
					dAttributeCount++;
			}


			// As in Diffs, a zero total range yields an all-zero vector.
			double dMultiplier = 0;
			if (dTotalRange != 0)
			{
				dMultiplier = 100.0*dAttributeCount/dTotalRange;
			}

			for (int i = 0; i < iVariableCount; i++)
			{
				adUtilities[i] *= dMultiplier;
			}
		}
	}
}
