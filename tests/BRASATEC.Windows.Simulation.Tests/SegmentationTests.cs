using System.Collections.Generic;
using BRASATEC.Analysis.Simulation.Conjoint;
using BRASATEC.Data;
using BRASATEC.Windows.Simulation.Conjoint;
using Xunit;

namespace BRASATEC.Windows.Simulation.Tests
{
	public class SegmentationTests
	{
		static DemographicVariable Variable(string label, params string[] categories)
		{
			var cats = new List<DemographicVariable.Category>();
			for (int i = 0; i < categories.Length; i++) cats.Add(new DemographicVariable.Category { Label = categories[i], Value = (i + 1).ToString() });
			return DemographicVariable.Create(VariableDataType.Categorical, label, cats);
		}

		static SegmentsViewModel Option(string name, params string[] categories)
		{
			var vm = new SegmentsViewModel(null) { Name = name };
			foreach (var c in categories) vm.SubCategories.Add(new SegmentsViewModel(vm) { Name = c });
			return vm;
		}

		[Fact]
		public void RespondentsFallIntoCheckedSegmentsOrOther()
		{
			var demographics = BasicDemographicProvider.CreateNew(new[] { Variable("Region", "North", "South"), Variable("Age", "Young", "Old") });
			demographics.SetRespondent("r1", new Dictionary<string, string> { { "Region", "1" }, { "Age", "2" } });
			demographics.SetRespondent("r2", new Dictionary<string, string> { { "Region", "2" }, { "Age", "2" } });
			var region = Option("Region", "North", "South");
			var age = Option("Age", "Young", "Old");
			region.IsChecked = true;
			age.SubCategories[1].IsChecked = true;
			Assert.True(region.SubCategories[1].IsChecked);
			Assert.Null(age.IsChecked);

			var provider = new SegmentationProvider(demographics, new[] { region, age });
			Assert.Equal(new[] { "Total", "North & Old", "South & Old", "Other" }, provider.SegmentLabels);
			Assert.Equal(new[] { true, false, true, false }, provider.GetRespSegments("r2"));

			// No demographic row, or values outside the checked categories: Other.
			Assert.Equal(new[] { true, false, false, true }, provider.GetRespSegments("r9"));
			demographics.SetRespondent("r3", new Dictionary<string, string> { { "Region", "1" }, { "Age", "1" } });
			Assert.Equal(new[] { true, false, false, true }, provider.GetRespSegments("r3"));
		}

		[Fact]
		public void NothingCheckedGivesTotalAndOtherOnly()
		{
			var demographics = BasicDemographicProvider.CreateNew(new[] { Variable("Region", "North", "South") });
			demographics.SetRespondent("r1", new Dictionary<string, string> { { "Region", "1" } });
			var provider = new SegmentationProvider(demographics, new[] { Option("Region", "North", "South") });
			Assert.Equal(new[] { "Total", "Other" }, provider.SegmentLabels);
			Assert.Equal(new[] { true, true }, provider.GetRespSegments("r1"));
		}
	}
}
