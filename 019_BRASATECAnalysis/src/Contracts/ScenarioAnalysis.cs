// Running a market scenario, which no part holds, written from its callers in 049
// (ScenarioViewModel.SimulateScenario runs it; the report and chart code reads SimulationResult):
// product utilities from each respondent's part-worths, shares by the scenario's method, and
// per segment the (weighted) mean shares, their standard errors and the netted shares.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using BRASATEC.Application;
using BRASATEC.Data;
using BRASATEC.Data.Conjoint;

namespace BRASATEC.Analysis.Simulation
{
	/// <summary>Splits respondents into result columns: Total first, then the segments.</summary>
	public interface ISegmentationProvider
	{
		int SegmentCount { get; }
		IEnumerable<string> SegmentLabels { get; }
		/// <summary>One flag a segment: whether the respondent belongs to it.</summary>
		bool[] GetRespSegments(string id);
	}

	/// <summary>One segment, Total, holding every respondent.</summary>
	public class SingleSegmentProvider : ISegmentationProvider
	{
		public int SegmentCount { get { return 1; } }
		public IEnumerable<string> SegmentLabels { get { return new[] { "Total" }; } }
		public bool[] GetRespSegments(string id) { return new[] { true }; }
	}

	public interface IRespondentWeightingProvider
	{
		double GetWeight(string id);
	}
}

namespace BRASATEC.Analysis.Simulation.Conjoint
{
	public partial class ScenarioOption
	{
		/// <summary>The level text (or value) of attribute <paramref name="idx"/>.</summary>
		public string this[int idx] { get { return Variables[idx]; } }

		/// <summary>
		/// Each attribute's entry, with ranges read in the culture's numbers and list separator,
		/// for example "Range(1, 3, 0.5, 2)". A malformed range throws when
		/// <paramref name="bThrowOnError"/> is set, else it is kept as plain text.
		/// </summary>
		public IEnumerable<ScenarioOptionValue> ToOptionValues(IConjointExerciseInfo exercise, System.Globalization.CultureInfo culture, bool bThrowOnError)
		{
			foreach (var text in Variables)
			{
				var value = new ScenarioOptionValue { Text = text };
				string t = (text ?? string.Empty).Trim();
				if (t.StartsWith("Range(", StringComparison.OrdinalIgnoreCase) && t.EndsWith(")"))
				{
					double d;
					var parts = t.Substring(6, t.Length - 7).Split(new[] { culture.TextInfo.ListSeparator }, StringSplitOptions.None)
						.Select(x => double.TryParse(x.Trim(), System.Globalization.NumberStyles.Float, culture, out d) ? (double?)d : null).ToArray();
					if (parts.Length >= 2 && parts.Length <= 4 && parts.All(x => x.HasValue))
					{
						value.IsRange = true;
						value.Start = parts[0];
						value.End = parts[1];
						value.Step = parts.Length > 2 ? parts[2] : null;
						value.Default = parts.Length > 3 ? parts[3] : parts[0];
					}
					else if (bThrowOnError)
						throw new FormatException(string.Format("Product '{0}': '{1}' is no range of the form Range(start_level, end_level, [step_size], [default_value]).", Label, text));
				}
				yield return value;
			}
		}

		/// <summary>
		/// The product's 1-based level of each exercise attribute (0 where blank, or for the price
		/// attribute <paramref name="priceatt"/>), the form IConditionalPriceInfo.GetTupleMatches takes.
		/// </summary>
		public int[] ToConditionalTuple(int priceatt, IConjointExerciseInfo exercise, System.Globalization.CultureInfo culture)
		{
			var info = exercise.AttributeInfo;
			return Enumerable.Range(0, info.AttributeCount).Select(a =>
			{
				double value;
				if (a == priceatt || string.IsNullOrEmpty(Variables[a])) return 0;
				int level = info.GetAttributeLevelLabels(a).ToList().IndexOf(Variables[a]);
				if (level < 0 && double.TryParse(Variables[a], System.Globalization.NumberStyles.Float, culture, out value))
					level = info.GetAttributeLevelValues(a, false).ToList().IndexOf(value);
				return level + 1;
			}).ToArray();
		}

		/// <summary>Whether attribute <paramref name="att"/> holds a number outside its levels' values.</summary>
		public bool IsExtrapolated(int att, IConjointExerciseInfo exercise, System.Globalization.CultureInfo culture)
		{
			double value;
			var values = exercise.AttributeInfo.GetAttributeLevelValues(att, false).ToArray();
			return values.Length > 0 && double.TryParse(Variables[att], System.Globalization.NumberStyles.Float, culture, out value)
				&& (value < values.Min() || value > values.Max());
		}
	}

	/// <summary>One attribute's entry of a product: a level text or value, or Range(start, end, [step], [default]).</summary>
	public class ScenarioOptionValue
	{
		public string Text { get; set; }
		public bool IsRange { get; set; }
		public double? Start { get; set; }
		public double? End { get; set; }
		public double? Step { get; set; }
		/// <summary>The value a range stands at outside a search: the given default, else its start.</summary>
		public double? Default { get; set; }
	}

	public class SimulationResult : IDisposable
	{
		/// <summary>Weighted shares of one segment: one share (0-1) a product, then the none.</summary>
		public class SegmentResult
		{
			internal Dictionary<string, double[]> netted = new Dictionary<string, double[]>();

			public int Count { get; internal set; }
			public double SumWeights { get; internal set; }
			public double EffectiveSampleSize { get; internal set; }
			public bool UsingRespondentWeights { get; internal set; }
			public double[] Shares { get; internal set; }
			public double[] StandardErrors { get; internal set; }
			public IEnumerable<string> NettedShareLabels { get { return netted.Keys; } }

			public void GetNetShareResult(string label, ref double share, ref double stderr)
			{
				share = netted[label][0];
				stderr = netted[label][1];
			}
		}

		/// <summary>The shares of one variation of a sensitivity analysis.</summary>
		public class SensitivityResultInfo
		{
			/// <summary>Key: option index and attribute index; value: the level value used.</summary>
			public Dictionary<int[], double> OptionVariableValues { get; set; }
			public int[] ProhibitedConcepts { get; set; }
			public Dictionary<string, double[]> Shares { get; set; }
			public Dictionary<string, double[]> StandardErrors { get; set; }
			public Dictionary<string[], double> SegmentedNettedShares { get; set; }
			public Dictionary<string[], double> SegmentedNettedStdErrs { get; set; }
		}

		internal readonly List<KeyValuePair<string, double[]>> individual = new List<KeyValuePair<string, double[]>>();

		public bool Success { get; internal set; }
		public string ErrorMessage { get; internal set; }
		public string ResultType { get; internal set; }
		public DateTime StartTime { get; internal set; }
		public DateTime FinishTime { get; internal set; }
		public List<string> Warnings { get; } = new List<string>();
		public IEnumerable<string> SegmentLabels { get; internal set; } = new string[0];
		public Dictionary<string, SegmentResult> SegmentResults { get; } = new Dictionary<string, SegmentResult>();
		public Dictionary<string, object> SummaryInfo { get; } = new Dictionary<string, object>();
		public List<SensitivityResultInfo> SensitivityResults { get; } = new List<SensitivityResultInfo>();

		public int IndividualResultCount { get { return individual.Count; } }

		public void GetIndividualResult(int idx, out string id, out double[] values)
		{
			id = individual[idx].Key;
			values = individual[idx].Value;
		}

		public void Dispose()
		{
			individual.Clear();
		}
	}

	public static class ScenarioAnalysis
	{
		/// <summary>
		/// Simulates <paramref name="scenario"/> on the respondents of <paramref name="utilities"/>
		/// (individual or aggregate part-worths, one utility a level, then the none). A failure is
		/// returned in the result (Success false, ErrorMessage), not thrown.
		/// </summary>
		public static SimulationResult Run(ConjointScenario scenario, IUtilityDataProvider utilities, double exponent, IConjointExerciseInfo exercise,
			ISegmentationProvider segments, IRespondentWeightingProvider weights, CultureInfo culture, IProgressMeter progress)
		{
			var result = new SimulationResult { StartTime = DateTime.Now, ResultType = "Simulation" };
			if (progress != null) progress.Begin();
			try
			{
				var respondents = Respondents(utilities);
				var model = ((IUtilityAttributeModelProvider)utilities).GetAttributeModel();
				bool none = exercise.NoneParameter && scenario.IncludeNoneOption && ((IUtilityAttributeModelProvider)utilities).ContainsNoneParameter;
				var products = scenario.Options.Select(o => Levels(model, o, culture)).ToArray();
				int alternatives = products.Length + (none ? 1 : 0);
				var method = scenario.Settings.SimulationMethod;
				ISimulationMethod rfc = null;
				if (method == SimulationMethod.RFC)
				{
					rfc = SimulationMethodFactory.Create(method, exercise, model, none, scenario.Settings);
					var levels = products.Select(p => p.Select(l => Math.Max(0, Math.Round(l.Item1 + l.Item3)) + 1).ToArray()).ToList();
					var coded = new List<double[]>(levels);
					if (none) coded.Add(new double[model.AttributeCount]);
					rfc.Initialize(levels.ToArray(), coded.ToArray(), respondents.Count, (float)exponent, false);
				}
				else if (method != SimulationMethod.ShareBased && method != SimulationMethod.FirstChoice)
				{
					throw new NotSupportedException(string.Format("{0} is not available here.", EnumerationExtensions.ToDescription(method)));
				}

				var labels = segments.SegmentLabels.ToArray();
				var rows = labels.Select(l => new List<KeyValuePair<double, double[]>>()).ToArray();
				int nettedcount = scenario.Settings.NettedShareVariables.Count;
				var nettedidx = scenario.Settings.NettedShareVariables.Select(kv => scenario.Options.IndicesOf(o => kv.Value != null && kv.Value.Contains(o.Label)).ToArray()).ToArray();
				foreach (var resp in respondents)
				{
					if (progress != null && progress.CheckForCancel()) throw new OperationCanceledException("The simulation was cancelled.");
					var shares = new double[alternatives];
					for (int p = 0; p < products.Length; p++) shares[p] = Utility(model, resp.Utilities, products[p]);
					if (none) shares[alternatives - 1] = resp.Utilities[resp.Utilities.Length - 1];
					switch (method)
					{
						case SimulationMethod.ShareBased:
							double max = shares.Max();
							for (int p = 0; p < alternatives; p++) shares[p] = Math.Exp((shares[p] - max) * exponent);
							double sum = shares.Sum();
							for (int p = 0; p < alternatives; p++) shares[p] /= sum;
							break;
						case SimulationMethod.FirstChoice:
							int best = Array.IndexOf(shares, shares.Max());
							for (int p = 0; p < alternatives; p++) shares[p] = p == best ? 1 : 0;
							break;
						default:
							rfc.AdjustShares(resp.ID, 1, ref shares);
							break;
					}
					double weight = weights != null ? weights.GetWeight(resp.ID) : resp.Weight;
					var row = shares.Concat(nettedidx.Select(idx => idx.Sum(i => shares[i]))).ToArray();
					var flags = segments.GetRespSegments(resp.ID);
					for (int s = 0; s < labels.Length; s++)
						if (flags[s]) rows[s].Add(new KeyValuePair<double, double[]>(weight, row));
					if (scenario.Settings.SaveIndividualResults) result.individual.Add(new KeyValuePair<string, double[]>(resp.ID, row));
				}

				var nettedlabels = scenario.Settings.NettedShareVariables.Keys.ToArray();
				for (int s = 0; s < labels.Length; s++)
				{
					double[] mean, se;
					var seg = new SimulationResult.SegmentResult { Count = rows[s].Count, UsingRespondentWeights = weights != null };
					double sumw = rows[s].Sum(r => r.Key), sumw2 = rows[s].Sum(r => r.Key * r.Key);
					seg.SumWeights = sumw;
					seg.EffectiveSampleSize = sumw2 > 0 ? sumw * sumw / sumw2 : 0;
					Summarize(rows[s], alternatives + nettedcount, seg.EffectiveSampleSize, out mean, out se);
					seg.Shares = mean.Take(alternatives).ToArray();
					seg.StandardErrors = se.Take(alternatives).ToArray();
					for (int n = 0; n < nettedcount; n++) seg.netted[nettedlabels[n]] = new[] { mean[alternatives + n], se[alternatives + n] };
					result.SegmentResults[labels[s]] = seg;
				}
				result.SegmentLabels = labels;
				if (respondents.Count == 0) result.Warnings.Add("There are no respondents to simulate.");
				result.SummaryInfo["Simulation Method"] = EnumerationExtensions.ToDescription(method);
				result.SummaryInfo["Exponent"] = exponent;
				result.SummaryInfo["Respondents"] = respondents.Count;
				result.Success = true;
			}
			catch (Exception ex)
			{
				result.Success = false;
				result.ErrorMessage = ex.Message;
			}
			finally
			{
				result.FinishTime = DateTime.Now;
				if (progress != null) progress.End();
			}
			return result;
		}

		private static List<UtilityRecord> Respondents(IUtilityDataProvider utilities)
		{
			var individual = utilities as IIndividualUtilities;
			if (individual != null)
				return Enumerable.Range(0, individual.RespondentCount).Select(individual.GetRespondent).ToList();
			var aggregate = utilities as IAggregateUtilities;
			if (aggregate != null)
				return new List<UtilityRecord> { new UtilityRecord { ID = "1", Weight = 1, Utilities = aggregate.Utilities } };
			throw new NotSupportedException("These utilities cannot be simulated.");
		}

		/// <summary>
		/// Per attribute: the 0-based lower level, the utility offset of its first level, and the
		/// fraction towards the next level. A number between two level values interpolates them, one
		/// beyond the end levels extrapolates; other text names a level by its label.
		/// </summary>
		private static Tuple<int, int, double>[] Levels(IAttributeModel model, ScenarioOption option, CultureInfo culture)
		{
			var ret = new Tuple<int, int, double>[model.AttributeCount];
			int offset = 0;
			for (int a = 0; a < model.AttributeCount; a++)
			{
				if (model.GetAttributeCodingMethod(a) != AttributeCodingMethod.PartWorth)
					throw new NotSupportedException(string.Format("Attribute '{0}' is not coded by part-worths.", model.GetAttributeLabel(a)));
				string text = option.Variables[a];
				var range = option.ToOptionValues(null, culture ?? CultureInfo.CurrentCulture, false).ElementAt(a);
				if (range.IsRange) text = range.Default.Value.ToString(culture ?? CultureInfo.CurrentCulture);
				var values = model.GetAttributeLevelValues(a, false).ToArray();
				int level = model.GetAttributeLevelLabels(a).ToList().IndexOf(text);
				double fraction = 0, value;
				if (level < 0 && double.TryParse(text, NumberStyles.Float, culture ?? CultureInfo.CurrentCulture, out value))
				{
					if (values.Length > 1 && (value < values.Min() || value > values.Max()))
					{
						// Extrapolated: along the line of the two end levels on that side.
						level = value < values.Min() == values[0] < values[values.Length - 1] ? 0 : values.Length - 2;
						fraction = (value - values[level]) / (values[level + 1] - values[level]);
					}
					for (int l = 0; l < values.Length && level < 0; l++)
					{
						if (value == values[l]) level = l;
						else if (l + 1 < values.Length && (value - values[l]) * (value - values[l + 1]) < 0)
						{
							level = l;
							fraction = (value - values[l]) / (values[l + 1] - values[l]);
						}
					}
				}
				if (level < 0)
					throw new ArgumentException(string.Format("Product '{0}': '{1}' is no level of attribute '{2}'.", option.Label, text, model.GetAttributeLabel(a)));
				ret[a] = Tuple.Create(level, offset, fraction);
				offset += values.Length;
			}
			return ret;
		}

		private static double Utility(IAttributeModel model, double[] utilities, Tuple<int, int, double>[] levels)
		{
			double u = 0;
			foreach (var l in levels)
			{
				u += utilities[l.Item2 + l.Item1];
				if (l.Item3 != 0) u += l.Item3 * (utilities[l.Item2 + l.Item1 + 1] - utilities[l.Item2 + l.Item1]);
			}
			return u;
		}

		/// <summary>Weighted means and their standard errors (weighted variance over the effective sample size).</summary>
		private static void Summarize(List<KeyValuePair<double, double[]>> rows, int count, double effective, out double[] mean, out double[] se)
		{
			mean = new double[count];
			se = new double[count];
			double sumw = rows.Sum(r => r.Key);
			for (int i = 0; i < count && sumw > 0; i++)
			{
				double m = rows.Sum(r => r.Key * r.Value[i]) / sumw;
				double variance = rows.Sum(r => r.Key * (r.Value[i] - m) * (r.Value[i] - m)) / sumw;
				mean[i] = m;
				se[i] = effective > 1 ? Math.Sqrt(variance / (effective - 1)) : double.Epsilon;
			}
		}
	}
}
