using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using BRASATEC.Analysis.Simulation;
using BRASATEC.Analysis.Simulation.Conjoint;
using BRASATEC.Data;
using BRASATEC.Windows.Simulation.Conjoint;
using Xunit;

namespace BRASATEC.Windows.Simulation.Tests
{
	public class ScenarioTests : IDisposable
	{
		readonly string folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
		readonly HbuProjectCreator project;

		// Brand (Alpha, Beta) and Price ($10, $20, $30, values 1-3), a none utility, two respondents.
		public ScenarioTests()
		{
			Directory.CreateDirectory(folder);
			string file = Path.Combine(folder, "Study.hbu");
			File.WriteAllText(file, "2 1 2\n2 3\nBrand\nPrice\nAlpha\nBeta\n$10\n$20\n$30\nr1 0.8 1 -1 2 0 -2 0.5\nr2 0.6 -1 1 1 0 -1 -0.5\n");
			project = HbuProjectCreator.Create(file);
		}

		public void Dispose() { Directory.Delete(folder, true); }

		SimulationResult Run(SimulationMethod method, bool none, params string[][] products)
		{
			return Run(method, none, new SingleSegmentProvider(), null, products);
		}

		SimulationResult Run(SimulationMethod method, bool none, ISegmentationProvider segments, IRespondentWeightingProvider weights, params string[][] products)
		{
			var scenario = new ConjointScenario
			{
				IncludeNoneOption = none,
				Options = products.Select((p, i) => new ScenarioOption { Label = "P" + (i + 1), Variables = p }).ToArray()
			};
			scenario.Settings.SimulationMethod = method;
			scenario.Settings.NettedShareVariables.Add("Both", new[] { "P1", "P2" });
			return ScenarioAnalysis.Run(scenario, project.UtilityManager.GetRun(0), 1, project, segments, weights, CultureInfo.InvariantCulture, null);
		}

		[Fact]
		public void SharesOfPreferenceFollowTheLogitRule()
		{
			var result = Run(SimulationMethod.ShareBased, true, new[] { "Alpha", "1" }, new[] { "Beta", "2.5" });
			Assert.True(result.Success, result.ErrorMessage);
			var total = result.SegmentResults["Total"];
			Assert.Equal(2, total.Count);
			// r1: utilities 3, -2 (Beta, halfway $20-$30: -1), none 0.5; r2: 0, 0.5, -0.5.
			double r1 = Math.Exp(3) / (Math.Exp(3) + Math.Exp(-2) + Math.Exp(0.5));
			double r2 = 1 / (1 + Math.Exp(0.5) + Math.Exp(-0.5));
			Assert.Equal((r1 + r2) / 2, total.Shares[0], 10);
			Assert.Equal(1, total.Shares.Sum(), 10);
			double net = 0, se = 0;
			total.GetNetShareResult("Both", ref net, ref se);
			Assert.Equal(total.Shares[0] + total.Shares[1], net, 10);
			Assert.Equal(Math.Abs(r1 - r2) / 2, total.StandardErrors[0], 10);

			// Price 4 lies beyond $30: the price utility goes on along the $20-$30 line (r1: -2 - 2 = -4).
			Assert.True(new ScenarioOption { Variables = new[] { "Alpha", "4" } }.IsExtrapolated(1, project, CultureInfo.InvariantCulture));
			result = Run(SimulationMethod.ShareBased, false, new[] { "Alpha", "4" }, new[] { "Beta", "1" });
			Assert.Equal((1 / (1 + Math.Exp(-3 - 1)) + 1 / (1 + Math.Exp(-3 - 2))) / 2, result.SegmentResults["Total"].Shares[1], 10);

			// A range outside a search stands at its default.
			Assert.Equal(Run(SimulationMethod.ShareBased, false, new[] { "Alpha", "2" }, new[] { "Beta", "1" }).SegmentResults["Total"].Shares,
				Run(SimulationMethod.ShareBased, false, new[] { "Alpha", "Range(1, 3, 1, 2)" }, new[] { "Beta", "1" }).SegmentResults["Total"].Shares);
		}

		[Fact]
		public void RandomizedFirstChoiceSharesSumToOneWithoutNone()
		{
			var result = Run(SimulationMethod.RFC, false, new[] { "Alpha", "$10" }, new[] { "Beta", "$30" });
			Assert.True(result.Success, result.ErrorMessage);
			Assert.Equal(2, result.SegmentResults["Total"].Shares.Length);
			Assert.Equal(1, result.SegmentResults["Total"].Shares.Sum(), 10);
			Assert.True(result.SegmentResults["Total"].Shares[0] > 0.5);
		}

		[Fact]
		public void WeightsAndSegmentsSplitTheRespondents()
		{
			var demographics = BasicDemographicProvider.CreateNew(new[]
			{
				DemographicVariable.Create(VariableDataType.Categorical, "Region", new[] { new DemographicVariable.Category { Label = "North", Value = "1" }, new DemographicVariable.Category { Label = "South", Value = "2" } }),
				DemographicVariable.Create(VariableDataType.Numeric, "Wgt")
			});
			demographics.SetRespondent("r1", new Dictionary<string, string> { { "Region", "1" }, { "Wgt", "3" } });
			demographics.SetRespondent("r2", new Dictionary<string, string> { { "Region", "2" }, { "Wgt", "1" } });
			var region = new SegmentsViewModel(null) { Name = "Region" };
			region.SubCategories.Add(new SegmentsViewModel(region) { Name = "North" });
			region.SubCategories.Add(new SegmentsViewModel(region) { Name = "South" });
			region.IsChecked = true;

			var result = Run(SimulationMethod.FirstChoice, false, new SegmentationProvider(demographics, new[] { region }), new RespondentWeightingProvider(demographics, "Wgt"), new[] { "Alpha", "$10" }, new[] { "Beta", "$10" });
			Assert.True(result.Success, result.ErrorMessage);
			// r1 chooses P1 with weight 3, r2 chooses P2 with weight 1.
			Assert.Equal(new[] { 0.75, 0.25 }, result.SegmentResults["Total"].Shares);
			Assert.Equal(1.6, result.SegmentResults["Total"].EffectiveSampleSize, 10);
			Assert.Equal(new[] { 1.0, 0.0 }, result.SegmentResults["North"].Shares);
			Assert.Equal(1, result.SegmentResults["South"].Count);
			Assert.Equal(0, result.SegmentResults["Other"].Count);

			demographics.SetRespondent("r2", new Dictionary<string, string> { { "Region", "2" } });
			result = Run(SimulationMethod.FirstChoice, false, new SingleSegmentProvider(), new RespondentWeightingProvider(demographics, "Wgt"), new[] { "Alpha", "$10" });
			Assert.False(result.Success);
			Assert.Contains("r2", result.ErrorMessage);
		}

		[Fact]
		public void ProductsInTwoNettedGroupsAreRemovedOnce()
		{
			var scenario = new ConjointScenario { Options = new[] { "1", "2", "3" }.Select(p => new ScenarioOption { Label = "P" + p, Variables = new[] { "Alpha", p } }).ToArray() };
			scenario.Settings.SimulationMethod = SimulationMethod.FirstChoice;
			scenario.Settings.NettedShareVariables.Add("A", new[] { "P1", "P2" });
			scenario.Settings.NettedShareVariables.Add("B", new[] { "P2", "P3" });
			var result = ScenarioAnalysis.Run(scenario, project.UtilityManager.GetRun(0), 1, project, new SingleSegmentProvider(), null, CultureInfo.InvariantCulture, null);
			ScenarioViewModel.GetSegmentResults(scenario, project.AttributeInfo, new[] { "P1", "P2", "P3" }, false, result, "Total", out string[] labels, out double[] shares, out double[] stderrs);
			Assert.Equal(new[] { "A", "B" }, labels);
		}

		[Fact]
		public void UnknownLevelFailsWithTheProductNamed()
		{
			var result = Run(SimulationMethod.FirstChoice, true, new[] { "Gamma", "1" });
			Assert.False(result.Success);
			Assert.Contains("P1", result.ErrorMessage);
		}
	}
}
