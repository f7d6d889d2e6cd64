// The conjoint simulation engine that no part holds, written from its callers in 010 (the
// Excel add-in's RFC function) and 049 (the simulator): simulation methods and their settings,
// the exercise contracts, and Randomized First Choice.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using BRASATEC.Data;
using BRASATEC.Data.Conjoint;

namespace BRASATEC.Analysis.Simulation.Conjoint
{
	public enum SimulationMethod
	{
		[Description("Share of Preference")] ShareBased,
		[Description("First Choice")] FirstChoice,
		[Description("Randomized First Choice")] RFC,
		[Description("First Choice With Noise")] FirstChoiceWithNoise,
		[Description("Choice Probabilities")] ChoiceProbabilities,
		[Description("Purchase Likelihood")] Compability,
		[Description("Individual Utilities")] Indiviudal,
		[Description("Buy Then Choose")] BuyThenChoose,
		[Description("Buy Then Follow")] BuyThenFollow,
		RandomFirstChoice = RFC
	}

	public class RFCSettings
	{
		/// <summary>Attribute indices whose levels get correlated error; null means every attribute.</summary>
		public int[] AttributesUsingCorrelatedError { get; set; }
	}

	public partial class ConjointScenarioSettings
	{
		public SimulationMethod SimulationMethod { get; set; } = SimulationMethod.RFC;
		public RFCSettings RFCSettings { get; set; } = new RFCSettings();
		public double Exponent { get; set; } = 1;
		public bool SaveIndividualResults { get; set; }
		public string WeightingVariable { get; set; }
		public SerializableDictionary<string, string[]> SegmentationVariables { get; set; } = new SerializableDictionary<string, string[]>();
		/// <summary>Netted shares: a label and the products whose shares are summed under it.</summary>
		public SerializableDictionary<string, string[]> NettedShareVariables { get; set; } = new SerializableDictionary<string, string[]>();
		public ExternalEffectsSettings ExternalEffectsSettings { get; set; } = new ExternalEffectsSettings();
		public SearchEngineSettings SearchSettings { get; set; } = new SearchEngineSettings();

		/// <summary>A deep copy (through XML, as the settings are stored).</summary>
		public ConjointScenarioSettings Clone()
		{
			return XmlSerializer<ConjointScenarioSettings>.ReadFromString(XmlSerializer<ConjointScenarioSettings>.WriteToString(this, ""), "");
		}
	}

	/// <summary>What is known of the market beside the utilities: stores, awareness and share adjustments (one entry a product).</summary>
	public class ExternalEffectsSettings
	{
		public bool UseMultistore { get; set; }
		public bool UseProductAwareness { get; set; }
		public bool UseShareAdjustment { get; set; }
		public MultiStoreSimulatorSettings MultiStoreSettings { get; set; } = new MultiStoreSimulatorSettings();
		/// <summary>Per respondent id: whether the respondent knows each product.</summary>
		public SerializableDictionary<string, bool[]> RespondentProductAwareness { get; set; }
		public ShareAdjustmentMethod ShareAdjustmentMethod { get; set; }
		public double[] MultiplierAdjustments { get; set; }
		public double[] UtilityAdjustments { get; set; }
		public double[] TargetShares { get; set; }
	}

	public enum ShareAdjustmentMethod
	{
		[Description("Multipliers")] Multipliers,
		[Description("Utility Adjustments")] UtilityAdjustments,
		[Description("Target Shares")] TargetShares
	}

	/// <summary>Shopping trips over stores: which products each store carries and how likely each store is visited.</summary>
	public class MultiStoreSimulatorSettings
	{
		public enum DataType { Marginal, Individual, Stores, Manual }

		public DataType Type { get; set; }
		public int TripCount { get; set; } = 1;
		/// <summary>Marginal type: the probability (0-1) that each product is available.</summary>
		public float[] MarginalProductAvailability { get; set; }
		public string[] StoreLabels { get; set; }
		/// <summary>The probability (0-1) that each store is visited.</summary>
		public float[] StoreHitProbability { get; set; }
		/// <summary>One row a store: whether it carries each product.</summary>
		public bool[][] StoreAvailability { get; set; }
		public bool UseRespondentStoreHitProbabilities { get; set; }
		/// <summary>Per respondent id: the probability (0-1) of visiting each store.</summary>
		public SerializableDictionary<string, float[]> RespondentStoreHitProbabilities { get; set; }
	}

	public enum SearchAlgorithm
	{
		None
	}

	public enum SensitivityMethod
	{
		[Description("Standard")] Standard,
		[Description("Exhaustive")] Exhaustive,
		[Description("Exhaustive (Versioning)")] ExhaustiveVersioning,
		[Description("Parallel")] Parallel
	}

	/// <summary>Product search and sensitivity analysis of a scenario.</summary>
	public class SearchEngineSettings
	{
		public class SensitivitySettings
		{
			public SensitivityMethod SensitivityMethod { get; set; }
		}

		public SearchAlgorithm SearchAlgorithm { get; set; }
		public SensitivitySettings Sensitivity { get; set; } = new SensitivitySettings();
	}

	public interface ISimulationMethod
	{
		/// <summary>
		/// <paramref name="products"/>: one row a product, one column an attribute, holding its
		/// level (0: the attribute is not in the product). <paramref name="codedProducts"/>: one
		/// coded row an alternative; rows past the products are the none alternative.
		/// </summary>
		void Initialize(double[][] products, double[][] codedProducts, int respondentCount, float exponent, bool bAttributeErrorOnly);

		/// <summary>Replaces the alternatives' utilities of respondent <paramref name="id"/> with their shares, which sum to <paramref name="weight"/>.</summary>
		void AdjustShares(string id, double weight, ref double[] utilities);
	}

	public static class SimulationMethodFactory
	{
		public static ISimulationMethod Create(SimulationMethod method, IConjointExerciseInfo exercise, IAttributeModel model, bool bAddNone, ConjointScenarioSettings settings)
		{
			switch (method)
			{
				case SimulationMethod.RFC:
					return new RandomizedFirstChoice(model, bAddNone, settings.RFCSettings);
				default:
					throw new NotSupportedException(string.Format("{0} is not available here.", EnumerationExtensions.ToDescription(method)));
			}
		}
	}

	/// <summary>
	/// Randomized First Choice: each draw adds Gumbel error to every product and, for the attributes
	/// using correlated error, one Gumbel error per level that every product with that level shares;
	/// the alternative with the highest total is chosen, and a product's share is the fraction of
	/// draws it wins. A respondent's draws come from a seed made from its id, so they repeat.
	/// </summary>
	internal class RandomizedFirstChoice : ISimulationMethod
	{
		private const int TotalDraws = 100000;
		private const int MinimumDraws = 1000;

		private readonly bool addnone;
		private readonly int[] correlated;
		private int[][] levelgroups;
		private int[] groupcounts;
		private int alternatives, draws;
		private double scale;
		private bool attributeerroronly;

		public RandomizedFirstChoice(IAttributeModel model, bool bAddNone, RFCSettings settings)
		{
			addnone = bAddNone;
			correlated = settings.AttributesUsingCorrelatedError ?? Enumerable.Range(0, model.AttributeCount).ToArray();
		}

		public void Initialize(double[][] products, double[][] codedProducts, int respondentCount, float exponent, bool bAttributeErrorOnly)
		{
			alternatives = codedProducts.Length;
			if (alternatives < products.Length + (addnone ? 1 : 0))
				throw new ArgumentException("There are fewer coded options than products.");
			scale = exponent;
			attributeerroronly = bAttributeErrorOnly;
			draws = Math.Max(MinimumDraws, TotalDraws / Math.Max(1, respondentCount));

			// Number the distinct levels of each correlated attribute; -1 marks no error.
			levelgroups = new int[products.Length][];
			groupcounts = new int[correlated.Length];
			for (int p = 0; p < products.Length; p++) levelgroups[p] = new int[correlated.Length];
			for (int a = 0; a < correlated.Length; a++)
			{
				var groups = new Dictionary<double, int>();
				for (int p = 0; p < products.Length; p++)
				{
					double level = correlated[a] < products[p].Length ? products[p][correlated[a]] : 0;
					int g = -1;
					if (level != 0 && !groups.TryGetValue(level, out g)) groups.Add(level, g = groups.Count);
					levelgroups[p][a] = g;
				}
				groupcounts[a] = groups.Count;
			}
		}

		public void AdjustShares(string id, double weight, ref double[] utilities)
		{
			if (utilities.Length != alternatives)
				throw new ArgumentException(string.Format("{0} utilities were given for {1} alternatives.", utilities.Length, alternatives));
			var random = new Random(Seed(id));
			var wins = new int[alternatives];
			var levelerror = groupcounts.Select(n => new double[n]).ToArray();
			for (int d = 0; d < draws; d++)
			{
				for (int a = 0; a < levelerror.Length; a++)
					for (int g = 0; g < levelerror[a].Length; g++) levelerror[a][g] = Gumbel(random);
				int best = 0;
				double max = double.NegativeInfinity;
				for (int p = 0; p < alternatives; p++)
				{
					double u = utilities[p] * scale;
					if (!attributeerroronly || p >= levelgroups.Length) u += Gumbel(random);
					if (p < levelgroups.Length)
						for (int a = 0; a < correlated.Length; a++)
							if (levelgroups[p][a] >= 0) u += levelerror[a][levelgroups[p][a]];
					if (u > max) { max = u; best = p; }
				}
				wins[best]++;
			}
			for (int p = 0; p < alternatives; p++) utilities[p] = weight * wins[p] / draws;
		}

		private static double Gumbel(Random random)
		{
			return -Math.Log(-Math.Log(1.0 - random.NextDouble() * (1.0 - 1e-12)));
		}

		/// <summary>FNV-1a of the id, the same on every run.</summary>
		private static int Seed(string id)
		{
			unchecked
			{
				uint h = 2166136261;
				foreach (char c in id ?? string.Empty) h = (h ^ c) * 16777619;
				return (int)h;
			}
		}
	}

	public interface IConjointExerciseInfo
	{
		string ExerciseLabel { get; }
		IAttributeInfo AttributeInfo { get; }
		bool NoneParameter { get; }
		IConditionalPriceInfo ConditionalPriceInfo { get; }
		IConditionalPriceInfo LocalConditionalPriceInfo { get; }
		IProhibitedCombinationInfo ProhibitionInfo { get; }
		IProhibitedCombinationInfo LocalProhibitionInfo { get; }
		IHoldoutTaskInfo HoldoutTaskInfo { get; }
		IHoldoutTaskInfo LocalHoldoutTaskInfo { get; }
		IUtilityRunManager UtilityManager { get; }
		IEnumerable<ConjointScenario> Scenarios { get; set; }
		bool ShareExponent { get; set; }
		bool ShareRFCSettings { get; set; }
		bool ShareSoPSettings { get; set; }
		bool ShowErrorForProhibitions { get; set; }
		bool ExcludeProhibitionsFromSearch { get; set; }
		bool ShowRFCAttributeCorrelatedErrorWarning { get; set; }
	}

	public interface IConjointProject
	{
		string ProjectLabel { get; }
		IDemographicProvider DemographicProvider { get; }
		int ExerciseCount { get; }
		IEnumerable<string> ExerciseLabels { get; }
		IConjointExerciseInfo GetExercise(int idx);
		IConjointExerciseInfo GetExercise(string label);
	}

	/// <summary>The utility runs (estimations) of an exercise, by label.</summary>
	public interface IUtilityRunManager
	{
		IEnumerable<string> RunLabels { get; }
		IUtilityDataProvider GetRun(int idx);
		IUtilityDataProvider GetRun(string label);
	}

	public interface IPricingInfo
	{
	}

	/// <summary>
	/// Tables that set a price attribute's value from the levels of other attributes: one row a
	/// level combination (attribute levels are 1-based), with its price and description.
	/// </summary>
	public interface IConditionalPriceInfo
	{
		int TableCount { get; }
		/// <summary>The price attribute of each table.</summary>
		IList<int> PriceAttributes { get; }
		/// <summary>The price attribute of each enabled table.</summary>
		IList<int> EnabledPriceAttributes { get; }
		void GetTable(int idx, out int priceidx, out int[] attidx, out int[][] attlvl, out double[] price, out string[] descr);
		void AddTable(int priceidx, int[] attidx, int[][] attlvl, double[] price, string[] descr);
		void RemoveTable(int idx);
		/// <summary>
		/// The rows of table <paramref name="idx"/> whose levels of the attributes other than the
		/// price equal <paramref name="tuple"/> (one 1-based level an exercise attribute, 0 for none):
		/// their level combinations, prices and descriptions, in table order.
		/// </summary>
		void GetTupleMatches(int idx, int[] tuple, ref int[][] attlvl, ref double[] price, ref string[] descr);
		bool IsTableEnabled(int idx);
		void SetTableEnabled(int idx, bool enabled);
		bool IsMissingsIncluded(int idx);
		void SetMissingsIncluded(int idx, bool included);
	}

	public class ConditionalPriceInfo : IConditionalPriceInfo
	{
		public class Table
		{
			public int PriceAttribute { get; set; }
			public int[] Attributes { get; set; }
			public int[][] Levels { get; set; }
			public double[] Prices { get; set; }
			public string[] Descriptions { get; set; }
			public bool Enabled { get; set; } = true;
			public bool MissingsIncluded { get; set; }
		}

		public List<Table> Tables { get; set; } = new List<Table>();

		public int TableCount { get { return Tables.Count; } }
		public IList<int> PriceAttributes { get { return Tables.Select(t => t.PriceAttribute).ToList(); } }
		public IList<int> EnabledPriceAttributes { get { return Tables.Where(t => t.Enabled).Select(t => t.PriceAttribute).ToList(); } }

		public void GetTable(int idx, out int priceidx, out int[] attidx, out int[][] attlvl, out double[] price, out string[] descr)
		{
			var t = Tables[idx];
			priceidx = t.PriceAttribute;
			attidx = t.Attributes;
			attlvl = t.Levels;
			price = t.Prices;
			descr = t.Descriptions;
		}

		public void AddTable(int priceidx, int[] attidx, int[][] attlvl, double[] price, string[] descr)
		{
			Tables.Add(new Table { PriceAttribute = priceidx, Attributes = attidx, Levels = attlvl, Prices = price, Descriptions = descr });
		}

		public void RemoveTable(int idx) { Tables.RemoveAt(idx); }

		public void GetTupleMatches(int idx, int[] tuple, ref int[][] attlvl, ref double[] price, ref string[] descr)
		{
			var t = Tables[idx];
			var rows = Enumerable.Range(0, t.Levels.Length)
				.Where(r => Enumerable.Range(0, t.Attributes.Length).All(k => t.Attributes[k] == t.PriceAttribute || t.Levels[r][k] == tuple[t.Attributes[k]]))
				.ToArray();
			attlvl = rows.Select(r => t.Levels[r]).ToArray();
			price = rows.Select(r => t.Prices[r]).ToArray();
			descr = rows.Select(r => t.Descriptions[r]).ToArray();
		}

		public bool IsTableEnabled(int idx) { return Tables[idx].Enabled; }
		public void SetTableEnabled(int idx, bool enabled) { Tables[idx].Enabled = enabled; }
		public bool IsMissingsIncluded(int idx) { return Tables[idx].MissingsIncluded; }
		public void SetMissingsIncluded(int idx, bool included) { Tables[idx].MissingsIncluded = included; }
	}

	/// <summary>1-based attribute and level indices.</summary>
	public class AttributeLevelPair
	{
		public int Attribute { get; set; }
		public int Level { get; set; }
	}

	/// <summary>Levels that may not appear together: within one concept, or (more than one concept) across concepts.</summary>
	public class ProhibitedCombination
	{
		public AttributeLevelPair[][] Concepts { get; set; } = new AttributeLevelPair[0][];

		[System.Xml.Serialization.XmlIgnore]
		public int ConceptCount { get { return Concepts.Length; } }
	}

	public interface IProhibitedCombinationInfo
	{
		int Count { get; }
		ProhibitedCombination GetProhibition(int idx);
	}

	public class ProhibitionsManager : IProhibitedCombinationInfo
	{
		public List<ProhibitedCombination> Prohibitions { get; set; } = new List<ProhibitedCombination>();

		public int Count { get { return Prohibitions.Count; } }
		public ProhibitedCombination GetProhibition(int idx) { return Prohibitions[idx]; }
		public void AddProhibition(ProhibitedCombination combination) { Prohibitions.Add(combination); }
	}

	/// <summary>Fixed choice tasks asked beside the design: alternatives' level labels, coded parameters and the none.</summary>
	public interface IHoldoutTaskInfo
	{
		int TaskCount { get; }
		void GetTask(int idx, out string descr, out bool enabled, out string[][] alts, out double[] parameters, out bool noneincl, out double noneparam);
	}

	public class HoldoutTaskInfo : IHoldoutTaskInfo
	{
		public class Task
		{
			public string Description { get; set; }
			public bool Enabled { get; set; }
			public string[][] Alternatives { get; set; }
			public double[] Parameters { get; set; }
			public bool NoneIncluded { get; set; }
			public double NoneParameter { get; set; }
		}

		public List<Task> Tasks { get; set; } = new List<Task>();

		public int TaskCount { get { return Tasks.Count; } }

		public void GetTask(int idx, out string descr, out bool enabled, out string[][] alts, out double[] parameters, out bool noneincl, out double noneparam)
		{
			var t = Tasks[idx];
			descr = t.Description;
			enabled = t.Enabled;
			alts = t.Alternatives;
			parameters = t.Parameters;
			noneincl = t.NoneIncluded;
			noneparam = t.NoneParameter;
		}

		public void AddTask(string descr, bool enabled, string[][] alts, double[] parameters, bool noneincl, double noneparam)
		{
			Tasks.Add(new Task { Description = descr, Enabled = enabled, Alternatives = alts, Parameters = parameters, NoneIncluded = noneincl, NoneParameter = noneparam });
		}
	}

	/// <summary>A product of a scenario: its label and one level text (or value) an attribute.</summary>
	public partial class ScenarioOption
	{
		public string Label { get; set; }
		public string[] Variables { get; set; }
	}

	public class ConjointScenario
	{
		public string Label { get; set; }
		public bool IncludeNoneOption { get; set; }
		public ScenarioOption[] Options { get; set; } = new ScenarioOption[0];
		public ConjointScenarioSettings Settings { get; set; } = new ConjointScenarioSettings();
	}
}
