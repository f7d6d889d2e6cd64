using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using BRASATEC.Application;
using BRASATEC.Data.Conjoint;
using Xunit;

namespace BRASATEC.Analysis.Tests
{
	public class UtilityFileTests : IDisposable
	{
		readonly string dir = Path.Combine(Path.GetTempPath(), "brasatec-analysis-" + Guid.NewGuid().ToString("N"));

		public UtilityFileTests() { Directory.CreateDirectory(dir); }
		public void Dispose() { Directory.Delete(dir, true); }

		string FilePath(string name) { return Path.Combine(dir, name); }

		/// <summary>Utilities as a host program hands them to the binary writers.</summary>
		class HostUtilities : IAggregateUtilities, IIndividualUtilities
		{
			public IAttributeModel Model;
			public UtilityRecord[] Records;
			public bool ContainsNoneParameter { get { return true; } }
			public IAttributeModel GetAttributeModel() { return Model; }
			public int UtilityCount { get { return Records[0].Utilities.Length; } }
			public double[] Utilities { get { return Records[0].Utilities; } }
			public int RespondentCount { get { return Records.Length; } }
			public IEnumerable<string> RespondentIDs { get { return Records.Select(r => r.ID); } }
			public UtilityRecord GetRespondent(int idx) { return Records[idx]; }
		}

		HostUtilities MakeUtilities()
		{
			var model = AttributeModel.Create(new[] { 3, 2 });
			model.SetAttributeLevelLabel(0, 1, "Blue");
			model.AddInteraction(0, 1);
			return new HostUtilities
			{
				Model = model,
				Records = new[]
				{
					new UtilityRecord { ID = "101", UtilityFit = 0.5, Utilities = new[] { 1.5, -0.5, 0.25, 2, 0 } },
					new UtilityRecord { ID = "102", UtilityFit = 0.75, Utilities = new[] { -1, 0, 1, 0.5, 3.0 } }
				}
			};
		}

		[Fact]
		public void BinaryAggregateFile_CreatedAndOpened()
		{
			string file = FilePath("agg.bin");
			BinaryAggregateUtilityProvider.Create(file, MakeUtilities());
			var provider = BinaryAggregateUtilityProvider.Open(file);
			Assert.Equal(new[] { 1.5, -0.5, 0.25, 2, 0 }, provider.Utilities);
			Assert.True(provider.ContainsNoneParameter);
			var model = provider.GetAttributeModel();
			Assert.Equal("Blue", model.GetAttributeLevelLabel(0, 1));
			Assert.Equal(2, model.GetAttributeLevelCount(1));
			Assert.True(model.DoesInteractionExist(1, 0));
			Assert.Equal(AttributeCodingMethod.PartWorth, model.GetAttributeCodingMethod(1));
		}

		[Fact]
		public void BinaryIndividualFile_CreatedOpenedAndRead()
		{
			string file = FilePath("ind.bin");
			BinaryIndividualUtilityProvider.Create(file, MakeUtilities());
			using (var provider = BinaryIndividualUtilityProvider.Open(file))
			{
				Assert.Equal(new[] { "101", "102" }, provider.RespondentIDs);
				Assert.True(provider.IsRespondentAvailable("102"));
				Assert.False(provider.IsRespondentAvailable("103"));
				var rec = provider.GetRespondent("102");
				Assert.Equal(0.75, rec.UtilityFit);
				Assert.Equal(new[] { -1, 0, 1, 0.5, 3.0 }, rec.Utilities);
				Assert.Equal(3, provider.GetAttributeModel().GetAttributeLevelCount(0));
			}
		}

		[Fact]
		public void CsvAggregateFile_ReadsLastRowAndReportsBadLine()
		{
			var german = CultureInfo.GetCultureInfo("de-DE");
			string file = FilePath("agg.csv");
			File.WriteAllText(file, "U1;U2;U3\n1,5;;-2\n");
			var provider = CSVAggregateUtilityProvider.Open(file, german, null);
			Assert.Equal(new[] { 1.5, double.NaN, -2 }, provider.Utilities);

			File.WriteAllText(file, "U1,U2\n1,2\n3,abc\n");
			var e = Assert.Throws<Exception>(() => CSVAggregateUtilityProvider.Open(file, CultureInfo.InvariantCulture, null));
			Assert.EndsWith("More information: On or near line 2: One or more fields cannot be converted to numbers.", e.Message);
		}

		[Fact]
		public void CsvDrawFiles_ReadRandomlyAndSequentially()
		{
			string file = FilePath("draws.csv");
			File.WriteAllText(file, "Respondent,Draw,Fit,U1,U2\n7,1,0.5,1,2\n7,2,0.6,3,4\n9,1,0.7,5,\n9,2,0.8,7,8\n");

			using (var random = RandomCSVDrawUtilityProvider.Open(file, CultureInfo.InvariantCulture, null))
			{
				Assert.Equal(2, random.DrawCount);
				Assert.Equal(new[] { 3.0, 4 }, random.GetDraw("7", 1).Utilities);
				var rec = random.GetDraw(1, 0);
				Assert.Equal(0.7, rec.UtilityFit);
				Assert.True(double.IsNaN(rec.Utilities[1]));
			}

			using (var seq = SequentialCSVDrawUtilityProvider.Open(file, CultureInfo.InvariantCulture, null))
			{
				Assert.Equal(new[] { "7", "9" }, seq.RespondentIDs);
				Assert.Equal(new[] { 1.0, 2 }, seq.GetDraw("7", 0).Utilities);
				var e = Assert.Throws<Exception>(() => seq.GetDraw("9", 0));
				Assert.Equal("The read draw is not the one expected.", e.Message);
				Assert.Equal(0.6, seq.GetDraw(0, 1).UtilityFit);
			}
		}
	}
}
